/*
 * Runs the named tweens (Tweener.Tween) every frame. Tweens are keyed by name: adding a tween
 * under a name that is running replaces it, Find returns the running one and Remove stops it
 * where it is. One manager in the world advances them from its Update; when a static call comes
 * and there is none, it makes its own object, kept across scene loads.
 */
using System;
using System.Collections.Generic;
using Tweener;
using UnityEngine;

public class TweenManager : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of a Tween call that gives none.
    /// </summary>
    public const float DefaultDuration = 1f;

    static TweenManager m_instance;

    static TweenManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<TweenManager>();
            }
            if (m_instance == null)
            {
                GameObject go = new GameObject("TweenManager");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<TweenManager>();
            }
            return m_instance;
        }
    }

    readonly Dictionary<string, Tween> tweens = new Dictionary<string, Tween>();
    // Reused each frame for a snapshot, so tweens added or removed by setters and endActions do
    // not disturb the pass.
    readonly List<Tween> pass = new List<Tween>();

    void Awake()
    {
        // A second manager (one made by a static call before this one woke) leaves the work to
        // the first.
        if (m_instance != null && m_instance != this)
        {
            Destroy(this);
            return;
        }
        m_instance = this;
    }

    void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    public static Tween Tween(string id, object owner, Action<float> set, float from, float to, float duration = DefaultDuration)
    {
        return Add(new Tween(id, owner, set, from, to, duration, Tweener.Tween.LerpType.Hermite));
    }

    public static Tween Tween(string id, object owner, Action<Vector2> set, Vector2 from, Vector2 to, float duration = DefaultDuration)
    {
        return Add(new Tween(id, owner, set, from, to, duration, Tweener.Tween.LerpType.Hermite));
    }

    public static Tween Tween(string id, object owner, Action<Vector3> set, Vector3 from, Vector3 to, float duration = DefaultDuration)
    {
        return Add(new Tween(id, owner, set, from, to, duration, Tweener.Tween.LerpType.Hermite));
    }

    public static Tween Tween(string id, object owner, Action<Color> set, Color from, Color to, float duration = DefaultDuration)
    {
        return Add(new Tween(id, owner, set, from, to, duration, Tweener.Tween.LerpType.Hermite));
    }

    /// <summary>
    /// Starts the tween, replacing any running tween of the same name. The replaced one stops
    /// where it is and its endAction does not run.
    /// </summary>
    public static Tween Add(Tween tween)
    {
        if (tween == null)
        {
            return null;
        }
        instance.tweens[tween.name] = tween;
        return tween;
    }

    /// <summary>
    /// The running tween of that name, or null. While a tween's endAction runs it is still found.
    /// </summary>
    public static Tween Find(string id)
    {
        if (m_instance == null || id == null)
        {
            return null;
        }
        Tween tween;
        m_instance.tweens.TryGetValue(id, out tween);
        return tween;
    }

    /// <summary>
    /// Stops the tween of that name where it is, without its endAction. Unknown names are ignored.
    /// </summary>
    public static void Remove(string id)
    {
        if (m_instance == null || id == null)
        {
            return;
        }
        m_instance.tweens.Remove(id);
    }

    void Update()
    {
        if (m_instance != this)
        {
            return;
        }

        pass.Clear();
        pass.AddRange(tweens.Values);
        foreach (Tween tween in pass)
        {
            // Skipped when an earlier tween's setter or endAction removed or replaced it.
            if (!IsRunning(tween))
            {
                continue;
            }
            if (tween.OwnerDestroyed)
            {
                Forget(tween);
                continue;
            }

            bool complete;
            try
            {
                complete = tween.Step(tween.updateType == Tweener.Tween.UpdateType.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            catch (Exception e)
            {
                Debug.LogError("Tween " + tween.name + " failed and was stopped: " + e);
                Forget(tween);
                continue;
            }

            if (!complete)
            {
                continue;
            }
            if (tween.endAction != null)
            {
                try
                {
                    tween.endAction();
                }
                catch (Exception e)
                {
                    Debug.LogError("Tween " + tween.name + " endAction failed: " + e);
                }
            }
            // The endAction may have added a new tween under this name; that one stays.
            Forget(tween);
        }
        pass.Clear();
    }

    bool IsRunning(Tween tween)
    {
        Tween current;
        return tweens.TryGetValue(tween.name, out current) && current == tween;
    }

    void Forget(Tween tween)
    {
        if (IsRunning(tween))
        {
            tweens.Remove(tween.name);
        }
    }
}
