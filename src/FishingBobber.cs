/*
 * Animates the float on a fishing line: the root transform stays put while a child visual is
 * offset each frame by a steady sine bob, a one-shot strike dip and repeating nibble dips. Update
 * rebuilds the offset from zero every frame, running wave, then strike, then nibble, and applies
 * it relative to the root. A strike is triggered from outside with the fish that bit and clears
 * itself when its dip ends; nibbling runs on its own while do_nibble is set. Ripple and splash
 * effects spawn at most once per 0.1 s.
 */
using UnityEngine;

public class FishingBobber : MonoBehaviour
{
    public GameObject visual = null;
    [Header("Wave Settings")]
    public float wave_amplitud = 0.25f;
    public float wave_frequency = 4.0f;
    public float bob_angle = 15.0f;

    Vector3 initial_offset = Vector3.zero;
    float wave_time = 0.0f;

    bool do_nibble_internal = false;
    [Header("Nibble Settings")]
    public bool do_nibble = true;
    public RandomUtility.RandomFloat nibble_intervall = new RandomUtility.RandomFloat();
    public float nibble_amplitud = 0.25f;
    public float nibble_frequency = 4.0f;

    bool nibble_active = false;
    float nibble_time = 0.0f;


    bool play_fx = false;

    [Header("Strike Settings")]
    public float strike_amplitud = 0.25f;
    public float strike_frequency = 4.0f;

    bool strike_active = false;
    float strike_time = 0.0f;

    [Header("Visuals")]
    public GameObject Ripple = null;
    public GameObject Splash = null;
    public Vector3 RippleOffset = Vector3.zero;
    private float last_time_ripple = 0.0f;

    bool do_strike = false;
    SchoolChild striking_fish = null;

    public Vector3 GetVisualPosition()
    {
        return visual.transform.position;
    }
    public bool IsStrikeActive()
    {
        return strike_active;
    }
    public SchoolChild GetStrikingFish()
    {
        return striking_fish;
    }

    void OnEnable()
    {
        initial_offset = visual.transform.position;
    }

    void Start()
    {

        AudioManager.Play("Plop");
        // Landing always plays the plop sound and requests a splash.
        SpawnRipple(transform.position, true);
    }

    
	// Update is called once per frame
	void Update ()
    {
        float delta_time = Time.deltaTime;

        Vector3 wave_pos = new Vector3();
        Quaternion wave_rot = Quaternion.identity;

        AddSinusWave( ref wave_pos, ref wave_rot, delta_time);
        ProcessStrike( ref wave_pos, ref wave_rot, delta_time);
        ProcessNibble( ref wave_pos, ref wave_rot, delta_time);

        // apply
        visual.transform.position = transform.position + wave_pos;
        visual.transform.rotation = transform.rotation * wave_rot;
    }

    public void Strike(SchoolChild fish)
    {
        // A new strike is ignored while one is pending or running.
        if (striking_fish == null && !do_strike)
        {
            striking_fish = fish;
            do_strike = true;
        }
    }

    void AddSinusWave(ref Vector3 pos, ref Quaternion rot, float delta_time)
    {

        // Sine of wave_time·frequency·π has a period of 2/frequency seconds; with frequency 4 the
        // float rises and falls every 0.5 s.
        wave_time += delta_time;

        // add height
        pos += Vector3.up * Mathf.Sin(wave_time * wave_frequency * Mathf.PI) * wave_amplitud;

        // add bob
        float interpolate = Mathf.Cos(wave_time * wave_frequency * Mathf.PI);
        // Cosine is mapped to 0..1 so the tilt swings between -bob_angle and +bob_angle, reaching
        // +bob_angle at each period start.
        interpolate = (interpolate + 1) / 2;
        float angle = Mathf.Lerp(-bob_angle, bob_angle, interpolate);

        rot = Quaternion.Euler(angle, 0, 0) * rot;

        // Subtracting one full period keeps wave_time small without a jump in the curve.
        if (wave_time >= 1f / wave_frequency * 2)
        {
            wave_time -= 1f / wave_frequency * 2;
        }
    }

    void ProcessNibble(ref Vector3 pos, ref Quaternion rot, float delta_time)
    {
        // enable nibbling
        if(do_nibble && !do_nibble_internal)
        {
            do_nibble_internal = true;
        }

        // nibble
        if (!do_nibble_internal)
            return;
        
        // The wait counts from the end of the previous dip, since nibble_time is reset to 0 there.
        nibble_time += delta_time;

        // waiting for nibble
        if (!nibble_active && nibble_time >= nibble_intervall)
        {
            nibble_time = 0;
            nibble_intervall.GetNewRandom();
            nibble_active = true;
        }
        else if (nibble_active)// nibble active
        {
            float height = Mathf.Sin(nibble_time * nibble_frequency * Mathf.PI);

            pos += Vector3.up * -height * nibble_amplitud;

            // A dip lasts 1/nibble_frequency seconds, half a sine period, so the visual goes down
            // and back to rest; e.g. frequency 4 gives 0.25 s.
            if(nibble_time >= 1f / nibble_frequency)
            {
                // Turning do_nibble off while waiting still lets one more dip start before
                // nibbling stops.
                nibble_active = false;
                nibble_time = 0;

                // if state should end, end it after current nibble is completed
                if (!do_nibble)
                    do_nibble_internal = do_nibble;
            }

        }
    }

    void ProcessStrike(ref Vector3 pos, ref Quaternion rot, float delta_time)
    {
        if (do_strike && !strike_active)
        {
            strike_active = true;
            strike_time = 0.0f;
            play_fx = true;
        }
            

        strike_time += delta_time;

        if (strike_active)
        {
            // play fx once
            if (play_fx)
            {
                // Fires once per strike; if another effect spawned under 0.1 s before, this splash
                // is skipped and not retried.
                SpawnRipple(transform.position, true);
                play_fx = false;
            }

            // strike adjustments
            float height = Mathf.Sin(strike_time * strike_frequency * Mathf.PI)  ;

            pos += Vector3.up * -height * strike_amplitud;

            // LookRotation(Vector3.forward) is the identity, so at the bottom of the dip the bob
            // tilt is fully flattened.
            rot = Quaternion.Slerp(rot,  Quaternion.LookRotation( Vector3.forward), height );

            // Ending clears striking_fish and do_strike, so the next Strike call is accepted.
            if (strike_time >= 1f / strike_frequency )
            {
                do_strike = false;
                strike_active = false;
                strike_time = 0.0f;
                striking_fish = null;
            }

        }
    }

    void SpawnRipple(Vector3 pos, bool splash = false)
    {
        if (Time.time - last_time_ripple < 0.1f)
            return;

        GameObject v = null;
        bool randomSplash = UnityEngine.Random.Range(0, 8) == 2;
        if (splash || randomSplash)
        {
            v = Instantiate(Splash);
            AudioManager.Play("CritterWaterStep", pos);
        }
        else
        {
            v = Instantiate(Ripple);
        }
        v.transform.eulerAngles = fxStartEuler;
        v.transform.position = pos + RippleOffset;
        v.transform.localScale *= transform.lossyScale.x;
        last_time_ripple = Time.time;
    }
    Vector3 fxStartEuler = new Vector3(-90, 0, 0);
}
