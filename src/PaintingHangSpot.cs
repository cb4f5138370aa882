/*
 * Shows a painting at a wall spot. Each spot registers in the static HangSpots list and tries to
 * hang a painting on Start, on enable and after every game load. It instantiates a canvas prefab,
 * chosen by aspect ratio, for the painting whose HangSpot equals its SpotId, textures it, and
 * hides an optional object while a painting hangs.
 */
using System.Collections.Generic;
using Quarirex;
using UnityEngine;

public class PaintingHangSpot : MonoBehaviour {
    public static List<PaintingHangSpot> HangSpots = new List<PaintingHangSpot>();
    public string SpotId;
    public GameObject DisableObject;
    bool hung = false;

    void OnDestroy() {
        HangSpots.Remove(this);
    }
    void Start() {
        HangSpots.Add(this);
        HangPainting();
    }
    void OnEnable() {
        SaveLoad.OnLoadGame += HangPainting;
        HangPainting();
    }
    void OnDisable() {
        SaveLoad.OnLoadGame -= HangPainting;
    }
    /// <summary>
    /// Returns once the spot has any child, so the repeated calls from Start, OnEnable and loads
    /// hang at most one canvas. If several paintings share the id, the last one in
    /// PaintingManager.Paintings is used.
    /// </summary>
    public void HangPainting() {
        //hang a painting here
        if (transform.childCount > 0) return;
        Painting p = null;
        foreach (var pa in PaintingManager.Paintings) {
            if (pa.HangSpot == SpotId) {
                p = pa;
            }
        }
        if (p == null) {
            return;
        }

        Texture2D t = null;
        if (!p.isBlank)
            t = p.GetTexture();
        // Prefab buckets: 1.5 picks Wide, 2 DoubleWide, 0.7 Tall, 0.5 DoubleTall, and 1 stays
        // Square.
        float ar = p.width / p.height;
        GameObject c = PaintingManager.instance.HungCanvasPrefabSquare;
        if (ar > 1.33f) c = PaintingManager.instance.HungCanvasPrefabWide;
        if (ar > 1.66f) c = PaintingManager.instance.HungCanvasPrefabDoubleWide;
        if (ar < 0.8f) c = PaintingManager.instance.HungCanvasPrefabTall;
        if (ar < 0.6f) c = PaintingManager.instance.HungCanvasPrefabDoubleTall;

        GameObject g = Instantiate(c, transform);
        int layer = LayerMask.NameToLayer("Default");
        Transform tr = g.transform;
        g.layer = layer;
        tr.GetChild(0).gameObject.layer = layer;
        tr.localPosition = Vector3.zero;
        tr.localRotation = Quaternion.identity;
        tr.localScale = Vector3.one;
        tr.localScale = p.GetCanvasScale();
        Renderer renderer = g.GetComponentInChildren<Renderer>();

        if (DisableObject != null) {
            DisableObject.SetActive(false);
        }
        // Blank paintings keep the prefab's own material; otherwise the texture goes on the second
        // material.
        if (!p.isBlank)
            renderer.materials[1].SetTexture("_Diffuse", t);
        hung = true;
    }

    /// <summary>
    /// Every 20th frame, after a hang, DisableObject is hidden again, so it stays off even if
    /// something turns it back on.
    /// </summary>
    void Update() {
        if (Time.frameCount % 20 != 0) return;
        if (hung && DisableObject != null) {
			DisableObject.SetActive(false);
        }
    }
}
