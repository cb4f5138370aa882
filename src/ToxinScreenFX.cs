/*
 * Drives the shield filter on the player's camera by distance to this object. The filter is
 * enabled only inside Distance, and every frame its fade, light and intensity values are remapped
 * from that distance.
 */
using UnityEngine;

public class ToxinScreenFX : MonoBehaviour
{
    public float Distance = 20;
    CameraFilterPack_3D_Shield fx;

    bool m_isWithin;

    /// <summary>
    /// The setter acts only when the value changes, so the filter is toggled once on entry and once
    /// on exit. OnDisable turns it off.
    /// </summary>
    bool isWithin
    {
        set
        {
            if (value == m_isWithin)
                return;
            if (value)
            {
                fx.enabled = true;
            }
            else
            {
                fx.enabled = false;
            }

            m_isWithin = value;
        }
    }

    void Start()
    {
        fx = Quarirex.Player.cam.GetComponent<CameraFilterPack_3D_Shield>();
    }

    void Update()
    {
        var dist = Vector3.Distance(Quarirex.Player.position, transform.position);
        isWithin = dist < Distance;
        // These values are written every frame, even outside Distance, where the filter is
        // disabled.
        fx._FadeShield = dist.RemapClamped(Distance, 0, 0, 0.85f);
        fx.LightIntensity = dist.RemapClamped(Distance, 0, 0.015f, 0.2f);
        fx.Intensity = dist.RemapClamped(Distance, 0, 0f, 0.85f);
    }

    void OnDisable()
    {
        isWithin = false;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position, Distance);
    }
}
