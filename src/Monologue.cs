/*
 * Shows each Stages string in turn as a bark, started on scene start or by a trigger, chaining one
 * coroutine per stage; the shared LockMusic flag stays raised while a music-preventing monologue
 * runs.
 */
using System.Collections;
using UnityEngine;
using Quarirex;

public class Monologue : MonoBehaviour
{
    public enum TRIGGERTYPE
    {
        OnStart,
        OnTriggerEnter
    }

    public TRIGGERTYPE TriggerType;
    [Multiline]
    public string[] Stages;
    public AudioSource Source;
    public CanBark canBark;
    public bool TriggerOnce;
    public bool PreventMusic;

    /// <summary>
    /// Shared by all Monologue instances; every Start resets it to false.
    /// </summary>
    public static bool LockMusic = false;

    private int stageIndex;
    // Use this for initialization
    void Start()
    {
        LockMusic = false;
        if (TriggerType == TRIGGERTYPE.OnStart)
        {
            StartMonologue();
        }
    }

    void StartMonologue()
    {
        if (TriggerOnce)
        {
            // The once-only key joins the object name and the first stage's text; it is written on
            // every start, even without TriggerOnce.
            if (Tokens.GetBool(gameObject.name + Stages[0] + "monologue"))
            {
                return;
            }
        }
        stageIndex = 0;
        StartCoroutine(ShowStage(Stages[0]));
        Tokens.SetBool(gameObject.name + Stages[0] + "monologue", true);

        if (PreventMusic)
        {
            LockMusic = true;
        }
    }

    IEnumerator ShowStage(string stage)
    {
        canBark.SimpleAddBark(stage);
        yield return new WaitForSeconds(.25f);
        if (Source.clip != null)
        {
            // With a clip assigned, the next stage waits until the audio stops; without one, each
            // stage lasts just the 0.25 seconds.
            while (Source.isPlaying)
            {
                yield return null;
            }
        }
        if (stageIndex < Stages.Length - 1)
        {
            stageIndex += 1;
            StartCoroutine(ShowStage(Stages[stageIndex]));
        }
        else
        {
            // Inspiration is given only if the player is within 20 units of the barking object
            // when the last stage ends.
            if (Vector3.Distance(Player.position, canBark.transform.position) < 20f)
            {
                Inspiration.AddInspiration(.45f);
            }

            if (PreventMusic)
            {
                LockMusic = false;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Player>() == null)
        {
            return;
        }

        if (TriggerType == TRIGGERTYPE.OnTriggerEnter)
        {
            StartMonologue();
        }
    }
}
