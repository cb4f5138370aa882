/*
 * Runs a build preview. EnterConstructMode spawns a translucent copy of a named prefab under a new
 * placer object. While ConstructionMode is set, Update raycasts from the screen centre each frame,
 * moves the placer onto the hit surface and switches CanPlace through SetCanPlace or SetNoPlace.
 * PlaceStructure or CancelConstruction ends the mode, and destroying the placer also destroys the
 * preview parented under it. The shared PlacementPreviewMaterial's colour shows the state:
 * red-tinted when blocked, dark when allowed. GetPrefab reads the prefab list through a static
 * instance set in Awake, so it works only after some Construction has run Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarirex;
using Steamworks;

[RequireComponent(typeof(Player))]
public class Construction : MonoBehaviour {

	/// <summary>
	/// Gates Update; true only from EnterConstructMode until PlaceStructure or CancelConstruction.
	/// </summary>
	[HideInInspector] public bool ConstructionMode;
	/// <summary>
	/// Set by PlaceStructure and cleared in this component's LateUpdate, so other scripts see it
	/// only during the rest of the placement frame.
	/// </summary>
	[HideInInspector] public bool JustConstructed;
	/// <summary>
	/// Structure is the preview instance, parented to Placer; the surface checks move and rotate
	/// Placer, not Structure.
	/// </summary>
	GameObject Structure;
	GameObject Placer;

	public GameObject[] prefabs;
	public LayerMask mask;

	string _structureName;

	[HideInInspector] public bool CanPlace;

	/// <summary>
	/// Static, so zones registered from anywhere apply to every placement check in IsInNoBuildZone.
	/// </summary>
	public static List<NoBuildZone> NoBuildZones = new List<NoBuildZone>();

	public Material PlacementPreviewMaterial;
	[HideInInspector] public float TimeOfLastConstruction;

	static Construction instance;


	void Awake() {
		instance = this;
	}

	public GameObject GetStructure() {
		return Structure;
	}

	bool fromItems;
	/// <summary>
	/// Largest angle, in degrees, that FlatGroundCheck accepts between up and the surface normal.
	/// </summary>
	float FlatThreshold = 20f;

	public void EnterConstructMode(string NameOfStructure, bool fromItems = false) {
		this.fromItems = fromItems;
		InventoryUi.Close();

		if(!Tokens.GetBool("player_has_constructed")) {
		}

		var prefab = GetPrefab(NameOfStructure);

		Structure = Instantiate(prefab, Vector3.zero, Quaternion.identity);

		// The preview has no working collider while it follows the aim point; the placed copy is a
		// fresh instance and keeps its own.
		var structureCol = Structure.GetComponent<Collider>();
		if(structureCol != null) {
			structureCol.enabled = false;
		}

		SetAllMats(PlacementPreviewMaterial);

		// Structure and the new placer both sit at the origin, so after parenting the preview's
		// local position is zero and it follows the placer's pivot exactly.
		Placer = new GameObject("Shelter Placer");
		Structure.transform.parent = Placer.transform;

		var structureKinematic = Structure.GetComponent<Rigidbody>();
		if(structureKinematic != null) {
			structureKinematic.isKinematic = true;
		}

		_structureName = NameOfStructure;

		ConstructionMode = true;
		// SetNoPlace returns early when CanPlace is already false, so the initial blocked colour
		// must be set here directly.
		CanPlace = false;
		PlacementPreviewMaterial.color = new Color(0.4f, 0, 0, 0.3f);

		GameManager.instance.NoBuildImage.SetActive(true);
	}

	/// <summary>
	/// Linear search by exact GameObject name; when nothing matches it logs an error and returns
	/// null.
	/// </summary>
	public static GameObject GetPrefab(string name) {
		foreach(var prefab in instance.prefabs) {
			if(prefab.name == name) {
				return prefab;
			}
		}

		Debug.LogError("No matching structure name for " + name);
		return null;
	}

	void SetAllMats(Material mat) {
		var rends = Structure.GetComponentsInChildren<Renderer>();
		foreach(var rend in rends) {
			var ps = rend.GetComponent<ParticleSystem>();
			if(ps != null) {
				ps.gameObject.SetActive(false);
			} else {
				// Sized to the renderer's material slot count so every submesh gets the preview
				// material.
				var mats = new Material[rend.sharedMaterials.Length];
				for(int i = 0; i < mats.Length; i++) {
					mats[i] = mat;
				}

				rend.sharedMaterials = mats;
			}
		}
	}

	void SetAllMats(Material[] mats) {
		var rends = Structure.GetComponentsInChildren<Renderer>();
		foreach(var rend in rends) {
			rend.sharedMaterials = mats;
		}
	}

	void UpdatePlacement() {

		var center = new Vector3(Screen.width/2, Screen.height/2);
		var ray = Camera.main.ScreenPointToRay(center);
		RaycastHit hit;

		// Reach is 7 units and triggers are ignored; a miss blocks placement and hides the
		// preview.
		if(Physics.Raycast(ray, out hit, 7, mask, QueryTriggerInteraction.Ignore)) {
			var canPlace = false;

			// The preview's instance name still contains the prefab name, so "AirBalloonFlyer"
			// previews need a wall and all others need flat ground.
			if(Structure.name.Contains("AirBalloonFlyer")) {
				canPlace = WallCheck(hit);
			} else {
				canPlace = FlatGroundCheck(hit);
			}

			if(canPlace) {
				// also check if we're inside a nobuildzone
				if(Structure.name.Contains("Tent") || Structure.name.Contains("Raft") || Structure.name.Contains("Kayak")) {
					canPlace = !IsInNoBuildZone(hit.point);
				}
			}

			if(canPlace) {
				SetCanPlace();
			} else {
				SetNoPlace();
			}
		} else {
			SetNoPlace();
			Structure.SetActive(false);
		}
	}

	/// <summary>
	/// Rejects colliders that carry an Animator, and turns the placer to face into the wall. It
	/// accepts only when PelmeTor.AngleBetween returns strictly between 85 and 95.
	/// </summary>
	bool WallCheck(RaycastHit hit) {
		if(hit.collider.GetComponent<Animator>() != null) {
			return false;
		}
		var killBalloonPosition = hit.point;
		var killBalloonRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
		var normalDif = PelmeTor.AngleBetween(Quaternion.Euler(Vector3.up), killBalloonRotation);

		Placer.transform.position = killBalloonPosition;
		Placer.transform.forward = -hit.normal;

		return normalDif > 85 && normalDif < 95;
	}

	/// <summary>
	/// Tilts the placer so its up axis matches the surface normal. The placer moves even when the
	/// check fails, so a blocked preview still tracks the aim point.
	/// </summary>
	bool FlatGroundCheck(RaycastHit hit) {
		var killBalloonPosition = hit.point;
		var killBalloonRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
		var normalDif = PelmeTor.AngleBetween(Quaternion.Euler(Vector3.up), killBalloonRotation);

		Placer.transform.position = killBalloonPosition;
		Placer.transform.rotation = killBalloonRotation;

		return normalDif < FlatThreshold;
	}

	bool IsInNoBuildZone(Vector3 pos) {
		foreach(var z in NoBuildZones) {
			if(z.boxCol.IsPointInBox(pos)) {
				return true;
			}
		}
		return false;
	}

	public void PlaceStructure() {

		PlayRecorder.AddEvent(PlayRecorder.EVENTTYPE.PlaceStructure);

		// A blocked placement plays a snap sound and ends construction without building anything.
		if(!CanPlace) {
			AudioManager.Play("String_Snap");
			CancelConstruction();
			return;
		}

		// Spawns a new copy of the prefab rather than reusing the preview, so the result keeps its
		// original materials, colliders and physics.
		var newStructure = Instantiate(GetPrefab(_structureName));
		if(fromItems) {
			Inventory.GetItem(_structureName).amount--;
		}

		// The registry counter is read before Register, giving names such as "Tent-3".
		newStructure.name = _structureName + "-" + ConstructionsRegistry.ConstructionCounter;
		// Copies the preview's world pose, which the placer set during the last UpdatePlacement.
		newStructure.transform.position = Structure.transform.position;
		newStructure.transform.rotation = Structure.transform.rotation;

		ConstructionsRegistry.Register(newStructure);

		Destroy(Placer);

		Inventory.CompleteCraft(_structureName, false, fromItems);

		Structure = null;
		Placer = null;

		ConstructionMode = false;
		JustConstructed = true;

		TimeOfLastConstruction = Time.timeSinceLevelLoad;

		// Lets any component on the new structure react to being placed; objects with no handler
		// are fine.
		newStructure.SendMessage("OnPlayerConstruct", null, SendMessageOptions.DontRequireReceiver);
		newStructure = null;

		GameManager.instance.NoBuildImage.SetActive(false);

		if(_structureName.Contains("Tent")) {
			SteamUserStats.SetAchievement("APerfectCampsite");
			SteamUserStats.StoreStats();
		}
	}

	public void CancelConstruction() {
		Destroy(Placer);
		ConstructionMode = false;
		GameManager.instance.NoBuildImage.SetActive(false);
	}

	/// <summary>
	/// The early return means the colour and HUD image change only when the state flips. It also
	/// re-shows a preview hidden by a missed raycast.
	/// </summary>
	void SetNoPlace() {
		if(!CanPlace) return;
		CanPlace = false;

		PlacementPreviewMaterial.color = new Color(0.4f, 0, 0, 0.3f);
		Structure.SetActive(true);

		GameManager.instance.NoBuildImage.SetActive(true);
	}

	void SetCanPlace() {
		if(CanPlace) return;
		CanPlace = true;

		PlacementPreviewMaterial.color = new Color(0, 0, 0, 0.7f);
		Structure.SetActive(true);

		GameManager.instance.NoBuildImage.SetActive(false);
	}

	void Update() {
		if(!ConstructionMode) return;
		UpdatePlacement();
	}

	/// <summary>
	/// Runs after every Update, which limits JustConstructed to a single frame.
	/// </summary>
	void LateUpdate() {
		JustConstructed = false;
	}
}
