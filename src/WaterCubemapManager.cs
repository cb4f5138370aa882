/*
 * Feeds water materials the two baked cubemap probes nearest the main camera, plus a blend weight
 * between them. Awake caches the main camera's transform. Every updateInterval frames, Update
 * calls RefreshCubemaps, which runs GetClosest once over all probes and once over the rest. It
 * then writes both cubemaps and the weight into each material. Probe positions come from their
 * cached _transform, or from transform when useCachedTrans is false.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterCubemapManager : MonoBehaviour
{
    private Renderer _renderer;
    private Transform _camTrans;

    /// <summary>
    /// Serves as the divisor of a modulus on the frame count, so it has to be positive; 10
    /// refreshes on frames 10, 20, 30 and so on.
    /// </summary>
    public int updateInterval = 10;
    public List<EsCubemapProbe> Probes = new List<EsCubemapProbe>();
    public List<Material> Mats = new List<Material>();

    private void Awake() {
        Initialize();
    }

    public void Initialize() {
        _camTrans = Camera.main.transform;
    }

    /// <summary>
    /// Linear scan by squared distance to the camera, which ranks probes the same as true distance
    /// without a square root. The strict comparison keeps the earlier probe on ties, and an empty
    /// list returns null.
    /// </summary>
    private EsCubemapProbe GetClosest(List<EsCubemapProbe> probes, bool useCachedTrans = true) {
        float closest = float.MaxValue;
        EsCubemapProbe pick = null;

        for(int i = 0; i < probes.Count; i++) {
            float distSq;
            if (useCachedTrans) {
                distSq = (probes[i]._transform.position - _camTrans.position).sqrMagnitude;
            }
            else {
                distSq = (probes[i].transform.position - _camTrans.position).sqrMagnitude;
            }

            if (distSq < closest) {
                closest = distSq;
                pick = probes[i];
            }
        }
        
        return pick;
    }

    public void RefreshCubemaps(bool useCachedTrans = true) {
        // The steps below need at least one probe; with no second probe the first one fills both slots.
        if (Probes.Count == 0) return;
 
        EsCubemapProbe firstClosestProbe;
        if (useCachedTrans) {
            firstClosestProbe = GetClosest(Probes);
        }
        else {
            firstClosestProbe = GetClosest(Probes, false);
        }

        var leftoverProbes = new List<EsCubemapProbe>();

        // Every entry equal to the first pick is left out, so a probe listed twice cannot become
        // both the near and the far cubemap.
        foreach (var probe in Probes) {
            if (probe != firstClosestProbe) {
                leftoverProbes.Add(probe);
            }
        }

        EsCubemapProbe secondClosestProbe;
        if (useCachedTrans) {
            secondClosestProbe = GetClosest(leftoverProbes);
        }
        else {
            secondClosestProbe = GetClosest(leftoverProbes, false);
        }

        if (secondClosestProbe == null) {
            secondClosestProbe = firstClosestProbe;
        }

        Vector3 firstPos, secondPos;
        
        if (useCachedTrans) {
            firstPos = firstClosestProbe._transform.position;
            secondPos = secondClosestProbe._transform.position;
        }
        else {
            firstPos = firstClosestProbe.transform.position;
            secondPos = secondClosestProbe.transform.position;
        }

        float firstSqDist = (firstPos - _camTrans.position).sqrMagnitude;
        float secondSqDist = (secondPos - _camTrans.position).sqrMagnitude;

        //interpolation of the closest and second closest cubemaps is as follows:
        //lerp factor = firstsqdist/(firstsqdist + secondsqdist)
        //example: firstsqdist = 100, secondsqdist = 900
        //lerp factor = 100/(100 + 900) = 0.1
        //this means when the player is 10m away from the first probe, and 30m away from the second probe, they only receive 10% of the second cubemap
        float lerpFactor = (firstSqDist / (firstSqDist + secondSqDist));

        //set it on the water set
        foreach (var mat in Mats) {
            mat.SetTexture("_NearCubemap", firstClosestProbe.cubemap);
            mat.SetTexture("_FarCubemap", secondClosestProbe.cubemap);
            // The weight stays between 0 and 0.5 because the first probe is never farther than the
            // second; 0.5 means the camera is equally far from both.
            mat.SetFloat("_NearFarBalance", lerpFactor);
        }
    }

    private void Update() {
        if (Time.frameCount % updateInterval != 0) {
            return;
        }
        RefreshCubemaps();        
    }
}
