/*
 * Checks quest flags every frame to move Kaelen between schedules and reopen the shop once. After
 * the Anika conversation he packs his bags. 0.8 game days after the news is delivered, the journal
 * and news queue are updated and kai_store_open ends all further checks.
 */
using UnityEngine;
using Quarirex;

public class HelpApothecaryQuest_Kai : MonoBehaviour
{
    /// <summary>
    /// The static field holds the day the news flag was first seen and is shared by all instances.
    /// </summary>
    public static float dayQuestComplete = 0;

    void Update()
    {
        if (Tokens.GetBool("kai_store_open"))
            return;

        // While this flag stays set and the store is closed, the packing schedule is reapplied
        // every frame.
        if (Tokens.GetBool("q_help_apothecary_anika_convo_complete"))
        {
            var kai = GameObject.Find("Kaelen").GetComponent<NpcMotor>();
            kai.DisengageDestinationStates();
            kai.SetSchedule("Kaelen Packing Bags");
            kai.RefreshSchedule();
        }

        if (Tokens.GetBool("q_help_apothecary_news_delivered") && !Tokens.GetBool("initialTimeQuestCompleteIsSet"))
        {
            dayQuestComplete = TimeCycler.GameDaysPlayed;
            Tokens.SetBool("initialTimeQuestCompleteIsSet", true);
        }

        float currentDay = TimeCycler.GameDaysPlayed;

        // Example: news seen on day 3.1 reopens the shop once GameDaysPlayed reaches 3.9.
        if (Tokens.GetBool("initialTimeQuestCompleteIsSet") && Tokens.GetBool("q_help_apothecary_news_delivered") && currentDay >= dayQuestComplete + 0.8f)
        {
            Tokens.SetBool("q_help_apothecary_business_returned", true);
            QuestLog.Log("HelpApothecaryWithMoneyQuestTitle", "HelpApothecaryWithMoneyQuestLog6");
            var kai = GameObject.Find("Kaelen").GetComponent<NpcMotor>();
            kai.DisengageDestinationStates();
            kai.SetSchedule("Kaelen Regular");
            kai.RefreshSchedule();
            ShadianPost.NewsQueue.Add("NewsPotionseller");
            Tokens.SetBool("kai_store_open", true);
        }
    }
}
