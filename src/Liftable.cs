/*
 * Holds a rigidbody in front of the player's view while it is lifted. OnFirstLift parents it under
 * the mouse-look transform, moves it to layer 12 and turns gravity off through Lifting.
 * FixedUpdate then pulls it toward the hold point. OnDrop restores the old parent and layer and
 * throws the object along its recent motion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Liftable : MonoBehaviour {
	private bool m_Lifting = false;
	public bool HoldUpright = false;
	public bool LiftOnInteract = false;

	private Transform RememberOldParent = null;
	bool _colliding = false;

	private Transform _transform;
	private Rigidbody _rigidbody;
	private Transform _head;

	public float HoldHeightOffset = 0;
	float seekSpeed = 10f;

	float seekForce = 20f;
	Queue<Vector3> oldPositions = new Queue<Vector3>();
	int oldPosCount = 5;
	public float HoldDistance = 1.8f;

	float loseDist = 20f;


	public bool Lifting {
		get {
			return m_Lifting;
		}

		set {
			// Assigning the current value does nothing, so gravity only changes on a real
			// transition.
			if (value == m_Lifting) { return; } 

			if (value == true) {
				_rigidbody.useGravity = false;
			} else {
				_rigidbody.useGravity = true;
			}
			m_Lifting = value;
		}
	}



	void Start () {
		_rigidbody = GetComponent<Rigidbody>();
		_head      = Quarirex.Player.mouseLook.transform;
		_transform = GetComponent<Transform>();

	}


	void OnCollisionEnter (Collision col) {
		// One flag covers all contacts, so whichever enter or exit came last decides it.
		_colliding = true;
	}

	void OnCollisionExit (Collision col) {
		_colliding = false;
	}

	void OnInteract () {
		if (LiftOnInteract) {
			InteractHandler.AttemptLift(this);
		}
	}

	public void OnFirstLift () {

		if (_transform.parent != null) {
			RememberOldParent = _transform.parent;
		} else {
			RememberOldParent = null;
		}

		_transform.parent = Quarirex.Player.mouseLook.transform;
		gameObject.layer = 12; 

		Lifting = true;
		gameObject.SendMessage("OnLift", SendMessageOptions.DontRequireReceiver);
	}

	public void OnDrop () {
		_transform.parent = RememberOldParent;
		_rigidbody.velocity = Vector3.zero;
		_rigidbody.angularVelocity = Vector3.zero;

		if (oldPositions.Count > 0) {
			Vector3 dir = _transform.position - oldPositions.Peek();
			// The throw direction is the displacement from the oldest queued position, up to five
			// fixed steps back. The force is that vector × 25 × (20 + 0.95 × mass), so for mass 2
			// the factor is 25 × 21.9 = 547.5.
			_rigidbody.AddForce(dir * 25f * (seekForce + _rigidbody.mass * 0.95f));
		}

		gameObject.layer = 0; 
		oldPositions.Clear();
		Lifting = false;
	}
	void FixedUpdate () {

		if (Lifting) {
			CalculateLift();
		}
	}

	void CalculateLift () {

		Vector3 targetPos = _head.position + Quarirex.Player.t.forward * HoldDistance;
		targetPos.y += HoldHeightOffset;
		Vector3 dirMove = targetPos - _transform.position; 

		// Too far away,
		float dist = dirMove.magnitude; 
		// Beyond 20 units from the hold point, the parameterless AttemptLift is called and this
		// step ends.
		if (dist > loseDist) {
			InteractHandler.AttemptLift();
			return;
		}

		// Free of contacts, the object is placed directly in local space under the head. While
		// touching something, it is pushed by force instead, so physics resolves the contact.
		if (!_colliding) {

			// Ease back to local zero
			if (!HoldUpright) {
				_transform.localRotation = Quaternion.Lerp(_transform.localRotation, Quaternion.identity, Time.deltaTime * seekSpeed);
			} else {
				_transform.forward = Vector3.Lerp(_transform.forward, Quarirex.Player.t.forward, Time.deltaTime * seekSpeed);
			}

			Vector3 localTarget = Vector3.forward * HoldDistance;
			// Height offset is given in world up and converted to the parent's local axes.
			localTarget += _transform.parent.InverseTransformVector(Vector3.up * HoldHeightOffset);
			_transform.localPosition =  Vector3.Lerp(_transform.localPosition, localTarget, Time.deltaTime * seekSpeed);

		} else {

			_rigidbody.AddForce(dirMove * seekForce * _rigidbody.mass);

		}

		// Keeps at most five positions, oldest first, for the throw in OnDrop.
		oldPositions.Enqueue(_transform.position);
		if (oldPositions.Count > oldPosCount) {
			oldPositions.Dequeue();
		}
	}
}
