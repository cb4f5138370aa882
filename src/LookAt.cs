/*
 * Turns this object's forward axis toward Target every frame. A non-empty LookAtBone replaces
 * Target at start with the transform FindAll returns under the parent NpcMotor.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
    public string LookAtBone;
    public Transform Target;

    void Start()
    {
        if (!string.IsNullOrEmpty(LookAtBone))
        {
            Target = GetComponentInParent<NpcMotor>().transform.FindAll(LookAtBone);
        }
    }

    void Update()
    {
        transform.forward = -(transform.position - Target.position).normalized;
    }
}
