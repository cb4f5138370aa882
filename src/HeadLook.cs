/*
 * Turns this transform smoothly to face directly away from Target, keeping the result in
 * StoredRot. While the wanted rotation is within 55 degrees of the grandparent's rotation it is
 * followed; otherwise the rotation eases back to the grandparent's. With no Target, the wanted
 * rotation is the current one. StoredRot restarts from the current rotation on each enable.
 */
using UnityEngine;

public class HeadLook : MonoBehaviour
{
	public Transform Target;

	private Transform _transform;

	private Quaternion StoredRot;

	private float speed = 3.5f;

	private void Awake()
	{
		this._transform = base.transform;
	}

	private void OnEnable()
	{
		this.StoredRot = this._transform.rotation;
	}

	private void OnDisable()
	{
	}

	private void LateUpdate()
	{
		Quaternion rotation = this._transform.rotation;
		if (this.Target != null)
		{
			Vector3 normalized = (this.Target.position - this._transform.position).normalized;
			normalized *= -1f;
			rotation = Quaternion.LookRotation(normalized);
		}
		// Slerp fraction per frame: at 0.02 s this moves 7% of the remaining angle.
		float d = this.speed * Time.deltaTime;
		if (Quaternion.Angle(this._transform.parent.parent.rotation, rotation) < 55f)
		{
			this.StoredRot = Quaternion.Slerp(this.StoredRot, rotation, d);
		}
		else
		{
			this.StoredRot = Quaternion.Slerp(this.StoredRot, this._transform.parent.parent.rotation, d);
		}
		this._transform.rotation = this.StoredRot;
	}
}
