/*
 * Editor helper that finds the Hex components under this object and tears them down. ClearGrid
 * deletes each hex's generated meshes, reactivates its combined members, moves the hex's children
 * up to the grid, then destroys the hex and any SuperHex objects. Gizmos outline each hex, tinted
 * by how many active children it has.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class HexGrid : MonoBehaviour {
	public GameObject HexPrefab;
	public float Spacing = 10;
	public int maxCount = 30;
	public float SuperHexSpacing = 100;
	public bool UseSuperHex;
	public EsOcclusionCullingManager OcclusionCullingManager;

	List<Hex> m_Hexes;
	/// <summary>
	/// Filled on first use; setting m_Hexes to null forces a fresh search, which ClearGrid and the
	/// gizmo pass both rely on.
	/// </summary>
	List<Hex> Hexes {
		get {
			if (m_Hexes == null)
				m_Hexes = GetComponentsInChildren<Hex>().ToList ();

			return m_Hexes;
		}
	}

	public void ClearGrid ()
	{
		m_Hexes = null;

		foreach (Hex hex in Hexes) {
			if (hex == null)
				continue;
			if (hex.GeneratedImposter != null) {
				DestroyImmediate (hex.GeneratedImposter);
				hex.GeneratedImposter = null;
			}
			if (hex.GeneratedShadowImposter != null) {
				DestroyImmediate (hex.GeneratedShadowImposter);
				hex.GeneratedShadowImposter = null;
			}

			if (hex.GeneratedFarImposter != null) {
				DestroyImmediate (hex.GeneratedFarImposter);
				hex.GeneratedFarImposter = null;
			}
			if (hex.CombinedNear != null) {
				DestroyImmediate (hex.CombinedNear);
				hex.CombinedNear = null;
				hex.CombinedNears.ToArray().SetAllActive(true);
				hex.CombinedNears.Clear();
			}

			// Runs backward because reparenting removes the child from this hex and would shift
			// the indices still to visit.
			for (int i = hex.transform.childCount - 1; i > -1; i--) {
				hex.transform.GetChild (i).SetParent (transform);
			}
			DestroyImmediate (hex.gameObject);
		}

		foreach (SuperHex superHex in GetComponentsInChildren<SuperHex>()) {
			DestroyImmediate(superHex.gameObject);
		}
		m_Hexes = null;
	}

	public void GenerateGrid ()
	{
	}

	void DrawHex (Vector3 pos, float size)
	{
		float diameter = size * 0.95f;  // If we need a gap between polygons 
		float hR = 0.57735f * diameter;
		// Cnter のスタート地点
		Vector3 Center = pos + Vector3.back * hR;

		// diameterとHRを掛けている理由は辺の距離をベースにしているから辺の1/4と1/2になる
		Vector3 left = pos + Vector3.back * hR * 0.5f + Vector3.left * diameter * 0.5f;
		//以下left Edge
		Vector3 LE = left + Vector3.forward * hR;

		Vector3 Right = pos + Vector3.forward * hR;
		//以下right edge
		Vector3 RE = LE + Vector3.right * diameter;

		Vector3 bottom = RE + Vector3.back * hR;

		Gizmos.DrawLine (Center, left);
		Gizmos.DrawLine (left, LE);
		Gizmos.DrawLine (LE, Right);
		Gizmos.DrawLine (Right, RE);
		Gizmos.DrawLine (RE, bottom);
		Gizmos.DrawLine (bottom, Center);
	}

	void OnDrawGizmosSelected ()
	{
		for (int i = 0; i < Hexes.Count; i++)
		{
			// A destroyed hex compares equal to null in Unity, so the cache is dropped and rebuilt
			// on the next access.
			if (Hexes [i] == null) {
				m_Hexes = null;
				break;
			}
		}
		for (int i = 0; i < Hexes.Count; i++)
		{
			var hex = Hexes [i].transform;
			var numChildren = hex.getActiveChildCount ();
			// Fewer than 3 active children draws blue; otherwise the count over Spacing is
			// rounded, so 27 children with Spacing 10 gives 2.7, rounds to 3 and draws red.
			if (numChildren < 3)
				Gizmos.color = Color.blue;
			else if (Mathf.RoundToInt (numChildren / Spacing) > 3)
				Gizmos.color = new Color (1,0,1);
			else if (Mathf.RoundToInt (numChildren / Spacing) > 2)
				Gizmos.color = Color.red;
			else if (Mathf.RoundToInt (numChildren / Spacing) > 1)
				Gizmos.color = Color.yellow;
			else 
				Gizmos.color = Color.green;
			
			DrawHex (hex.position + Vector3.up, Spacing);
			// A second outline at 99 percent size makes the edge read thicker.
			DrawHex (hex.position + Vector3.up, Spacing * 0.99f);
		}
	}
}
