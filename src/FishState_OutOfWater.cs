/*
 * AI state for a fish above the water: while active it switches the fish's rigidbody to free,
 * non-kinematic physics with no constraints, adds its own gravity, drains stamina, and asks to be
 * popped once the blackboard reports no time above water. Entering or resuming saves the
 * rigidbody's kinematic, rotation-freeze and constraint settings, and exiting or suspending puts
 * them back, so those calls must stay paired.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FishState_OutOfWater", menuName = "AI/State/Fish/FishState_OutOfWater", order = 1)]
public class FishState_OutOfWater : AIState
{
    private Rigidbody rgbody;
    bool prevFreezRotation;
    bool prevKinematic;
    RigidbodyConstraints prevConstraints;

    public float stamina_decrease = 0.1f;

    public override void OnEnter()
    {
        // OnResume, OnExit and OnSuspend reuse this cached body, so they depend on OnEnter having
        // run first.
        rgbody = blackboard.fish.GetComponentInChildren<Rigidbody>();

        prevKinematic = rgbody.isKinematic;
        rgbody.isKinematic = false;
        prevFreezRotation = rgbody.freezeRotation;
        rgbody.freezeRotation = false;
        prevConstraints = rgbody.constraints;
        rgbody.constraints = RigidbodyConstraints.None;
    }

    public override void OnExit()
    {
        rgbody.isKinematic = prevKinematic;
        rgbody.freezeRotation = prevFreezRotation;
        rgbody.constraints = prevConstraints;
    }

    public override void OnResume()
    {
        prevKinematic = rgbody.isKinematic;
        rgbody.isKinematic = false;
        prevFreezRotation = rgbody.freezeRotation;
        rgbody.freezeRotation = false;
        prevConstraints = rgbody.constraints;
        rgbody.constraints = RigidbodyConstraints.None;
    }

    public override void OnSuspend()
    {
        rgbody.isKinematic = prevKinematic;
        rgbody.freezeRotation = prevFreezRotation;
        rgbody.constraints = prevConstraints;
    }

    public override void UpdateAI(float delta_time)
    {
        if (delta_time <= 0)
            return;

        AIComponent ai = blackboard.ai;
        Fish fish = blackboard.fish;
        FishData fish_data = blackboard.fish_data;
        FishingLine fishing_line = blackboard.line;
        FishingArea area = blackboard.area;
        float water_level = blackboard.water_level;

        // check if we are out of water
        if (blackboard.time_above_water <= 0f)
        {
            ai.PopState(this);
            return;
        }

        // apply gravity on the hull of the fish
        rgbody.AddForce(Vector3.down * blackboard.fish_data.gravity, ForceMode.Acceleration);

        // Not clamped here; e.g. stamina_decrease 0.1 over a 0.02 s frame removes 0.002.
        float new_stamina = fish.GetCurrentStamina() - stamina_decrease * delta_time;
        fish.SetCurrentStamina(new_stamina);

        // Within 2 units of the line's start, stamina drops straight to zero.
        if ((fishing_line.start.transform.position - ai.transform.position).magnitude <= 2)
            fish.SetCurrentStamina(0);
    }
}
