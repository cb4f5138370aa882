/*
 * Runs the night drummer quest with Ranya and Alejo as event handlers that chain through delayed
 * invokes and coroutines. Most transitions fade the HUD to black, lock player input, move the
 * player and reschedule an NPC, then fade back in. ToUnderground sets isUnderground and takes the
 * save lock, and BackFromUnderground clears both and restores the time scale that FollowMe slowed.
 * Update keeps alejo_new_night set during part of the day and prompts Alejo to speak near the
 * elder area.
 */
using System.Collections;
using Steamworks;
using UnityEngine;

public class DrummerQuest : MonoBehaviour {
  public Transform GoWithRanyaPlayerSpawn, GoWithRanyaRanyaSpawn;
  public GameObject CuriousNoteUI;
  public Transform UndergroundSpawn, ElderArea, GoBackSpawn;

  /// <summary>
  /// This static flag is reset in Awake and toggled by the trips underground and back.
  /// </summary>
  public static bool isUnderground = false;

  void Awake() {
    EsEvents.AddEvent("DrummerQuest.GoWithRanya", GoWithRanya);
    EsEvents.AddEvent("DrummerQuest.ReadFirstFolk", ReadFirstFolk);
    EsEvents.AddEvent("DrummerQuest.GoUnderground", GoUnderground);
    EsEvents.AddEvent("DrummerQuest.GetGlowstones", GetGlowstones);
    EsEvents.AddEvent("DrummerQuest.WaitHere", WaitHere);
    EsEvents.AddEvent("DrummerQuest.FollowMe", FollowMe);
    EsEvents.AddEvent("DrummerQuest.AlejoArrivedAtElder", AlejoArrivedAtElder);
    EsEvents.AddEvent("DrummerQuest.GoBack", GoBack);
    EsEvents.AddEvent("DrummerQuest.FinalFadeBackIn", FinalFadeBackIn);
    isUnderground = false;
  }

  void Update() {
    // Sets the token while DayTime is strictly between 0.3 and 1; loading a save also sets it
    // through OnLoad.
    if (TimeCycler.DayTime > 0.3f && TimeCycler.DayTime < 1)
      Tokens.SetBool("alejo_new_night", true);
    if (Tokens.GetBool("elder_waiting")) {
      // While elder_waiting is set, Alejo is asked to speak on each frame that the player is
      // within 2 units of ElderArea.
      if (Vector3.Distance(Quarirex.Player.position, ElderArea.position) < 2) {
        NpcMotor.GetNpc("Alejo").GetComponent<CanSpeak>().Speak();
      }
    }
  }

  void OnEnable() {
    // Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled or destroyed
    // component from receiving load callbacks.
    SaveLoad.OnLoadGame += OnLoad;
  }

  void OnDisable() {
    SaveLoad.OnLoadGame -= OnLoad;
  }

  void OnLoad() {
    Tokens.SetBool("alejo_new_night", true);
  }

  void GoWithRanya() {
    EsInvoke.Invoke(GoWithRanya1, 0.2f);
  }

  void GoWithRanya1() {
    // The fade to black takes 3 seconds and the teleport comes 4 seconds later, so the move
    // happens behind a fully black screen.
    Quarirex.Player.hud.Fade(Color.clear, Color.black, 3f);
    EsInvoke.Invoke(GoWithRanya2, 4.0f);
  }

  void GoWithRanya2() {
    Quarirex.Player.hud.Fade(Color.black, Color.clear, 3f);
    Quarirex.Player.t.position = GoWithRanyaPlayerSpawn.position;
    // Only the yaw is copied from the spawn, so the player's current pitch and roll are kept.
    Vector3 ea = Quarirex.Player.t.eulerAngles;
    ea.y = GoWithRanyaPlayerSpawn.eulerAngles.y;
    Quarirex.Player.t.eulerAngles = ea;
    NpcMotor ranya = NpcMotor.GetNpc("Ranya");
    ranya.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
    ranya.TeleportNpc(GoWithRanyaRanyaSpawn.position, Quarirex.Player.headTrans.position, true);
    ranya.MakeVisible();
    Tokens.SetBool("go_with_ranya", true);
  }

  void ReadFirstFolk() {
    // After 0.1 seconds the modal cancel action is replaced, so closing the current window opens
    // the curious-note notification, whose own cancel then opens CuriousNoteUI.
    EsInvoke.Invoke(() => {
      DialogueInterpreter.ModalCancelAction = () => {
        EsInvoke.Invoke(FirstFolkNoteNotification, 0.1f);
      };
    }, 0.1f);
  }

  void FirstFolkNoteNotification() {
    var note = Localization.GetTranslation("curiousNote");
    var body = Localization.GetTranslation("curiousNoteBody");
    DialogueInterpreter.OpenModalWindow(note, body, 24, "Close", "Okay");
    DialogueInterpreter.ModalCancelAction = () => {
      EsInvoke.Invoke(OpenCuriousNote, 0.1f);
    };
  }
  void OpenCuriousNote() {
    DialogueInterpreter.OpenCustomWindow(CuriousNoteUI, null);
    QuestLog.Log("NightDrummerQuestTitle", "NightDrummerQuestLog6");
    Tokens.SetBool("alejo_meeting", true);
  }

  void GoUnderground() {
    StartCoroutine(ToUnderground());
  }

  void GetGlowstones() {
    StartCoroutine(GetGlowstoneCo());
  }

  IEnumerator GetGlowstoneCo() {
    yield return new WaitForSeconds(0.1f);
    EsInput.PlayerLock = true;
    Quarirex.Player.hud.Fade(Color.clear, Color.black, 1f);
    yield return new WaitForSeconds(2);
    Quarirex.Player.hud.Fade(Color.black, Color.clear, 1f);

    NpcMotor.GetNpc("Alejo").GetComponent<CanSpeak>().Speak();
  }

  IEnumerator ToUnderground() {
    isUnderground = true;
    EsInput.SaveLock = true;
    Quarirex.Player.hud.Fade(Color.clear, Color.black, 2f);
    AudioManager.EnterIndoors(false);
    yield return new WaitForSeconds(0.05f);
    EsInput.PlayerLock = true;
    yield return new WaitForSeconds(4);
    // Unused assets are unloaded while the screen is black, and the unload is skipped during a
    // scene load.
    if (!EsSceneManager.isLoading) {
      Resources.UnloadUnusedAssets();
    }

    NpcMotor alejo = NpcMotor.GetNpc("Alejo");
    alejo.SetSchedule("Alejo Underground");
    alejo.InitializeFromSchedule();
    MusicManager.Play("B2 ambience 1", MusicManager.TransitionType.FadeFirst, 120);
    Quarirex.Player.position = UndergroundSpawn.position;
    Quarirex.Player.mouseLook.SetFacing(15, UndergroundSpawn.eulerAngles.y, true);
    DayCycler.instance.fogVolume.gameObject.SetActive(false);
    // Moves GameDaysPlayed to 0.27 past a whole day, one day later when DayTime is already past
    // 0.27: GameDaysPlayed 3.6 with DayTime 0.6 gives 4.27, while GameDaysPlayed 3.1 with DayTime
    // 0.1 gives 3.27.
    TimeCycler.GameDaysPlayed = (TimeCycler.DayTime > 0.27f)
                              ? Mathf.Floor(TimeCycler.GameDaysPlayed) + 1.27f
                              : Mathf.Floor(TimeCycler.GameDaysPlayed) + 0.27f;
    yield return new WaitForSeconds(4);
    alejo.GetComponent<CanSpeak>().Speak();
    yield return new WaitForSeconds(2f);
    AudioManager.EnterIndoors(false);
    Inspiration.AddInspiration(1.85f);
  }

  void WaitHere() {
    EsInvoke.ScaledInvoke(() => {
      EsInput.PlayerLock = true;
    }, 0.1f);
    // The PlayerLock set here stays until FinalFadeBackIn2 clears it; AfterWait only fades back in
    // and sends Alejo to the player.
    EsInvoke.ScaledInvoke(AfterWait, 9);
  }

  void AfterWait() {
    Quarirex.Player.hud.Fade(Color.black, Color.clear, 2f);
    NpcMotor alejo = NpcMotor.GetNpc("Alejo");
    alejo.GetComponent<CanSpeak>().Conversation = "Alejo 1";
    alejo.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
  }

  void FollowMe() {
    NpcMotor alejo = NpcMotor.GetNpc("Alejo");
    // The slowed time scale lasts until BackFromUnderground sets it back to 1.
    Time.timeScale = 0.85f;
    alejo.SetSchedule("Alejo To Elder");
    alejo.RefreshSchedule();
  }

  void AlejoArrivedAtElder() {
    Tokens.SetBool("elder_waiting", true);
  }

  void GoBack() {
    StartCoroutine(BackFromUnderground());
  }

  IEnumerator BackFromUnderground() {
    Quarirex.Player.hud.Fade(Color.clear, Color.black, 2f);
    AudioManager.ExitIndoors();
    yield return new WaitForSeconds(0.05f);
    EsInput.PlayerLock = true;
    yield return new WaitForSeconds(3);

    // The achievement is recorded only when Steam is initialized, and StoreStats sends the change
    // to Steam.
    if (SteamManager.Initialized) {
      SteamUserStats.SetAchievement("FriendoftheFirstFolk");
      SteamUserStats.StoreStats();
    }

    NpcMotor alejo = NpcMotor.GetNpc("Alejo");
    alejo.SetSchedule("Alejo Gone Back");
    alejo.InitializeFromSchedule();
    MusicManager.Play("Blossom", MusicManager.TransitionType.FadeFirst, 25);
    Quarirex.Player.position = GoBackSpawn.position;
    Quarirex.Player.mouseLook.SetFacing(15, GoBackSpawn.eulerAngles.y, true);
    DayCycler.instance.fogVolume.gameObject.SetActive(true);
    isUnderground = false;
    yield return new WaitForSeconds(2);
    alejo.GetComponent<CanSpeak>().Speak();
    EsInput.SaveLock = false;
    Time.timeScale = 1;
    Quarirex.Player.motor.SpeedMultiplier = 1f;
  }

  void FinalFadeBackIn() {
    // alejo_meeting is cleared at once, while the fade-in and the input release come one second
    // later.
    EsInvoke.Invoke(FinalFadeBackIn2, 1f);
    Tokens.SetBool("alejo_meeting", false);
  }
  void FinalFadeBackIn2() {
    Quarirex.Player.hud.Fade(Color.black, Color.clear, 2);
    EsInput.PlayerLock = false;
    Quarirex.Player.mouseLook.DisableMouseInput = false;
  }
}
