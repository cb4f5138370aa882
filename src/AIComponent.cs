/*
 * Runs a stack of AI states and keeps a shared BlackBoard of facts for them. Awake pushes a copy
 * of the starting state and finds a child collider. Each FixedUpdate refreshes the board, lets the
 * stack update, then steps only the top state. PushState hands the state the same board and
 * refreshes it first, so the board is current when the stack receives the state. GetRandomPoint is
 * a separate helper that picks an underwater point with a clear path.
 */
using UnityEngine;
using System;

/// <summary>
/// One board per AIComponent, shared by reference with every state it pushes. UpdateBlackBoard
/// rewrites most fields, while target_position is left to the states.
/// </summary>
public class BlackBoard
{
    public AIComponent ai = null;
    public Quarirex.Player player = null;
    public Fish fish = null;
    public FishData fish_data = null;
    public FishingLine line = null;
    public FishingArea area = null;

    public float water_level = 0f;
    /// <summary>
    /// Seconds spent continuously more than the collider's half-height above the water; resets to
    /// zero as soon as that stops.
    /// </summary>
    public float time_above_water = 0f;

    public Vector3 target_position = Vector3.zero;    
}

public class AIComponent : MonoBehaviour {

    [Header("General Settings")]
    public AIState startingState = null;

    [Header("Debug Settings")]
    public bool showDebugState = false;

    StateStack<AIState> stateStack = new StateStack<AIState>();
    BlackBoard blackBoard = new BlackBoard();

    static RaycastHit hit_info;
    Collider col;

    void Awake()
    {
        if (startingState != null) {
            // Instantiate clones the asset, so per-run fields are not shared between AIs using the
            // same asset. This runs before col is found, so the first board refresh uses a height
            // of 0.
            AIState state = Instantiate(startingState);
            PushState(state);
        }

        col = GetComponentInChildren<Collider>();
    }

    void OnDestroy() {
        stateStack.PopAll();
    }

    private void FixedUpdate() {
        float delta_time = Time.fixedDeltaTime;
        // Half the collider's height is the tolerance for counting time above water; without a
        // collider it is 0.
        float height = col ? col.bounds.extents.y : 0.0f;

        UpdateBlackBoard(this, blackBoard, height, delta_time);
        
        stateStack.UpdateStateStack();

        AIState current_state = stateStack.PeekState();
        // Unity's bool conversion skips a missing or destroyed state, and a zero time step is
        // skipped too.
        if (current_state && delta_time > 0.0f) {
            current_state.UpdateAI(delta_time);
        }
    }

    public void PushState(AIState state) {

        state.SetBlackBoard(blackBoard);
        float height = col ? col.bounds.extents.y : 0.0f;
        // A zero time step refreshes references without adding to time_above_water.
        UpdateBlackBoard(this, blackBoard, height, 0.0f);
        stateStack.PushState(state);
    }

    public void PopState(AIState state) {
        stateStack.PopState(state);
    }

    void OnGUI() {
        if (showDebugState) {
            var cam = Quarirex.Player.cam;

            if (!cam) {
                return;
            }

            AIState current_state = stateStack.PeekState();
            var pos = cam.WorldToScreenPoint(transform.position);

            string text = "AI : ";
            string state = !!current_state ? current_state.GetType().ToString() : "None";
            
            // Screen y counts up from the bottom while GUI y counts down from the top, so y is
            // flipped; the label sits 30 pixels below the object's screen point.
            Rect rect = new Rect(pos.x, Screen.height - pos.y + 30, 200, 30);
            GUI.Label(rect, text + state);
        }
    }

    static void UpdateBlackBoard(AIComponent ai, BlackBoard blackboard, float tolerance, float delta_time) {
        blackboard.ai = ai;
        // Every branch ends with the current Player.instance, so this always follows the live
        // player.
        blackboard.player = !Quarirex.Player.instance || (Quarirex.Player.instance != blackboard.player) ? Quarirex.Player.instance : blackboard.player;
        blackboard.fish = ai.GetComponent<Fish>();

        // Without a Fish component, line, area and fish_data keep whatever they held before.
        if (blackboard.fish) {
            blackboard.line = blackboard.fish.GetLine();
            blackboard.area = blackboard.fish.GetArea();
            blackboard.fish_data = blackboard.fish.GetData();

            if (blackboard.area) {
                blackboard.water_level = blackboard.area.GetWaterLevel();
                float height_diff = ai.transform.position.y - blackboard.water_level;
                // Example with water level 2 and tolerance 0.3: at y 2.5 the difference of 0.5
                // adds the step, and at y 2.2 the counter resets.
                if (height_diff > tolerance) {
                    blackboard.time_above_water += delta_time;
                } else {
                    blackboard.time_above_water = 0.0f;
                }
            }
        }
    }

    /// <summary>
    /// Tries up to tries random points inside a sphere of the given radius around location. It
    /// rejects points above water_level, and points whose path is blocked by a 0.5-radius sphere
    /// cast on layer_mask that reaches 0.5 past the point, triggers ignored. The first point that
    /// passes is returned; if none do, including when tries is 0, location itself is returned.
    /// </summary>
    public static Vector3 GetRandomPoint(Vector3 location, float radius, float water_level, int layer_mask, int tries = 5) {
        float delta_angle = 0.5f;
        float ray_cast_height = 0.5f;

        Vector3 new_location = Vector3.zero;

        for (int i = 0; i < tries; ++i) {
            new_location = location + UnityEngine.Random.insideUnitSphere * radius;
            if (new_location.y > water_level) {
                continue;
            }

            Vector3 ray_dir = new_location - location;
            float ray_dir_magnitude = ray_dir.magnitude;
            ray_dir = ray_dir.normalized;

            if (Physics.SphereCast(location, ray_cast_height, ray_dir, out hit_info, ray_dir_magnitude + delta_angle, layer_mask, QueryTriggerInteraction.Ignore)) {
                continue;
            }

            return new_location;
        }

        return location;
    }

}
