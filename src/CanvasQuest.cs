/*
 * Drives the Canvas Kid quest as a chain of event handlers, each clearing the previous stage's
 * token and setting the next: FollowMe, HuntFabric, CraftTheCanvas, ShowHowToPaint,
 * WitnessedPainting, Finish. FollowMe takes the save lock and freezes time, and Finish releases
 * both, the freeze only once SeenEclipse is set. Update bridges the fabric stage by starting
 * crafting once two Fabric are held. The craftingTut coroutine walks the player through crafting
 * and painting, and advances the quest itself when a canvas appears.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CanvasQuest : MonoBehaviour {
  /// <summary>
  /// following makes Update set the follow target only once, and fabricHunt is true between
  /// HuntFabric and CraftTheCanvas.
  /// </summary>
  bool following, fabricHunt;

  void Awake() {
    EsEvents.AddEvent("CanvasQuest.FollowMe", FollowMe);
    EsEvents.AddEvent("CanvasQuest.HuntFabric", HuntFabric);
    EsEvents.AddEvent("CanvasQuest.CraftTheCanvas", CraftTheCanvas);
    EsEvents.AddEvent("CanvasQuest.ShowHowToPaint", ShowHowToPaint);
    EsEvents.AddEvent("CanvasQuest.WitnessedPainting", WitnessedPainting);
    EsEvents.AddEvent("CanvasQuest.Finish", Finish);
  }

  void FollowMe() {
    EsInput.SaveLock = true;
    NpcMotor npc = NpcMotor.GetNpc("Canvas Kid");
    TimeCycler.FreezeTime = true;
    npc.interactive.enabled = false;
    Tokens.SetBool("canvas_quest_in_progress", true);
    npc.Running = true;
    npc.SetSchedule("Canvas Quest");
    MusicManager.Play("Zhither Dance", MusicManager.TransitionType.PlayWhileFade, 1, 119f, 3f);
    QuestLog.Log("CanvasQuestTitle", "CanvasQuestLog1");
  }

  void HuntFabric() {
    NpcMotor kid = NpcMotor.GetNpc("Canvas Kid");
    kid.interactive.enabled = true;
    kid.SetFollowTarget(Quarirex.Player.t);
    kid.Behaviour = NpcMotor.BEHAVIOUR.FollowTarget;
    fabricHunt = true;
    Tokens.SetBool("searching_for_fabric", true);
  }

  void CraftTheCanvas() {
    NpcMotor kid = NpcMotor.GetNpc("Canvas Kid");
    kid.interactive.enabled = false;
    fabricHunt = false;
    Tokens.SetBool("searching_for_fabric", false);
    Tokens.SetBool("craft_the_canvas", true);
    // Running the tutorial as a coroutine lets it wait across frames for the conversation, the
    // inventory and paint mode.
    StartCoroutine(craftingTut());
  }

  void ShowHowToPaint() {
    Tokens.SetBool("craft_the_canvas", false);
    Tokens.SetBool("show_how_to_paint", true);
  }

  void WitnessedPainting() {
    NpcMotor kid = NpcMotor.GetNpc("Canvas Kid");
    Tokens.SetBool("show_how_to_paint", false);
    Tokens.SetBool("witnessed_painting", true);
    kid.Behaviour = NpcMotor.BEHAVIOUR.ApproachPlayer;
    MusicManager.Play("Zhither Dance", MusicManager.TransitionType.PlayWhileFade, 100, 119f, 3f);
  }

  void Finish() {
    NpcMotor kid = NpcMotor.GetNpc("Canvas Kid");
    if (Tokens.GetBool("SeenEclipse"))
      TimeCycler.FreezeTime = false;
    kid.interactive.enabled = true;
    Tokens.SetBool("witnessed_painting", false);
    if (!Tokens.GetBool("gave_canvas"))
      kid.Running = false;
    kid.SetSchedule("Canvas Kid Regular");
    // The easel prompt appears only when no paintings exist yet, with a mouse or controller button
    // depending on Xmode.
    if (PaintingManager.Paintings.Count == 0) {
      if (!EsInput.Xmode) {
        DialogueInterpreter.ShowTutorialButtonLocalized("Retrieveyease", "mouse0");
      } else {
        DialogueInterpreter.ShowTutorialButtonLocalized("Retrieve your easel", "xboxControllerButtonA");
      }
    }
    Tokens.SetBool("canvas_kid_quest_completed", true);
    Tokens.SetBool("canvas_quest_in_progress", false);
    kid.Behaviour = NpcMotor.BEHAVIOUR.FollowSchedule;
    EsInput.SaveLock = false;
  }

  void Update() {
    if (Tokens.GetBool("canvas_kid_quest_completed"))
      return;

    if (!following && fabricHunt) {
      NpcMotor kid = NpcMotor.GetNpc("Canvas Kid");
      kid.SetFollowTarget(Quarirex.Player.t);
      following = true;
    }

    // CraftTheCanvas clears searching_for_fabric, so this fires once even though Update runs every
    // frame.
    if (Tokens.GetBool("searching_for_fabric") && Inventory.GetItem("Fabric").amount >= 2) {
      CraftTheCanvas();
    }

  }

  private IEnumerator craftingTut() {
    // Waits for any open conversation to close before showing the tutorial.
    while (EsInput.ConvoMode)
      yield return null;
    if (!EsInput.Xmode) {
      DialogueInterpreter.ShowTutorialButtonLocalized("opicacanv", "TabButton");
    } else {
      DialogueInterpreter.ShowTutorialButtonLocalized("opicacanv", "xboxControllerButtonB");
    }
    Inventory.NewSchematics.Add(Inventory.GetSchematic("Canvas"));
    // If a Canvas appears before the inventory is opened, the player crafted it unaided, so the
    // hint is skipped and the quest advances directly.
    while (!EsInput.InvToggle) {
      if (Inventory.GetItem("Canvas").amount > 0) {
        ShowHowToPaint();
        yield break;
      }
      yield return null;
    }
    var craftBoxTutImg = InventoryTutorial.instance.CraftingBoxTut;
    RectTransform craftBoxRect = craftBoxTutImg.rectTransform;
    Vector3 end = InventoryUi.instance.bigCraftButton.transform.position;
    // The hint image slides up from 700 units below the big craft button to the button over one
    // second.
    Vector3 start = end + Vector3.down * 700;
    TweenManager.Tween("craft box tut", craftBoxTutImg, (v3) => craftBoxRect.position = v3, start, end, 1);
    craftBoxTutImg.gameObject.SetActive(true);
    yield return new WaitForSeconds(0.2f);
    // The hint stays visible until the expanded craft panel becomes active.
    while (!InventoryUi.instance.bigCraftButton.Expanded.activeSelf)
      yield return null;
    craftBoxTutImg.gameObject.SetActive(false);
    while (Inventory.GetItem("Canvas").amount == 0)
      yield return null;
    InventoryTutorial.instance.PaintTut.gameObject.SetActive(true);
    ShowHowToPaint();
    // The paint tutorial stays up until the player enters paint mode.
    while (!EsInput.PaintMode)
      yield return null;
    InventoryTutorial.instance.PaintTut.gameObject.SetActive(false);
  }
}
