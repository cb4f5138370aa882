/*
 * When OnPaint is received, locks saving, waits six seconds, silences the child sound and starts
 * the soaring animation. It then moves the first child forward and up for ten seconds before
 * unlocking saves and setting the owl_flew token.
 */
using UnityEngine;
using System.Collections;

public class FlyAway : MonoBehaviour
{
    void OnPaint()
    {
        StartCoroutine(fly());
    }

    IEnumerator fly()
    {
        var owl = transform.GetChild(0);
        EsInput.SaveLock = true;
        yield return new WaitForSeconds(6);
        (GetComponentInChildren<RandomlyFireSound>() as Behaviour).enabled = false;
        GetComponentInChildren<Animator>().SetBool("IsSoaring", true);
        var timer = 0f;

        while (timer < 10)
        {
            timer += Time.deltaTime;

            owl.position += owl.forward * timer * 0.06f;
            owl.position += owl.up * timer * 0.02f;



            yield return null;
        }
        EsInput.SaveLock = false;
        Tokens.SetBool("owl_flew", true);
    }
}
