/*
 * Slides two UI eyelid images across the screen through static methods that act on the single
 * instance set in Awake. CloseEyes moves the top lid from y 800 to -300 and the bottom lid from
 * -800 to 300 over 4.5 seconds, and OpenEyes runs the reverse. SetOpen and SetClosed remove both
 * tweens and snap the lids to their end positions; SetOpen also hides them. The tween keys
 * "topLid" and "bottomLid" are how the Set methods find the running tweens.
 */
using System.Collections.Generic;
using Tweener;
using UnityEngine;

public class EyeLids : MonoBehaviour
{
    public static readonly float dur = 4.5f;

    public RectTransform TopEyelid;
    public RectTransform BottomEyelid;

    /// <summary>
    /// The bottom lid uses the negated values, so when closed the top sits at -300 and the bottom
    /// at 300, crossing over the centre line.
    /// </summary>
    static float startY = 800;
    static float endY = -300;

    static EyeLids instance;

    void Awake()
    {
        instance = this;
    }

    public static void CloseEyes()
    {
        instance.TopEyelid.gameObject.SetActive(true);
        instance.BottomEyelid.gameObject.SetActive(true);

        // The tween starts from the fully open position rather than the current one, so a call
        // during an opening animation jumps the lids back to open first.
        Tween t1 = new Tween("topLid", instance, delegate
           (Vector2 v2)
        {
            instance.TopEyelid.anchoredPosition = v2;
        }, new Vector2(0, startY), new Vector2(0, endY), dur);

        Tween t2 = new Tween("bottomLid", instance, delegate
          (Vector2 v2)
       {
           instance.BottomEyelid.anchoredPosition = v2;
       }, new Vector2(0, -startY), new Vector2(0, -endY), dur);

        TweenManager.Add(t1);
        TweenManager.Add(t2);
    }

    public static void OpenEyes()
    {
        instance.TopEyelid.gameObject.SetActive(true);
        instance.BottomEyelid.gameObject.SetActive(true);

        Tween t1 = new Tween("topLid", instance, delegate
           (Vector2 v2)
        {
            instance.TopEyelid.anchoredPosition = v2;
        }, new Vector2(0, endY), new Vector2(0, startY), dur);

        Tween t2 = new Tween("bottomLid", instance, delegate
          (Vector2 v2)
       {
           instance.BottomEyelid.anchoredPosition = v2;
       }, new Vector2(0, -endY), new Vector2(0, -startY), dur);

        TweenManager.Add(t1);
        TweenManager.Add(t2);
    }

    public static void SetOpen()
    {
        instance.TopEyelid.gameObject.SetActive(false);
        instance.BottomEyelid.gameObject.SetActive(false);

        // Removes any running open or close tween by its key before the positions are snapped.
        TweenManager.Remove("topLid");
        TweenManager.Remove("bottomLid");

        instance.TopEyelid.anchoredPosition = new Vector2(0, startY);
        instance.BottomEyelid.anchoredPosition = new Vector2(0, -startY);
    }

    public static void SetClosed()
    {
        instance.TopEyelid.gameObject.SetActive(true);
        instance.BottomEyelid.gameObject.SetActive(true);

        TweenManager.Remove("topLid");
        TweenManager.Remove("bottomLid");

        instance.TopEyelid.anchoredPosition = new Vector2(0, endY);
        instance.BottomEyelid.anchoredPosition = new Vector2(0, -endY);
    }
}
