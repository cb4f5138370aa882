/*
 * Holds the shared combine settings and grid layout for the ElegantCombine tiles below it. Tiles
 * copy these values through SyncWithController and read tilesize, showGrid and LockGrid for their
 * gizmos. CurrentTile finds the tile closest to a given transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElegantCombineGrid : MonoBehaviour
{
	[Header("Frontloaded selections")]
	[Tooltip("Checking this pair, runtime combining will combine chunk renderers as soon as level is loaded")]
	public bool LockGrid = false;
	public bool CombineAtRuntime = false;
	[Space]
	public bool CombinedState = false;
	[Space][Header("More combine options (synced with all members):")]	
	[Tooltip("Check this if your project isn't making big meshes where all parts can be rendered as one.")]
	public bool CombineToSingleMesh = false;
	public bool DestroyCombined = false;

	[Space]
	public int rows = 4;
	public int columns = 4;
	[Tooltip("Select whether you'd like all tiles to center around this transform.")]
	public bool useObjAsGridCenter = true;
	public bool showGrid = true;
	public Vector3 GridCenter= new Vector3(0,0,0);
	/// <summary>
	/// Sets the width and depth of each tile's gizmo; tiles read it directly, not through
	/// SyncWithController.
	/// </summary>
	public float tilesize = 30;
	public float tilesizecandidate = 30;
	[Space]
	[Tooltip("Ratio considerations for how to manage lods. A higher value here means the lowpoly lods of each tile combined mesh will appear later.")]
	public float Lod0Ratio = 3;
	public float Lod1Ratio = 6;
	public float CullRatio = 12;
	[Space]
	[Tooltip("Select this and you'll have to specify the renderers in the lod slots of the chunk member component. Leave it unselected and all active renderers of each member will be detected and combined automatically.")]
	public bool UseChunkMemberInfo = true;

	/// <summary>
	/// Compares squared distances between positions passed through NoY(), skipping square roots; a
	/// strict less-than keeps the first tile on ties, and null is returned when there are no tiles.
	/// </summary>
	public GameObject CurrentTile(Transform obj)
	{
		var chunkers = GetChunkers();
		var distance = float.MaxValue;
		GameObject closest = null;
		for(int i = 0; i < chunkers.Length; i++)
		{
			var newdist = (chunkers[i].transform.position.NoY() - obj.position.NoY()).sqrMagnitude;
			if(newdist < distance)
			{
				distance = newdist;
				closest = chunkers[i];
			}
		}
		return closest;
	}

	/// <summary>
	/// Includes only active tiles below this object, since GetComponentsInChildren skips inactive
	/// ones by default, and the grid itself if it carries an ElegantCombine.
	/// </summary>
	public GameObject[] GetChunkers()
	{
		var members = GetComponentsInChildren<ElegantCombine>();
		var returnthis = new List<GameObject>();
		foreach(var m in members)
		{
			returnthis.Add(m.gameObject);
		}
		return returnthis.ToArray();

	}

	public void Decombine()
	{
	}

	public void DistributeObjects()
	{
	}


}
