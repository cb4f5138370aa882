/*
 * When interacted with while its parent door is closed and unlocked, pushes the player along this
 * object's forward direction for 1.6 seconds. Each frame it moves the character controller by an
 * eased amount that falls off steeply with distance.
 */
using System.Collections;
using Quarirex;
using UnityEngine;

public class DoorPushPlayer : MonoBehaviour
{
    private float TimeSinceStart;

    private Transform _transform;

    private DoorBehaviour doorBehaviour;

    private float force = 300f;

    private void Awake()
    {
        this._transform = base.transform;
        this.doorBehaviour = this.GetComponentInParent<DoorBehaviour>();
    }

    private void OnInteract()
    {
        if (!this.doorBehaviour.isOpen && !this.doorBehaviour.Locked)
        {
            base.StartCoroutine(this.PushOverTime(this._transform.forward, 1.6f));
        }
    }

    private IEnumerator PushOverTime(Vector3 pushDir, float length)
    {
        this.TimeSinceStart = 0f;
        while (this.TimeSinceStart < length)
        {
            this.TimeSinceStart += Time.deltaTime;
            
            float dist = Vector3.SqrMagnitude((Player.position - _transform.position));
            // The squared distance is floored at 0.1, raised by 0.9 and taken to the 7th power. At
            // 1 unit away that gives 1.9^7, about 89.4, for a peak of about 3.36; at the door
            // itself it gives 1, for the full 300.
            dist = Mathf.Max(Mathf.Abs(dist), 0.1f);
            
            dist += 0.9f;
            dist = Mathf.Pow(dist, 7);
            float easedForce = Mathfx.HumpHermite(0f, force / dist, this.TimeSinceStart / length);
            Player.charController.Move(pushDir * easedForce);
            yield return null;
        }
        yield break;
    }
}
