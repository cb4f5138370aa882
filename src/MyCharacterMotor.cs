/*
 * Walks a CharacterController from input: inputMoveDirection (world space, length up to 1) sets
 * the wanted horizontal velocity, limited by the forward, sideways and backwards speeds, and the
 * velocity moves towards it by at most the acceleration each second. Gravity pulls down up to
 * maxFallSpeed, inputJump on the ground jumps to baseHeight, and touching ground after being in
 * the air sends "OnLand". canControl off ignores the input (the character slows to a stop).
 * The step runs in FixedUpdate, or, with useFixedUpdate off, when the subclass's Update calls
 * UpdateFunction.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class MyCharacterMotor : MonoBehaviour
{
    [Serializable]
    public class MotorMovement
    {
        public float maxForwardSpeed = 3.3f;
        public float maxSidewaysSpeed = 2.4f;
        public float maxBackwardsSpeed = 2.4f;

        /// <summary>
        /// Change of horizontal velocity per second, on the ground and in the air.
        /// </summary>
        public float maxGroundAcceleration = 30f;
        public float maxAirAcceleration = 20f;

        public float gravity = 10f;
        public float maxFallSpeed = 20f;

        /// <summary>
        /// World-space velocity of the last step.
        /// </summary>
        [NonSerialized]
        public Vector3 velocity;
    }

    [Serializable]
    public class MotorJumping
    {
        public bool enabled = true;

        /// <summary>
        /// Height in units that a jump reaches under the current gravity.
        /// </summary>
        public float baseHeight = 1f;
    }

    public bool canControl = true;
    public bool useFixedUpdate = true;

    [NonSerialized]
    public Vector3 inputMoveDirection = Vector3.zero;
    // A press is kept until the next step reads it: the input sets this every frame, and a frame
    // need not have a physics step.
    bool jumpPressed;
    public bool inputJump { get { return jumpPressed; } set { jumpPressed |= value; } }

    public MotorMovement movement = new MotorMovement();
    public MotorJumping jumping = new MotorJumping();

    // Starts true so a character placed on the ground does not "land" on its first step.
    bool grounded = true;
    CharacterController controller;

    void Awake()
    {
        controller = GetComponent<CharacterController>();
    }

    void FixedUpdate()
    {
        if (useFixedUpdate)
        {
            UpdateFunction();
        }
    }

    /// <summary>
    /// Replaces the velocity, e.g. Vector3.zero to stop at once. An upward velocity leaves the
    /// ground.
    /// </summary>
    public void SetVelocity(Vector3 velocity)
    {
        movement.velocity = velocity;
        if (velocity.y > 0f)
        {
            grounded = false;
        }
    }

    /// <summary>
    /// One step of movement over Time.deltaTime.
    /// </summary>
    protected void UpdateFunction()
    {
        if (controller == null)
        {
            controller = GetComponent<CharacterController>();
            if (controller == null)
            {
                return;
            }
        }

        float dt = Time.deltaTime;
        if (dt <= 0f)
        {
            return;
        }

        Vector3 velocity = movement.velocity;
        velocity = ApplyInput(velocity, dt);
        velocity = ApplyGravityAndJumping(velocity, dt);
        jumpPressed = false;

        // On the ground the step also reaches down by the step height, so walking down a slope or
        // off a small step keeps contact instead of falling in short hops.
        Vector3 motion = velocity * dt;
        float pushDown = 0f;
        if (grounded)
        {
            pushDown = Mathf.Max(controller.stepOffset, new Vector3(motion.x, 0f, motion.z).magnitude);
            motion.y -= pushDown;
        }

        bool wasGrounded = grounded;
        CollisionFlags flags = controller.Move(motion);
        grounded = (flags & CollisionFlags.Below) != 0;

        if (grounded)
        {
            if (velocity.y < 0f)
            {
                velocity.y = 0f;
            }
        }
        else if (pushDown > 0f)
        {
            // Walked off an edge: give back the extra reach so the fall starts from the edge.
            transform.position += Vector3.up * pushDown;
        }

        if ((flags & CollisionFlags.Above) != 0 && velocity.y > 0f)
        {
            velocity.y = 0f;
        }

        movement.velocity = velocity;

        if (grounded && !wasGrounded)
        {
            SendMessage("OnLand", SendMessageOptions.DontRequireReceiver);
        }
    }

    Vector3 ApplyInput(Vector3 velocity, float dt)
    {
        Vector3 desired = canControl ? DesiredHorizontalVelocity() : Vector3.zero;
        float maxChange = (grounded ? movement.maxGroundAcceleration : movement.maxAirAcceleration) * dt;

        Vector3 horizontal = new Vector3(velocity.x, 0f, velocity.z);
        horizontal += Vector3.ClampMagnitude(desired - horizontal, maxChange);

        velocity.x = horizontal.x;
        velocity.z = horizontal.z;
        return velocity;
    }

    /// <summary>
    /// The input direction at the speed allowed in that direction: the speeds form an ellipse
    /// around the character, forward (or backwards) on its local z and sideways on its local x.
    /// </summary>
    Vector3 DesiredHorizontalVelocity()
    {
        Vector3 input = inputMoveDirection;
        input.y = 0f;
        float amount = Mathf.Min(1f, input.magnitude);
        if (amount < 0.0001f)
        {
            return Vector3.zero;
        }

        Vector3 local = transform.InverseTransformDirection(input / input.magnitude);
        local.y = 0f;
        float length = local.magnitude;
        if (length < 0.0001f)
        {
            return Vector3.zero;
        }
        float x = local.x / length;
        float z = local.z / length;

        float side = Mathf.Max(0f, movement.maxSidewaysSpeed);
        float forward = Mathf.Max(0f, z > 0f ? movement.maxForwardSpeed : movement.maxBackwardsSpeed);

        // Radius of the ellipse with half-axes side (x) and forward (z) in the direction (x, z).
        float speed;
        if (side <= 0f || forward <= 0f)
        {
            speed = Mathf.Abs(x) > Mathf.Abs(z) ? side * Mathf.Abs(x) : forward * Mathf.Abs(z);
        }
        else
        {
            speed = 1f / Mathf.Sqrt((x * x) / (side * side) + (z * z) / (forward * forward));
        }

        Vector3 direction = transform.TransformDirection(new Vector3(x, 0f, z));
        return direction * speed * amount;
    }

    Vector3 ApplyGravityAndJumping(Vector3 velocity, float dt)
    {
        if (grounded)
        {
            velocity.y = Mathf.Min(0f, velocity.y) - movement.gravity * dt;

            if (jumping.enabled && canControl && inputJump)
            {
                velocity.y = Mathf.Sqrt(2f * Mathf.Max(0f, jumping.baseHeight) * Mathf.Max(0f, movement.gravity));
                grounded = false;
            }
        }
        else
        {
            velocity.y -= movement.gravity * dt;
        }

        velocity.y = Mathf.Max(velocity.y, -movement.maxFallSpeed);
        return velocity;
    }
}
