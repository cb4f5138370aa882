/*
 * Drives Meira's talk, her barks, the quest journal and the conversation metadata scripts through
 * GameHost input and console commands. Results are read from dialogue text, choice buttons,
 * tokens, inventory counts and quest logs. BubbleLog is added as a scene component so that it
 * records, every frame, each bark bubble's text in the order it appears. Handlers attached for
 * counting are detached in finally blocks. The metadata test sets its own tokens and Twine count
 * first, so its results don't depend on what earlier tests left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quarirex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TalkTests
    {
        static string Line => GameManager.instance.guiDia.SpeakText.text;
        /// <summary>
        /// Each choice button as "name:label", for example "Choice 0:Who are you?"; a hidden choice
        /// leaves its index unused.
        /// </summary>
        static string[] Choices => UnityEngine.Object.FindObjectsOfType<ChoiceList.Choice>().Select(c => c.name + ":" + c.label).ToArray();
        static string Notice => GameManager.instance.guiDia.NotifyText.text;

        /// <summary>A new game, and the few seconds in which Meira greets the player and talks with Fedir.</summary>
        static void NewGameByMeira()
        {
            GameHost.NewGame("Ada");
            GameHost.Run("/wait 3");
        }

        /// <summary>Each bubble text as it comes up; a hidden bubble is used again for a later bark.</summary>
        class BubbleLog : MonoBehaviour
        {
            /// <summary>
            /// Every text shown, in order, with a new entry each time a bubble comes up again.
            /// </summary>
            public readonly List<string> Shown = new List<string>();
            /// <summary>
            /// The last text seen for each bubble, null while it is hidden; comparing against it
            /// keeps a text shown over many frames to one entry.
            /// </summary>
            readonly Dictionary<Transform, string> showing = new Dictionary<Transform, string>();

            void LateUpdate()
            {
                foreach (Transform bubble in BarkManager.BarkCanvas.transform)
                {
                    // The true argument finds the Text even on an inactive child; a hidden bubble
                    // reads as null.
                    string now = bubble.gameObject.activeSelf ? bubble.GetComponentInChildren<Text>(true).text : null;
                    // Example: a bubble reading "A", then hidden, then "A" again is logged twice,
                    // because the null in between differs from "A"; the same text over many frames
                    // is logged once.
                    if (now != null && (!showing.TryGetValue(bubble, out string was) || was != now)) Shown.Add(now);
                    showing[bubble] = now;
                }
            }
        }

        [Fact]
        public void TalkingToMeiraFollowsTheChosenBranchesAndGivesControlBack()
        {
            NewGameByMeira();
            // E starts the conversation and puts input into ConvoMode.
            GameHost.Run("/key E");
            Assert.True(EsInput.ConvoMode);
            Assert.Equal("Hello, traveller. I am Meira. What brings you to the shore?", Line);
            // "We have met before." tests meira_met, false in a new game: hidden, the others keep their index.
            Assert.Equal(new[] { "Choice 0:Who are you?", "Choice 1:Can I help you with anything?", "Choice 3:Goodbye." }, Choices);

            // Who are you? gives a Feather, sets meira_met and opens a sub-list with one topic and
            // a way back.
            GameHost.Run("/click Choice 0");
            Assert.Equal(1, Inventory.GetItem("Feather").amount);
            Assert.True(Tokens.GetBool("meira_met"));
            Assert.Equal(new[] { "Choice 0:Weather", "Choice 1:-- back --" }, Choices);
            GameHost.Run("/click Choice 0");
            Assert.True(Tokens.GetBool("meira_told_weather"));
            Assert.Equal("When the gulls fly inland, a storm is near. Stay by a fire tonight.", Line);
            GameHost.Run("/click Choice 1");
            Assert.Equal("Is there anything else on your mind?", Line);
            GameHost.Run("/click Choice 1");
            // The two closing lines come back as one text joined by a newline.
            Assert.Equal("Safe travels." + Environment.NewLine + "The tide waits for no one.", Line);
            Assert.False(EsInput.ConvoMode);
            Assert.False(EsInput.PlayerLock);

            // After a short wait, talking again shows the fourth choice, now that meira_met is
            // true; Goodbye then ends with no current node.
            GameHost.Run("/wait 2", "/key E");
            Assert.Contains("Choice 2:We have met before.", Choices);
            GameHost.Run("/click Choice 3");
            Assert.False(EsInput.ConvoMode);
            Assert.Null(ConversationManager.CurrentNode);
        }

        [Fact]
        public void MeiraBarksOnceWithinItsLimitAndTalksWithFedirOnce()
        {
            int finished = 0;
            // Counts finished bark conversations; it is detached in finally so it can't count
            // during later tests.
            BarkManager.ConversationAction count = c => finished++;
            BarkManager.OnFinishConversation += count;
            try
            {
                GameHost.ToMainMenu();
                // Created before the new game so that the very first bubble is caught.
                var bubbles = new GameObject("BubbleLog").AddComponent<BubbleLog>().Shown;
                // The menu route to a new game, then the three seconds NewGameByMeira also waits.
                GameHost.Run("/click NewGame", "Ada", "/wait 12", "/click", "/wait 5", "/wait 3");
                // The greeting, then the three-line talk between Meira and Fedir.
                Assert.Equal(new[] { "Hello there! Come and say hello.", "Fedir, the nets are torn again.",
                    "Again? I only mended them yesterday.", "Then the fish must be getting bigger." }, bubbles);
                Assert.Equal(1, finished);
                // Hearing the bark talk sets this token.
                Assert.True(Tokens.GetBool("Fedirbark_meira_fedir_03 conversation heard"));

                // Past the nine seconds between barks, still within two game days: nothing again.
                GameHost.Run("/wait 12");
                Assert.Equal(4, bubbles.Count);
                // Two game days on the greeting comes again; a heard bark talk never does.
                TimeCycler.GameDaysPlayed += 2f;
                GameHost.Run("/wait 2");
                Assert.Equal(2, bubbles.Count(b => b == "Hello there! Come and say hello."));
                Assert.Equal(1, finished);
                // Once met, the greeting's token test fails and the twine bark's holds.
                GameHost.Console("SetBoolToken meira_met true");
                TimeCycler.GameDaysPlayed += 2f;
                // Ten seconds give the nine-second gap between barks time to pass.
                GameHost.Run("/wait 10");
                Assert.Equal(2, bubbles.Count(b => b == "Hello there! Come and say hello."));
                Assert.Equal("Any luck finding twine?", bubbles.Last());
            }
            finally
            {
                BarkManager.OnFinishConversation -= count;
            }
        }

        [Fact]
        public void QuestEventsAndMeirasTwineFillTheJournal()
        {
            NewGameByMeira();
            // Console steps in one call: the Pilot quest's first entry, the feather offer token,
            // three feathers, the feather check, an event id no handler has, and one Twine. The
            // unknown id must not stop the run.
            GameHost.Console("QuestLog PilotQuestTitle PilotQuestLog1", "SetBoolToken heard_feather_offer true", "GiveItem Feather 3",
                "InvokeEsEvent FeatherQuest.FeatherCheck", "InvokeEsEvent No.Such", "GiveItem Twine 1");
            // The feather check logged FeatherQuestLog1a and set got_feathers.
            Assert.Equal(new[] { "FeatherQuestLog1a" }, QuestLog.GetQuest("FeatherQuestTitle").Logs);
            Assert.True(Tokens.GetBool("got_feathers"));

            int glowstones = Inventory.GetItem("Glowstones").amount;
            GameHost.Run("/key E", "/click Choice 1");
            Assert.Contains("Choice 0:Here is some twine.", Choices);
            GameHost.Run("/click Choice 0", "/click Choice 1");
            Assert.False(EsInput.ConvoMode);
            // Handing over the twine pays five Glowstones, takes the Twine and closes the twine
            // quest with two entries.
            Assert.Equal(glowstones + 5, Inventory.GetItem("Glowstones").amount);
            Assert.Equal(0, Inventory.GetItem("Twine").amount);
            var twine = QuestLog.GetQuest("TwineQuestTitle");
            Assert.True(twine.isDone);
            Assert.Equal(new[] { "TwineQuestLog1", "TwineQuestLog2" }, twine.Logs);

            GameHost.Run("/wait 2", "/key J");
            var rows = UnityEngine.Object.FindObjectsOfType<QuestLogQuestButton>().Select(b => b.name + ":" + b.Title.text);
            // Open quests use QuestButton rows and the finished one a CompletedQuestButton row, in
            // this order.
            Assert.Equal(new[] { "QuestButton(Clone):The Pilot", "QuestButton(Clone):Feathers", "CompletedQuestButton(Clone):Twine for Meira" }, rows);
            GameHost.Run("/click CompletedQuestButton(Clone)");
            string body = UnityEngine.Object.FindObjectOfType<QuestLogUI>().logsBody.text;
            // The later entry, about bringing the twine, stands above the earlier one asking for
            // it.
            Assert.True(body.IndexOf("I brought Meira the twine") < body.IndexOf("Meira needs twine"));
            GameHost.Run("/key J");
            Assert.Null(UnityEngine.Object.FindObjectOfType<QuestLogUI>());
            // Pressing J again removes the journal UI and clears ModalToggle.
            Assert.False(EsInput.ModalToggle);
        }

        [Fact]
        public void QuestLogKeepsEachEntryOnceAndEndsAQuestOnce()
        {
            GameHost.NewGame("Ada");
            // Seven seconds outlast a notice's 6 s show and 0.5 s clear, so each Notice check
            // reads the latest notice.
            GameHost.Run("/wait 7");
            QuestLog.Log("PilotQuestTitle", "PilotQuestLog1");
            Assert.Equal("\"The Pilot\"", Notice);
            // A repeated entry is dropped; a new one is added after the first.
            QuestLog.Log("PilotQuestTitle", "PilotQuestLog1");
            QuestLog.Log("PilotQuestTitle", "PilotQuestLog2");
            Assert.Equal(new[] { "PilotQuestLog1", "PilotQuestLog2" }, QuestLog.GetQuest("PilotQuestTitle").Logs);
            GameHost.Run("/wait 7");
            // Entries after the first change the notice to "updated".
            Assert.Equal("\"The Pilot\" updated", Notice);

            int done = CompletionPercentage.CompletedQuests;
            // Only the first CompleteQuest counts: its entry is added and CompletedQuests rises by
            // one. The second CompleteQuest and the Log after it add nothing.
            QuestLog.CompleteQuest("PilotQuestTitle", "PilotQuestLog3");
            QuestLog.CompleteQuest("PilotQuestTitle", "PilotQuestLog4");
            QuestLog.Log("PilotQuestTitle", "PilotQuestLog5");
            Assert.Equal(new[] { "PilotQuestLog1", "PilotQuestLog2", "PilotQuestLog3" }, QuestLog.GetQuest("PilotQuestTitle").Logs);
            Assert.Equal(done + 1, CompletionPercentage.CompletedQuests);
            GameHost.Run("/wait 7");
            Assert.Equal("\"The Pilot\" complete", Notice);
            // Ending a quest never logged makes it, done, with the final entry only.
            QuestLog.CompleteQuest("FeatherQuestTitle", "FeatherQuestLog1a");
            Assert.True(QuestLog.GetQuest("FeatherQuestTitle").isDone);
            Assert.Equal(new[] { "FeatherQuestLog1a" }, QuestLog.GetQuest("FeatherQuestTitle").Logs);
        }

        [Fact]
        public void MetadataScriptsSetAndTestTokensAndTheLastTestDecides()
        {
            // Reset first, so results don't depend on tokens or items that earlier tests left.
            Tokens.SetBool("t_a", false);
            Tokens.SetBool("t_b", false);
            Inventory.GetItem("Twine").amount = 0;
            // An empty script passes.
            Assert.True(ConversationMetadataProcessor.Process(""));
            Assert.True(ConversationMetadataProcessor.Process("t_a = true"));
            Assert.True(Tokens.GetBool("t_a"));
            // t_a is true and t_b false, and the last test decides, so the list fails; on the next
            // line & joins both into one test, which passes.
            Assert.False(ConversationMetadataProcessor.Process("t_a, t_b"));
            Assert.True(ConversationMetadataProcessor.Process("t_a & !t_b"));
            // The last test here is t_a, which is true, so t_b being false doesn't matter.
            Assert.True(ConversationMetadataProcessor.Process("t_b; t_a"));
            Assert.False(ConversationMetadataProcessor.Process("HasItem(Twine)"));
            Assert.True(ConversationMetadataProcessor.Process("!HasItem(Twine)"));
            Assert.False(ConversationMetadataProcessor.Process("*Meira"));
            // TRUE sets true but yes does not: t_a ends false, as the asserts below show.
            Assert.True(ConversationMetadataProcessor.Process("t_b = TRUE; t_a = yes"));
            Assert.True(Tokens.GetBool("t_b"));
            Assert.False(Tokens.GetBool("t_a"));
            // A leading ! in a GetBool name negates it, and a token never set reads false, so both
            // of these are true.
            Assert.True(Tokens.GetBool("!t_a"));
            Assert.True(Tokens.GetBool("!never_set"));
            // An empty name throws instead of reading false.
            Assert.Throws<IndexOutOfRangeException>(() => Tokens.GetBool(""));

            // One handler an id: a second AddEvent replaces the first; a dotted call in a script fires it.
            int first = 0, second = 0;
            EsEvents.AddEvent("TalkTests.Ping", () => first++);
            EsEvents.AddEvent("TalkTests.Ping", () => second++);
            Assert.True(ConversationMetadataProcessor.Process("TalkTests.Ping()"));
            // Invoking an id with no handler leaves both counters untouched.
            EsEvents.InvokeEvent("TalkTests.Nothing");
            Assert.Equal(0, first);
            Assert.Equal(1, second);
        }
    }
}
