/*
 * Polls quest tokens every frame to advance the vermin quest: it logs and flags reaching seven
 * sticks, keeps the NPC on the fence-fixing schedule for 0.7 game days after patching starts, then
 * flags the fence built, moves him to the garden schedule and disables itself.
 */
using UnityEngine;
using Quarirex;

public class VerminStealingQuest_Fynn : MonoBehaviour
{
    /// <summary>
    /// Game day on which patching started, recorded once and guarded by the
    /// initialTimeSticksReceivedIsSet token.
    /// </summary>
    public static float daySticksReceived = 0;

    private void Update() {
        if (Tokens.GetBool("q_vermin_sticks_collecting") && !Tokens.GetBool("q_vermin_sticks_collected")) {
            Item sticksCheck = Inventory.GetItem("Stick");
            if (sticksCheck != null && sticksCheck.amount >= 7) {
                QuestLog.Log("VerminStealingQuestTitle", "VerminStealingQuestLog2", false);
                Tokens.SetBool("q_vermin_sticks_collected", true);
            }
        }

        if(Tokens.GetBool("q_vermin_patching_fence")) {
            if(!Tokens.GetBool("initialTimeSticksReceivedIsSet")) {
                daySticksReceived = TimeCycler.GameDaysPlayed;
                Tokens.SetBool("initialTimeSticksReceivedIsSet", true);
            }

            var time = TimeCycler.GameDaysPlayed;
            // For example, patching that starts on day 2.1 completes once GameDaysPlayed reaches
            // 2.8.
            if (time >= daySticksReceived + 0.7f) {
                Tokens.SetBool("q_vermin_fence_built", true);
                QuestLog.Log("VerminStealingQuestTitle", "VerminStealingQuestLog4", false);
            }

            // Re-applied every frame until the fence is built.
            if(Tokens.GetBool("q_vermin_patching_fence") && !Tokens.GetBool("q_vermin_fence_built")) {
                var fynn = GameObject.Find("Fynn").GetComponent<NpcMotor>();
                fynn.SetSchedule("Fynn Fix Fence");
                fynn.RefreshSchedule();
            }
        }

        if (Tokens.GetBool("q_vermin_fence_built")) {
            this.enabled = false; //Deactivate this script to prevent the schedule from being overridden by this script
            var fynn = GameObject.Find("Fynn").GetComponent<NpcMotor>();
            fynn.SetSchedule("Fynn Garden");
            fynn.RefreshSchedule();
        }
    }
}
