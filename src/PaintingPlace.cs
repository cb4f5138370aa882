/*
 * Marks a place that paintings can capture: a sphere of radius Size, or, when UseBoxCollider is
 * set, the BoxCollider cached in Start. TriggerOnPaint sends OnPaint to its components.
 */
using UnityEngine;

public class PaintingPlace : MonoBehaviour 
{
	public string Place;
	public float Size = 3;
	public bool UseBoxCollider;
	[System.NonSerialized]
	public BoxCollider boxCol;

	void Start() {
		if (UseBoxCollider)
			boxCol = GetComponent<BoxCollider>();
	}

	void OnDrawGizmosSelected()
	{		
		Gizmos.color = new Color(0.5f, 0.3f, 0.7f, 0.7f);
		if (!UseBoxCollider)
			Gizmos.DrawSphere(transform.position, Size);
	}
	public void TriggerOnPaint () {
		gameObject.SendMessage("OnPaint",SendMessageOptions.DontRequireReceiver);
	}
}
