/*
 * Drives branching dialogue through static state: a conversation is started by name or object,
 * then Continue walks from node to node, using body and choice metadata to skip, hide or halt
 * nodes before the interpreter draws one. Conversations are loaded from .JSON files under the data
 * folder into the single scene instance's list. CurrentNode always holds the unmodified node whose
 * Outputs the numeric Continue indexes, while a per-step copy is what gets edited and drawn. Pause
 * flags block Continue until cleared.
 */
using Conversations;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConversationManager : MonoBehaviour
{
    public static ConversationManager instance
    {
        // Looks the component up only while no instance is cached, so the scene search runs once
        // after one is found.
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<ConversationManager>();
            }
            return m_instance;
        }
    }

    public List<Conversation> Conversations = new List<Conversation>();
    /// <summary>
    /// While true, every Continue call returns at once without changing CurrentNode.
    /// </summary>
    public static bool PauseConvo;
    /// <summary>
    /// One-shot request: after the next node is drawn it turns into PauseConvo and clears itself.
    /// </summary>
    public static bool PauseAfterContinue = false;
    /// <summary>
    /// Checked right after body metadata is processed and reset on sight, so it stops exactly one
    /// Continue.
    /// </summary>
    public static bool CancelContinueAFterBodyMetadataProcessor;
    public static Conversation CurrentConversation;
    public static Node CurrentNode;
    private static ConversationManager m_instance;
    public Emotion[] Emotions;

    public static void Continue(int choice)
    {
        // Indexes the stored original node, not the edited copy, so choices hidden from display
        // still map to their real outputs.
        Continue(CurrentNode.Outputs[choice]);
    }

    public static void Continue(string nodeId)
    {
        // if this is an id for a question that has no outgoing pointers then it has no nodeId & we close the conversation
        if (string.IsNullOrEmpty(nodeId)) { EndConversation(); return; }
        Continue(CurrentConversation.FindNode(nodeId));
    }

    public static void Awake()
    {
        // Static fields outlive scene loads, so they are cleared here to avoid resuming an old
        // conversation.
        PauseAfterContinue = false;
        PauseConvo = false;
        CurrentConversation = null;
        CurrentNode = null;

    }

    private static void Continue(Node node)
    {
        if(PauseConvo)
        {
            return;
        }

        // Set before any recursive Continue(0) or Continue(1) below, which then follow this node's
        // own outputs.
        CurrentNode = node; // store this node so we can get the outputs pointers for each choice
        node = node.Copy(); // make a copy of the node we were passed so we can modify it without this modifying the real node

        // process the body metadata of the node & if it's true & the body is empty then decide which choice is correct and done!
        bool tempBool = ConversationMetadataProcessor.Process(node.BodyMetadata);
        // if the body metadata cancels the continue then return
        if (CancelContinueAFterBodyMetadataProcessor == true) { CancelContinueAFterBodyMetadataProcessor = false; return; }

        // this is a special case to allow you to not have an initial nodeId.
        // It let's YOU decide what choice is correct instead of doing array[0]
        if (string.IsNullOrEmpty(node.Body) && node.Choices.Count > 0 && !string.IsNullOrEmpty(node.Choices[0])) // checking for this special case & ignoring it for below
            goto SKIP; // ugly but effective way of getting us out of this if statement

        //if the body metadata returns true & the body is empty then skip to the first output
        if (tempBool == true && string.IsNullOrEmpty(node.Body))
        {
            // Example: a node with empty body whose body metadata processes to true moves straight
            // to Outputs[0] without being drawn.
            Continue(0);
            return;
        } // if the body metadata contains a special key (*) & empty body then skip!
        else if (!string.IsNullOrEmpty(node.BodyMetadata) && node.BodyMetadata[0] == '*' && string.IsNullOrEmpty(node.Body))
        {
            Continue(0);
            return;
        }
        //else if the body is empty & there's only one output then cancel (will affect the one modifiying the node)
        else if (tempBool == false && string.IsNullOrEmpty(node.Body) && node.Outputs.Count == 1)
            return;
        //else if the body is empty & there are two outputs check if they have choices
        else if (tempBool == false && string.IsNullOrEmpty(node.Body) && node.Outputs.Count == 2)
        {
            // An empty-body node with two outputs and no first-choice metadata takes Outputs[1];
            // with metadata it falls through and is drawn.
            if (node.ChoiceMetadatas.Count == 0 || string.IsNullOrEmpty(node.ChoiceMetadatas[0]))
            {
                Continue(1);
                return;
            }
        }

        SKIP:; //this is the skip method, skipping to here makes you ignore the other statements

        for (int i = 0; i < node.Choices.Count; i++)
        {
            // Assumes ChoiceMetadatas has at least as many entries as Choices.
            tempBool = ConversationMetadataProcessor.Process(node.ChoiceMetadatas[i]); // process the choices metadata
            if (tempBool == true && string.IsNullOrEmpty(node.Choices[i])) // if the choice metadata says skip (or anything that will return true) & the choice is an empty string choose that node
            {
                Continue(node.Outputs[i]); // continue the dialogue down that path (done!)
                return;
            }
            // Hiding only clears the copy's entries, so the stored node keeps its choices for the
            // next visit.
            if (tempBool == false && !string.IsNullOrEmpty(node.Choices[i])) // if the choice metadata cancels the choice
            { node.Choices[i] = null; node.ChoiceIds[i] = null; } // cancel it 
        }

        DialogueInterpreter.instance.DrawNode(node); // do the important drawing stuff

        // Checked after drawing so the paused node is still shown before input is blocked.
        if (PauseAfterContinue == true)
        {
            PauseConvo = true;
            PauseAfterContinue = false;
        }



    }

    public static void StartConversation(string ConversationName, string startAtNodeId = null)
    {
        StartConversation(GetConversation(ConversationName), startAtNodeId);
    }

    public static void StartConversation(Conversation conversation, string startAtNodeId = null)
    {
        PauseConvo = false;
        // Closes any open choice list before the interpreter starts and the first node is shown.
        DialogueInterpreter.instance.genericCoiceList.Close();
        DialogueInterpreter.instance.StartConversation();
        CurrentConversation = conversation;
        // Only null selects the first node; an empty string is passed to FindNode.
        CurrentNode = (startAtNodeId == null) ? CurrentConversation.FindFirstNode() : CurrentConversation.FindNode(startAtNodeId);
        Continue(CurrentNode);
    }

    public static void EndConversation()
    {
        // Clearing both statics makes a later Continue(string) with an id unusable until a new
        // conversation starts.
        DialogueInterpreter.instance.EndConversation();
        CurrentConversation = null;
        CurrentNode = null;
    }

    public static void PauseFor(float duration)
    {
        // Only clears the flag after the delay; dialogue does not resume until something calls
        // Continue again.
        PauseConvo = true;
        EsInvoke.Invoke(() => { PauseConvo = false; }, duration);
    }

    //This is kinda ugly but it works
    public static Conversation GetConversation(string ConversationName)
    {
        // Linear search returning the first name match, so with duplicate names later ones are
        // unreachable.
        foreach (Conversation convo in instance.Conversations)
        {
            if (convo.Name == ConversationName)
            {
                return convo;
            }
        }

        Debug.LogError("Couldn't find a conversation with the name " + ConversationName);
        return null;
    }

    /// <summary>
    /// True as soon as any choice text is non-empty; null entries hidden during Continue count as
    /// absent.
    /// </summary>
    public static bool ContainsValidChoices(Node node)
    {
        for (int i = 0; i < node.Choices.Count; i++)
        {
            if (!string.IsNullOrEmpty(node.Choices[i]))
            {
                //A choice did exist
                return true;
            }
        }
        //no choice existed
        return false;
    }

    public static void ImportConversations()
    {
        // make sure that the data isnt currently in there so that it dosent add copys
        instance.Conversations.Clear();

        // Application.dataPath is the Assets folder in the editor and the game's data folder in a
        // build, searched recursively below.
        string path = Application.dataPath;


        //This gets all the file names in the directory including all subdirectories.
        string[] fileNames = System.IO.Directory.GetFiles(path, "*", System.IO.SearchOption.AllDirectories);

        //Looking for all the json conversation files
        foreach (string fileName in fileNames)
        {
            // GetExtension keeps the dot and the comparison is exact, so only files ending in
            // upper-case .JSON are read.
            if (System.IO.Path.GetExtension(fileName) != ".JSON")
                continue;

            //read the file
            string json = System.IO.File.ReadAllText(fileName);

            //make the json into a conversation and store for future use
            Conversation convoFile = JsonUtility.FromJson<Conversation>(json);

            //Except that you ignore conversations with zero conversation nodes.
            if (convoFile == null || convoFile.Nodes.Count == 0)
                continue;

            // Each call rebuilds the list from disk, so import before looking up or starting
            // conversations.
            instance.Conversations.Add(convoFile);
        }
    }

    public static List<Conversation> FindAllTopicConversations()
    {
        List<Conversation> tmp = new List<Conversation>();

        foreach (Conversation convo in instance.Conversations)
        {
            // A conversation counts as a topic if any node body metadata starts with an asterisk;
            // the break adds it only once.
            foreach (Node n in convo.Nodes)
            {
                //Conversation topic indicator is an asterisk in the first character of the body metadata.
                if (!string.IsNullOrEmpty(n.BodyMetadata) && n.BodyMetadata[0] == '*')
                {
                    tmp.Add(convo);
                    break;
                }
            }

        }
        return tmp;
    }

    public static void CheckForDuplicateIds()
    {
        // Node ids and choice ids share one count across all loaded conversations, so an id used
        // as a node in one file and a choice in another counts twice.
        Dictionary<string, int> ids = new Dictionary<string, int>();
        foreach (Conversation convo in instance.Conversations)
        {
            foreach (Node n in convo.Nodes)
            {
                if (ids.ContainsKey(n.Id))
                {
                    ids[n.Id]++;
                }
                else
                {
                    ids.Add(n.Id, 1);
                }
                foreach (string cId in n.ChoiceIds)
                {
                    if (ids.ContainsKey(cId))
                    {
                        ids[cId]++;
                    }
                    else
                    {
                        ids.Add(cId, 1);
                    }
                }
            }
        }

        // Example: "greet" used by two nodes gives a count of 2 and logs "greet is used 2 times";
        // unique ids are silent.
        foreach (KeyValuePair<string, int> entry in ids)
        {
            if (entry.Value > 1)
            {
                Debug.LogError(entry.Key + " is used " + entry.Value + " times");
            }
        }

    }

}
