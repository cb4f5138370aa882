/*
 * Bakes the scene around a probe into its assigned cubemap and then adjusts contrast. Bake puts a
 * temporary camera at the probe with no rotation and renders all six faces. It rewrites every face
 * of every mip level with a contrast curve, then applies the changes and smooths the edges. The
 * camera is destroyed both on success and when no cubemap is set. Awake caches the transform for
 * WaterCubemapManager's distance checks.
 */
using UnityEngine;

public class EsCubemapProbe : MonoBehaviour {

    /// <summary>
    /// Stays null until Awake runs, which is why WaterCubemapManager can be told to read transform
    /// instead.
    /// </summary>
    [System.NonSerialized]
    public Transform _transform;

    private void Awake() {
        _transform = transform;
    }

    public Cubemap cubemap;

    /// <summary>
    /// Each channel is pushed away from ContrastMidpoint. With Contrast 2 and midpoint 0.5, 0.7
    /// becomes 0.9 and 0.2 becomes -0.1; a Contrast of 1 leaves colours unchanged.
    /// </summary>
    public float Contrast = 1f, ContrastMidpoint = 0.5f;

    public void Bake() {

        GameObject camGameObject = new GameObject("CubemapCamera", typeof(Camera));
        camGameObject.transform.position = transform.position;
        camGameObject.transform.rotation = Quaternion.identity;
        camGameObject.GetComponent<Camera>().farClipPlane = 4400f;

        if (cubemap == null) {
            Debug.Log("You need to assign a cubemap");
            DestroyImmediate(camGameObject);
            return;
        }

        camGameObject.GetComponent<Camera>().RenderToCubemap(cubemap);

        // Runs after RenderToCubemap so the contrast acts on the fresh render, and covers every
        // mip level, not only the top one.
        for (int m = 0; m < cubemap.mipmapCount; m++) {
            for (int f = 0; f < 6; f++) {
                Color[] readPixels = cubemap.GetPixels((CubemapFace)f, m);
                Color[] modifiedPixels = new Color[readPixels.Length];

                for (int i = 0; i < readPixels.Length; i++) {
                    Color col = readPixels[i];
                    col.r = ((col.r - ContrastMidpoint) * Contrast) + ContrastMidpoint;
                    col.g = ((col.g - ContrastMidpoint) * Contrast) + ContrastMidpoint;
                    col.b = ((col.b - ContrastMidpoint) * Contrast) + ContrastMidpoint;
                    modifiedPixels[i] = col;
                }

                cubemap.SetPixels(modifiedPixels, (CubemapFace)f, m);
            }
        }

        cubemap.Apply();
        cubemap.SmoothEdges();
        DestroyImmediate(camGameObject);
    }
}
