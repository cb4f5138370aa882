/*
 * Lets an NPC talk with the player and tidies up afterwards. Interaction calls Speak, which closes
 * open dialog windows, marks this NPC's motor as the speaking one and starts the conversation. It
 * also stops the NPC, turns it to face the player and steers the camera toward its head. LookAtNpc
 * keeps turning the view until time runs out or another motor starts speaking, and OnDisable
 * clears the same guider if the object is disabled first. OnSpeakEnded resumes a waiting
 * animation, plays the next farewell clip in turn, briefly locks interaction and then tries an
 * autosave.
 */
using System;
using System.Collections;
using Quarirex;
using UnityEngine;

public class CanSpeak : MonoBehaviour
{
	public string NameTag = "Default";

	public string Conversation;

	public bool UseMiscVOFolder;

	[HideInInspector]
	public int SpeakCount;

	private NpcMotor motor;

	[HideInInspector]
	public bool NoFarewell;

	public string[] Farewells;

	[NonSerialized]
	public bool wasDest1;

	private int farewellIndex;

	private Transform lookLeader;

	private void Awake()
	{
		motor = GetComponent<NpcMotor>();
	}

	private void OnDisable()
	{
		if (lookLeader != null)
		{
			Player.mouseLook.DisableMouseInput = false;
			UnityEngine.Object.Destroy(lookLeader.gameObject);
			lookLeader = null;
		}
	}

	public void Speak()
	{
		CustomUi customUi = UnityEngine.Object.FindObjectOfType<CustomUi>();
		if (customUi != null)
		{
			UnityEngine.Object.Destroy(customUi.gameObject);
			DialogueInterpreter.CloseModalWindow();
		}
		if (EsInput.ModalToggle)
		{
			DialogueInterpreter.CloseModalWindow();
		}
		DialogueInterpreter.speakingMotor = motor;
		DialogueInterpreter.lastSpeakingMotor = motor;
		ConversationManager.StartConversation(Conversation);
		motor.Stop();
		motor.LookTarget = Player.camTrans;
		motor.TurnToFace(Player.position);
		Player.cam.GetComponent<DofSelect>().Select(motor.HeadBone, false);
		// Field of view is tweened from its current value to 50 for the conversation.
		TweenManager.Tween("fov", Player.cam, delegate (float x)
		{
			Player.cam.fieldOfView = x;
		}, Player.cam.fieldOfView, 50f);
		SpeakCount++;
		if (!PlayRecorder.isPlayingBack)
		{
			StartCoroutine(LookAtNpc(4f));
		}
	}

	private void OnSpeakEnded(NpcMotor motor)
	{
		if (wasDest1)
		{
			if (motor.CurrentTask != null && motor.CurrentTask.destination != null)
			{
				motor.TurnToFace(motor.CurrentTask.destination.position + motor.CurrentTask.destination.transform.forward);
			}
			motor.animator.SetBool("Dest1", true);
		}
		wasDest1 = false;
		if (NoFarewell)
		{
			NoFarewell = false;
		}
		else if (Farewells != null && Farewells.Length > 0)
		{
			// Wraps the index, so farewells play in turn: with 3 entries the order is 0, 1, 2, 0
			// and so on.
			if (farewellIndex == Farewells.Length)
			{
				farewellIndex = 0;
			}
			if (!string.IsNullOrEmpty(Farewells[farewellIndex]))
			{
				AudioSource component = GetComponent<AudioSource>();
				string str = UseMiscVOFolder ? "Misc" : NameTag;
				// Clips load from Resources under the NameTag folder, or under Misc when
				// UseMiscVOFolder is set.
				component.clip= Resources.Load(str + "/" + Farewells[farewellIndex], typeof(AudioClip)) as AudioClip;
				component.Play();
			}
			farewellIndex++;
		}
		// Interaction stays locked for 1 scaled second, and the autosave attempt follows at 1.1 s,
		// after the unlock.
		InteractHandler.InteractionLock = true;
		EsInvoke.ScaledInvoke(delegate
		{
			InteractHandler.InteractionLock = false;
		}, 1f);
		EsInvoke.ScaledInvoke(new EsInvoke.Func(TryAutoSave), 1.1f);
	}

	private void TryAutoSave()
	{
		if (!EsInput.SaveLock)
		{
			SaveLoad.Autosave();
		}
	}

	private IEnumerator LookAtNpc(float duration)
	{
		float timer = 0f;
		Transform leader = new GameObject("Head Guider").transform;
		lookLeader = leader;
		leader.position = Player.headTrans.position;
		leader.rotation = Player.headTrans.rotation;
		Player.mouseLook.DisableMouseInput = true;
		// Stops early once a different motor becomes the speaking one.
		while (timer < duration && DialogueInterpreter.speakingMotor == motor)
		{
			timer += Time.deltaTime;
			Vector3 position = DialogueInterpreter.speakingMotor.HeadBone.position + Vector3.up * -0.2f;
			Quaternion to = Quaternion.LookRotation(position - leader.position);
			float ease = Mathfx.HumpHermite(0f, 2f, timer / duration);
			float angle = Quaternion.Angle(leader.rotation, to) * 0.01f;
			// Turn rate grows with the remaining angle: a 90° gap multiplies the step by 0.9, so
			// the view slows as it closes in.
			leader.rotation = Quaternion.Slerp(leader.rotation, to, ease * angle * Time.deltaTime);
			Player.mouseLook.SetFacing(leader.eulerAngles.x, leader.eulerAngles.y, true);
			yield return null;
		}
		Player.mouseLook.DisableMouseInput = false;
		UnityEngine.Object.Destroy(leader.gameObject);
		lookLeader = null;
		yield break;
	}

	private void OnInteract()
	{
		if (motor.interactive.isActiveAndEnabled)
		{
			Speak();
		}
	}
}
