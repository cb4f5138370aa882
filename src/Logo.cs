/*
 * Plays a timed logo intro and then loads the Main scene. Sequence starts overlapping coroutines
 * after fixed waits: the swipe-in at 2 s, the unblur step at 3.5 s, the fade to black at 6 s, and
 * the scene load at 7 s, after the 0.8 s fade has finished. Swipe and fade timers use unscaled
 * time, so the intro runs even with time scale at zero. The text drift in Update uses scaled time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Logo : MonoBehaviour
{
    public MeshRenderer LogoCover;
    public Transform Text1;
    public Transform Text2;
    public Image Cover;
    Vector3 drift = new Vector3(.3f, 0, 0);

    void Start()
    {
        StartCoroutine(Sequence());
    }

    IEnumerator Sequence()
    {
        yield return new WaitForSeconds(2);
        StartCoroutine(SwipeIn(2));
        yield return new WaitForSeconds(1.5f);
        StartCoroutine(Unblur(.5f));
        yield return new WaitForSeconds(2.5f);
        StartCoroutine(Fadeout(.8f));
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("Main");
    }

    IEnumerator SwipeIn(float dur)
    {
        float timer = 0;
        while (timer < dur)
        {
            // _Completeness runs from 1 toward 0 while the black cover eases to clear.
            LogoCover.material.SetFloat("_Completeness", 1 - (timer / dur));
            Cover.color = Mathfx.Coserp(Color.black, Color.clear, (timer / dur));
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
    }

    IEnumerator Unblur(float dur)
    {
        float timer = 0;
        while (timer < dur)
        {
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
    }


    IEnumerator Fadeout(float dur)
    {
        float timer = 0;
        while (timer < dur)
        {
            Cover.color = Mathfx.Sinerp(Color.clear, Color.black, (timer / dur));
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
        // Forces full black, since the loop ends before the ratio reaches 1.
        Cover.color = Color.black;
    }


    void Update()
    {
        Text1.position += drift * Time.deltaTime;
        Text2.position += drift * -1 * Time.deltaTime;
    }
}
