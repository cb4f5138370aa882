/*
 * Quest log window: QuestLogQuestButton holds the references of one list entry, and QuestLogUI
 * fills the list on Start. Active quests come first, in QuestLog order, then completed ones from
 * the last in the list to the first. EngageQuest highlights an entry, clears its star and writes
 * the quest's logs into logsBody. A coroutine keeps the window open until a close key or button is
 * pressed, then destroys it and closes the modal window.
 */
using System.Collections;
using System.Collections.Generic;
using Quarirex;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Quest stores the untranslated title key that EngageQuest matches against; Title and TitleEngaged
/// both show the translated title.
/// </summary>
public class QuestLogQuestButton : MonoBehaviour
{
    public string Quest;
    public GameObject EngagedArt;
    public Text Title;
    public Text TitleEngaged;
    public Graphic Star;
}


public class QuestLogUI : MonoBehaviour
{
    static QuestLogUI instance;
    public Transform quests;
    public TextMeshProUGUI logsBody;

    public GameObject QuestButtonPrefab;
    public GameObject CompletedQuestButtonPrefab;


    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        logsBody.text = string.Empty;

        //Add the active quests first
        foreach (QuestLog.Quest q in QuestLog.Quests)
        {
            if (q.isDone) { continue; }
            var go = Instantiate(QuestButtonPrefab, quests);
            var button = go.GetComponent<QuestLogQuestButton>();

            button.Quest = q.Title;
            string s = Localization.GetTranslation(q.Title);
            button.Title.text = s;
            button.TitleEngaged.text = s;

            // For active quests the star mirrors newLog.
            button.Star.gameObject.SetActive(q.newLog);
        }

        //Then the completed quests
        for (int i = QuestLog.Quests.Count - 1; i >= 0; i--)
        {
            QuestLog.Quest q = QuestLog.Quests[i];
            if (!q.isDone) continue;

            var go = Instantiate(CompletedQuestButtonPrefab, quests);
            var button = go.GetComponent<QuestLogQuestButton>();

            button.Quest = q.Title;
            string s = Localization.GetTranslation(q.Title);
            button.Title.text = s;
            button.TitleEngaged.text = s;
            button.Star.gameObject.SetActive(false); //NO NEW ON COMPLETED QUESTS
        }


        // Reopens the quest that was selected last time.
        if (string.IsNullOrEmpty(QuestLog.LastSelectedQuest) == false)
        {
            EngageQuest(QuestLog.LastSelectedQuest);
        }

        StartCoroutine(WaitForCloseInput());
    }

    public static void EngageQuest(string title)
    {
        foreach (var c in instance.quests.GetComponentsInChildren<QuestLogQuestButton>())
        {
            if (c.Quest == title)
            {
                c.EngagedArt.SetActive(true);
                c.Star.gameObject.SetActive(false);
                // Clearing newLog keeps the star off the next time Start builds the list.
                QuestLog.GetQuest(title).newLog = false;
            }
            else
            {
                c.EngagedArt.SetActive(false);
            }
        }

        QuestLog.Quest q = QuestLog.GetQuest(title);
        string content = string.Empty;

        // Builds the text newest log first. For a finished quest with three logs the result is the
        // fade tag, log 2, separator, newline, log 1, separator, newline, log 0. Every entry but
        // the oldest is followed by a centered faded "...", and a quest with no logs gives empty
        // text.
        int m = q.Logs.Count - 1;
        for (int i = m; i >= 0; i--)
        {
            if (i == m && q.isDone)
            {
                content += "<alpha=#66>";
            }

            if (i != m)
            {
                content += "\n";
            }
            // {newline} placeholders in the translated text become real line breaks.
            content += "<align=\"left\"><size=100%>" + Localization.GetTranslation(q.Logs[i]).Replace("{newline}", System.Environment.NewLine);
            if (i != 0)
            {
                content += "\n<alpha=#55><align=\"center\"><size=120%><b>...</b>";
            }
        }

        instance.logsBody.text = content;
        QuestLog.LastSelectedQuest = title;
    }

    System.Collections.IEnumerator WaitForCloseInput()
    {
        // Input is ignored for the first 0.2 s; after that the loop polls once per frame for J,
        // Escape, the pad's Action2 or its Command button.
        yield return new WaitForSeconds(0.2f);
        while (!Input.GetKeyDown(KeyCode.J) && !Input.GetKeyDown(KeyCode.Escape) && !InputManager.ActiveDevice.Action2.WasPressed && !InputManager.ActiveDevice.CommandWasPressed)
        {
            yield return null;
        }

        Destroy(gameObject);
        DialogueInterpreter.CloseModalWindow();
    }
}
