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
			// Throws when the path has no corners.
			Gizmos.DrawSphere(component.path.corners[0], 0.15f);
		}
	}
}
