/*
 * Keeps a static list of quests identified by title, each holding an ordered log of message keys.
 * Log waits in 4-second retries while the HUD fader is more than 10% opaque. It then either
 * creates the quest or appends an unseen message, and sends a localized notification.
 * CompleteQuest adds a final entry once, counts the completion and reports it to Steam stats when
 * Steam is initialized. Log also stores a popup action that a caller can run later to show the
 * latest message in a modal window.
 */
using UnityEngine;
using System;
using Quarirex;
using System.Collections.Generic;
using System.Linq;

public class QuestLog
{
    [Serializable]
    public class Quest
    {
        public string Title;
        public List<string> Logs = new List<string>();
        public bool isDone;
        public bool newLog;

        public Quest(string title, string firstLog)
        {
            Title = title;
            Logs.Add(firstLog);
            newLog = true;
        }
        
        /// <summary>
        /// Creates a quest with an empty log; CompleteQuest uses this for a quest that was never
        /// logged.
        /// </summary>
        public Quest(string title)
        {
            Title = title;
            newLog = true;
        }
    }

    public static List<Quest> Quests = new List<Quest>();

    public static string LastSelectedQuest;

    public static void Log(string title, string message, bool forceLogEvenIfBlack = false)
    {
        if (!forceLogEvenIfBlack)
        {
            if (Player.hud.fader.color.a > 0.1f)
            {
                // The retry omits the force flag, so it keeps rescheduling every 4 seconds until
                // the fader alpha is 0.1 or lower.
                EsInvoke.Invoke(() => Log(title, message), 4);
                return;
            }
        }

        Quest quest = Quests.FirstOrDefault(o => o.Title == title);

        if (quest == null)
        {
            Quests.Add(new Quest(title, message));

            string notifyText = "\"" + Localization.GetTranslation(title) + "\"";

            DialogueInterpreter.Notify(notifyText, "quest_icon", "QuestUpdate");
        }
        else if (!quest.Logs.Contains(message) && !quest.isDone)
        {
            // Once the later step is logged, the earlier step is dropped, so a late log 4 never
            // appears after log 5.
            if (message == "NightDrummerQuestLog4" && quest.Logs.Contains("NightDrummerQuestLog5"))
            {
                return;
            }

            if (message == "TopFloorQuestLog2" && quest.Logs.Contains("TopFloorQuestLog3"))
            {
                return;
            }

            quest.Logs.Add(message);

            string notifyText = "\"" + Localization.GetTranslation(title) + "\"";
            notifyText = notifyText + " " + Localization.GetTranslation("quest_updated");

            DialogueInterpreter.Notify(notifyText, "quest_icon", "QuestUpdate");

            quest.newLog = true;
        }

        // The journal tutorial appears only the first time any Log call gets past the fader check.
        if (!Tokens.GetBool("shownJournalTut"))
        {
            DialogueInterpreter.ShowTutorialButtonLocalized("Journal", "JButton", false);
        }

        Tokens.SetBool("shownJournalTut", true);
        // Each call overwrites this action; QuestModalPopup clears it after the window opens.
        QuestModalPopupAction = () => QuestModalPopup(title, message);
    }

    public static void CompleteQuest(string title, string finalLog)
    {
        Quest quest = Quests.FirstOrDefault(o => o.Title == title);

        if (quest == null)
        {
            Quests.Add(new Quest(title));
            quest = Quests.FirstOrDefault(o => o.Title == title);
        }

        // A finished quest returns here, so CompletedQuests counts each quest at most once while
        // it stays in Quests.
        if (quest.isDone)
        {
            return;
        }

        quest.Logs.Add(finalLog);
        quest.isDone = true;

        string notifyText = "\"" + Localization.GetTranslation(title) + "\"";
        notifyText = notifyText + " " + Localization.GetTranslation("quest_complete");

        DialogueInterpreter.Notify(notifyText, "quest_icon", "QuestComplete");

        CompletionPercentage.CompletedQuests++;

        if (SteamManager.Initialized)
        {
            Steamworks.SteamUserStats.SetStat("QuestsCompleted", CompletionPercentage.CompletedQuests);
            Steamworks.SteamUserStats.StoreStats();
        }
    }

    public static System.Action QuestModalPopupAction = null;

    static void QuestModalPopup(string title, string message)
    {
        DialogueInterpreter.OpenModalWindow(Localization.GetTranslation(title), Localization.GetTranslation(message), 24, "Close", "Okay", null, null, null, false);
        QuestModalPopupAction = null;
    }

    public static Quest GetQuest(string title)
    {
        return Quests.FirstOrDefault(o => o.Title == title);
    }
}
