/*
 * After an NPC arrives, a coroutine counts frame time up to Delay seconds, then sets Token to
 * Value. Nothing here resets the token on departure.
 */
using System.Collections;
using UnityEngine;

public class SetTokenDestination : MonoBehaviour
{
    public bool Value = true;
    public string Token;
    public float Delay;

    void OnArrive(NpcMotor motor)
    {
        StartCoroutine(delay());
    }

    IEnumerator delay()
    {
        var timer = 0f;

        while (timer < Delay)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        
        Tokens.SetBool (Token, Value);

    }
}
