/*
 * Drives a spawned fishing pole: its aim angles, its line, a position shake and a bending IK
 * chain. Awake finds the IK, animator and line anchor among the children and creates a helper
 * line-end object and an endless shake at zero strength. Initialize stores the pole data, spawns
 * the line prefab and calls ResetPole. Each physics step, FixedUpdate turns the pole, eases the
 * shake toward a tension-based target, relaxes the angles under high tension and bends the IK
 * chain toward the line end. OnDestroy restores the start rotation and destroys everything the
 * pole created.
 */
using System.Linq;
using UnityEngine;

public class FishingPole : MonoBehaviour
{
    FishingPoleData data;
    FishingPole_IK ik;
    FishingLinePosition line_position;
    FishingLine fishing_line;
    GameObject dummy_line_pos_end = null;
    GameObject attached_to_slot = null;
    ShakeComponent shake_comp = null;
    ShakeHandle shake_handle = null;
    ShakeSettings shake_settings = null;
    Animator animator = null;


    #region Shaking

    /// <summary>
    /// Rotation that OnDestroy puts back; FishingPoleData.CreatePole sets it to the slot's
    /// rotation.
    /// </summary>
    Quaternion default_rot = Quaternion.identity;
    float shake_str_target = 0f;
    float current_shake_str = 0f;
    
    public bool canShake = false;
    /// <summary>
    /// Measured in strength units per second: with a 0.02 s fixed step the strength moves 0.02 per
    /// step, so going from 0 to 0.5 takes 25 steps.
    /// </summary>
    float shake_change_speed = 1f; // Change the shake strength from current position to target position




    #endregion

    #region Rotation

    float angle_x = 0f;
    public bool enable_IK = true;


    float angle_y = 0f;
    float angle_y_offset = 0;

    /// <summary>
    /// Limits enforced by the AngleX and AngleY setters, in degrees as passed to Quaternion.Euler.
    /// </summary>
    float angle_x_min = -95;
    float angle_x_max = 50;

    float angle_y_min = -35;
    float angle_y_max = 45;

    #endregion
    #region Getter/Setter

    /// <summary>
    /// Changing a limit through these setters does not re-clamp the current angle; the new range
    /// applies from the next assignment.
    /// </summary>
    public float AngleX { get { return angle_x; } set { angle_x = Mathf.Clamp(value, angle_x_min, angle_x_max); } }
    public float AngleX_Min { get { return angle_x_min; } set { angle_x_min = value; } }
    public float AngleX_Min_Max { get { return angle_x_max; } set { angle_x_max = value; } }

    public float AngleY { get { return angle_y; } set { angle_y = Mathf.Clamp(value, angle_y_min, angle_y_max); } }
    public float AngleY_Min { get { return angle_y_min; } set { angle_y_min = value; } }
    public float AngleY_Max { get { return angle_y_max; } set { angle_y_max = value; } }

    public FishingLine GetLine() { return fishing_line; }

    public void SetDefaultRotation(Quaternion rot) { default_rot = rot; }

    public void SetLineEnd(Vector3 position)
    {
        if (dummy_line_pos_end) { dummy_line_pos_end.transform.position = position; }
    }
    public void SetLineGravity(float gravity)
    {
        if (fishing_line) { fishing_line.Gravity = gravity; }
    }
    /// <summary>
    /// These getters fall back to 0 or Vector3.zero when the line or its helper objects are
    /// missing.
    /// </summary>
    public float GetLineGravity()
    {
        if (fishing_line) { return fishing_line.Gravity; }
        return 0f;
    }
    public void SetLineLength(float length)
    {
        if (fishing_line) { fishing_line.Length = length; }
    }
    public float GetLineLength()
    {
        if (fishing_line) { return fishing_line.Length; }
        return 0f;
    }
    public float GetLineTension()
    {
        if (fishing_line) { return fishing_line.Tension; }
        return 0f;
    }
    public Vector3 GetLineEndPos()
    {
        if (dummy_line_pos_end) { return dummy_line_pos_end.transform.position; }
        return Vector3.zero;
    }
    public Vector3 GetLineStartPos()
    {
        if (line_position) { return line_position.transform.position; }
        return Vector3.zero;
    }
    /// <summary>
    /// FixedUpdate overwrites the target every physics step from input and tension, so a value set
    /// here lasts at most until the next step.
    /// </summary>
    public void SetShakeStrength(float strength)
    {
        shake_str_target = strength;
    }
    /// <summary>
    /// Turns shake and IK off and restores the line to full durability and maximum length, with its
    /// start on the line anchor and its end one unit below it; line settings change only when both
    /// the line and the data exist.
    /// </summary>
    public void ResetPole()
    {
        canShake = false;
        enable_IK = false;

        if (fishing_line && data)
        {
            fishing_line.SetMaxDurability(data.durability);
            fishing_line.SetDurability(data.durability);

            fishing_line.MaxLength = data.max_length;
            fishing_line.Length = data.max_length;

            fishing_line.start = line_position.gameObject;
            dummy_line_pos_end.transform.position = line_position.transform.position + Vector3.down;
            fishing_line.end = dummy_line_pos_end;
        }
    }
    public void SetAnimationTrigger(string trigger_name)
    {
        if (animator) { animator.SetTrigger(trigger_name); }
    }
    public void SetAnimationBool(string bool_name, bool value)
    {
        if (animator) { animator.SetBool(bool_name, value); }
    }




    #endregion
    private void Awake()
    {
        ik = GetComponentInChildren<FishingPole_IK>();
        animator = GetComponentInChildren<Animator>();
        // The helper is created as a separate root object rather than a child, so OnDestroy has to
        // destroy it explicitly.
        if (!dummy_line_pos_end)
        {
            dummy_line_pos_end = new GameObject("Dummy Fishing Position"); 
        }
        if (!shake_comp)
        {
            shake_comp = gameObject.AddComponent<ShakeComponent>();
            // The shake moves position only, up to 0.25 on x and y, never ends, and starts at
            // strength 0, so nothing shakes until FixedUpdate raises it.
            ShakeSettings settings = shake_settings = ScriptableObject.CreateInstance<ShakeSettings>();
            settings.isInfinite = true;
            settings.fadeInTime = 0f;
            settings.fadeOutTime = 0f;
            settings.strength_rot = Vector3.zero;
            settings.strength_pos = new Vector3(0.25f,0.25f,0f);
            settings.oscillation = 0.01f;
            shake_handle = shake_comp.AddShake(settings, 1f);
            ShakeHandle.SetStrength(shake_handle, 0f);
        }

        line_position = GetComponentInChildren<FishingLinePosition>();
    }
    private void OnDestroy()
    {
        transform.rotation = default_rot;
        if (dummy_line_pos_end)
        {
            Destroy(dummy_line_pos_end);
            dummy_line_pos_end = null;
        }
        if (fishing_line)
        {
            Destroy(fishing_line.gameObject);
            fishing_line = null;
        }
        if(shake_comp != null && shake_handle != null)
        {
            shake_comp.RemoveShake(shake_handle);
            shake_handle = null;
        }
        if (shake_settings)
        {
            Destroy(shake_settings);
            shake_settings = null;
        }
    }

    public void Initialize(FishingPoleData data, GameObject pole_position)
    {
        this.data = data;
        attached_to_slot = pole_position;
        // The spawned line is a separate object that this pole owns; OnDestroy destroys it with
        // the pole.
        fishing_line = GameObject.Instantiate(data.fishingLinePrefab);
        ResetPole();
    }

    void FixedUpdate()
    {
        float dt = Time.fixedDeltaTime;
        // The angle offset is multiplied on the left of the parent rotation, so it turns about
        // world axes: AngleX as yaw around y and AngleY as roll around z.
        transform.rotation = Quaternion.Euler(0, AngleX, AngleY) * transform.parent.rotation;

        if (current_shake_str < shake_str_target)
        {
            // Clamping to the target keeps the ease from overshooting; the decrease branch below
            // clamps the same way from above.
            current_shake_str = Mathf.Clamp(current_shake_str + dt * shake_change_speed, 0, shake_str_target);
        }
        else if (current_shake_str > shake_str_target)
        {
            current_shake_str = Mathf.Clamp(current_shake_str - dt * shake_change_speed, shake_str_target, current_shake_str);
        }
        
        if (shake_handle != null)
        {
            ShakeHandle.SetStrength(shake_handle, current_shake_str);
        }

        // Above tension 1, both angles decay toward zero: with a 0.02 s step each step multiplies
        // them by 0.981, so 40 degrees becomes about 39.24.
        if(fishing_line.Tension > 1)
        {
            if(AngleX != 0) { AngleX -= AngleX * 0.95f * dt; }
            if(AngleY != 0) { AngleY -= AngleY * 0.95f * dt; }
        }

        // shake while mouse button is held down
        if(canShake && (Input.GetMouseButton(0) || InControl.InputManager.ActiveDevice.Action1.IsPressed) )
        {
            // Cubing the tension makes the shake grow sharply with strain: tension 0.5 gives
            // 0.125, and tension 1.2 gives about 1.73.
            shake_str_target = Mathf.Pow(fishing_line.Tension, 3);
        }
        else
        {
            shake_str_target = 0;
        }

        if(ik)
        {
            ik.enable_IK = enable_IK;
            if (fishing_line != null && fishing_line.end != null)
            {
                ik.SetIK_Position(fishing_line.end.transform.position);
                // Tension becomes the IK blend weight: at 0 each bone copies the next bone's
                // rotation and the pole stays straight, while at 1 or more the bones turn toward
                // the line end.
                ik.IK_strength = fishing_line.Tension;
            }
            ik.UpdateIK(dt);
        }

    }
}
