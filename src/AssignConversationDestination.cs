/*
 * When an NpcMotor arrives, a coroutine counts Time.deltaTime up to Delay seconds, then writes
 * Conversation into that NPC's CanSpeak component.
 */
using System.Collections;
using UnityEngine;

public class AssignConversationDestination : MonoBehaviour
{
    public string Conversation;
    public float Delay;

    void OnArrive(NpcMotor motor)
    {
        StartCoroutine(delay(motor));
    }

    IEnumerator delay(NpcMotor motor)
    {
        var timer = 0f;

        while (timer < Delay)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        
        motor.GetComponent<CanSpeak>().Conversation = Conversation;
    }
}
