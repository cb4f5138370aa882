/*
 * Ends the night drummers' gathering when the player comes near. Within ScatterDistance it plays a
 * one-shot commotion clip and a timeline, slows the player with a tween, and blocks saving until
 * the scatter ends. The persistent night_drummers_scattered flag stops the scatter from running
 * twice. Once that flag is set, moving beyond LeaveDistance, saving, or destroying this object
 * calls Cleanup.
 */
using UnityEngine;
using UnityEngine.Playables;
using Tweener;

/// <summary>
/// Manages all aspects of the Night Drummers Scene.
/// Keeps a persistent bool active for all other related behaviours to diable conditionally.
/// </summary>

public class NightDrummerSceneController : MonoBehaviour {

    public float ScatterDistance = 20f;
    public float LeaveDistance = 40f;
    public PlayableAsset ScatterPlayable;
    public AudioClip CommotionClip;

    /// <summary>
    /// A local guard checked together with the token in Scatter.
    /// </summary>
    bool scattered = false;

	// Update is called once per frame
	void Update () {

        // This runs every frame while the player is close; every call after the first returns
        // straight away.
        if(Vector3.Distance(Quarirex.Player.position, transform.position) < ScatterDistance)
        {
            Scatter();
        }

        if(Tokens.GetBool("night_drummers_scattered") && Vector3.Distance(Quarirex.Player.position, transform.position) > LeaveDistance)
        {
            Cleanup();
        }
	}

    void OnEnable()
    {
        SaveLoad.OnSaveGame += OnSave;
    }

    void OnDisable()
    {
        SaveLoad.OnSaveGame -= OnSave;
    }

    void OnSave()
    {
        if (Tokens.GetBool("night_drummers_scattered"))
        {
            Cleanup();
        }
    }

    void OnDestroy()
    {
        // Destruction takes the same path as a save, so the save lock is released if the object
        // goes away after a scatter.
        OnSave();
    }

    void Scatter()
    {
        if(scattered || Tokens.GetBool("night_drummers_scattered")) { return; }
        // Saving stays blocked until EndScatter or Cleanup clears the lock.
        EsInput.SaveLock = true;

        AudioSource source = GetComponent<AudioSource>();
        source.Stop();
        source.clip = CommotionClip;
        source.volume = 0.5f;
        source.loop = false;
        source.Play();

        PlayableDirector director = GetComponent<PlayableDirector>();
        director.extrapolationMode = DirectorWrapMode.Hold;
        // Playback starts half a second into the timeline, and Hold keeps the last frame once it
        // ends.
        director.initialTime = 0.5;
        director.Play(ScatterPlayable);

        // Each value the tween produces is written to the player's SpeedMultiplier. When the tween
        // finishes, its end action schedules EndScatter 5 scaled seconds later.
        TweenManager.Add(new Tween("slowPlayer", this, (f) => { Quarirex.Player.motor.SpeedMultiplier = f; }, 1f, 0.2f, 11f, Tween.LerpType.HumpHermitePlateau)
        { endAction = () => { EsInvoke.ScaledInvoke(EndScatter, 5f); } });

        scattered = true;
        Tokens.SetBool("night_drummers_scattered", true);
    }

    void EndScatter()
    {
        // The log entry depends on whether the player has met the named NPC; only the second
        // branch adds the topic.
        if (Tokens.GetBool("met_ranya"))
        {
            QuestLog.Log("NightDrummerQuestTitle", "NightDrummerQuestLog2");
        }
        else
        {
            QuestLog.Log("NightDrummerQuestTitle", "NightDrummerQuestLog3a");
            Tokens.AddTopic("Night Drummers", 1f);
        }
        EsInput.SaveLock = false;
    }

    void Cleanup()
    {
        // Its own token guards it, so only the first of the many calls from Update, saves and
        // OnDestroy releases the lock.
        if (Tokens.GetBool("night_drummers_cleaned_up")) { return; }
        Tokens.SetBool("night_drummers_cleaned_up", true);
        EsInput.SaveLock = false;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawSphere(transform.position, ScatterDistance);
    }
}
