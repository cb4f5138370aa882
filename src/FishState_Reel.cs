/*
 * AI state for a hooked fish being reeled: each update it may hand over to an out-of-water or jump
 * state, otherwise it swims toward a target point, picking new targets on a timer, under sustained
 * tension or on arrival, and pays out line in proportion to tension and fish strength. OnEnter and
 * OnResume both aim near the fishing area and restart the jump countdown, so a fish returning from
 * a pushed state gets a fresh target. Every target pick goes through GetNewTargetPosition, which
 * also restarts the switch and high-tension clocks.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FishState_Reel", menuName = "AI/State/Fish/FishState_Reel", order = 1)]
public class FishState_Reel : AIState
{
    float current_time_high_tensin = 0.0f;
    float current_time_switch_target = 0.0f;
    float current_time_jump = 0.0f;

    float switch_target_time;
    float high_tension_time;

    public override void OnEnter()
    {
        AIComponent ai = blackboard.ai;
        FishData fish_data = blackboard.fish_data;
        FishingArea area = blackboard.area;
        float water_level = blackboard.water_level;

        // For a BoxCollider, ClosestPoint returns the fish's own position when it is inside the
        // box, so the search is only pulled toward the area when the fish is outside.
        Vector3 point = area.GetCollider().ClosestPoint(ai.transform.position);
        blackboard.target_position = this.GetNewTargetPosition(point, fish_data.random_location_radius, water_level, (int)fish_data.collision_layer);

        current_time_jump = fish_data.random_jump_time.GetNewRandom();
    }

    public override void OnExit()
    {

    }

    public override void OnResume()
    {
        AIComponent ai = blackboard.ai;
        FishData fish_data = blackboard.fish_data;
        FishingArea area = blackboard.area;
        float water_level = blackboard.water_level;

        Vector3 point = area.GetCollider().ClosestPoint(ai.transform.position);
        blackboard.target_position = this.GetNewTargetPosition(point, fish_data.random_location_radius, water_level, (int)fish_data.collision_layer);

        current_time_jump = fish_data.random_jump_time.GetNewRandom();
    }

    public override void OnSuspend()
    {

    }

    public override void UpdateAI(float deltaTime)
    {
        if (deltaTime <= 0)
            return;

        AIComponent ai = blackboard.ai;
        Fish fish = blackboard.fish;
        FishData fish_data = blackboard.fish_data;
        FishingLine fishing_line = blackboard.line;
        FishingArea area = blackboard.area;
        float water_level = blackboard.water_level;

        Vector3 position = ai.transform.position;

        // A missing area sends the fish straight to the out-of-water state, before any later use
        // of the area.
        if (fish_data.out_of_water_state && !area)
        {
            // create new
            AIState new_ai_state = Object.Instantiate(fish_data.out_of_water_state);

            // push
            ai.PushState(new_ai_state);
            return;
        }

        if (fish_data.out_of_water_state)
        {
            // Also requires time_above_water of at least 0.1, so merely crossing the surface does
            // not switch states.
            if (blackboard.ai.transform.position.y > blackboard.water_level && blackboard.time_above_water >= 0.1f)
            {
                // create new
                AIState new_ai_state = Object.Instantiate(fish_data.out_of_water_state);

                // push
                ai.PushState(new_ai_state);
                return;
            }
        }

        // check for jumping
        if (fish_data.jump_state)
        {
            current_time_jump -= deltaTime;
            if (current_time_jump <= 0)
            {
                // create new
                AIState new_ai_state = Object.Instantiate(fish_data.jump_state);

                // push
                ai.PushState(new_ai_state);

                current_time_jump = fish_data.random_jump_time.GetNewRandom();
                return;
            }
        }

        // check for target regeneration
        current_time_switch_target += deltaTime;
        if (current_time_switch_target >= switch_target_time)
            blackboard.target_position = this.GetNewTargetPosition(position, fish_data.random_location_radius, water_level, (int) fish_data.collision_layer);

        // check for new target because of tension
        if (fishing_line.Tension >= 0.2f)
        {
            // Tension at or above 0.2 must last high_tension_time without a break; any frame below
            // resets this clock.
            current_time_high_tensin += deltaTime;
            if (current_time_high_tensin >= high_tension_time)
                blackboard.target_position = this.GetNewTargetPosition(position, fish_data.random_location_radius, water_level, (int) fish_data.collision_layer);
        }
        else
        {
            current_time_high_tensin = 0.0f;
        }

        // check if target reached:
        float distance = (ai.transform.position - blackboard.target_position).magnitude;
        // Arrival within 1 unit picks the next target; several of these checks may fire in one
        // frame, each rerolling the timers.
        if (distance <= 1)
        {
            blackboard.target_position = this.GetNewTargetPosition(position, fish_data.random_location_radius, water_level, (int) fish_data.collision_layer);
        }

        // rotation
        Vector3 direction = (blackboard.target_position - ai.transform.position).normalized;
        // RotateTowards limits the turn to RotationSpeed degrees per second, so the fish curves
        // toward the target instead of snapping.
        ai.transform.rotation = Quaternion.RotateTowards(ai.transform.rotation, Quaternion.LookRotation(direction), fish.RotationSpeed * deltaTime);

        // move forward
        Vector3 delta_position = fish.transform.forward * fish.Speed * deltaTime;
        ai.transform.position += delta_position;

        // line
        if (fishing_line.Tension > 0)
        {
            float length = fishing_line.Length;
            // The fish pulls out line: e.g. tension 0.5, Strength 1 and a 0.02 s frame lengthen it
            // by 0.01.
            length += fishing_line.Tension * fish.Strength * deltaTime;

            fishing_line.Length = length;
        }
    }

    public Vector3 GetNewTargetPosition(Vector3 pos, float radius, float water_level, int collision_mask)
    {
        // Rerolling both thresholds and zeroing both counters on every pick restarts both clocks;
        // OnEnter and OnResume call this before UpdateAI compares against them.
        high_tension_time = blackboard.fish_data.high_tension_time.GetNewRandom();
        switch_target_time = blackboard.fish_data.switch_target_time.GetNewRandom();

        current_time_high_tensin = 0.0f;
        current_time_switch_target = 0.0f;

        return AIComponent.GetRandomPoint(pos, radius, water_level, collision_mask, 5);
    }
}
