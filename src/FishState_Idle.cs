/*
 * Idle state that only hands control to another state by pushing a fresh copy of it. It pushes the
 * out-of-water state when there is no fishing area or the fish has been above water for 0.1
 * seconds. Otherwise it pushes the reel state whenever a Fish component exists. Each push returns
 * at once, so at most one state is pushed per tick, and out-of-water takes priority.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FishState_Idle", menuName = "AI/State/Fish/FishState_Idle", order = 1)]
public class FishState_Idle : AIState
{
    public override void OnEnter() {        
    }

    public override void OnExit() {
    }

    public override void OnResume() {
    }

    public override void OnSuspend() {
    }

    public override void UpdateAI(float deltaTime) {
        if (deltaTime <= 0.0f) {
            return;
        }

        AIComponent     ai          = blackboard.ai;
        Fish            fish        = blackboard.fish;
        FishData        data        = blackboard.fish_data;        
        FishingArea     area        = blackboard.area;

        float water_level = blackboard.water_level;

        if (!data) {
            return;
        }

            if (!!data.out_of_water_state && !area) {
                AIState state = Instantiate(data.out_of_water_state);
                ai.PushState(state);
                return;
            }
            else if (!!data.out_of_water_state) {
                // With a 0.02 s physics step, time_above_water reaches 0.1 after five ticks above
                // the tolerance.
                if (ai.transform.position.y > blackboard.water_level && blackboard.time_above_water >= 0.1f) {
                    AIState state = Instantiate(data.out_of_water_state);
                    ai.PushState(state);
                    return;
                }
            }

            if (!!data.reel_state && !!fish) {
                AIState state = Instantiate(data.reel_state);
                ai.PushState(state);
                return;
            }
        }
}
