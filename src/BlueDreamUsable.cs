/*
 * Lets a liftable object be used while held: holding the right mouse button or right trigger
 * drives its Use animation and sound. While in use near the watering trigger, it grows the dream
 * tree. Every instance joins a static list so EndDestroy can remove them all when the dream ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlueDreamUsable : MonoBehaviour
{
    public bool ghostWhenUsing = false;
    public ParticleSystem UseFX;
    public string UseSound;

    Liftable liftable;
    Animator anim;
    [System.NonSerialized]
    public bool isUsing;
    BoxCollider boxCol;

    public Transform UrnModel;
    public Transform WateringTrigger;

    void Start()
    {
        liftable = GetComponent<Liftable>();
        anim = GetComponentInChildren<Animator>();
        boxCol = GetComponent<BoxCollider>();
        BlueDreamUsables.Add(this);
    }

    bool firstLift = true;
    float timer;
    float soundTimer;

    void Update()
    {
        // isUsing stays true for 1.5 seconds after the last held frame, and then the collider
        // returns.
        if (timer > 1.5f) {
            isUsing = false;
            if (ghostWhenUsing) {
                boxCol.enabled = true;
            }
        }

        timer += Time.deltaTime;
        soundTimer += Time.deltaTime;

        if (liftable.Lifting) {
            if (firstLift) {
                DialogueInterpreter.ShowTutorialButtonLocalized("Use", "mouse1");
            }
            firstLift = false;
            bool use = Input.GetMouseButton(1) || InControl.InputManager.ActiveDevice.RightTrigger;
            anim.SetBool("Use", use);
            if (use) {
                isUsing = true;
                timer = 0;
                // While use is held, the sound repeats at most about once a second.
                if (soundTimer > 1) {
                    if (!string.IsNullOrEmpty(UseSound)) {
                        AudioManager.Play(UseSound);
                    }
                    soundTimer = 0;
                }
                if (ghostWhenUsing) {
                    boxCol.enabled = false;
                }
            }
        }

        if (UseFX != null) {
            // The effect follows the urn's tilt rather than input, playing once its z angle
            // exceeds 40 degrees.
            if (UrnModel.eulerAngles.z > 40) {
                if (!UseFX.isPlaying) {
                    UseFX.Play();
                }
            } else {
                UseFX.Stop();
            }
        }

        // GrowTree ignores every call after the first.
        if (isUsing && WateringTrigger != null && Vector3.Distance(WateringTrigger.position, Quarirex.Player.position) < 4) {
            BlueDreamTea.GrowTree();
        }
    }

    public static List<BlueDreamUsable> BlueDreamUsables = new List<BlueDreamUsable>();

    public static void EndDestroy()
    {
        for (int i = 0; i < BlueDreamUsables.Count; i++) {
            if (BlueDreamUsables[i] != null) {
                Destroy(BlueDreamUsables[i].gameObject);
            }
        }
    }
}
