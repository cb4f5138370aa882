/*
 * Each frame checks one rain particle system in rotation. It casts four rays down from the corners
 * of a square RainEmitterWidth wide, starting castHeight above the camera, and deactivates the
 * system when three or more corners are covered. EmissionRate writes a rate to every emitter.
 */
using UnityEngine;

public class RainController : MonoBehaviour
{
    public GameObject RainEmitter;
    public float RainEmitterWidth = 2;
    public int RainEmitterCount = 5;
    public LayerMask RainObstructionLayers;

    public ParticleSystem[] RainEmitters;

    float m_EmissionRate;
    bool m_EmissionRateSet;
    Transform[] RainEmitterTransforms;

    public float EmissionRate
    {
        get
        {
            return m_EmissionRate;
        }
        set
        {
            // The first set always applies; after that, writes are skipped when the value is
            // unchanged.
            if (m_EmissionRateSet && value == m_EmissionRate) return;

            for (int i = 0; i < RainEmitters.Length; i++)
            {
                ParticleSystem particSystem = RainEmitters[i];
                ParticleSystem.EmissionModule emission = particSystem.emission;
                emission.rateOverTime = value;
            }

            m_EmissionRate = value;
            m_EmissionRateSet = true;
        }
    }

    Vector3[] points = new Vector3[4];
    float castHeight = 100;

    void Update()
    {
        transform.rotation = Quaternion.identity; // stop rotating...

        float halfWidth = RainEmitterWidth * .5f;
        // With 5 emitters, frame 12 checks index 2, so each emitter is re-evaluated every fifth
        // frame; an empty array makes the modulo throw.
        ParticleSystem system = RainEmitters[Time.frameCount % RainEmitters.Length];

        float y = Quarirex.Player.camTrans.position.y + castHeight;

        Vector3 p = system.transform.position;
        p.y = y;

        points[0] = p + Vector3.left * halfWidth + Vector3.forward * halfWidth;
        points[1] = p + Vector3.left * halfWidth + Vector3.back * halfWidth;
        points[2] = p + Vector3.right * halfWidth + Vector3.forward * halfWidth;
        points[3] = p + Vector3.right * halfWidth + Vector3.back * halfWidth;

        int hits = 0;

        for (int i = 0; i < 4; ++i)
        {
            Ray ray = new Ray(points[i], Vector3.down);

            if (Physics.Raycast(ray, castHeight, RainObstructionLayers, QueryTriggerInteraction.Ignore))
            {
                ++hits;
            }
        }

        // Up to two blocked corners keep the system active.
        system.gameObject.SetActive(hits < 3);
    }
}
