/*
 * Marks a scene object that paintings can contain, with a name, a gizmo radius and box zones.
 * TriggerOnPaint sends OnPaint to this object's components.
 */
using UnityEngine;

public class PaintingObject : MonoBehaviour 
{
	public string ObjectName;
	public float Size = 3;
	public bool useLineCast;
	public BoxCollider[] PaintingZones;

	void OnDrawGizmosSelected()
	{		
		Gizmos.color = new Color(0.5f, 0.3f, 0.7f, 0.7f);
		Gizmos.DrawSphere(transform.position, Size);
	}
	public void TriggerOnPaint () {
		gameObject.SendMessage("OnPaint",SendMessageOptions.DontRequireReceiver);
	}
}
