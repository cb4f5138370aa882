/*
 * Makes one playable note of a parent MusicalInstrument. While the instrument is playing, Update
 * polls the mapped controller or keyboard input, plucks this note's AudioSource, and vibrates and
 * lights the first child. Plucks not marked automated go into the instrument's shared NoteHistory,
 * which is trimmed to HistorySize, and a match with a fixed nine-note sequence sets a Steam
 * achievement. Awake must run first, because Pluck and Update use the cached source, instrument
 * and material.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class InstrumentNote : MonoBehaviour
{
    public enum InControlActionEnum
    {
        LeftTrigger,
        LeftBumper,

        RightTrigger,
        RightBumper,

        DPadLeft,
        DPadRight,
        DPadUp,
        DPadDown,

        RightStickLeft,
        RightStickRight,
        RightStickUp,
        RightStickDown,

        Action1,
        Action2,
        Action3,
        Action4
    }

    /// <summary>
    /// True only on the frame the input chosen by XAction was pressed. The d-pad and right-stick
    /// entries also accept WASD or the arrow keys, and the face buttons accept arrow keys too, so
    /// one arrow key can pluck two notes mapped to different actions.
    /// </summary>
    public bool XActionDown
    {
        get
        {
            var device = InControl.InputManager.ActiveDevice;

            if (XAction == InControlActionEnum.LeftTrigger)
            {
                return device.LeftTrigger.WasPressed;
            }
            else if (XAction == InControlActionEnum.LeftBumper)
            {
                return device.LeftBumper.WasPressed;
            }
            else if (XAction == InControlActionEnum.RightTrigger)
            {
                return device.RightTrigger.WasPressed;
            }
            else if (XAction == InControlActionEnum.RightBumper)
            {
                return device.RightBumper.WasPressed;
            }
            else if (XAction == InControlActionEnum.DPadLeft)
            {
                return device.DPadLeft.WasPressed || Input.GetKeyDown(KeyCode.A);
            }
            else if (XAction == InControlActionEnum.DPadRight)
            {
                return device.DPadRight.WasPressed || Input.GetKeyDown(KeyCode.D);
            }
            else if (XAction == InControlActionEnum.DPadUp)
            {
                return device.DPadUp.WasPressed || Input.GetKeyDown(KeyCode.W);
            }
            else if (XAction == InControlActionEnum.DPadDown)
            {
                return device.DPadDown.WasPressed || Input.GetKeyDown(KeyCode.S);
            }
            else if (XAction == InControlActionEnum.RightStickRight)
            {
                return device.RightStickRight.WasPressed || Input.GetKeyDown(KeyCode.RightArrow);
            }
            else if (XAction == InControlActionEnum.RightStickLeft)
            {
                return device.RightStickLeft.WasPressed || Input.GetKeyDown(KeyCode.LeftArrow);
            }
            else if (XAction == InControlActionEnum.RightStickUp)
            {
                return device.RightStickUp.WasPressed || Input.GetKeyDown(KeyCode.UpArrow);
            }
            else if (XAction == InControlActionEnum.RightStickDown)
            {
                return device.RightStickDown.WasPressed || Input.GetKeyDown(KeyCode.DownArrow);
            }
            else if (XAction == InControlActionEnum.Action1)
            {
                return device.Action1.WasPressed || Input.GetKeyDown(KeyCode.DownArrow);
            }
            else if (XAction == InControlActionEnum.Action2)
            {
                return device.Action2.WasPressed || Input.GetKeyDown(KeyCode.RightArrow);
            }
            else if (XAction == InControlActionEnum.Action3)
            {
                return device.Action3.WasPressed || Input.GetKeyDown(KeyCode.LeftArrow);
            }
            else if (XAction == InControlActionEnum.Action4)
            {
                return device.Action4.WasPressed || Input.GetKeyDown(KeyCode.UpArrow);
            }
            else
            {
                // Each enum member has its own branch, so this is reached only for a value outside
                // the enum.
                return device.Action1;
            }
        }
    }

    public int NoteNumber;
    public InControlActionEnum XAction;

    public bool AnimateEmissive;

    MusicalInstrument instrument;
    AudioSource source;

    Material material;

    /// <summary>
    /// The nine-note sequence that Pluck compares index by index against NoteHistory.
    /// </summary>
    List<int> LLSong = new List<int>()
    {
        5,6,5,
        3,4,5,
        4,2,3
    };

    private void Awake()
    {
        source = GetComponent<AudioSource>();
        instrument = GetComponentInParent<MusicalInstrument>();

        // Renderer.material gives this renderer its own material instance, so emissive changes
        // affect only this note.
        material = GetComponentInChildren<Renderer>().material;
    }

    public void Pluck(bool automated = false)
    {
        // A suppressed instrument gets neither sound nor history.
        if (instrument.Suppress) return;

        source.Play();
        // Starts the string offset; while the source plays, Update overwrites it every frame.
        transform.GetChild(0).localPosition = Vector3.left * 0.02f;

        if (!automated)
        {
            instrument.NoteHistory.Add(NoteNumber);
            // Keeps only the last HistorySize notes by dropping the oldest first.
            if (instrument.NoteHistory.Count > instrument.HistorySize)
            {
                instrument.NoteHistory.RemoveAt(0);
            }

            instrument.MimicSource.Stop();

            bool same = true;

            // same stays true only when the history holds exactly nine entries and each one equals
            // LLSong at the same index; for example, 5,6,5,3,4,5,4,2,3 matches, but a correct
            // eight-note prefix fails the count test.
            for (int i = 0; i < instrument.NoteHistory.Count; i++)
            {
                if (instrument.NoteHistory.Count != 9)
                    same = false;
                if (instrument.NoteHistory[i] != LLSong[i])
                {
                    same = false;
                    break;
                }
            }

            if (same)
            {
                Debug.Log("the same!");
                // The achievement is set and stored only when Steam is initialized.
                if (SteamManager.Initialized)
                {
                    SteamUserStats.SetAchievement("ClarasSong");
                    SteamUserStats.StoreStats();
                }
            }
        }
    }

    void Update()
    {
        // The note stays silent and ignores input unless the instrument is playing, and its
        // emissive value is then left as it was.
        if (!instrument.isPlaying)
            return;

        if (source.isPlaying)
        {
            // The sign flips every frame so the child jitters side to side, scaled by the
            // remaining fraction x: ±0.005 at the start, ±0.0025 halfway through, 0 at the end.
            int key = Time.frameCount % 2 == 0 ? -1 : 1;
            var x = 1f - (source.time / source.clip.length);
            transform.GetChild(0).localPosition = transform.right * key * 0.005f * x;

            if (AnimateEmissive)
            {
                material.SetFloat("_EmissiveIntensity", source.time.RemapClamped(0f, 0.7f, 2, 0));
            }
        }
        else
        {
            // Once the clip stops, emissive is forced to 0.
            if (AnimateEmissive)
            {
                material.SetFloat("_EmissiveIntensity", 0f);
            }
        }

        // Input is checked after the animation, so a new pluck's offset is replaced by the jitter
        // on the next frame.
        if (XActionDown)
        {
            Pluck();
        }

    }
}
