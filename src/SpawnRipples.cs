/*
 * Spawns water ripple effects under this object: at most one per time_between_ripples, each where
 * a downward ray hits the Water layer, with a one-in-eight chance of a splash and sound instead.
 */
using System;
using UnityEngine;

public class SpawnRipples : MonoBehaviour
{
    [Header("Visuals")]
    public GameObject Ripple;
    public GameObject Splash;

    float last_time_ripple;
    public Vector3 RippleOffset = Vector3.zero;
    public float time_between_ripples = 0.1f;
    public float max_dist = 1f;
    int layer_mask;

    RaycastHit hit_info;

    Vector3 fxStartEuler = new Vector3(-90,0,0);

    private void Awake()
    {
        layer_mask = 1 << LayerMask.NameToLayer("Water");
        last_time_ripple = Time.time;
    }

    private void Update()
    {
        if (Time.time - last_time_ripple < time_between_ripples) { return; }
        // The ray starts max_dist + 0.01 above the object and is just as long, so it finds water
        // between that height and the object itself, trigger colliders included.
        if (Physics.Raycast(transform.position + Vector3.up * (max_dist+0.01f), Vector3.down, out hit_info, max_dist+0.01f, layer_mask, QueryTriggerInteraction.Collide))
        {
            SpawnRipple(hit_info.point);
            last_time_ripple = Time.time;
        }

    }

    public void SpawnRipple(Vector3 pos, bool splash = false)
    {
        GameObject fx = null;

        // Integer Range excludes 8 and gives values 0 to 7, so this is true one time in eight.
        bool playLilSplash = UnityEngine.Random.Range(0, 8) == 2;

        if (splash || playLilSplash)
        {
            fx = Instantiate(Splash);
            AudioManager.Play("CritterWaterStep", pos);
        }
        else
        {
            fx = Instantiate(Ripple);
        }


        fx.transform.eulerAngles = fxStartEuler;
        fx.transform.position = pos + RippleOffset;
        // Scales the prefab by the object's x scale, so an object at scale 2 gets an effect twice
        // its prefab size.
        fx.transform.localScale *= transform.lossyScale.x;
    }
}
