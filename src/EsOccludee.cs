/*
 * Component on a cullable object. SetVisible toggles the object's active state and an optional
 * replacement object, and CalculateBounds builds a padded box around its child meshes.
 * JustBecameVisible is raised by every SetVisible(true) and cleared in LateUpdate, so it marks
 * objects shown during the current frame. The culling manager reads that flag so it does not hide
 * them again in the same frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EsOccludee : MonoBehaviour {
    /// <summary>
    /// When false, SetVisible treats every request as visible, so nothing gets hidden.
    /// </summary>
    public static bool GlobalEnable = true;

    public EsOcclusionCullingManager Manager;

    [NonSerialized]
    public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);

    Bounds uninitializedBounds = new Bounds(Vector3.zero, Vector3.one);

    public GameObject CullReplacement;

    [NonSerialized]
    public bool JustBecameVisible;

    [NonSerialized]
    public bool showDebugText;

    public float MaxDistance = 70;

    public float Padding = -1;

    [NonSerialized]
    public bool isVisibleFromOcclusion = true;

    public void SetVisible(bool isVisible) {
        if (!GlobalEnable) {
            isVisible = true;
        }

        if (gameObject.activeSelf != isVisible) {
            gameObject.SetActive(isVisible);            
        }

        if (CullReplacement != null) {
            // Runs after SetActive, so the replacement shows exactly when this component ends up
            // inactive or disabled.
            CullReplacement.SetActive(!isActiveAndEnabled);
        }

        if (isVisible) {
            JustBecameVisible = true;
        }
    }

    private void LateUpdate() {
        JustBecameVisible = false;
    }

    public void CalculateBounds() {

        bounds = new Bounds(transform.position, Vector3.one);

        foreach (Renderer r in GetComponentsInChildren<MeshRenderer>()) {
            bounds.Encapsulate(r.bounds);
        }
        // Padding is added to each axis and clamped at zero; the default -1 turns a size of (4, 2,
        // 0.5) into (3, 1, 0).
        bounds.size = new Vector3(Mathf.Max(bounds.size.x + Padding, 0), Mathf.Max(bounds.size.y + Padding, 0), Mathf.Max(bounds.size.z + Padding, 0));
    }

    private Vector3[] GetVisibilityPoints() {
        List<Vector3> points = new List<Vector3>();
        
        return points.ToArray();
    }

    public static void drawString(string text, Vector3 worldPos, Color? colour = null) {
    }

    private void OnDrawGizmosSelected() {

        if (!showDebugText) {
            return;
        }
    }
}
