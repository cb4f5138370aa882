/*
 * In the editor, draws gizmo spheres for the selected object's NavMeshAgent: a larger one at its
 * destination and a smaller one at the first corner of its path.
 */
using UnityEngine;
using UnityEngine.AI;

public class AgentDebug : MonoBehaviour
{
	private void OnDrawGizmosSelected()
	{
		NavMeshAgent component = GetComponent<NavMeshAgent>();
		if (component != null)
		{
			Gizmos.DrawSphere(component.destination, 0.3f);
			// Drawn only when the path has corners.
			Vector3[] corners = component.path.corners;
			if (corners.Length > 0)
			{
				Gizmos.DrawSphere(corners[0], 0.15f);
			}
		}
	}
}
