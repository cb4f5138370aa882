/*
 * Strengthens a set of time-of-day overrides and the fog visibility as the player nears this
 * object, and does nothing while any storm is in progress. Each frame it publishes its TodValue
 * dictionary and a weight from 0 to maxFactor to DayCycler. It also lerps fog visibility from the
 * value captured at Start toward FogVisibility. When disabled, it resets the factor and the fog
 * only if DayCycler still holds its dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using IxviVel;

public class ModifyTodWhileNear : MonoBehaviour {

    public List<TodValue> TodModify;
    float originalFogVisibility;

    public float MinDist = 20;
    public float MaxDist = 30;
    public float maxFactor = 0.7f;

    public float FogVisibility = 300;

    private Dictionary<string, TodValue> GeneratedDict = new Dictionary<string, TodValue>();

    public static bool Near = false;

	void Awake () 
	{
		foreach (var tv in TodModify)
        {
            // Dictionary.Add throws if two entries share a LinkName.
            GeneratedDict.Add(tv.LinkName, tv);
        }
	}

    private void Start()
    {
        originalFogVisibility = DayCycler.instance.fogVolume.Visibility;
    }

    void Update ()
    {
        if (StormManager.AnyStormInProgress)
        {
            return;
        }

        float dist = Vector3.Distance(Quarirex.Player.position, transform.position);

        // Gives maxFactor at MinDist or closer and 0 at MaxDist or farther; e.g. 25 of 20 to 30 gives 0.35.
        float factor = dist.RemapClamped(MinDist, MaxDist, maxFactor, 0);
        factor = Mathf.Clamp01(factor);

        if (GeneratedDict != DayCycler.TodModify)
        {
            DayCycler.TodModify = GeneratedDict;
        }

        DayCycler.instance.fogVolume.Visibility = Mathf.Lerp(originalFogVisibility, FogVisibility, factor);

        DayCycler.ModifyFactor = factor;
        // Near is static, so when several instances exist, the last one updated sets it.
        Near = factor > 0;
    }

    void OnDisable()
    {
        if(GeneratedDict == DayCycler.TodModify)
        {
            DayCycler.ModifyFactor = 0;
            DayCycler.instance.fogVolume.Visibility = originalFogVisibility;
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0, .8f, 0, .3f);
        Gizmos.DrawSphere(transform.position, MaxDist);
        Gizmos.color = new Color(0, .5f, 0, .5f);
        Gizmos.DrawSphere(transform.position, MinDist);
    }
}
