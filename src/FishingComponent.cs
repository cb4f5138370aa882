/*
 * Runs one fishing session as a per-frame state machine driven by Update: a session moves from
 * started, to aim, to casting, to waiting for a strike, then to reeling and reel-in, and ends when
 * the fish is caught or the line breaks. StartFishing sets up the pole and claims an area;
 * StopFishing tears everything down and hands control back to the player. RestartFishing resets
 * the pole for another cast with the same bait. Every outcome window is opened with RestartFishing
 * as its callback, and the state is parked on Inactive or a no-op state until the window calls
 * back. The hook time, cast progress and strike all share current_time and hit_location.
 */
using UnityEngine;
using Quarirex;

public class FishingComponent : MonoBehaviour
{
	public enum FishingState
	{
		Inactive,
		Started,
		Aim,
		Casting,
		WaitingForStrike,
		Reeling,
		Reel_In,
		CaughtFish,
		LineBroke,
	}

	/// <summary>
	/// Selects which Process method Update runs. Inactive also means no session for IsFishing, even
	/// while an area is still held during a popup.
	/// </summary>
	FishingState state;
	public FishingState GetState() { return state; }

	string current_bait = string.Empty;

	public GameObject fishing_pole_position;
	public AudioSource ReelingSource;
	public GameObject LineSnapUI, FishGotAwayUI, NoWaterUI, NoBaitUI;
	FishingArea current_area;
	Fish current_fish;
	FishData current_fish_data;
	FishingBobber fishing_bobber;
	FishingPoleData current_pole_data;
	FishingPole fishing_pole;

	GameObject aim;
	RaycastHit hit_location;
	bool hit_location_set;
	/// <summary>
	/// Holds the Water and Terrain layer bits, so the aim raycast can land on either surface.
	/// </summary>
	int collision_mask;
	int water_mask;

	/// <summary>
	/// The cast arc takes this many seconds to travel from the pole to the aim point.
	/// </summary>
	float cast_time = 1.5f;
	float line_gravity_start = 5f;
	float line_gravity_reeling = 1f;

	//lerp between start pos / end pos (Aim state set by ProcessAim) when casting
	Vector3 line_pos_start_lerp = Vector3.zero;
	Vector3 line_pos_mid_lerp = Vector3.zero;
	int child_prefab_index;

	float current_time;

	/// <summary>
	/// Counts the fish the area reports as attracted at the landing point. If it is zero, the
	/// bobber is spawned without nibbling.
	/// </summary>
	int total_attracted;

	bool is_playing_music;
	string prev_music;

	/// <summary>
	/// Update writes this every frame, so the early return stops the fade tween from restarting
	/// each frame. Turning it on fades the volume up from 0 toward 0.3; turning it off fades from
	/// the current volume down to 0.
	/// </summary>
	bool playingReelingSound
	{
		set
		{
			if (value == m_playingReelingSound)
			{
				return;
			}
			if (value)
			{
				TweenManager.Tween("reelingSound", ReelingSource, x =>
				{
					ReelingSource.volume = x;
				}, 0, 0.3f, 0.25f);
			}
			else
			{
				TweenManager.Tween("reelingSound", ReelingSource, x =>
				{
					ReelingSource.volume = x;
				}, ReelingSource.volume, 0, 0.15f);
			}
			m_playingReelingSound = value;
		}
	}

	bool m_playingReelingSound;

	public FishingPoleData GetPole() { return current_pole_data; }
	public FishingBobber GetBobber() { return fishing_bobber; }

    public static FishingComponent instance;

    void OnEnable()
    {
        instance = this;
        collision_mask = 1<<LayerMask.NameToLayer("Water") | 1<<LayerMask.NameToLayer("Terrain"); // water & terrain
        water_mask = 1<<LayerMask.NameToLayer("Water"); // water
    }

    private void OnDisable()
    {
        // Only a held area means a live session, so disabling the component outside a session does
        // nothing.
        if(current_area)
            StopFishing();
    }

    public bool IsFishing()
    {
        if (state == FishingState.Inactive)
            return false;

        return true;
    }

	/// <summary>
	/// Refuses a null area, a null pole, empty bait, a session already running or an occupied area.
	/// It returns false without changing any state, and returns true only after the pole has been
	/// spawned.
	/// </summary>
	public bool StartFishing(FishingPoleData fishing_pole_data, FishingArea area, string bait)
	{
		if (!area || !fishing_pole_data || string.IsNullOrEmpty(bait))
			return false;

		if (IsFishing())
			return false;
		if (area.IsOccupied())
			return false;

		current_pole_data = fishing_pole_data;
		state = FishingState.Started;
		current_area = area;
		area.OnStartFishing(this);

		current_time = 0.0f;
		current_bait = bait;

		hit_location_set = false;

		fishing_pole = fishing_pole_data.CreatePole(fishing_pole_position);
		fishing_pole.SetLineGravity(line_gravity_start);

		return true;
	}

	public void StopFishing()
	{
		if (!current_area)
			return;

		// This runs before current_area is cleared, because RemoveFish needs the area to put the
		// hooked fish back into its school.
		RemoveFish();

		state = FishingState.Inactive;
		current_area.OnStopFishing(this);
		current_area = null;

		StopMusic();

		if (fishing_pole)
		{
			Destroy(fishing_pole.gameObject);
			fishing_pole = null;
		}

		if (fishing_bobber)
		{
			Destroy(fishing_bobber.gameObject);
			fishing_bobber = null;
		}

		if (aim)
		{
			Destroy(aim.gameObject);
			aim = null;
		}

        // Player control is restored on every teardown path, including a line that was removed
        // mid-reel.
        Player.motor.canControl = true;
    }

	/// <summary>
	/// Keeps the existing pole but resets its line, and removes the bobber, aim marker and any
	/// hooked fish. If the bait count is zero, it shows a modal and ends the whole session instead.
	/// </summary>
	public void RestartFishing()
	{
		if (Inventory.GetItem(current_bait).amount == 0)
		{
			string title = Localization.GetTranslation("OutOfBaitType");
			string body = Localization.GetTranslation("OutOfBaitTypeBody");
			DialogueInterpreter.OpenModalWindow(title, body, 24, "Close", "Okay", null, null, null, false, null);
			StopFishing();
			return;
		}

		StopMusic();

		RemoveFish();

		current_time = 0.0f;
		hit_location_set = false;

		if (fishing_pole)
		{
			fishing_pole.ResetPole();
			fishing_pole.SetLineGravity(line_gravity_start);
			fishing_pole.SetLineEnd(fishing_pole.transform.position);
		}

		if (fishing_bobber)
		{
			Destroy(fishing_bobber.gameObject);
			fishing_bobber = null;
		}

		if (aim)
		{
			Destroy(aim.gameObject);
			aim = null;
		}

		state = FishingState.Started;
	}

	void Update()
	{
		float delta_time = Time.deltaTime;

		// Exactly one phase handler runs per frame; Inactive, CaughtFish and LineBroke do nothing
		// while a popup waits for its callback.
		switch(state)
		{
		case FishingState.Inactive:
			break;

		case FishingState.Started:
			ProcessStarted(delta_time);
			break;

		case FishingState.Aim:
			ProcessAim(delta_time);
			break;

		case FishingState.Casting:
			ProcessCasting(delta_time);
			break;

		case FishingState.WaitingForStrike:
			ProcessStrike(delta_time);
			break;

		case FishingState.Reeling:
			ProcessReeling(delta_time);
			break;

		case FishingState.Reel_In:
			ProcessReel_In(delta_time);
			break;

		case FishingState.CaughtFish:
			ProcessCaughtFish(delta_time);
			break;

		case FishingState.LineBroke:
			ProcessLineBroke(delta_time);
			break;
		}

		// The reel sound plays only in the two reeling states while the action input is held.
		if (state == FishingState.Reeling || state == FishingState.Reel_In)
		{
			playingReelingSound = Input.GetMouseButton(0) || InControl.InputManager.ActiveDevice.Action1.IsPressed;
		}
		else
		{
			playingReelingSound = false;
		}
	}

	void ProcessStarted(float delta_time)
	{
		fishing_pole.SetLineEnd(fishing_pole.transform.position);

		float line_length = (fishing_pole.transform.position - fishing_pole.GetLineStartPos()).magnitude;
		fishing_pole.SetLineLength(line_length + 0.1f);

		current_time += delta_time;
		// Presses during the first 0.2 s of this state are ignored.
		if (current_time > 0.2f)
		{
			if (Input.GetMouseButtonDown(0) || InControl.InputManager.ActiveDevice.Action1.WasPressed)
			{
				current_time = 0f;
				state = FishingState.Aim;
			}
		}
	}

	void ProcessAim(float delta_time)
	{
		fishing_pole.SetLineEnd(fishing_pole.transform.position);

		if (!aim)
		{
			aim = Instantiate<GameObject>(current_pole_data.aimPrefab);
		}

		// On the first frame (current_time is still 0) or while the button is held, the aim
		// distance ping-pongs between min_length and max_length. For example, with min 5, max 15
		// and current_time 12, PingPong(12, 10) gives 8, so the aim point is 13 units ahead.
		if (Input.GetMouseButton(0) || InControl.InputManager.ActiveDevice.Action1.IsPressed || current_time == 0f)
		{
			//increase time
			current_time += delta_time * current_pole_data.casting_speed;

			//ping pong aim between min length & max length
			var aim_val = Mathf.PingPong(current_time, current_pole_data.max_length - current_pole_data.min_length) +
				current_pole_data.min_length;

			//aim forward from player
			Vector3 start_ray_up = Vector3.up * 20f;
			Vector3 dir = Vector3.ProjectOnPlane(transform.forward, Vector3.up).normalized;
			Vector3 start_ray = transform.position + (dir * aim_val) + start_ray_up;

			//raycast down and check for intersection
			float ray_dist = 50f;
			// The ray starts 20 units above the aim point and reaches 50 down; including triggers
			// lets a water trigger volume count as a hit.
			if (Physics.Raycast(start_ray, Vector3.down, out hit_location, ray_dist, collision_mask, QueryTriggerInteraction.Collide))
			{
				aim.transform.position = hit_location.point;
				hit_location_set = true;
			}
		}
		else if (hit_location_set)
		{
			// Releasing the button only casts once a hit has been found; without one, the aim
			// state keeps waiting.
			if (aim)
			{
				Destroy(aim.gameObject);
				aim = null;
			}

			line_pos_start_lerp = fishing_pole.GetLineEndPos();
			// The Bezier control point sits behind, above and to the right of the camera by
			// max_length each, which bends the cast into an arc.
			line_pos_mid_lerp = line_pos_start_lerp + (-Player.camTrans.forward) * current_pole_data.max_length
				+ Vector3.up * current_pole_data.max_length + Player.camTrans.right * current_pole_data.max_length;

			fishing_pole.SetLineLength(current_pole_data.max_length);
			fishing_pole.enable_IK = true;
			current_time = 0f;
			state = FishingState.Casting;
			fishing_pole.SetAnimationTrigger("Cast");
		}
	}

	void ProcessCasting(float delta_time)
	{
		// Normalises progress to 0–1 over cast_time; at 1.5 s, 0.75 s in gives 0.5.
		current_time += delta_time * (1.0f / cast_time);

		fishing_pole.SetLineEnd(GetBezierPoint(line_pos_start_lerp, line_pos_mid_lerp, hit_location.point, current_time));
		fishing_pole.SetLineLength((fishing_pole.GetLineStartPos() - hit_location.point).magnitude + 0.5f);

		total_attracted = 0;
		if (current_time >= 1f)
		{
			// Only a water hit proceeds. Landing on terrain opens the no-water window and parks
			// the session until RestartFishing.
			if (hit_location.collider.gameObject.layer == LayerMask.NameToLayer("Water"))
			{
				Vector3 closest_pos = current_area.GetCollider().ClosestPoint(hit_location.point);
				DebugDraw.DrawMarker(hit_location.point, 5f, Color.green, 10f, false);
				DebugDraw.DrawMarker(closest_pos, 2f, Color.red, 10f, false);

				closest_pos.y = hit_location.point.y;

				var hit_dist = (closest_pos - hit_location.point).sqrMagnitude;
				// hit_dist is already a squared distance and is squared again, so the check passes
				// when the horizontal offset to the area collider is under about 0.316. Only then
				// are fish attracted; otherwise the bobber still goes out but nothing nibbles.
				if (hit_dist * hit_dist < 0.01f)
				{
					if (current_area)
					{
						total_attracted = current_area.AttractFish(current_bait, hit_location.point + Vector3.down * 0.5f);
					}
					current_time = 0f;
					fishing_pole.SetLineEnd(hit_location.point);
					state = FishingState.WaitingForStrike;
				}
				else
				{
					current_time = 0f;
					fishing_pole.SetLineEnd(hit_location.point);
					state = FishingState.WaitingForStrike;
				}
			}
			else
			{
				//missed the water - restart
				DialogueInterpreter.OpenCustomWindow(NoWaterUI, RestartFishing);
				state = FishingState.Inactive;
			}
		}
	}

	//wait for fish to strike
	void ProcessStrike(float delta_time)
	{
		// The bobber is spawned lazily on the first frame of this state and is reused until a hook
		// or a restart destroys it.
		if (fishing_bobber == null)
		{
			fishing_bobber = Instantiate<FishingBobber>(current_pole_data.bobberPrefab);
			fishing_bobber.transform.position = hit_location.point;
			fishing_bobber.transform.rotation = Quaternion.identity;
			fishing_bobber.do_nibble = (total_attracted > 0) ? true : false;
		}

		fishing_pole.SetLineEnd(fishing_bobber.GetVisualPosition());

		if (Input.GetMouseButtonDown(0) || InControl.InputManager.ActiveDevice.Action1.WasPressed)
		{
			// A click while a strike is active hooks the fish; a click at any other time loses it.
			// If the strike has no fish or CreateFish returns nothing, the state stays unchanged.
			if (fishing_bobber.IsStrikeActive()) //did player click when the fish was striking?
			{
				SchoolChild striking_child = fishing_bobber.GetStrikingFish(); //success! the player caught the right fish
				if (striking_child)
				{
					child_prefab_index = striking_child.GetChildIndex();
					current_fish_data = striking_child.GetFishData();
					current_fish = current_fish_data.CreateFish(current_area);
					if (current_fish)
					{
						current_fish.transform.position = striking_child.transform.position;
						current_fish.transform.rotation = striking_child.transform.rotation;
						current_fish.transform.localScale = striking_child.transform.lossyScale;
						// The hooked fish replaces the school child at the child's exact
						// transform, and the child is removed from the area so it is not shown
						// twice.
						current_fish.HookFish(fishing_pole);

						Destroy(fishing_bobber.gameObject);
						fishing_bobber = null;

						//remove the fish we hooked from the school child list
						current_area.RemoveFish(striking_child);

						StartMusic();

						state = FishingState.Reeling;
						fishing_pole.canShake = true;
					}
				}
			}
			else
			{
				//player missed fish striking - restart
				DialogueInterpreter.OpenCustomWindow(FishGotAwayUI, RestartFishing);
				state = FishingState.Inactive;
			}
		}
	}

	void ProcessReeling(float delta_time)
	{
		FishingLine line = fishing_pole.GetLine();
		if (!line)
		{
			//line was removed
			StopFishing();
			return;
		}

		line.Gravity = line_gravity_reeling;
		// Pitch follows the inverse of tension, remapped and then clamped to 0.9–1.2.
		ReelingSource.pitch = Mathf.Clamp(ExtensionMethods.Remap(1f / line.Tension, 0f, 3f, 0f, 1f), 0.9f, 1.2f);

		if (Input.GetMouseButton(0) || InControl.InputManager.ActiveDevice.Action1.IsPressed)
		{
			if (Input.GetMouseButton(0) || InControl.InputManager.ActiveDevice.Action1.IsPressed)
			{
				// While reeling a live fish, the line shortens only while tension is below 0.25,
				// so holding the button against a pulling fish gains no line.
				if (line.Tension < 0.25f)
				{
					float line_length = fishing_pole.GetLineLength();
					line_length -= current_pole_data.reeling_speed * delta_time;
					fishing_pole.SetLineLength(line_length);
				}
			}

			fishing_pole.SetAnimationBool("Reeling", true);
		}
		else
		{
			fishing_pole.SetAnimationBool("Reeling", false);
		}

		// Stamina is checked before durability, so a fish that tires out on the same frame the
		// line reaches zero durability is still landed.
		if (current_fish.GetCurrentStamina() <= 0f)
		{
			//fish is caught
			AIComponent ai = current_fish.GetComponent<AIComponent>();
			if (ai && current_fish_data.caught_state)
			{
				AIState caught_state = UnityEngine.Object.Instantiate<AIState>(current_fish_data.caught_state);
				ai.PushState(caught_state);
			}

			fishing_pole.canShake = false;

			StopMusic();

			state = FishingState.Reel_In;
			fishing_pole.SetAnimationBool("Reeling", false);
		}
		else
		{
			//line snapped
			if (line.GetDurability() <= 0f)
			{
				AudioManager.Play("LineSnap");

				// A snapped line costs the bait, and RemoveFish with its default argument returns
				// the fish to the school.
				Inventory.RemoveItem(current_bait);
				DialogueInterpreter.OpenCustomWindow(LineSnapUI, RestartFishing);

				if (fishing_pole)
				{
					fishing_pole.ResetPole();
					fishing_pole.SetLineGravity(line_gravity_start);
					fishing_pole.SetLineEnd(fishing_pole.transform.position);
					fishing_pole.canShake = false;
				}

				RemoveFish();

				state = FishingState.LineBroke;
				fishing_pole.SetAnimationBool("Reeling", false);
			}
		}
	}

	void ProcessReel_In(float delta_time)
	{
		FishingLine line = fishing_pole.GetLine();
		if (!line)
		{
			//line was removed
			StopFishing();
			return;
		}

		if (Input.GetMouseButton(0) || InControl.InputManager.ActiveDevice.Action1.IsPressed)
		{
			// Once the fish is spent, the line shortens at reeling_speed whatever the tension.
			float line_length = fishing_pole.GetLineLength();
			line_length -= current_pole_data.reeling_speed * delta_time;
			fishing_pole.SetLineLength(line_length);
		}

		// At a line length of 1 or less the catch completes. The bait is consumed, the fish is
		// destroyed without returning to the school, and the item is granted.
		if (fishing_pole.GetLineLength() <= 1f)
		{
			//successfully caught fish - show UI
			DialogueInterpreter.OpenCustomWindow(current_fish_data.CatchUiPrefab, RestartFishing);
			Inventory.RemoveItem(current_bait);
			fishing_pole.canShake = false;
			RemoveFish(false);
			state = FishingState.CaughtFish;

			Inventory.GiveItem(current_fish_data.nameID);

			// The Steam stat is stored even when reading it failed, in which case the count is
			// left unchanged.
			if (SteamManager.Initialized)
			{
				int fishCaught = 0;
				bool success = Steamworks.SteamUserStats.GetStat("FishCaught", out fishCaught);

				if (success)
				{
					fishCaught += 1;

					// now go ahead and increment our counter with the user delta
					Steamworks.SteamUserStats.SetStat("FishCaught", fishCaught);
				}

				Steamworks.SteamUserStats.StoreStats();
			}
		}
	}

	/// <summary>
	/// CaughtFish and LineBroke wait for the popup to call RestartFishing.
	/// </summary>
	void ProcessCaughtFish(float delta_time)
	{
		//UI shown instead
	}

	void ProcessLineBroke(float delta_time)
	{
		//UI shown instead
	}

	/// <summary>
	/// Quadratic Bezier with t clamped to 0–1. At t = 0.5 the result is 0.25·start + 0.5·mid +
	/// 0.25·end.
	/// </summary>
	public static Vector3 GetBezierPoint(Vector3 start, Vector3 mid, Vector3 end, float t)
	{
		t = Mathf.Clamp01(t);
		float oneMinusT = 1f - t;

		return
			oneMinusT * oneMinusT * start + //y for interpolation
			2f * oneMinusT * t * mid +
			t * t * end;
	}

	/// <summary>
	/// Does nothing unless both a fish and an area are held. child_prefab_index, recorded at hook
	/// time, picks which school child to respawn at the fish's current transform.
	/// </summary>
	void RemoveFish(bool add_fish_back_to_school = true)
	{
		//remove current fish and add child back to fish area 
		if (current_fish && current_area)
		{
			if (add_fish_back_to_school)
			{
                current_area.AddFish(
                    child_prefab_index,
                    current_fish.transform.position,
                    current_fish.transform.rotation,
                    current_fish.transform.lossyScale);
			}

			Destroy(current_fish.gameObject);
			current_fish = null;
		}
	}

	void StartMusic()
	{
		// Only fish with reeling music switch tracks, and the name of the song playing before is
		// kept in prev_music.
		if (string.IsNullOrEmpty(current_fish_data.music_on_reeling) == false)
		{
			var current_song = MusicManager.GetCurrentSong();
			if (current_song != null)
			{
				prev_music = current_song.Name;
			}

			MusicManager.Play(current_fish_data.music_on_reeling, MusicManager.TransitionType.CrossFade, 100,
				0f, 0.25f);

			is_playing_music = true;
		}
	}

	void StopMusic()
	{
	}
}
