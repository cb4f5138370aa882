/*
 * A bait trap whose state survives saves. Its SaveStateEntry, keyed by a hash of its position,
 * holds the bait item name, "trapped" or an empty string. Every 15th frame while the trap is open
 * and baited with "FooxitarEggs", Update steers Critter toward it once the player is more than 8
 * units away. Update springs the trap when Critter's position falls inside TrapZone. ReleaseTrap
 * reopens the door and frees the critter five seconds later.
 */
using UnityEngine;

using Quarirex;

public class CritterTrap : MonoBehaviour {

	public GameObject TrapUIPrefab;
	public string PluckSound;
	public CritterMotor Critter;
	public string Bait;
	public string CrySound;
	public Texture IconTexture;

	SaveStateEntry myState;


	void OnEnable() {
		SaveLoad.OnLoadGame += OnLoad;
	}

	void OnDisable() {
		SaveLoad.OnLoadGame -= OnLoad;
	}

	void OnLoad() {
		Start();
	}

	public void SetBait(string item) {
		Bait = item;
		myState.State = item;
		SaveStateRegistry.Register(myState);
	}

	/// <summary>
	/// Also called from OnLoad and ReleaseTrap to reread the saved state; a "ripe" entry is cleared
	/// so the trap starts with no bait.
	/// </summary>
	void Start() {
		myState = SaveStateRegistry.GetSaveState(transform.position.ToPosHash());
		if(myState.State == "ripe") {
			myState.State = string.Empty;
		}
		// "trapped" is a sprung trap, which holds no bait: a load shuts the door again.
		Trapped = myState.State == "trapped";
		Door.SetBool("Trapped", Trapped);
		Bait = Trapped ? string.Empty : myState.State;
	}

	void OnInteract() {
		var trapUI = DialogueInterpreter.OpenCustomWindow(TrapUIPrefab);
	}

	public BoxCollider TrapZone;
	bool Trapped;
	public Animator Door;

	bool justFreed;

	void Update() {
		if(Trapped) return;
		// Cancels pending invokes, including the repeating cry, whenever the trap is open, except
		// during the release window, when AnimalRun must still fire.
		if(!justFreed) {
			CancelInvoke();
		}

		if(Time.frameCount % 15 != 0) return;

		if(Bait == "FooxitarEggs" && (Player.position - transform.position).sqrMagnitude > 8 * 8) {
			// Compares squared distances: under 10 means within about 3.16 units, where the
			// critter sneaks in with a tighter 0.1 arrival distance.
			if((Critter.transform.position - transform.position).sqrMagnitude < 10) {
				Critter.Behaviour = CritterMotor.BehaviourType.Sneaking;
				Critter.NodeArrivalDist = 0.1f;
			} else {
				Critter.Behaviour = CritterMotor.BehaviourType.Trotting;
			}
			Critter.Destination = transform;
		} else {
			Critter.NodeArrivalDist = 0.6f;
		}

		if(TrapZone.IsPointInBox(Critter.transform.position) && Bait == "FooxitarEggs") {
			SnapTrap();
		}
	}

	public void SnapTrap() {
		Tokens.SetBool("fox_been_trapped", true);

		Door.SetBool("Trapped", true);
		Trapped = true;
		Critter.Trapped = true;
		Critter.Destination = null;

		myState.State = "trapped";
		SaveStateRegistry.Register(myState);

		SendMessage("OnTrapped", null, SendMessageOptions.DontRequireReceiver);
		Invoke("PlaySnapSound", 0.6f);
		// PlayCrySound reschedules itself every 4 to 7 seconds until Update cancels it after
		// release.
		Invoke("PlayCrySound", 0.7f);
	}

	public void ReleaseTrap() {
		Door.SetBool("Trapped", false);
		Trapped = false;

		myState.State = string.Empty;
		SaveStateRegistry.Register(myState);
		// Start rereads the just-cleared state, which also empties Bait.
		Start();
		justFreed = true;
		Invoke("AnimalRun", 5);
	}

	void AnimalRun() {
		Critter.Trapped = false;
		// Sends the critter to its first waypoint, so Waypoints must hold at least one entry.
		Critter.Destination = Critter.Waypoints[0];
		justFreed = false;
	}

	void PlaySnapSound() {
		AudioManager.Play("WoodSnap", transform.position);
	}

	void PlayCrySound() {
		AudioManager.Play(CrySound, transform.position);
		Invoke("PlayCrySound", Random.Range(4f, 7f));
	}
}
