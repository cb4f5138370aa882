/*
 * On OnInteract, logs MessageId under quest TitleId through QuestLog.Log.
 */
using Quarirex;
using UnityEngine;

public class QuestLogOnInteract : MonoBehaviour
{
    public string TitleId;
    public string MessageId;

    void OnInteract()
    {
        QuestLog.Log(TitleId, MessageId);
    }
}
