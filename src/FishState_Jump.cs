/*
 * Makes a hooked fish leap out of the water along a curve. OnEnter aims at a point on the water
 * surface ahead of and above the fish, or leaves the state if colliders crowd that point. In
 * PreJump the fish swims toward that point until it reaches the surface. Jumping then follows a
 * quadratic Bezier arc over jump_time while lengthening the line by jump_length. PostJump swims
 * straight on for a time cut short by any obstacle ahead, then pops the state.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FishState_Jump", menuName = "AI/State/Fish/FishState_Jump", order = 1)]
public class FishState_Jump : AIState
{
    enum JumpState {
        PreJump,
        Jumping,
        PostJump
    }

    Vector3 water_surface_pos = Vector3.zero;

    Vector3 start_pos = Vector3.zero;
    Vector3 mid_pos = Vector3.zero;
    Vector3 end_pos = Vector3.zero;

    float current_time = 0;

    JumpState jump_state = JumpState.PreJump;    
    float corrected_post_jump_time = 0.0f;
    float line_length = 0.0f;
    static RaycastHit hit_info;

    public override void OnEnter() {
        AIComponent ai = blackboard.ai;
        Fish fish = blackboard.fish;
        FishData data = blackboard.fish_data;
        FishingArea area = blackboard.area;

        water_surface_pos = ai.transform.position;
        water_surface_pos.y = area.GetWaterLevel();
        Plane water_surface = new Plane(Vector3.up, water_surface_pos);

        // Starts at the full post-jump time; the landing check shortens it only if an obstacle is
        // found.
        corrected_post_jump_time = data.jump_post_time;

        float raycast_hit = 0.0f;
        // The flattened forward direction pitched 45 degrees upward about the fish's right axis,
        // so the plane raycast hits only when the fish is below the surface.
        Ray ray = new Ray(ai.transform.position, Quaternion.AngleAxis(-45.0f, ai.transform.right) * Vector3.ProjectOnPlane(ai.transform.forward, Vector3.up).normalized);

        if (water_surface.Raycast(ray, out raycast_hit)) {
            Vector3 jump_point = ray.GetPoint(raycast_hit);

            // Any collider on collision_layer within jump_safty_radius of the landing point aborts
            // the jump. The shared five-slot buffer is enough because only a non-zero count
            // matters.
            int collider_count = Physics.OverlapSphereNonAlloc(jump_point, data.jump_safty_radius, overlap_collider, data.collision_layer, QueryTriggerInteraction.Ignore);

            if (collider_count > 0) {
                ai.PopState(this);
            }
            else {
                blackboard.target_position = jump_point;            
            }
        }
    }

    public override void OnExit() {
    }

    public override void OnResume() {
    }

    public override void OnSuspend() {
    }

    static Collider[] overlap_collider = new Collider[5];
    public override void UpdateAI(float deltaTime) {
        if (deltaTime <= 0.0f) {
            return;
        }

        AIComponent ai = blackboard.ai;
        Fish fish = blackboard.fish;
        FishData data = blackboard.fish_data;
        FishingLine line = blackboard.line;

        if (jump_state == JumpState.PreJump) {
            Vector3 move_direction = (blackboard.target_position - ai.transform.position).normalized;
            // RotateTowards turns at most RotationSpeed degrees per second toward the target.
            ai.transform.rotation = Quaternion.RotateTowards(ai.transform.rotation, Quaternion.LookRotation(move_direction), fish.RotationSpeed * deltaTime);

            Vector3 movement = fish.transform.forward * fish.Speed * deltaTime;
            ai.transform.position += movement;

            // Reaching surface height starts the arc, whose end lies jump_length ahead on the
            // flattened forward at the same height as the start.
            if (ai.transform.position.y >= water_surface_pos.y) {
                jump_state = JumpState.Jumping;

                start_pos = ai.transform.position;
                end_pos = ai.transform.position + Vector3.ProjectOnPlane(ai.transform.forward, Vector3.up).normalized * data.jump_length;
                mid_pos = (start_pos + end_pos) * 0.5f;
                // A quadratic Bezier rises only half as far as its control point, so the fish
                // peaks jump_height / 2 above the surface, e.g. 1 for a jump_height of 2.
                mid_pos.y += data.jump_height;

                // The take-off length is the base for the extension, so setting the line length
                // every tick adds jump_length once instead of accumulating it.
                line_length = line.Length;
            }
        }
        else if (jump_state == JumpState.Jumping) {
            line.Length = line_length + data.jump_length;

            // current_time runs from 0 to 1 over jump_time seconds; with jump_time 0.5 and a 0.02
            // s step it gains 0.04 per tick and finishes in 25 ticks.
            current_time += deltaTime * (1.0f / data.jump_time);
            ai.transform.position = GetPoint(start_pos, mid_pos, end_pos, current_time);
            ai.transform.rotation = Quaternion.LookRotation(GetFirstDerivative(start_pos, mid_pos, end_pos, current_time));

            if (current_time >= 1.0f) {
                current_time = 0.0f;
                jump_state = JumpState.PostJump;

                float distance = fish.Speed * data.jump_post_time;

                if (Physics.SphereCast(ai.transform.position, 0.5f, fish.transform.forward, out hit_info, distance, data.collision_layer, QueryTriggerInteraction.Ignore)) {
                    if (hit_info.distance < distance) {
                        // Stops the swim a quarter second short of the hit. With Speed 4,
                        // jump_post_time 1 and a hit at 2 units, the time is 2 / 4 - 0.25 = 0.25
                        // seconds, clamped between 0 and jump_post_time.
                        corrected_post_jump_time = Mathf.Clamp((hit_info.distance / fish.Speed) - 0.25f, 0.0f, data.jump_post_time);
                    }
                }
            }
        }
        else if (jump_state == JumpState.PostJump) {
            line.Length = line_length + data.jump_length;
            // current_time was reset on landing, so here it counts seconds of post-jump swimming.
            current_time += deltaTime;

            if (current_time >= corrected_post_jump_time) {
                ai.PopState(this);
                return;
            }

            Vector3 movement = fish.transform.forward * fish.Speed * deltaTime;
            ai.transform.position += movement;
        }
    }

    /// <summary>
    /// Quadratic Bezier through start and end with mid as control point; t is clamped to 0..1, so a
    /// final step that overshoots lands exactly on end.
    /// </summary>
    public Vector3 GetPoint(Vector3 start, Vector3 mid, Vector3 end, float t) {
        t = Mathf.Clamp01(t);
        float tmp = 1 - t;
        return tmp * tmp * start + 2 * tmp * t * mid + t * t * end;
    }

    /// <summary>
    /// Tangent of the same curve, used as the facing direction; unlike GetPoint it does not clamp
    /// t.
    /// </summary>
    public Vector3 GetFirstDerivative(Vector3 start, Vector3 mid, Vector3 end, float t) {
        return 2 * (1 - t) * (mid - start) + 2 * t * (end - mid);
    }
}
