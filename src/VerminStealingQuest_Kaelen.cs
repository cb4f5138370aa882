/*
 * Reacts to the vermin conversation whose first line is VerminStealingTalk1 ending or being
 * interrupted. An interruption always marks the NPCs alerted and the talk overheard; a normal
 * finish does so only the first time, and alerts them only if Kaelen is within distToAlertNPCs of
 * the player. Either way Kaelen's destination states are disengaged and he is put on the storm-off
 * schedule. Handlers are attached to BarkManager events in OnEnable and detached in OnDisable,
 * which also clears Kai's bark set.
 */
using UnityEngine;
using Quarirex;

public class VerminStealingQuest_Kaelen : MonoBehaviour {

    public float distToAlertNPCs = 5f;

    private void OnEnable() {
        BarkManager.OnInterruptedConversation += OnInterruptConversation;
        BarkManager.OnFinishConversation += OnFinishConversation;
    }

    private void OnDisable() {
        BarkManager.OnInterruptedConversation -= OnInterruptConversation;
        BarkManager.OnFinishConversation -= OnFinishConversation;
        var kai = NpcMotor.GetNpc("Kai");
        kai.canBark.ClearBarkSet();
    }

    /// <summary>
    /// The count check comes first so an empty conversation is ignored instead of throwing on index
    /// 0.
    /// </summary>
    private void OnInterruptConversation(CanBark.BarkConversation barkConvo) {
        if (barkConvo.conversation.Count > 0 && barkConvo.conversation[0] == "VerminStealingTalk1") {
            Tokens.SetBool("q_vermin_conversation_interrupted", true);
            Tokens.SetBool("q_vermin_npcs_alerted", true);
            Tokens.SetBool("q_vermin_conversation_overheard", true); //Guarantee it gets set in case conversation is interrupted
            var kaelen = NpcMotor.GetNpc("Kaelen");
            var kai = NpcMotor.GetNpc("Kai");
            kai.canBark.ClearBarkSet();
            kaelen.canBark.ClearBarkSet();
            QuestLog.Log("VerminStealingQuestTitle", "VerminStealingQuestLog6", false);
            kaelen.DisengageDestinationStates();
            kaelen.SetSchedule("Kaelen Storm Off");
            kaelen.RefreshSchedule();
        }
    }

    private void OnFinishConversation(CanBark.BarkConversation barkConvo) {
        var kaelen = NpcMotor.GetNpc("Kaelen");
        // The overheard token makes the log entry and distance check run at most once, and an
        // earlier interruption already sets it.
        if (barkConvo.conversation.Count > 0 && barkConvo.conversation[0] == "VerminStealingTalk1" && !Tokens.GetBool("q_vermin_conversation_overheard")) {
            Tokens.SetBool("q_vermin_conversation_overheard", true);
            QuestLog.Log("VerminStealingQuestTitle", "VerminStealingQuestLog6", false);
            // This is a squared distance, so it is compared with the squared alert distance.
            float distance = (kaelen.transform.position - GameManager.instance.player.GetComponent<CharacterController>().transform.position).sqrMagnitude;
            // With the default of 5 the limit is 25, so Kaelen 4 units from the player gives 16
            // and alerts the NPCs.
            if (distance <= distToAlertNPCs * distToAlertNPCs) {
                Tokens.SetBool("q_vermin_npcs_alerted", true);
                Debug.Log("Alerted NPCs " + distance);
            } else {
                Debug.Log("Didn't alert NPCs " + distance);
            }
        }
        // Runs only when the vermin conversation finishes.
        if (barkConvo.conversation.Count > 0 && barkConvo.conversation[0] == "VerminStealingTalk1") {
            kaelen.DisengageDestinationStates();
            kaelen.SetSchedule("Kaelen Storm Off");
            kaelen.RefreshSchedule();
        }
    }

}
