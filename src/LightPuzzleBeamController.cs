/*
 * Runs one node of a light-beam puzzle. The node is lit when another node's beam hits it or the
 * day time falls in its shine window. While lit, it picks a direction: its forward, or the
 * incoming beam reflected off its forward plane, optionally steered toward a receptacle. It
 * raycasts up to 40 units, stretches the beam mesh to the hit, and flags any
 * LightPuzzleBeamController it strikes as lit. It also eases the beam color, the shader's start
 * and end points and the mirror glint, and sets a Tokens bool.
 */
using UnityEngine;

public class LightPuzzleBeamController : MonoBehaviour {

	public Transform LightBeam;
	public LayerMask Mask; 
	public float ShineWindowStart, ShineWindowEnd;
	public bool StaticLightBeam;
	public Transform TargetReceptacle;
	public LayerMask TargetRecpacleHeightCastMask;

	public Light BeautyLight;
	public string BoolWhenReceiving;

	/// <summary>
	/// Set by another node's raycast and cleared once this node's lit branch has run, so a node
	/// stays lit only while a beam keeps reaching it.
	/// </summary>
	[System.NonSerialized]
	public bool wasHitByBeam;
	[System.NonSerialized]
	public Vector3 IncomingBeam = Vector3.zero;

	public Color BeamShineColor;
	public Color BeamOffColor; 

	public MeshRenderer MirrorRenderer;
	public int MirrorSubmatIndex = 0;

	Material beamMat;
	Material mirrorMat;
	/// <summary>
	/// Length of the beam mesh at z scale 1. A distance divided by it gives the z scale, so a 9.9
	/// unit hit gives scale 2.
	/// </summary>
	float beamMeshLength = 4.95f;
	float maxDist = 40;
	float targetReceptacleHeight = 1;

	float lerpSpeed = 10;

	/// <summary>
	/// Property IDs are looked up once per instance instead of by string every frame.
	/// </summary>
	int beamColHash = Shader.PropertyToID("_Color");
	int mirrorGlintHash = Shader.PropertyToID("_Glint");
	int beamStartHash = Shader.PropertyToID("_StartPos");
	int beamEndHash   = Shader.PropertyToID("_EndPos");

	void Start () {
		beamMat = LightBeam.GetComponent<Renderer>().material;
		if (MirrorRenderer != null) {
			mirrorMat = MirrorRenderer.materials[MirrorSubmatIndex];
		}

		RaycastHit hit;
		// Casts down from one unit above the receptacle to measure its height above the surface
		// beneath. Without a hit, the height stays 1.
		if (TargetReceptacle != null && Physics.Raycast(TargetReceptacle.position + Vector3.up, Vector3.down, out hit, Mathf.Infinity, TargetRecpacleHeightCastMask)) {
			targetReceptacleHeight = Vector3.Distance(TargetReceptacle.position, hit.point);
		}

	}

	bool isWithinShineWindow () {
		// Equal start and end mean no window, so the node shines only when hit.
		if (ShineWindowStart == ShineWindowEnd) { return false; }
		return TimeCycler.DayTime.Between(ShineWindowStart, ShineWindowEnd);
	}

	void Update () {
		

		Color targetColor = BeamOffColor;
		float targetDist = maxDist;
		Vector3 dir = transform.forward;


		if (wasHitByBeam || isWithinShineWindow()) {

			// Reflect off this transform's plane if hit by beam
			if (wasHitByBeam) {
				// Reflect mirrors the incoming direction across the plane whose normal is this
				// transform's forward.
				dir = Vector3.Reflect(IncomingBeam, transform.forward);
			}

			// If there's a receptacle specified, interpolate direction of beam to point there instead.
			if (TargetReceptacle != null) {

				// Interpolate direction.
				Vector3 beamTargetPos = ExtensionMethods.ClosestPointOnLine(TargetReceptacle.position, transform.position, transform.position + (dir * maxDist));

				// Mix with what we're actually hitting
				Ray receptDownRay = new Ray(beamTargetPos + Vector3.up * 5, Vector3.down);
				RaycastHit heightC;
				// Casts down 20 units from 5 above the point, then sets the target at the measured
				// receptacle height above the surface found.
				if (Physics.Raycast(receptDownRay, out heightC, 20, TargetRecpacleHeightCastMask)) {
					beamTargetPos.y = heightC.point.y + targetReceptacleHeight;
				}

				dir = (beamTargetPos - transform.position).normalized;
			}

			// Create ray to cast.
			Ray ray = new Ray(transform.position + dir.normalized, dir);
			Debug.DrawRay(ray.origin, ray.direction);

			// Perform raycast
			RaycastHit hit;
			// Triggers are ignored, so only non-trigger colliders in Mask stop the beam.
			if (Physics.Raycast(ray, out hit, maxDist, Mask, QueryTriggerInteraction.Ignore)) {

				// Stretch beam to hit object.
				if (!StaticLightBeam) {
					Vector3 targetBeamSize = LightBeam.localScale;
					// targetDist is set only here, so with StaticLightBeam the shader end point
					// stays at maxDist even on a hit.
					targetDist = hit.distance;
					targetBeamSize.z = hit.distance / beamMeshLength;
					LightBeam.localScale = Vector3.Lerp(LightBeam.localScale, targetBeamSize, Time.deltaTime * lerpSpeed);
					LightBeam.forward = dir;
				}

				// If this object is a puzzle target, let it know it was hit.
				LightPuzzleBeamController puzzleController = hit.collider.GetComponent<LightPuzzleBeamController>();
				if (puzzleController != null) {
					// The struck node reflects this dir in its own Update and clears the flag
					// there, so script update order decides whether it reacts this frame or the
					// next.
					puzzleController.IncomingBeam = dir;
					puzzleController.wasHitByBeam = true;
				}

			} else {

				// Nothing struck. Extend beam as far as it can go.
				if (!StaticLightBeam) {
					Vector3 targetBeamSize = LightBeam.localScale;
					targetBeamSize.z = maxDist / beamMeshLength;
					LightBeam.localScale = Vector3.Lerp(LightBeam.localScale, targetBeamSize, Time.deltaTime * lerpSpeed);
					LightBeam.forward = dir;
				}
			}

			if (mirrorMat != null && wasHitByBeam) {

				// Glint grows as the beam points back at the camera. The negated dot is clamped at
				// 0 and raised to the 15th power, so alignment 0.9 gives about 0.21 and 0.7 about
				// 0.005, and the target is five times that.
				float dot = Mathf.Max(0f, -Vector3.Dot(dir.normalized, Quarirex.Player.camTrans.forward));
				dot = Mathf.Pow(dot, 15);

				float targetGlint = Mathf.Lerp(mirrorMat.GetFloat(mirrorGlintHash), dot * 5f, Time.deltaTime * lerpSpeed);
				mirrorMat.SetFloat(mirrorGlintHash, targetGlint);

			} else if (mirrorMat != null && mirrorMat.HasProperty(mirrorGlintHash)) {

				float targetGlint = Mathf.Lerp(mirrorMat.GetFloat(mirrorGlintHash), 0, Time.deltaTime * lerpSpeed);
				mirrorMat.SetFloat(mirrorGlintHash, targetGlint);

			}

			// Set color bright
			targetColor = BeamShineColor;


			if (!string.IsNullOrEmpty(BoolWhenReceiving)) {
				Tokens.SetBool(BoolWhenReceiving, true);
			}

			wasHitByBeam = false;

		} else if (mirrorMat != null) {
			// No beam. Just don't have it glint.

			if (!string.IsNullOrEmpty(BoolWhenReceiving)) {
				// With no beam, the bool is cleared here for mirrored nodes and in the final
				// branch for the rest.
				Tokens.SetBool(BoolWhenReceiving, false);
			}

			float currentGlint = 0; 
			if (mirrorMat.HasProperty(mirrorGlintHash)) {
				currentGlint = mirrorMat.GetFloat(mirrorGlintHash);
			}

			float targetGlint = Mathf.Lerp(currentGlint, 0, Time.deltaTime * lerpSpeed);
			mirrorMat.SetFloat(mirrorGlintHash, targetGlint);
		}

		// Reset
		else if (!string.IsNullOrEmpty(BoolWhenReceiving)) {
			// Reached only when the node is unlit and has no mirror material.
			Tokens.SetBool(BoolWhenReceiving, false);
		}  

		// Lerp color & transparency
		Color currCol = beamMat.GetColor(beamColHash);
		// Every eased value uses deltaTime × 10, so at 60 fps each frame covers about a sixth of
		// the remaining gap.
		Color lerpedColor = Color.Lerp(currCol, targetColor, Time.deltaTime * lerpSpeed);
		beamMat.SetColor(beamColHash, lerpedColor);

		if (BeautyLight != null) {
			BeautyLight.color = lerpedColor;
		}

		Vector3 origin = transform.position;
		// When unlit, dir is still this node's forward and targetDist is maxDist, so the shader
		// end eases back out along forward.
		Vector3 end = origin + dir * targetDist;
		Vector4 targetStart = Vector4.Lerp(beamMat.GetVector(beamStartHash), new Vector4(origin.x, origin.y, origin.z, 0), Time.deltaTime * lerpSpeed);
		beamMat.SetVector(beamStartHash, targetStart);

		targetStart = Vector4.Lerp(beamMat.GetVector(beamEndHash), new Vector4(end.x, end.y, end.z, 0), Time.deltaTime * lerpSpeed);
		beamMat.SetVector(beamEndHash, targetStart);

	}

}
