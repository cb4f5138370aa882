/*
 * Each frame, tests whether the player is inside LandingTrigger. The setter acts only on a change
 * from outside to inside: it plays a step sound and pushes this body down at the player's
 * position. A one-second lock blocks repeat bumps during that time.
 */
using UnityEngine;

public class PillowBumper : MonoBehaviour {
    public BoxCollider LandingTrigger;
    public float BumpForce = 50f;

    /// <summary>
    /// Starts as true, so a player who is already inside at first does not cause a bump.
    /// </summary>
    private bool m_landed = true;
    bool bumpLock = false;
    bool landed
    {
        set
        {
            if (m_landed == value) { return; }
            if(value && !bumpLock)
            {
                OnLanded();
            }
            m_landed = value;
        }
    }

    Rigidbody rb;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        landed = LandingTrigger.IsPointInBox(Quarirex.Player.position);
    }

    void OnLanded()
    {
        AudioManager.Play("WaterStep", Quarirex.Player.position);
        bumpLock = true;
        rb.AddForceAtPosition(Vector3.down * BumpForce, Quarirex.Player.position, ForceMode.Impulse);
        EsInvoke.ScaledInvoke(() => { bumpLock = false; }, 1f);
    }
}
