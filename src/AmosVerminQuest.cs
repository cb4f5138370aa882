/*
 * Runs a rescue quest through named events. QuestStart sets the started token and refreshes both
 * children's routines. JumpToLostChildren locks input and fades to black, and 2.6 s later
 * ArriveAtLostChildren moves the player to a marker, switches all three characters to their
 * reunion schedules and conversations, and fades back in. QuestComplete gives Amos a final
 * schedule, while Update grants the FamilyReunited achievement.
 */
using UnityEngine;
using Steamworks;

public class AmosVerminQuest : MonoBehaviour
{
	NpcMotor amosNpcMotor;
	NpcMotor lostBoyNpcMotor;
	NpcMotor lostGirlNpcMotor;
	bool reunitedAchievementPopped = false;


	void Start ()
	{
		EsEvents.AddEvent("AmosVerminQuest.JumpToLostChildren", JumpToLostChildren);
		EsEvents.AddEvent("AmosVerminQuest.ArriveAtLostChildren", ArriveAtLostChildren);
		EsEvents.AddEvent("AmosVerminQuest.QuestComplete", QuestComplete);
		EsEvents.AddEvent("AmosVerminQuest.QuestStart", QuestStart);

		// GameObject.Find returns null for a missing or inactive object, so these three names must
		// be active in the scene at Start.
		amosNpcMotor = GameObject.Find("Amos").GetComponent<NpcMotor>();
		lostBoyNpcMotor  = GameObject.Find("Lost Boy").GetComponent<NpcMotor>();
		lostGirlNpcMotor = GameObject.Find("Lost Girl").GetComponent<NpcMotor>();
	}

	void Update()
	{
		// The check runs only every 30th frame. The flag stops the achievement from being set and
		// stored twice, and nothing happens until Steam is initialized.
		if (Time.frameCount % 30 == 0)
		{
			if (Tokens.GetBool("FamilyReunited") && reunitedAchievementPopped == false && SteamManager.Initialized)
			{
				SteamUserStats.SetAchievement("FamilyReunited");
				SteamUserStats.StoreStats();
				reunitedAchievementPopped = true;
			}
		}
	}

	void QuestStart()
	{
		Tokens.SetBool("AmosVerminQuest_started", true);
		lostBoyNpcMotor.RefreshSchedule();
		lostGirlNpcMotor.RefreshSchedule();
	}

	void JumpToLostChildren()
	{
		EsInput.PlayerLock = true;
		NpcMotor amos = NpcMotor.GetNpc("Amos");
		Quarirex.Player.hud.Fade(Color.clear, Color.black, 2.5f, true);
		// The 2.6 s wait lets the 2.5 s fade to black finish before the player is moved.
		EsInvoke.Invoke(ArriveAtLostChildren, 2.6f);
	}

	void ArriveAtLostChildren()
	{
		Debug.Log("ArriveAtLostChildren");
		EsInput.PlayerLock = false;
		Transform tran = GameObject.Find("PlayerDest Children Found").transform;
		Quarirex.Player.position = tran.position;
		Quarirex.Player.t.eulerAngles = tran.transform.eulerAngles;
		amosNpcMotor.SetSchedule("Amos ChildrenFound");
		lostBoyNpcMotor.SetSchedule("Lost Boy ChildrenFound");
		lostGirlNpcMotor.SetSchedule("Lost Girl ChildrenFound");
		amosNpcMotor.InitializeFromSchedule();
		lostBoyNpcMotor.InitializeFromSchedule();
		lostGirlNpcMotor.InitializeFromSchedule();

		amosNpcMotor.transform.GetComponent<CanSpeak>().Conversation = "Amos 1";
		lostGirlNpcMotor.transform.GetComponent<CanSpeak>().Conversation = "LostGirl 1";

		Quarirex.Player.hud.Fade(Color.black, Color.clear, 2.5f, true);
	}

	void QuestComplete()
	{
		amosNpcMotor.SetSchedule("Amos QuestComplete");
		amosNpcMotor.RefreshSchedule();
	}

	void DelayedDisableInteractive(NpcMotor motor)
	{
		motor.interactive.enabled = false;
	}
}
