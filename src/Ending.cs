/*
 * Runs the game's ending. Once all four mother paintings are fulfilled, a messenger can be
 * summoned at Nava or Lyndow, and StartEnding fades out, parents the player to the sailing ship
 * and fades back in. EndSailingSequence fades out again, advances the clock, returns the player to
 * BackHomeSpawn, assigns unhung paintings to wall spots, hangs them and autosaves. The save and
 * pause locks taken in the first sequence are released only at the end of the second. The static
 * instance lets OnFulfilledMothersPainting be called without a reference, so it works only after
 * Awake has run.
 */
using System.Collections;
using Steamworks;
using UnityEngine;

public class Ending : MonoBehaviour {
  public GameObject Messenger;
  public Transform NavaSpawn, LyndowSpawn;

  static Ending instance;

  /// <summary>
  /// True only when all four mother-painting tokens are set; the first missing token returns false.
  /// </summary>
  bool MotherPaintingsFulfilled {
    get {
      if (!Tokens.GetBool("Mom Great Tree_fulfilled"))
        return false;
      if (!Tokens.GetBool("Mom Tiffmoor_fulfilled"))
        return false;
      if (!Tokens.GetBool("Mom Mountain_fulfilled"))
        return false;
      if (!Tokens.GetBool("Mom Top Floor_fulfilled"))
        return false;
      return true;
    }
  }

  public Animator ShipAnimator;
  public Transform ShipSpawn;
  public AudioSource SailingAudioSource;

  public ForwardByVelocity forwardByVelocity;

  public Transform BackHomeSpawn;

  public GameObject WakeFX;

  void Awake() {
    EsEvents.AddEvent("Ending.CallMessengerNava", CallMessengerNava);
    EsEvents.AddEvent("Ending.CallMessengerLyndow", CallMessengerLyndow);
    EsEvents.AddEvent("Ending.MessengerLeave", MessengerLeave);
    EsEvents.AddEvent("Ending.StartEnding", StartEnding);
    EsEvents.AddEvent("Ending.EndSailingSequence", EndSailingSequence);

    instance = this;
  }

  public static void OnFulfilledMothersPainting() {
    if (instance.MotherPaintingsFulfilled) {
      QuestLog.CompleteQuest("MomsQuestTitle", "MomsQuestLog2");
      QuestLog.Log("EndingQuestTitle", "EndingQuestLog0");
    }
  }

  void CallMessengerNava() {
    // No messenger is sent once ready_to_leave is set, or before every mother painting is
    // fulfilled.
    if (Tokens.GetBool("ready_to_leave") || !MotherPaintingsFulfilled)
      return;

    NpcMotor npc = Messenger.GetComponent<NpcMotor>();
    Messenger.transform.position = NavaSpawn.position;
    Messenger.SetActive(true);
    npc.Running = true;

  }

  void CallMessengerLyndow() {
    if (Tokens.GetBool("ready_to_leave") || !MotherPaintingsFulfilled)
      return;

    NpcMotor npc = Messenger.GetComponent<NpcMotor>();
    Messenger.transform.position = LyndowSpawn.position;
    Messenger.SetActive(true);
    npc.Running = true;
  }

  void MessengerLeave() {
    EsInvoke.ScaledInvoke(MessengerLeave2, 0.5f);
  }

  void MessengerLeave2() {
    NpcMotor npc = Messenger.GetComponent<NpcMotor>();
    npc.Running = false;
    npc.SetSchedule("Messenger Leave");
    npc.RefreshSchedule();
    messageDelivered = true;
  }

  bool messageDelivered;
  void Update() {
    // despawn the messenger when the player gets far enough away after the message is delivered.
    if (messageDelivered && Messenger.activeInHierarchy) {
      if (Vector3.Distance(Quarirex.Player.position, Messenger.transform.position) > 40) {
        Messenger.SetActive(false);
      }
    }
  }

  void StartEnding() {
    EsInput.SaveLock = true;
    StartCoroutine(EndingCo());
  }

  IEnumerator EndingCo() {
    QuestLog.CompleteQuest("EndingQuestTitle", "EndingQuestLog2");
    yield return new WaitForSeconds(0.2f);
    EsInput.InvLock = true;
    EsInput.PlayerLock = true;
    EsInput.PauseMenuLock = true;
    MusicManager.Play("B2 cue 1", MusicManager.TransitionType.FadeFirst, 300);
    AudioManager.EnterIndoors(false);
    Quarirex.Player.hud.Fade(Color.clear, Color.black, 4);
    yield return new WaitForSeconds(6f);

    // Trailblazer is granted only when Steam is initialized and the used any fast travel token was
    // never set.
    if (SteamManager.Initialized && !Tokens.GetBool("used any fast travel")) {
      SteamUserStats.SetAchievement("Trailblazer");
      SteamUserStats.StoreStats();
    }

    AudioManager.ExitIndoors();
    forwardByVelocity.IsEnabled = true;
    ShipAnimator.SetTrigger("Sail");
    // Parenting to ShipSpawn at zero local position carries the player with the sailing ship, with
    // the motor disabled until EndSailingSequenceCo re-enables it.
    Quarirex.Player.motor.transform.parent = ShipSpawn;
    Quarirex.Player.motor.transform.localPosition = Vector3.zero;
    Quarirex.Player.mouseLook.SetFacing(0, 0, true);
    Quarirex.Player.mouseLook.Settle();
    Quarirex.Player.motor.enabled = false;
    EsInput.PlayerLock = false;
    // The sail sound rises from 0 to 0.7 over 10 seconds, and the same tween key fades it back
    // down at the end.
    TweenManager.Tween("shipSailSound", SailingAudioSource, f => SailingAudioSource.volume = f, 0f, 0.7f, 10f);
    yield return new WaitForSeconds(2f);
    Quarirex.Player.hud.Fade(Color.black, Color.clear, 5);
    WakeFX.SetActive(true);
  }

  void EndSailingSequence() {
    StartCoroutine(EndSailingSequenceCo());
  }

  IEnumerator EndSailingSequenceCo() {
    Quarirex.Player.hud.Fade(Color.clear, Color.black, 7);
    TweenManager.Tween("shipSailSound", SailingAudioSource, f => SailingAudioSource.volume = f, 0.7f, 0f, 5f);
    yield return new WaitForSeconds(15f);

    // Advances to the next point 0.35 into a day: GameDaysPlayed 4.2 gives 4.35, while 4.6 is past
    // 4.35 and so gives 5.35.
    float newTime = Mathf.Floor(TimeCycler.GameDaysPlayed) + 0.35f;
    if (TimeCycler.GameDaysPlayed > newTime)
      newTime++;
    TimeCycler.GameDaysPlayed = newTime;
    Time.timeScale = 0.85f;
    Tokens.SetBool("back_home", true);

    Quarirex.Player.motor.transform.parent = null;
    Quarirex.Player.motor.transform.position = BackHomeSpawn.position;
    Quarirex.Player.mouseLook.SetFacing(0, BackHomeSpawn.eulerAngles.y, true);
    Quarirex.Player.mouseLook.Settle();
    Quarirex.Player.motor.enabled = true;
    EsInput.SaveLock = false;
    AudioManager.EnterIndoors(false);
    MusicManager.Play("Journey Begins", MusicManager.TransitionType.Instant, 100);
    Quarirex.Player.hud.Fade(Color.black, Color.clear, 6);

    // Paintings that were neither given away nor already hung get the spots rembrandtWall0,
    // rembrandtWall1 and so on in list order, before every hang spot hangs its painting.
    int n = 0;
    foreach (var painting in PaintingManager.Paintings) {
      if (painting.wasGiven || !string.IsNullOrEmpty(painting.HangSpot))
        continue;

      painting.HangSpot = "rembrandtWall" + n;
      n++;
    }

    if (SteamManager.Initialized) {
      SteamUserStats.SetAchievement("ThereandBack");
      SteamUserStats.StoreStats();
    }

    foreach (var spot in PaintingHangSpot.HangSpots)
      spot.HangPainting();

    // The autosave runs after the return home and the hanging, with SaveLock already released
    // above.
    SaveLoad.Autosave();
    EsInput.PauseMenuLock = false;
  }
}
