/*
 * When the check event fires and at least three LetterofReference items are held, logs the quest
 * step once and sets has_references.
 */
using UnityEngine;

public class AdmissionIntoNavaQuest : MonoBehaviour {
  void Start() {
    EsEvents.AddEvent("AdmissionIntoNavaQuest.HasReferencesCheck", HasReferencesCheck);
  }

  private void HasReferencesCheck() {
    if (Tokens.GetBool("has_references"))
      return;
    if (Inventory.GetItem("LetterofReference").amount >= 3) {
      QuestLog.Log("ReferencesQuestTitle", "ReferencesQuestLog2");
      Tokens.SetBool("has_references", true);
    }
  }
}
