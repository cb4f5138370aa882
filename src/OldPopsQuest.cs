/*
 * Writes the quest's second and third journal entries once the quest is accepted. Each is added
 * when the player holds the OldPops or the AysunRing item, independently of the other.
 */
using UnityEngine;

public class OldPopsQuest : MonoBehaviour
{
    void Update()
    {
        // Each guard is a Tokens flag set right after logging, so each entry is written only once.
        if (Tokens.GetBool("q_pops_quest_accepted") && !Tokens.GetBool("questLogUpdated_pops"))
        {
            Quarirex.Item oldPops = Inventory.GetItem("OldPops");
            if (oldPops != null && oldPops.amount >= 1)
            {
                QuestLog.Log("OldPopsTitle", "OldPopsLog2");
                Tokens.SetBool("questLogUpdated_pops", true);
            }
        }

        if (Tokens.GetBool("q_pops_quest_accepted") && !Tokens.GetBool("questLogUpdated_ring"))
        {
            Quarirex.Item oldPopsRing = Inventory.GetItem("AysunRing");
            if (oldPopsRing != null && oldPopsRing.amount >= 1)
            {
                QuestLog.Log("OldPopsTitle", "OldPopsLog3");
                Tokens.SetBool("questLogUpdated_ring", true);
            }
        }
    }
}
