/*
 * Runs a dream sequence: Start registers the "ExcavatorsDream.End" event, hides the day cycle,
 * places the player at Spawn, plays ambience, locks the inventory, and releases the player lock
 * half a second later. When the event fires, End fades to white. Four scaled seconds later, End2
 * keeps the crates near BoxGetter, moves BoxGetter and those crates out into the world, ends the
 * dream and destroys the dream's parent object. It then puts the player at the excavator light
 * opening. isInWorld is true from Start until End2.
 */
using UnityEngine;
using Quarirex;

public class ExcavatorDream : MonoBehaviour {

    public static bool isInWorld = false;

    public GameObject[] PuzzleCrates;
    public GameObject BoxGetter;
    public Transform Spawn;

    Color clearWhite = new Color(1, 1, 1, 0);

    // Use this for initialization
    void Start()
    {
        EsEvents.AddEvent("ExcavatorsDream.End", End);

        if (DayCycler.instance != null) DayCycler.instance.gameObject.SetActive(false);

        Player.position = Spawn.position;
        Player.mouseLook.SetFacing(0, Spawn.eulerAngles.y, true);
        Player.mouseLook.Settle();
        Player.motor.SpeedMultiplier = 1;

        EsInvoke.Invoke(Start2, 0.5f);

        MusicManager.Play("B2 ambience 2", MusicManager.TransitionType.Instant, 100);

        isInWorld = true;

        EsInput.InvLock = true;
    }

    void Start2()
    {
        EsInput.PlayerLock = false;
    }

    // Update is called once per frame
    void Update () {
		
	}

    void End()
    {
        Player.hud.Fade(clearWhite, Color.white, 3);
        EsInvoke.ScaledInvoke(End2, 4);

        // The return token is set at the start of the fade, four seconds before End2 runs.
        Tokens.SetBool("back_from_excavator_dream", true);

        MusicManager.FadeOut(4);
    }

    void End2()
    {
        // The object named "Persistent" is switched off 0.05 seconds from now and back on 0.05
        // seconds after that.
        EsInvoke.Invoke(delegate () { TogglePersistent(); }, 0.05f);
        isInWorld = false;

        for (int i = 0; i < PuzzleCrates.Length; i++)
        {
            GameObject crate = PuzzleCrates[i];
            // Crates farther than 7 units from BoxGetter are destroyed and their slots nulled; the
            // rest stay, with interaction, physics and collisions turned off.
            if (Vector3.Distance(crate.transform.position, BoxGetter.transform.position) > 7)
            {
                Destroy(crate);
                PuzzleCrates[i] = null;
            }
            else
            {
                crate.GetComponent<Interactive>().enabled = false;
                Rigidbody rb = crate.GetComponent<Rigidbody>();
                rb.isKinematic = true;
                rb.detectCollisions = false;
            }
        }

        Transform lightOpening = GameManager.instance.ExcavatorLightOpening.transform;

        BoxGetter.transform.parent = lightOpening;
        BoxGetter.transform.localPosition = Vector3.zero;
        BoxGetter.transform.rotation = Quaternion.identity;

        // Subtracting Vector3.down puts the player 1.5 units above the opening; the delayed call
        // below moves them to 2.1 units below it 0.15 seconds later.
        Player.t.position = lightOpening.position - Vector3.down * 1.5f;

        for (int i = 0; i < PuzzleCrates.Length; i++)
        {
            if (PuzzleCrates[i] == null)
                continue;

            // Kept crates are unparented before the dream's parent object is destroyed below, and
            // registered with ConstructionsRegistry; null slots from the first loop are skipped.
            PuzzleCrates[i].transform.parent = null;
            ConstructionsRegistry.Register(PuzzleCrates[i]);
        }

        DreamSequences.EndDream();

        Destroy(transform.parent.gameObject);

        if (DayCycler.instance != null) DayCycler.instance.gameObject.SetActive(true);

        EsEvents.InvokeEvent("ExcavatorsQuest.PostDream");

        Tokens.SetBool("did_excavator_dream", true);

        Player.motor.SetVelocity(Vector3.zero);
        Player.charController.Move(Vector3.zero);

        EsInvoke.ScaledInvoke(delegate () { Player.position = lightOpening.position + Vector3.down * 2.1f; }, 0.15f);

        EsInput.InvLock = false;
    }

    void TogglePersistent()
    {
        GameObject persistent = GameObject.Find("Persistent");
        persistent.SetActive(false);

        EsInvoke.Invoke(delegate () { TogglePersistent2(persistent); }, 0.05f);
    }

    void TogglePersistent2(GameObject persistent)
    {
        persistent.SetActive(true);
    }
}
