/*
 * While active, makes the fish's child Rigidbody fully dynamic and pushes it toward the water
 * surface. OnEnter and OnResume save the kinematic, rotation-freeze and constraint settings and
 * then clear them. OnExit and OnSuspend put the saved values back, so a state below on the stack
 * gets the original physics again. OnEnter must run before the other hooks, since it is where the
 * Rigidbody is found.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FishState_Caught", menuName = "AI/State/Fish/FishState_Caught", order = 1)]
public class FishState_Caught : AIState
{
    Rigidbody rgbody;

    bool prevFreezRotation;
    bool prevKinematic;
    RigidbodyConstraints prevConstraints;

    public override void OnEnter() {
        rgbody = blackboard.fish.GetComponentInChildren<Rigidbody>();

        prevKinematic = rgbody.isKinematic;
        rgbody.isKinematic = false;
        prevFreezRotation = rgbody.freezeRotation;
        rgbody.freezeRotation = false;
        prevConstraints = rgbody.constraints;
        rgbody.constraints = RigidbodyConstraints.None;
    }

    public override void OnExit() {
        rgbody.isKinematic = prevKinematic;
        rgbody.freezeRotation = prevFreezRotation;
        rgbody.constraints = prevConstraints;
    }

    /// <summary>
    /// Saves the settings again, since another state may have changed them while this one was
    /// suspended.
    /// </summary>
    public override void OnResume() {
        prevKinematic = rgbody.isKinematic;
        rgbody.isKinematic = false;
        prevFreezRotation = rgbody.freezeRotation;
        rgbody.freezeRotation = false;
        prevConstraints = rgbody.constraints;
        rgbody.constraints = RigidbodyConstraints.None;
    }

    public override void OnSuspend() {
        rgbody.isKinematic = prevKinematic;
        rgbody.freezeRotation = prevFreezRotation;
        rgbody.constraints = prevConstraints;
    }

    public override void UpdateAI(float delta_time) {
        if (delta_time <= 0.0f) {
            return;
        }

        AIComponent     ai          = blackboard.ai;
        Fish            fish        = blackboard.fish;
        FishData        data        = blackboard.fish_data;
        FishingLine     line        = blackboard.line;
        FishingArea     area        = blackboard.area;

        float water_level = blackboard.water_level;
     
        float line_length = 0.0f;
        if (line.start && line.end) {
            Vector3 start_pos = line.start.transform.position;
            Vector3 end_pos = line.end.transform.position;

            start_pos.y = end_pos.y;
            line_length = (start_pos - end_pos).magnitude;
        }

        // Zero time above water means the last refresh found the fish within tolerance of the
        // surface, so it gets a gentle 0.5 upward acceleration. Once above, it is pulled down by
        // fish_data.gravity; ForceMode.Acceleration ignores mass, so 9.8 means 9.8 units per
        // second squared.
        if (blackboard.time_above_water <= 0.0f) {
            rgbody.AddForce(Vector3.up * 0.5f, ForceMode.Acceleration);
        }
        else {
            rgbody.AddForce(Vector3.down * blackboard.fish_data.gravity, ForceMode.Acceleration);
        }
    }
}
