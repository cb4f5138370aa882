/*
 * Logs the sticks quest's second step whenever a pickup leaves at least three sticks while the
 * quest is active and not yet marked done.
 */
using UnityEngine;
using Quarirex;

public class SticksQuest : MonoBehaviour {

    private void OnEnable() {
        Inventory.OnGotItem += HasSticks;
    }
    private void OnDisable() {
        Inventory.OnGotItem -= HasSticks;
    }

    private void HasSticks() {
        if(Tokens.GetBool("getting_sticks") && !Tokens.GetBool("got_sticks")) {
            Item sticksCheck = Inventory.GetItem("Stick");
            if(sticksCheck != null && sticksCheck.amount >= 3) {
                QuestLog.Log("SticksQuestTitle", "SticksQuestLog2", false);
            }
        }
    }
}
