/*
 * Merges the meshes under one tile object into fewer meshes, optionally split into levels of
 * detail, and can undo that. SmartCombine checks the vertex budget and gathers renderers either
 * from all active children or from chunk member lists. It hands each group to CombineRenderers,
 * which splits submeshes into temporary objects, merges them per material, and optionally merges
 * those into one multi-material mesh. After combining, every other direct child is deactivated and
 * remembered in DeactivatedCombined, and CombinedState becomes true; Decombine reverses both.
 * SyncWithController pulls settings from an ElegantCombineGrid, whose tilesize also sizes the
 * editor gizmos.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElegantCombine : MonoBehaviour
{

	/// <summary>
	/// True between a successful SmartCombine and the next Decombine; each of them returns early
	/// when the tile is already in the state it would produce.
	/// </summary>
	public bool CombinedState;
	public ElegantCombineGrid controller;
	/// <summary>
	/// When false, SyncWithController leaves this tile's own settings untouched, and the
	/// chunk-member path of SmartCombine logs an error and stops if no chunk members are found.
	/// </summary>
	public bool useGridController = true;
	/// <summary>
	/// Read by Start; when set, the tile combines itself as soon as it starts.
	/// </summary>
	[Space]
	public bool CombineAtRuntime;

	/// <summary>
	/// When true, the per-material meshes are merged again into one mesh with one submesh per
	/// material, and ExceedsVertLimit checks the total vertex count of all active renderers instead
	/// of per material.
	/// </summary>
	public bool CombineToSingleMesh = true;
	/// <summary>
	/// Each ratio becomes a LODGroup transition height of 1/ratio, so the defaults 3, 6 and 12 give
	/// screen heights of about 0.333, 0.167 and 0.083; larger values keep a level visible down to a
	/// smaller on-screen size.
	/// </summary>
	[Space]
	public float Lod0Ratio = 3f;
	public float Lod1Ratio = 6f;
	public float CullRatio = 12f;
	/// <summary>
	/// When set, renderers come from the Lod0, Lod1 and Lod2 lists of ElegantCombineChunkMember
	/// components and a LODGroup is built; otherwise every active renderer below the tile is merged
	/// without LODs.
	/// </summary>
	[Space]
	public bool UseChunkMemberInfo;

	/// <summary>
	/// Children hidden by the last combine; Decombine reactivates the ones still alive and clears
	/// the list.
	/// </summary>
	public List<GameObject> DeactivatedCombined = new List<GameObject>();
	/// <summary>
	/// Objects created by the last combine, destroyed by Decombine. Anything listed here stays
	/// active when the other children are deactivated.
	/// </summary>
	public List<GameObject> CombinedObjects = new List<GameObject>();

	/// <summary>
	/// Gizmo box height in world units; the box is raised by half of it so its base sits at the
	/// tile's position.
	/// </summary>
	float giztall = 8;
	/// <summary>
	/// Scales the gizmo box footprint relative to controller.tilesize; 1 draws exactly one tile.
	/// </summary>
	float border = 1;
	Color32 gridgiz= new Color32(0, 255, 255, 255);
	Color32 gridgizsel=new Color32(150, 255, 255, 255);

	/// <summary>
	/// Progress counters set by CombineRenderers: the number of renderers in the current batch and
	/// how many have been processed so far.
	/// </summary>
	int toCombineCount = 0, BeenCombined = 0;

	/// <summary>
	/// Draws the tile outline as a tilesize by giztall wire box while the controller has showGrid
	/// on; nothing is drawn without a controller.
	/// </summary>
	public void OnDrawGizmos()
	{
		var center = new Vector3(transform.position.x, transform.position.y + giztall / 2, transform.position.z);
		if (controller!=null&&controller.showGrid)
		{
			if (!controller.LockGrid)
			{
				Gizmos.color = gridgiz;
			}
			else
			{
				Gizmos.color = gridgiz;
			}
			Gizmos.DrawWireCube(center, new Vector3(controller.tilesize*border, giztall, controller.tilesize*border));
		}
	}

	/// <summary>
	/// Draws four boxes inset by 1.5% and 0.7% along each horizontal axis, which reads as a thicker
	/// outline for the selected tile.
	/// </summary>
	public void OnDrawGizmosSelected()
	{
		if (controller != null && controller.showGrid)
		{
			var center= new Vector3(transform.position.x, transform.position.y + giztall / 2, transform.position.z);

			gridgiz.a = 150;

			if (!controller.LockGrid)
			{
				Gizmos.color = gridgizsel;
			}
			else
			{
				Gizmos.color = gridgizsel;
			}
			Gizmos.DrawWireCube(center, new Vector3(controller.tilesize, giztall , controller.tilesize *0.985f*border));
			Gizmos.DrawWireCube(center, new Vector3(controller.tilesize, giztall , controller.tilesize * 0.993f * border));				
			Gizmos.DrawWireCube(center, new Vector3(controller.tilesize*0.985f, giztall , controller.tilesize * border));
			Gizmos.DrawWireCube(center, new Vector3(controller.tilesize*0.993f, giztall , controller.tilesize * border));				
			}
	}

	void Start()
{
		if (CombineAtRuntime)
		{
			SmartCombine(false);
		}
}

	/// <summary>
	/// Copies the controller's combine settings onto this tile so SmartCombine uses them; values
	/// flow one way only and CombinedState is not touched.
	/// </summary>
	public void SyncWithController()
	{
		if (useGridController&&controller != null)
		{
			CombineToSingleMesh = controller.CombineToSingleMesh;
			UseChunkMemberInfo = controller.UseChunkMemberInfo;
			Lod0Ratio = controller.Lod0Ratio;
			Lod1Ratio = controller.Lod1Ratio;
			CullRatio = controller.CullRatio;
			CombineAtRuntime = controller.CombineAtRuntime;
		}
	}

	/// <summary>
	/// Destroys the combined objects before reactivating the hidden originals; null entries in
	/// DeactivatedCombined, left by objects destroyed elsewhere, are skipped.
	/// </summary>
	public void Decombine()
	{
		if (!CombinedState)
		{
			return;
		}
		DestroyMultipleGos(CombinedObjects.ToArray());
		CombinedObjects.Clear();
		foreach(GameObject deactivated in DeactivatedCombined)
		{
			if (deactivated != null)
			{
				deactivated.SetActive(true);
			}	
		}
		DeactivatedCombined.Clear();
		CombinedState = false;
	}

	/// <summary>
	/// Nothing happens if the tile is already combined or ExceedsVertLimit reports too many
	/// vertices, so a repeated call cannot stack a second combined copy.
	/// </summary>
	public void SmartCombine(bool SingleProgress)
	{
		if (CombinedState)
		{
			return;
		}
		if (ExceedsVertLimit(false))
		{
			return;
		}
		// Scale is forced to one while combining because the temporary copies bake in each
		// renderer's lossyScale and the results are parented under this tile; without it a tile
		// scaled by 2 would end up scaled by 4. Both exits restore it.
		var oldscale = transform.localScale;
		transform.localScale = Vector3.one;
		//data gathering stage
		var OriginalLayer = 0;
		if (!UseChunkMemberInfo)
		{
			var renderers = new List<Renderer>();
			// GetComponentsInChildren also returns a renderer on the tile itself; inactive objects
			// are filtered out here. OriginalLayer ends up as the layer of the last active
			// renderer, e.g. layers 0, 0 and 8 give every combined object layer 8.
			foreach (var renderer in this.transform.GetComponentsInChildren<Renderer>())
			{
				if (renderer.gameObject.activeInHierarchy)
				{
					renderers.Add(renderer);
					OriginalLayer = renderer.gameObject.layer;
				}								
			}
			var gos = CombineRenderers(renderers.ToArray(),SingleProgress);
			foreach (var go in gos)
			{
				if (go != null)
				{
					go.layer = OriginalLayer;
					this.CombinedObjects.Add(go);
				}
			}			
		}
		else
		{
			var members= GetComponentsInChildren<ElegantCombineChunkMember>();
			//SKIP USE CASE IF NO GRID CONTROLLER AND NOT ENOUGH CHUNKMEMBERS -------------------**************
			if ( !useGridController && members.Length < 1)
			{
				Debug.LogError("No chunk members were found. Use the chunk member component and assign renderers to the lod slots. If you don't want to use lods, use only lod0.");
				transform.localScale = oldscale;
				return;
			}

			var lod0s = new List<Renderer>();
			var lod1s = new List<Renderer>();
			var lod2s = new List<Renderer>();
			var allgos = new List<GameObject>();
			// Renderers from all members are pooled per level, so each level becomes one combined
			// set across the whole tile.
			foreach(var member in members)
			{
				//iterates through these lists but could be 0 or 1 entries
				lod0s.AddRange(member.Lod0);
				lod1s.AddRange(member.Lod1);
				lod2s.AddRange(member.Lod2);
			}
			var lod0cgos = CombineRenderers(lod0s.ToArray(), SingleProgress);
			var lod1cgos = CombineRenderers(lod1s.ToArray(), SingleProgress);
			var lod2cgos = CombineRenderers(lod2s.ToArray(), SingleProgress);

			allgos.AddRange(lod0cgos);
			allgos.AddRange(lod1cgos);
			allgos.AddRange(lod2cgos);

			foreach(var gogo in lod0cgos)
			{
				if (gogo != null)
				{
					gogo.name += "_lod0";
				}		
			}
			foreach (var gogo in lod1cgos)
			{
				if (gogo != null)
				{
					gogo.name += "_lod1";
				}
			}
			foreach (var gogo in lod2cgos)
			{
				if (gogo != null)
				{
					gogo.name += "_lod2";
				}
			}

			// All LOD outputs go under one child so a single LODGroup on it can switch them;
			// reparenting keeps each output's world placement.
			var lodParent = new GameObject("_" + transform.name + "_combined");
			lodParent.transform.parent = this.transform;
			lodParent.transform.localPosition = Vector3.zero;
			foreach (var gogo in allgos)
			{
				if (gogo != null)
				{
					gogo.transform.parent = lodParent.transform;
				}
			}
			//begin lod structure construction
			if (GetRenderers(lod1cgos).Length > 0)
			{				
				// Reached only when the LOD1 set produced a renderer; GetRenderers skips null
				// objects, which the combine helpers return for empty input. With no LOD2
				// renderers, LOD1 runs down to the cull height; otherwise LOD1 ends at 1/Lod1Ratio
				// and LOD2 at 1/CullRatio.
				var lg = lodParent.AddComponent<LODGroup>();
				LOD[] lods = new LOD[2];
				if (GetRenderers(lod2cgos).Length > 0)
				{
					lods = new LOD[3];
				}			
				// With Lod0Ratio 3, CullRatio 12 and no LOD2, LOD0 shows above 0.333 of screen
				// height, LOD1 down to 0.083, and below that the group is culled.
				lods[0].screenRelativeTransitionHeight = 1 / Lod0Ratio;
				lods[0].renderers = GetRenderers(lod0cgos);
				if (GetRenderers(lod2cgos).Length == 0)
				{
					lods[1].screenRelativeTransitionHeight = 1/CullRatio;
					lods[1].renderers = GetRenderers(lod1cgos);
				}
				else
				{
					lods[1].screenRelativeTransitionHeight = 1/Lod1Ratio;
					lods[1].renderers = GetRenderers(lod1cgos);
					lods[2].screenRelativeTransitionHeight = 1/CullRatio;
					lods[2].renderers = GetRenderers(lod2cgos);
				}
				lg.SetLODs(lods);
				lg.RecalculateBounds();
			}// end lod structure construction
			// The parent goes into CombinedObjects, so the deactivation step hides every other
			// direct child, including the objects of the original renderers.
			CombinedObjects.Add(lodParent);
		}
		//end of data gathering stage
		//cleanup stage
		DeactivateChildrenExcept(CombinedObjects.ToArray());
		// Restored only after all mesh data has been built at scale one.
		transform.localScale = oldscale;
		CombinedState = true;


	}

	/// <summary>
	/// Builds temporary per-submesh objects for each renderer, merges them per material, and
	/// returns the results parented to this tile. The tile is detached and placed at the world
	/// origin with no rotation meanwhile, so the world matrices of the temporary objects equal
	/// their tile-relative placement and merged vertices land in tile space; parent, position,
	/// rotation and sibling index are put back before returning.
	/// </summary>
	GameObject[] CombineRenderers(Renderer[] renderers,bool SingleProgress=false)
	{
		//several workflow issues require reparenting/zero out/and placing at origin		
		var OldParent = transform.parent;
		var OldPosition = transform.position;
		var OldRotation = transform.rotation;
		var OldSiblingIndex = transform.GetSiblingIndex();
		transform.parent = null;
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;

		//plan is to make new objects that work with the combiner from the renderers

		toCombineCount = renderers.Length;

		var toCombineGos = new List<GameObject>();
		BeenCombined = 0;
		var becombinedIndexAndOutputGos = new Dictionary<int,GameObject[]>();
		for (int i = 0; i < toCombineCount; i++)
		{
			//code to test if the mesh to be combined has been made already or not					
			//if renderer has a reference mesh that is not unique, we want to get something we can use to 
			//dupe off of
			var solitMFcandidate = renderers[i].GetComponent<MeshFilter>();
			// Only earlier renderers are searched; on a match the meshes and materials already
			// split for that renderer are reused and only the transform comes from the current
			// renderer, so the same submesh is not extracted twice.
			var historyResult = HasMeshLikeThisBeenMade(solitMFcandidate, GetMeshFilters(renderers), i);
			if (historyResult != -1)//we found a similarly based twin
			{
				foreach (GameObject por in becombinedIndexAndOutputGos[historyResult])
				{

					var gogo = new GameObject();
					//new one now matches present renderers' tfm
					gogo.transform.position = renderers[i].transform.position;
					gogo.transform.rotation = renderers[i].transform.rotation;
					gogo.transform.localScale = renderers[i].transform.lossyScale;
					gogo.AddComponent<MeshFilter>();
					gogo.AddComponent<MeshRenderer>();
					gogo.GetComponent<MeshFilter>().sharedMesh = por.GetComponent<MeshFilter>().sharedMesh;
					gogo.GetComponent<Renderer>().sharedMaterial = por.GetComponent<Renderer>().sharedMaterial;
					toCombineGos.Add(gogo);
				}


			}
			else//no matching mesh, make one or a few, needs to be submesh mindful
			{
				var memberGos = SubmeshesToGameObjects(renderers[i]);
				// Because the earliest match is returned, a matched index was always split here
				// and has an entry in this dictionary.
				becombinedIndexAndOutputGos.Add(i, memberGos);
				toCombineGos.AddRange(memberGos);
			}
			BeenCombined++;
		}
		// Merges the temporary objects per material; any material over the vertex limit comes back
		// as its original temporary objects.
		var combinethis = CombineLikeMaterials(GetMeshFilters(toCombineGos.ToArray()));
		// The temporary objects are destroyed right after their meshes are merged, except those
		// returned uncombined; the combined meshes do not depend on them.
		var keptGos = new HashSet<GameObject>(combinethis);
		DestroyMultipleGos(toCombineGos.FindAll(g => !keptGos.Contains(g)).ToArray());
		// Kept objects are parented while the tile sits at the origin, so they move back with it.
		foreach (var kept in keptGos) kept.transform.parent = transform;
		//should we combine the meshes or leave all the submesh parts?
		List<GameObject> returngos = new List<GameObject>();
		// With CombineToSingleMesh the per-material objects are merged once more into one
		// multi-material object and then destroyed; otherwise they are returned as they are.
		if (CombineToSingleMesh)
		{
			returngos.Add(CombineToMultiMat(GetMeshFilters(combinethis), "_" + transform.name + "_combined"));
			DestroyMultipleGos(combinethis);
		}else
		{
			returngos.AddRange(combinethis);
		}

		//all done!
		if (returngos.Count > 0 && returngos[0] != null)
		{
			// The first returned object is moved to the top of the tile's children.
			returngos[0].transform.SetSiblingIndex(0);
		}
		// Restoration runs after the outputs are parented, so they move with the tile back to its
		// place.
		transform.parent = OldParent;
		transform.position = OldPosition;
		transform.rotation = OldRotation;
		transform.SetSiblingIndex(OldSiblingIndex);
		return returngos.ToArray();
	}

	/// <summary>
	/// Only direct children are checked. Deactivated objects are appended to DeactivatedCombined
	/// without clearing it, and Decombine reactivates them from there.
	/// </summary>
	void DeactivateChildrenExcept(GameObject[] exceptgos)
	{
		HashSet<GameObject> searchable = new HashSet<GameObject>(exceptgos);
		List<GameObject> tobedeactivated = new List<GameObject>();
		foreach (Transform child in transform)
		{
			if (!searchable.Contains(child.gameObject))
			{
				tobedeactivated.Add(child.gameObject);
			}
		}
		foreach(var container in tobedeactivated)
		{
			container.SetActive(false);
			DeactivatedCombined.Add(container);
		}
	}

	/// <summary>
	/// Same child selection as DeactivateChildrenExcept, but the objects are destroyed and not
	/// recorded.
	/// </summary>
	void DestroyChildrenExcept(GameObject[] exceptgos)
	{
		HashSet<GameObject> searchable = new HashSet<GameObject>(exceptgos);
		List<GameObject> tobedestroyed = new List<GameObject>();
		foreach (Transform child in transform)
		{
			if (!searchable.Contains(child.gameObject))
			{
				tobedestroyed.Add(child.gameObject);
			}
		}
		DestroyMultipleGos(tobedestroyed.ToArray());
	}


	/// <summary>
	/// DestroyImmediate works in edit mode as well as play mode; the objects are gone when the call
	/// returns.
	/// </summary>
	void DestroyMultipleGos(GameObject[] gos)
	{
		List<GameObject> destroylist = new List<GameObject>();
		foreach (var d in gos)
		{
			destroylist.Add(d);
		}
		foreach (var gogo in destroylist)
		{
			DestroyImmediate(gogo);
		}		
	}

	/// <summary>
	/// Sums vertex counts of the shared meshes of active renderers. In single-mesh mode the total
	/// is compared with 65000, e.g. three meshes of 30000 vertices give 90000 and return true. In
	/// per-material mode only the largest per-material sum is computed for the report, and the
	/// result stays false. ReportStatus switches the message from an error to a log.
	/// </summary>
	public bool ExceedsVertLimit(bool ReportStatus)
	{
		var renderers = new List<Renderer>();
		foreach (var renderer in this.transform.GetComponentsInChildren<Renderer>())
		{
			if (renderer.gameObject.activeInHierarchy)
			{
				renderers.Add(renderer);
			}
		}

		var perfMatCount = 0;//max vertex count per material
		var verts = 0;//max verts of all materials
		bool exceeds = false;

		//here we do it on material basis, used if not making a single mesh
		if (CombineToSingleMesh)
		{
			foreach (var renderer in renderers)
			{
				perfMatCount += renderer.GetComponent<MeshFilter>().sharedMesh.vertexCount;
			}
			if (perfMatCount > 65000)
			{ 
				exceeds = true;
			}
			verts = perfMatCount;
		}
		else
		{
			foreach (var m in GetUniqueMaterials(renderers.ToArray()))
			{
				perfMatCount = 0;
				foreach (var renderer in renderers)
				{
					if (renderer.sharedMaterial == m)
					{
						perfMatCount += renderer.GetComponent<MeshFilter>().sharedMesh.vertexCount;
					}
				}
				if (perfMatCount > verts)
				{
					verts = perfMatCount;
				}
			}
		}
		if (exceeds&&CombineToSingleMesh&&!ReportStatus)
		{
			Debug.LogError(gameObject.name+" at location"+transform.position+" can't be combined because it would result in a mesh that is " + verts + " vertices. It can't be more than 65000.");
		}
		else if(exceeds && CombineToSingleMesh && ReportStatus)
		{
			Debug.Log(gameObject.name + " at location" + transform.position + " combined would result in a mesh that is " + verts + " vertices. It can't be more than 65000.");
		}
		else if (ReportStatus&&!CombineToSingleMesh)
		{
			Debug.Log(gameObject.name + " at location" + transform.position + " largest combined mesh would be at most " + verts + " vertices");
		}
		return exceeds;
	}

	/// <summary>
	/// Groups mesh filters by shared material in first-seen order. A group under 65000 vertices
	/// becomes one combined object; otherwise its objects are returned uncombined with an error, so
	/// one oversized material does not stop the others.
	/// </summary>
	GameObject[] CombineLikeMaterials(MeshFilter[] mfs)
	{
		List<GameObject> returnGos = new List<GameObject>();
		foreach (var m in GetUniqueMaterials(GetRenderers(mfs)))
		{
			var mfFiltered = new List<MeshFilter>();
			
			var vertCount = 0;//how many vertices 
			foreach (var mf in mfs)
			{
				if (mf.GetComponent<Renderer>().sharedMaterial == m)
				{					
					vertCount += mf.sharedMesh.vertexCount;
					mfFiltered.Add(mf);
				}				
			}
			if (vertCount < 65000)
			{
				returnGos.Add(CombineToSingleMat(mfFiltered.ToArray()));
			}
			else
			{
				returnGos.AddRange(GetGameObjects(mfFiltered.ToArray()));
				Debug.LogError(transform.name + " wasn't properly combined because " + m.name + "'s mesh would result in " + vertCount + " vertices. Needs to be under 65000.");
			}						
		}
		return returnGos.ToArray();
	}

	/// <summary>
	/// Entries keep input order and are null where an object has no MeshFilter.
	/// </summary>
	MeshFilter[] GetMeshFilters(Renderer[] renderers)
	{
		List<MeshFilter> mfs = new List<MeshFilter>();
		foreach(var r in renderers)
		{
			mfs.Add(r.GetComponent<MeshFilter>());
		}
		return mfs.ToArray();
	}
	MeshFilter[] GetMeshFilters(GameObject[] gos)
	{
		List<MeshFilter> mfs = new List<MeshFilter>();
		foreach (var g in gos)
		{
			mfs.Add(g.GetComponent<MeshFilter>());
		}
		return mfs.ToArray();
	}

	GameObject[] GetGameObjects(Renderer[] renderers)
	{
		List<GameObject> gos = new List<GameObject>();
		foreach (var r in renderers)
		{
			gos.Add(r.gameObject);
		}
		return gos.ToArray();
	}

	GameObject[] GetGameObjects(MeshFilter[] mfs)
	{
		List<GameObject> gos = new List<GameObject>();
		foreach (var mf in mfs)
		{
			gos.Add(mf.gameObject);
		}
		return gos.ToArray();
	}

	Renderer[] GetRenderers(MeshFilter[] mfs)
	{
		List<Renderer> gos = new List<Renderer>();
		foreach (var mf in mfs)
		{
			gos.Add(mf.GetComponent<Renderer>());
		}
		return gos.ToArray();
	}
	/// <summary>
	/// Unlike the MeshFilter overload, null objects are skipped, so the result can be shorter than
	/// the input.
	/// </summary>
	Renderer[] GetRenderers(GameObject[] gos)
	{
		List<Renderer> renderers = new List<Renderer>();
		foreach (var go in gos)
		{
			if (go != null)
			{
				renderers.Add(go.GetComponent<Renderer>());
			}			
		}
		return renderers.ToArray();
	}

	/// <summary>
	/// Keeps first-seen order and lists each material once.
	/// </summary>
	Material[] GetUniqueMaterials(Renderer[] renderers)
	{
		List<Material> uniqueMats = new List<Material>();
		foreach (var r in renderers)
		{
			if (!uniqueMats.Contains(r.sharedMaterial))
			{
				uniqueMats.Add(r.sharedMaterial);
			}
		}
		return uniqueMats.ToArray();
	}

	/// <summary>
	/// Makes one object per submesh at the renderer's world position, rotation and lossyScale,
	/// pairing submesh i with sharedMaterials[i]. A single-submesh mesh is shared as is; otherwise
	/// each submesh gets a new mesh from MeshFromSubmesh.
	/// </summary>
	GameObject[] SubmeshesToGameObjects(Renderer renderer)
	{
		var mf = renderer.GetComponent<MeshFilter>();
		List<GameObject> returngos = new List<GameObject>();
		int counter = mf.sharedMesh.subMeshCount;
		for (int i = 0; i < counter; i++)
		{
			GameObject gogo = new GameObject();
			gogo.transform.position = mf.transform.position;
			gogo.transform.rotation = mf.transform.rotation;
			gogo.transform.localScale = mf.transform.lossyScale;
			gogo.AddComponent<MeshFilter>();
			gogo.AddComponent<MeshRenderer>();
			if (counter > 1)
			{
				gogo.GetComponent<MeshFilter>().sharedMesh = MeshFromSubmesh(mf.sharedMesh, i);
			}
			else
			{
				gogo.GetComponent<MeshFilter>().sharedMesh = mf.sharedMesh;
			}
			gogo.GetComponent<Renderer>().sharedMaterial = mf.GetComponent<Renderer>().sharedMaterials[i];
			returngos.Add(gogo);
		}
		return returngos.ToArray();
	}


	/// <summary>
	/// Scans indices below index and returns the first whose shared mesh and sharedMaterials both
	/// compare equal with ==, or -1 when none does, including when index is 0.
	/// </summary>
	int HasMeshLikeThisBeenMade(MeshFilter mf, MeshFilter[] mfs, int index)
	{
		var returnOnlyMatch = -1;
		for (int i = 0; i < index; i++)
		{
			if (mfs[i].sharedMesh == mf.sharedMesh && mfs[i].GetComponent<Renderer>().sharedMaterials == mf.GetComponent<Renderer>().sharedMaterials)
			{
				returnOnlyMatch = i;
				break;
			}
		}
		return returnOnlyMatch;
	}

	/// <summary>
	/// Builds a standalone mesh holding only the vertices referenced by submesh subIndex. Kept
	/// vertices stay in ascending original order and triangles are renumbered through
	/// OldIndexReferenceToNew; e.g. triangles 4,6,5 over vertices 4,5,6 become 0,2,1. Attribute
	/// arrays shorter than the vertex array, such as empty colors, are left out of the copy.
	/// </summary>
	Mesh MeshFromSubmesh(Mesh oldMesh, int subIndex)
	{
		var rm = new Mesh();

		//get the target submesh's triangles and make a hashset out of it
		var TrisFromReqSubmesh = oldMesh.GetTriangles(subIndex);
		HashSet<int> searchableIndices = new HashSet<int>(TrisFromReqSubmesh);

		//now we need an equivalent number of candidates that are our submesh components
		//first list the mesh's components in lists -||-**
		List<Vector3> myverts = new List<Vector3>();
		List<Vector2> myuvs = new List<Vector2>();
		List<Color32> mycolors = new List<Color32>();
		List<Vector3> mynormals = new List<Vector3>();
		List<Vector4> mytangs = new List<Vector4>();
		var oldVerts = oldMesh.vertices;
		var oldUvs = oldMesh.uv;
		var oldColors = oldMesh.colors32;
		var oldNormals = oldMesh.normals;
		var oldTangs = oldMesh.tangents;

		//index dictionary, we will eventually have less vertices than the original mesh
		Dictionary<int, int> OldIndexReferenceToNew = new Dictionary<int, int>();

		//only grab mesh components that belong to our submesh
		int listindex = 0;
		for (int i = 0; i < oldVerts.Length; i++)
		{
			if (searchableIndices.Contains(i))
			{
				myverts.Add(oldVerts[i]);
				if (i < oldUvs.Length)
				{
					myuvs.Add(oldUvs[i]);
				}
				if (i < oldColors.Length)//not all meshes have colors, prevents out of bounds
				{
					mycolors.Add(oldColors[i]);
				}
				if (i < oldNormals.Length)
				{
					mynormals.Add(oldNormals[i]);
				}
				if (i < oldTangs.Length)
				{
					mytangs.Add(oldTangs[i]);
				}

                //remembers where a new vertex was relocated to from the original mesh vertex it came from
                //the point is to keep the submesh vertex order while retaining still having access to the original mesh's vertex order
				OldIndexReferenceToNew.Add(i,listindex);
				listindex++;
			}

		}
		//populate submesh corresponding/parallel index list based upon the vert info from the reference mesh
		int[] newtris = new int[TrisFromReqSubmesh.Length];
		for (int i = 0; i < newtris.Length; i++)
		{
			newtris[i] = OldIndexReferenceToNew[TrisFromReqSubmesh[i]];
		}
		rm.vertices = myverts.ToArray();
		rm.uv = myuvs.ToArray();
		rm.colors32 = mycolors.ToArray();
		rm.normals = mynormals.ToArray();
		rm.tangents = mytangs.ToArray();
		rm.triangles = newtris;
		rm.RecalculateBounds();
		return rm;
	}

	/// <summary>
	/// Merges same-material meshes into one submesh with their world matrices and the first
	/// filter's material, returning null on empty input. The result is parented to the tile, its
	/// local offset is baked into the vertices, and the vertices are then shifted so the pivot sits
	/// at the vertical center of the bounds: with a bounds center y of 2.5, every vertex moves by
	/// -2.5 and the object is placed at y 2.5, leaving the shape unchanged.
	/// </summary>
	GameObject CombineToSingleMat(MeshFilter[] mfs)
	{
		if (mfs.Length < 1)
		{
			return null;
		}
        var gogo = new GameObject();
        gogo.AddComponent<MeshFilter>();
		gogo.AddComponent<MeshRenderer>();
		var gogoMyMeshInstances = new CombineInstance[mfs.Length];
        for (int i = 0; i < mfs.Length; i++)
        {
            gogoMyMeshInstances[i].mesh = mfs[i].sharedMesh;
            gogoMyMeshInstances[i].transform = mfs[i].transform.localToWorldMatrix;
        }
        gogo.GetComponent<MeshFilter>().sharedMesh = new Mesh();
        gogo.GetComponent<MeshFilter>().sharedMesh.CombineMeshes(gogoMyMeshInstances,true);//true for single material/mesh combination
        gogo.GetComponent<Renderer>().sharedMaterial = mfs[0].GetComponent<Renderer>().sharedMaterial;
        gogo.name = "_" + mfs[0].GetComponent<Renderer>().sharedMaterial.name + "_combined";
        gogo.transform.parent = transform;
		var myoffset = gogo.transform.localPosition;
        gogo.transform.localPosition = Vector3.zero;
		var meshref=gogo.GetComponent<MeshFilter>().sharedMesh;
		var myVerts = meshref.vertices;
		for(int i=0;i< myVerts.Length; i++)
		{
			myVerts[i].x += myoffset.x;
			myVerts[i].y += myoffset.y;
			myVerts[i].z += myoffset.z;
		}
		meshref.vertices = myVerts;
		meshref.RecalculateBounds();

		var oldtransformpos = gogo.transform.localPosition;
		var newtransformpos = new Vector3(oldtransformpos.x, meshref.bounds.center.y, oldtransformpos.z);
		var yoffset = oldtransformpos.y - newtransformpos.y;
        myVerts = meshref.vertices;
        for (int i = 0; i < myVerts.Length; i++)
        {
            myVerts[i].y += yoffset;
        }
        meshref.vertices = myVerts;
        meshref.RecalculateBounds();


        gogo.transform.localPosition = newtransformpos;
        return gogo;
	}

	/// <summary>
	/// Same placement steps as CombineToSingleMat, but CombineMeshes keeps one submesh per input
	/// and material i is taken from filter i. Inputs come from CombineLikeMaterials, whose meshes
	/// each have one submesh, so submeshes and materials stay aligned.
	/// </summary>
	GameObject CombineToMultiMat(MeshFilter[] mfs,string goname)
	{
		if (mfs.Length < 1)
		{
			return null;
		}
		var gogo = new GameObject();
		gogo.AddComponent<MeshFilter>();
		gogo.AddComponent<MeshRenderer>();
		var gogoMyMeshInstances = new CombineInstance[mfs.Length];
		for (int i = 0; i < mfs.Length; i++)
		{
			gogoMyMeshInstances[i].mesh = mfs[i].sharedMesh;
			gogoMyMeshInstances[i].transform = mfs[i].transform.localToWorldMatrix;
		}
		gogo.GetComponent<MeshFilter>().sharedMesh = new Mesh();
		gogo.GetComponent<MeshFilter>().sharedMesh.CombineMeshes(gogoMyMeshInstances, false);//false for multimat
		var materials = new Material[mfs.Length];
		for(int i=0;i< materials.Length; i++)
		{
			materials[i] = mfs[i].GetComponent<Renderer>().sharedMaterial;
		}
		gogo.GetComponent<Renderer>().sharedMaterials = materials;
		gogo.name = goname;
		gogo.transform.parent = transform;
		var myoffset = gogo.transform.localPosition;
		gogo.transform.localPosition = Vector3.zero;
		var meshref = gogo.GetComponent<MeshFilter>().sharedMesh;
		var myVerts = meshref.vertices;
		for (int i = 0; i < myVerts.Length; i++)
		{
			myVerts[i].x += myoffset.x;
			myVerts[i].y += myoffset.y;
			myVerts[i].z += myoffset.z;
		}
		meshref.vertices = myVerts;
		meshref.RecalculateBounds();

		var oldtransformpos = gogo.transform.localPosition;
		var newtransformpos = new Vector3(oldtransformpos.x, meshref.bounds.center.y, oldtransformpos.z);
		var yoffset = oldtransformpos.y - newtransformpos.y;
		myVerts = meshref.vertices;
		for (int i = 0; i < myVerts.Length; i++)
		{
			myVerts[i].y += yoffset;
		}
		meshref.vertices = myVerts;
		meshref.RecalculateBounds();


		gogo.transform.localPosition = newtransformpos;
		return gogo;
	}

}
