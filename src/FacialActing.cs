/*
 * Drives facial blend shapes on Head from this object's AudioSource and an Emotion setting. Each
 * frame, Update starts a twitch coroutine when blend shape 3 passes the twitch threshold. It also
 * starts lerp coroutines that blend the expression keys toward their weights while audio plays,
 * then back to zero near the clip's end unless the emotion holds after speaking. Enabled instances
 * sit in a shared static list, so NewNodeCallback can reset all of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps track of FacialActors
/// </summary>
public class FacialActing : MonoBehaviour
{
    AudioSource source;

    public SkinnedMeshRenderer Head;
    public Emotion emotion;

    static List<FacialActing> FacialActors = new List<FacialActing>();

    bool twitching = false;
    bool emotionEngaged = false;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

	void OnEnable ()
    {
        FacialActors.Add(this);
	}
	
	void OnDisable ()
    {
        FacialActors.Remove(this);
    }
	
	void Update ()
    {
        var currentWeight = Head.GetBlendShapeWeight(3);

        if (currentWeight > emotion.TwitchThreshold && !twitching)
        {
            StartCoroutine(Twitch());
        }

        #region Emotional Expressings
        float timeLeftOnClip = source.clip != null ? source.clip.length - source.time : float.MaxValue;

        // Example: a 5 s clip at 4.6 s with a 0.5 s blend duration leaves 0.4 s, so the fade back
        // starts now and ends about when the clip does; with no clip, the time left counts as
        // unlimited.
        var clippingVerySoon = timeLeftOnClip < emotion.ExpressionBlendDuration;

        if (source.isPlaying && !clippingVerySoon)
        {
            if (emotionEngaged == false)
            {
                emotionEngaged = true;

                // ExpressionWeights is read by the same index, so it needs at least as many
                // entries as ExpressionKeys.
                for (int i = 0; i < emotion.ExpressionKeys.Length; ++i)
                {
                    StartCoroutine(lerp(emotion.ExpressionKeys[i], emotion.ExpressionWeights[i]));
                }
            }
        }
        else if (clippingVerySoon || !source.isPlaying)
        {
            if (emotionEngaged == true)
            {
                emotionEngaged = false;

                if (emotion.HoldAfterSpeak == false)
                {
                    for (int i = 0; i < emotion.ExpressionKeys.Length; ++i)
                    {
                        StartCoroutine(lerp(emotion.ExpressionKeys[i], 0f));
                    }
                }
            }
        }
        #endregion
    }

    IEnumerator Twitch()
    {
        twitching = true;

        var timer = 0f;

        while (timer < emotion.TwitchDuration)
        {
            timer += Time.deltaTime;

            var lerped = Mathfx.HumpHermite(0f, emotion.TwitchWeight, timer / emotion.TwitchDuration);

            Head.SetBlendShapeWeight(emotion.TwitchKey, lerped);

            yield return null;
        }

        Head.SetBlendShapeWeight(emotion.TwitchKey, 0);

        twitching = false;
    }

    IEnumerator lerp(int key, float targetWeight)
    {
        // Blending starts from the current weight, so a new blend continues from wherever the
        // shape is.
        var from = Head.GetBlendShapeWeight(key);

        var timer = 0f;

        while (timer < emotion.ExpressionBlendDuration)
        {
            timer += Time.deltaTime;

            var lerped = Mathfx.Hermite(from, targetWeight, timer / emotion.ExpressionBlendDuration);

            if (key < Head.sharedMesh.blendShapeCount)
            {
                Head.SetBlendShapeWeight(key, lerped);
            }

            yield return null;
        }
    }

    public static void NewNodeCallback()
    {
        foreach (var fa in FacialActors)
        {
            // Clearing the flag lets Update start the blend-in again while audio is still playing.
            fa.emotionEngaged = false;

            if (fa.emotion.HoldAfterSpeak == false)
            {
                for (int i = 0; i < fa.emotion.ExpressionKeys.Length; ++i)
                {
                    fa.StartCoroutine(fa.lerp(fa.emotion.ExpressionKeys[i], 0f));
                }
            }
        }
    }
}
