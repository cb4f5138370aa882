/*
 * Checks the inventory each frame once two quest flags are set. It writes one journal entry when
 * the player holds at least 5 Roots and another when they hold at least 1 BlackThistle.
 */
using UnityEngine;

public class FortuneTeller_GatherItems : MonoBehaviour
{
    /// <summary>
    /// These guards are plain fields, so the once-only rule lasts only as long as this instance
    /// does.
    /// </summary>
    bool weedsQuestLogUpdated = false;
    bool thistleQuestLogUpdated = false;

    void Update()
    {
        if (Tokens.GetBool("q_fortune_pick_weeds_started") && !weedsQuestLogUpdated)
        {
            var weeds = Inventory.GetItem("Roots");
            if (weeds != null && weeds.amount >= 5)
            {
                QuestLog.Log("FortuneTellerTitle", "FortuneTellerLog6");
                weedsQuestLogUpdated = true;
            }
        }

        if (Tokens.GetBool("q_fortune_accepted_thistle_picking") && !thistleQuestLogUpdated)
        {
            var thistles = Inventory.GetItem("BlackThistle");
            if (thistles != null && thistles.amount >= 1)
            {
                QuestLog.Log("FortuneTellerTitle", "FortuneTellerLog5");
                thistleQuestLogUpdated = true;
            }
        }
    }
}
