/*
 * Starts a coroutine on arrival that counts frame time up to Delay seconds and then ends without
 * changing the motor.
 */
using System.Collections;
using UnityEngine;

public class SetWalkStyleDestination : MonoBehaviour
{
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
    }
}
