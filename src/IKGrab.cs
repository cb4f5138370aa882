using UnityEngine;

/// <summary>
/// Drives hand IK toward the left and right targets with a shared weight that Grab tweens from 0 to
/// 1.
/// </summary>
public class IKGrab : MonoBehaviour
{
    public float Weight; // starting weight
    public Transform LeftHandTarget; // transform to go to
    public Transform RightHandTarget;
    protected Animator anim;

        
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    void Grab(float lerpDur)
    {
        // Keyed by instance id so each grabber gets its own tween; the weight always restarts at 0
        // whatever its current value.
        TweenManager.Tween(this.GetInstanceID().ToString(), this, f => Weight = f, 0, 1, lerpDur);
    }


    /// <summary>
    /// A hand with no target is left untouched, so its IK weight stays wherever the animator last
    /// had it.
    /// </summary>
    void OnAnimatorIK(int layerIndex)
    {
        if (LeftHandTarget)
        {
            // Set the weight of IK position
            anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, Weight);
            // Position the hand
            anim.SetIKPosition(AvatarIKGoal.LeftHand, LeftHandTarget.position);
        }

        if (RightHandTarget)
        {
            // Set the weight of IK position
            anim.SetIKPositionWeight(AvatarIKGoal.RightHand, Weight);
            // Position the hand
            anim.SetIKPosition(AvatarIKGoal.RightHand, RightHandTarget.position);
        }
    }

}
