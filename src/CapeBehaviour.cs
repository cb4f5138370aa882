/*
 * Animates a three-segment cape on a character: the root follows the character's yaw and tilts
 * back with smoothed speed, while the two child segments flap with Perlin noise.
 */
using UnityEngine;

public class CapeBehaviour : MonoBehaviour
{
	private Transform _transform;

	private Transform _capeMiddleTrans;

	private Transform _capeLowerTrans;

	public CharacterController charController;

	private Transform charTrans;

	private float smoothedVelocity;

	private float speedEffect = 3f;

	private float flapStrength = 2f;

	public float flapSpeed = 1.5f;

	private float chainDelay = 15f;

	private void Awake()
	{
		_transform = base.transform;
		// The middle segment must be the first child, with the lower segment as its own first
		// child.
		_capeMiddleTrans = _transform.GetChild(0);
		_capeLowerTrans = _capeMiddleTrans.GetChild(0);
		charTrans = charController.transform;
	}

	private void LateUpdate()
	{
		Vector3 eulerAngles = new Vector3(-3f, -180f, 180f);
		eulerAngles.y += charTrans.eulerAngles.y;
		_transform.eulerAngles = eulerAngles;
		float sqrSpeed = charController.velocity.sqrMagnitude;
		// This smooths squared speed, not speed: at 2 units/s it settles toward 4, which tilts the
		// cape 4 × 3 = 12 degrees.
		smoothedVelocity = Mathf.Lerp(smoothedVelocity, sqrSpeed, Time.deltaTime * 3f);
		_transform.RotateAround(_transform.transform.position, charTrans.right, smoothedVelocity * speedEffect);
		Vector3 localEulerAngles = _capeMiddleTrans.localEulerAngles;
		localEulerAngles.x = Mathf.PerlinNoise(Time.timeSinceLevelLoad * flapSpeed, 0f) * (flapStrength * smoothedVelocity) - flapStrength / 2f;
		_capeMiddleTrans.localEulerAngles = localEulerAngles;
		Vector3 localEulerAngles2 = _capeLowerTrans.localEulerAngles;
		// The noise input is offset by chainDelay, so the lower segment flaps out of step with the
		// middle one.
		localEulerAngles2.x = Mathf.PerlinNoise(Time.timeSinceLevelLoad * flapSpeed + chainDelay, 0f) * (flapStrength * smoothedVelocity) - flapStrength / 2f;
		_capeLowerTrans.localEulerAngles = localEulerAngles2;
	}
}
