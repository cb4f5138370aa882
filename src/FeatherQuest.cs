/*
 * A quarter second after the check event, logs the feather quest step and sets got_feathers once
 * the offer was heard and three Feathers are held.
 */
using UnityEngine;

public class FeatherQuest : MonoBehaviour {
  void Awake() {
    EsEvents.AddEvent("FeatherQuest.FeatherCheck", FeatherCheck);
  }

  void FeatherCheck() {
    EsInvoke.Invoke(DelayedCheck, 0.25f);
  }

  void DelayedCheck() {
    if (Tokens.GetBool("got_feathers"))
      return;

    if (Tokens.GetBool("heard_feather_offer") && Inventory.GetItem("Feather").amount >= 3) {
      QuestLog.Log("FeatherQuestTitle", "FeatherQuestLog1a");
      Tokens.SetBool("got_feathers", true);
    }
  }
}
