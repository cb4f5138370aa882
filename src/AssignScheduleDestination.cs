/*
 * When an NpcMotor arrives, a coroutine counts Time.deltaTime up to Delay seconds, then calls
 * SetSchedule with Schedule followed by RefreshSchedule on that motor.
 */
using System.Collections;
using UnityEngine;

public class AssignScheduleDestination : MonoBehaviour
{
    public string Schedule;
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

        motor.SetSchedule(Schedule);
        motor.RefreshSchedule();
    }
}
