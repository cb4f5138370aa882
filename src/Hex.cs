/*
 * Switches a group of child objects between full-detail members, a combined imposter mesh and a
 * combined far imposter by the camera's horizontal distance, crossfading through a _LodFade shader
 * value in the bands between levels. Editor-side steps build what it needs: CalculateMeshBounds
 * sets BasePoint and HighestPoint, then GenerateImposters and CombineNears merge member renderers
 * and pivot the results on BasePoint, so the bounds must be computed first. At runtime Awake
 * squares the distance thresholds and gathers fadeable materials. Update then picks a Mode on one
 * frame in five, and the Mode setter toggles which objects are active.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Quarirex;

public class Hex : MonoBehaviour {
	public bool Crossfade = true;
	public float ImposterDistance = 50.0f;
	public float FarImposterDistance = 80.0f;
	/// <summary>
	/// Half-width of the near/imposter crossfade band in world units; the imposter/far band uses
	/// this plus 10.
	/// </summary>
	private float lerpWidth = 10.0f;
	public bool CullWhenOccluded = true;
	[SerializeField]
	private Vector3 m_BasePoint = Vector3.zero;
	[SerializeField]
	private Vector3 m_HighestPoint = Vector3.zero;
	/// <summary>
	/// Squared distance thresholds built in Awake; with the defaults 50, 80 and 10 they are 2400,
	/// 2600, 6000 and 6800, giving crossfades between roughly 49 and 51 units and between 77.5 and
	/// 82.5 units.
	/// </summary>
	private float[] ranges;
	[HideInInspector]
	public GameObject GeneratedImposter;
	[HideInInspector]
	public GameObject GeneratedShadowImposter;
	Renderer GeneratedShadowImposterRenderer;
	[HideInInspector]
	public GameObject GeneratedFarImposter;
	[HideInInspector]
	public GameObject CombinedNear;
	[HideInInspector]
	public List<GameObject> CombinedNears = new List<GameObject>();
	public bool UseLightProbeProxyVolume;
	public LayerMask OcclusionMask;

	GameObject[] children;
	Material[] LodFaders;
	Material[] ImposterLodFaders;
	Material[] FarLodFaders;

	/// <summary>
	/// Update does its work on one frame in this many, and startFrame offsets each hex so they
	/// don't all evaluate on the same frame.
	/// </summary>
	const int updateInterval = 5;
	[NonSerialized]
	public bool ForceUpdateNextCheck;
	int startFrame;
	Mode m_mode;
	Transform playerCamTrans;
	int lodFadeId;

	public Mode mode {
		get { return m_mode; }
		set {
			// Skips re-toggling when the mode is unchanged; ForceUpdateNextCheck overrides this,
			// which Start needs because m_mode starts as Near and a first Near result would
			// otherwise never activate the members.
			if (value == m_mode && ForceUpdateNextCheck == false)
				return;

			switch (value)
			{
			case Mode.Near:
				children.SetAllActive (true);
				ImposterSetActive (false);
				FarSetActive (false);
				break;
			case Mode.NearToImposter:
				// With crossfade both levels stay active while their _LodFade values blend;
				// without it the farther level replaces the nearer one at once.
				if (Crossfade)
				{
					children.SetAllActive (true);
					ImposterSetActive (true);
					FarSetActive (false);
				}
				else
				{
					children.SetAllActive (false);
					ImposterSetActive (true);
					FarSetActive (false);
				}
				break;
			case Mode.Imposter:
				children.SetAllActive (false);
				ImposterSetActive (true);
				FarSetActive (false);
				break;
			case Mode.ImposterToFar:
				if (Crossfade)
				{
					children.SetAllActive (false);
					ImposterSetActive (true);
					FarSetActive (true);
				}
				else
				{
					children.SetAllActive (false);
					ImposterSetActive (false);
					FarSetActive (true);
				}
				break;
			case Mode.Far:
				children.SetAllActive (false);
				ImposterSetActive (false);
				FarSetActive (true);
				break;

			case Mode.Culled:
				children.SetAllActive (false);
				ImposterSetActive (false);
				FarSetActive (false);
				break;
			}

			ForceUpdateNextCheck = false;

			m_mode = value;
		}
	}

	public Vector3 BasePoint
	{
		get
		{
			return m_BasePoint;
		}
	}

	public Vector3 HighestPoint
	{
		get
		{
			return m_HighestPoint;
		}
	}

	void ImposterSetActive (bool value)
	{
		if (GeneratedImposter == null)
			return;

		GeneratedImposter.SetActive (value);
	}

	void FarSetActive (bool value)
	{
		if (GeneratedFarImposter != null) {
			GeneratedFarImposter.SetActive (value);
		}
	}

	void Awake ()
	{
		// The sibling index modulo 5 gives the offset: index 7 gives 2, so this hex evaluates on
		// frames 3, 8, 13 and so on.
		startFrame = transform.GetSiblingIndex () % updateInterval;

		// Thresholds are kept squared so Update can compare them with a squared distance and skip
		// a square root.
		ranges = new float[] {
			ImposterDistance * ImposterDistance - lerpWidth * lerpWidth,  // near range
			ImposterDistance * ImposterDistance + lerpWidth * lerpWidth,   // far range
			FarImposterDistance * FarImposterDistance - ((lerpWidth + 10) * (lerpWidth + 10)), // near far range
			FarImposterDistance * FarImposterDistance + ((lerpWidth + 10) * (lerpWidth + 10)) // far range
		};

		var foundChildren = new List<GameObject> ();
		foreach (Transform child in transform) {
			if (child.gameObject.activeSelf && child.gameObject != GeneratedImposter) {
				foundChildren.Add (child.gameObject);
			}
		}

		var foundChildren2 = new List<GameObject> ();
		foreach (var member in GetComponentsInChildren<HexMember>()) {
			foundChildren2.Add (member.gameObject);
		}

		// Only objects carrying HexMember are toggled by the mode setter; other children keep
		// their own active state.
		children = foundChildren2.ToArray ();


		// Reading renderer.materials gives each renderer its own material instances, so setting
		// _LodFade on them fades this hex only; the imposter is skipped here because it gets its
		// own list below.
		var LodFadersList = new List<Material> ();
		foreach (var renderer in GetComponentsInChildren<Renderer>()) {
			if (renderer.gameObject == GeneratedImposter)
				continue;
			
			foreach (var material in renderer.materials) {
				if (material.HasProperty ("_LodFade"))
					LodFadersList.Add (material);
			}
		}
		LodFaders = LodFadersList.ToArray ();
		LodFadersList.Clear ();

		if (GeneratedImposter != null) {
			foreach (var material in GeneratedImposter.GetComponent<Renderer>().materials) {
				if (material.HasProperty ("_LodFade"))
					LodFadersList.Add (material);
			}
		}
		ImposterLodFaders = LodFadersList.ToArray ();
		LodFadersList.Clear ();

		if (GeneratedFarImposter != null) {
			foreach (var material in GeneratedFarImposter.GetComponent<Renderer>().materials) {
				if (material.HasProperty ("_LodFade"))
					LodFadersList.Add (material);
			}
		}
		FarLodFaders = LodFadersList.ToArray ();

		lodFadeId = Shader.PropertyToID ("_LodFade");

		SetShadowModeByQualityLevel ();

	}

	public void SetShadowModeByQualityLevel()
	{
		if (GeneratedImposter == null)
			return;


		// Below quality level 3 the imposter casts no shadow and the shadows-only copy is
		// activated instead; this expects GenerateImposters to have made that copy alongside the
		// imposter.
		if (QualitySettings.GetQualityLevel () < 3) {
			GeneratedShadowImposter.SetActive (true);
			GeneratedImposter.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		} else {
			GeneratedShadowImposter.SetActive (false);
			GeneratedImposter.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
		}
	}

	void Start ()
	{
		playerCamTrans = Player.camTrans;
		// Forces the first mode assignment to apply, then runs Update once, which still returns
		// early unless this is the hex's staggered frame.
		ForceUpdateNextCheck = true;
		Update ();
	}

	void Update ()
	{
		playerCamTrans = Player.camTrans;
		if (playerCamTrans == null) {
			return;
		}

		if ((Time.frameCount + startFrame) % updateInterval != 0)
			return;

		// If a line from two units above the top of the meshes to the camera hits anything in
		// OcclusionMask, the hex is culled and the fade values are left as they were.
		if (CullWhenOccluded && Physics.Linecast (HighestPoint + (Vector3.up * 2), playerCamTrans.position, OcclusionMask)) {
			mode = Mode.Culled;
			return;
		}

		// lodBias scales the squared thresholds, so a bias of 2 doubles each squared range and
		// stretches the distances by about 1.41.
		float[] finalRanges = new float[ranges.Length];
		for (int i = 0; i < ranges.Length; i++) {
			finalRanges [i] = ranges [i] * QualitySettings.lodBias;
		}

		// Height is ignored: only the X and Z of the camera and BasePoint count.
		var distSqr = Vector2.SqrMagnitude (playerCamTrans.position.ToVector2XZ () - BasePoint.ToVector2XZ ());

		if (distSqr < finalRanges [0]) {
			SetNearsLodFade (1);
			mode = Mode.Near;
		} else if (distSqr.Between (finalRanges [0], finalRanges [1])) {
			// The outgoing level gets 1 - factor and the incoming level gets factor, so the two
			// fades always sum to one.
			float factor = distSqr.RemapToZeroOneHermit (finalRanges [0], finalRanges [1]);
			SetNearsLodFade (1 - factor);
			SetImposterLodFade (factor);
			mode = Mode.NearToImposter;
		} else if (distSqr.Between (finalRanges [1], finalRanges [2])) {
			SetImposterLodFade (1);
			mode = Mode.Imposter;
		} else if (distSqr.Between (finalRanges [2], finalRanges [3])) {
			float factor = distSqr.RemapToZeroOneHermit (finalRanges [2], finalRanges [3]);
			SetImposterLodFade (1 - factor);
			SetFarLodFade (factor);
			mode = Mode.ImposterToFar;
		} else {
			SetFarLodFade (1);
			mode = Mode.Far;
		}




	}

	/// <summary>
	/// Writes the same fade to every collected material through the cached property id, avoiding a
	/// string lookup on each call.
	/// </summary>
	void SetNearsLodFade (float value)
	{
		for (int i = 0; i < LodFaders.Length; i++) {
			LodFaders [i].SetFloat (lodFadeId, value);
		}
	}

	void SetImposterLodFade (float value)
	{
		for (int i = 0; i < ImposterLodFaders.Length; i++) {
			ImposterLodFaders [i].SetFloat (lodFadeId, value);
		}
	}

	void SetFarLodFade (float value)
	{
		for (int i = 0; i < FarLodFaders.Length; i++) {
			FarLodFaders [i].SetFloat (lodFadeId, value);
		}
	}

	/// <summary>
	/// Merges every member's LOD1 renderer into one imposter and every FarImposterRenderer into one
	/// far imposter, parents both under this hex and leaves them inactive until the mode setter
	/// enables them. Members without the renderer are skipped, and if none have it the
	/// corresponding field is left unchanged.
	/// </summary>
	public void GenerateImposters ()
	{
		#region LOD1
		var rends = new List<Renderer> ();
		foreach (var member in GetComponentsInChildren<HexMember>()) {
			if (member.LOD1 != null)
				rends.Add (member.LOD1);
		}

		if (rends.Count > 0) {
			GeneratedImposter = SmartCombine.Combine (rends.ToArray (), false);
			// The combined imposter takes the shadow mode of the first contributing renderer only.
			GeneratedImposter.GetComponent<Renderer>().shadowCastingMode = rends[0].shadowCastingMode;

			if (UseLightProbeProxyVolume) {
				GeneratedImposter.GetComponent<Renderer>().lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.UseProxyVolume;
				GeneratedImposter.GetComponent<Renderer>().lightProbeProxyVolumeOverride = gameObject;
			}
		}

		if (GeneratedImposter != null) {
			// The pivot moves to BasePoint, so CalculateMeshBounds should have run before this.
			GeneratedImposter.GetComponent<MeshFilter>().MovePivot (BasePoint);
			GeneratedImposter.transform.parent = transform;
			GeneratedImposter.name = "Imposter";
			GeneratedImposter.SetActive (false);
		
			// The copy is made after deactivation so it starts inactive;
			// SetShadowModeByQualityLevel later decides which of the two casts shadows.
			GeneratedShadowImposter = Instantiate (GeneratedImposter, GeneratedImposter.transform.parent, false);
			GeneratedShadowImposter.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
			GeneratedShadowImposter.name = "Shadow Imposter";
		}
		#endregion

		#region FAR

		rends.Clear ();
		foreach (var member in GetComponentsInChildren<HexMember>()) {
			if (member.FarImposterRenderer != null)
				rends.Add (member.FarImposterRenderer);
		}

		if (rends.Count > 0) {
			GeneratedFarImposter = SmartCombine.Combine (rends.ToArray (), false);
		}

		if (GeneratedFarImposter != null) {
			GeneratedFarImposter.GetComponent<MeshFilter>().MovePivot (BasePoint);
			GeneratedFarImposter.transform.parent = transform;
			GeneratedFarImposter.name = "FarImposter";
			GeneratedFarImposter.SetActive (false);
		}


		#endregion
	}

	/// <summary>
	/// Merges each member's CombineNearRenderer into CombinedNear and deactivates those members,
	/// recording them in CombinedNears so ClearGrid can reactivate them; members are appended on
	/// every call.
	/// </summary>
	public void CombineNears ()
	{
		var rends = new List<Renderer> ();
		foreach (var member in GetComponentsInChildren<HexMember>()) {
			if (member.CombineNearRenderer != null) {
				rends.Add (member.CombineNearRenderer);
				CombinedNears.Add (member.gameObject);
			}
		}
		
		if (CombinedNears.Count > 0) {
			CombinedNear = SmartCombine.Combine (rends.ToArray (), false);
			CombinedNears.ToArray ().SetAllActive (false);
		}

		if (CombinedNear == null)
			return;

		CombinedNear.GetComponent<MeshFilter>().MovePivot (BasePoint);
		CombinedNear.transform.parent = transform;
		CombinedNear.name = "CombinedNear";
	}

	/// <summary>
	/// Finds the lowest and highest world-space Y over every member's LOD1 mesh and stores them at
	/// the hex's XZ as BasePoint and HighestPoint. It then moves the hex to the lowest point and
	/// shifts its direct children the opposite way, so nothing moves in the world.
	/// </summary>
	public void CalculateMeshBounds ()
	{
		float minY = float.MaxValue;
		float maxY = float.MinValue;
		var hexMembers = gameObject.GetComponentsInChildren<HexMember> ();
		for (int j = 0; j < hexMembers.Length; j++) {

			if (hexMembers [j].LOD1 == null)
				continue;

			var mf = hexMembers [j].LOD1.GetComponent<MeshFilter>();
			Vector3[] verts = new Vector3[0];
			try {
				verts = mf.sharedMesh.vertices;
			} catch {
				// A member whose mesh can't be read stops the whole scan and leaves the stored
				// bounds untouched.
				Debug.LogError ("This object has a null mesh.", hexMembers [j]);
				return;
			}
			for (int i = 0; i < verts.Length; i++) {
				var vert = mf.transform.TransformPoint (verts [i]);
				if (vert.y > maxY)
					maxY = vert.y;
				if (vert.y < minY)
					minY = vert.y;
			}
		}


		// With no usable LOD1 mesh the span falls back to the first member's height plus 2; with
		// no members but some children, it uses the first child's height plus 3.
		if (minY == float.MaxValue) {
			if (hexMembers.Length > 0) {
				minY = hexMembers [0].transform.position.y;
				maxY = hexMembers [0].transform.position.y + 2;
			}
		}
		if (hexMembers.Length == 0 && this.transform.childCount > 0) {
			maxY = this.transform.GetChild (0).position.y + 3;
			minY = this.transform.GetChild (0).position.y;
		}

		m_BasePoint = new Vector3 (transform.position.x, minY, transform.position.z);
		m_HighestPoint = new Vector3 (transform.position.x, maxY, transform.position.z);
		// Example: a hex at y 5 with its lowest vertex at y 3 gives -2, so the hex drops to 3 and
		// each child rises by 2, keeping its world position.
		float difference = minY - transform.position.y;
		transform.position += Vector3.up * difference;
		foreach (Transform child in transform) {
			child.position += Vector3.up * -difference;
		}
	}

	void OnDrawGizmosSelected ()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawLine (BasePoint, HighestPoint);
	}

	/// <summary>
	/// Ordered from closest to farthest; Culled is used when the occlusion linecast hits.
	/// </summary>
	public enum Mode
	{
		Near,
		NearToImposter,
		Imposter,
		ImposterToFar,
		Far,
		Culled
	}
}
