/*
 * Merges many renderers into one GameObject that has one submesh per distinct material. Combine
 * splits every renderer into temporary single-material objects. CombineLikeMaterials merges those
 * sharing a material into intermediate meshes, and CombineToMultiMat merges the intermediates as
 * separate submeshes; each temporary stage is passed to DestroyMultiple once used. Vertices are
 * baked in world space and then shifted, so the result sits at world x and z zero with its pivot
 * at the vertical centre of its bounds. Empty or all-null input yields null.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using System;
// ReSharper disable UnusedMember.Local
// ReSharper disable UnusedVariable

static public class SmartCombine
{
	public static GameObject Combine( Renderer[] renderers, bool use32BitMesh = false )
	{
		List<Renderer> split = new List<Renderer>();

		foreach( Renderer r in renderers )
		{
			if( r == null )
				continue;

			split.AddRange( SeperateSubmeshes( r ) );
		}

		var combined = CombineLikeMaterials( split, use32BitMesh );

		split.DestroyMultiple();

		return combined;
	}

	static GameObject CombineLikeMaterials( List<Renderer> renderers, bool use32BitMesh = false )
	{
		var singleMatCombines = new List<GameObject>();

		// Materials come in first-seen order and each intermediate is added in that order, so
		// submesh i of the result uses material i.
		foreach( Material m in GetUniqueMaterials( renderers ) )
		{
			List<MeshFilter> mfs = new List<MeshFilter>();
			foreach( Renderer r in renderers )
			{
				if( r.sharedMaterial == m )
				{
					mfs.Add( r.GetComponent<MeshFilter>() );
				}
			}

			singleMatCombines.Add( CombineToSingleMat( mfs.ToArray() ) );
		}

		var multiMatCombine = new List<MeshFilter>();

		foreach( GameObject g in singleMatCombines )
		{
			multiMatCombine.Add( g.GetComponent<MeshFilter>() );
		}

		var combined = CombineToMultiMat( multiMatCombine.ToArray(), use32BitMesh );

		singleMatCombines.DestroyMultiple();

		return combined;
	}

	static List<Material> GetUniqueMaterials( List<Renderer> renderers )
	{
		List<Material> materials = new List<Material>();

		foreach( Renderer r in renderers )
		{
			if( !materials.Contains( r.sharedMaterial ) )
			{
				materials.Add( r.sharedMaterial );
			}
		}

		return materials;
	}

	static GameObject CombineToSingleMat( MeshFilter[] mfs )
	{
		if( mfs.Length < 1 )
			return null;

		GameObject combineObject = new GameObject();
		combineObject.AddComponent<MeshFilter>();
		combineObject.AddComponent<MeshRenderer>();

		CombineInstance[] combine = new CombineInstance[mfs.Length];

		for( int i = 0; i < mfs.Length; i++ )
		{
			combine[i].mesh = mfs[i].sharedMesh;
			// localToWorldMatrix bakes each piece's world position, rotation and scale into the
			// vertices, so the merged mesh is in world space.
			combine[i].transform = mfs[i].transform.localToWorldMatrix;
		}

		combineObject.GetComponent<MeshFilter>().sharedMesh = new Mesh();
		// This mesh is only an intermediate, so it always uses UInt32 and the final merge picks the format.
		combineObject.GetComponent<MeshFilter>().sharedMesh.indexFormat = IndexFormat.UInt32;
		combineObject.GetComponent<MeshFilter>().sharedMesh.CombineMeshes( combine );

		// Every filter in the group shares this material, so the first one supplies it and the
		// name.
		combineObject.GetComponent<Renderer>().sharedMaterial = mfs[0].GetComponent<Renderer>().sharedMaterial;
		combineObject.name = "_" + mfs[0].GetComponent<Renderer>().sharedMaterial.name + "_combined";

		// recenter it
		var storedPos = combineObject.transform.localPosition;
		// The new object starts at the world origin, so storedPos is zero and the next offset pass
		// leaves the vertices unchanged.
		combineObject.transform.localPosition = Vector3.zero;
		var mesh = combineObject.GetComponent<MeshFilter>().sharedMesh;

		var verts = mesh.vertices;
		for( var j = 0; j < verts.Length; j++ )
		{
			verts[j].x += storedPos.x;
			verts[j].y += storedPos.y;
			verts[j].z += storedPos.z;
		}

		mesh.vertices = verts;
		mesh.RecalculateBounds();

		var curPos = combineObject.transform.localPosition;

		var movePoint = new Vector3( curPos.x, mesh.bounds.center.y, curPos.z );

		// diff is minus the height of the bounds centre: with the centre at y 3, vertices drop by
		// 3 and the object moves up to 3, so world positions are unchanged.
		var diff = curPos.y - movePoint.y;

		verts = mesh.vertices;
		for( var j = 0; j < verts.Length; j++ )
		{
			verts[j].y += diff;
		}

		mesh.vertices = verts;
		mesh.RecalculateBounds();

		combineObject.transform.localPosition = movePoint;

		return combineObject;
	}

	static GameObject CombineToMultiMat( MeshFilter[] mfs, bool use32BitMesh = false )
	{
		if( mfs.Length < 1 )
			return null;

		GameObject combineObject = new GameObject();
		combineObject.AddComponent<MeshFilter>();
		combineObject.AddComponent<MeshRenderer>();

		CombineInstance[] combine = new CombineInstance[mfs.Length];

		for( int i = 0; i < mfs.Length; i++ )
		{
			combine[i].mesh = mfs[i].sharedMesh;
			combine[i].transform = mfs[i].transform.localToWorldMatrix;
		}

		combineObject.GetComponent<MeshFilter>().sharedMesh = new Mesh();

		// Without this the mesh keeps Unity's default 16-bit indices, which limit it to 65535
		// vertices.
		if( use32BitMesh )
		{
			combineObject.GetComponent<MeshFilter>().sharedMesh.indexFormat = IndexFormat.UInt32;
		}

		// false keeps each intermediate as its own submesh, matching the material order set below.
		combineObject.GetComponent<MeshFilter>().sharedMesh.CombineMeshes( combine, false );

		// add materials
		var mats = new Material[mfs.Length];
		for( int i = 0; i < mats.Length; i++ )
		{
			mats[i] = mfs[i].GetComponent<Renderer>().sharedMaterial;
		}

		combineObject.GetComponent<Renderer>().sharedMaterials = mats;

		// recenter
		var storedPos = combineObject.transform.localPosition;
		combineObject.transform.localPosition = Vector3.zero;

		var mesh = combineObject.GetComponent<MeshFilter>().sharedMesh;
		var verts = mesh.vertices;
		for( var j = 0; j < verts.Length; j++ )
		{
			verts[j].x += storedPos.x;
			verts[j].y += storedPos.y;
			verts[j].z += storedPos.z;
		}

		mesh.vertices = verts;
		mesh.RecalculateBounds();

		var curPos = combineObject.transform.localPosition;

		var movePoint = new Vector3( curPos.x, mesh.bounds.center.y, curPos.z );

		var diff = curPos.y - movePoint.y;

		verts = mesh.vertices;
		for( var j = 0; j < verts.Length; j++ )
		{
			verts[j].y += diff;
		}

		mesh.vertices = verts;
		mesh.RecalculateBounds();

		combineObject.transform.localPosition = movePoint;

		return combineObject;
	}

	/// <summary>
	/// Yields one temporary renderer per submesh; the renderer needs at least as many shared
	/// materials as submeshes.
	/// </summary>
	static Renderer[] SeperateSubmeshes( Renderer renderer )
	{
		MeshFilter mf = renderer.GetComponent<MeshFilter>();
		var out_renderers = new List<Renderer>();

		for( int i = 0, count = mf.sharedMesh.subMeshCount; i < count; i++ )
		{
			var g = new GameObject();
			g.transform.position = mf.transform.position;
			g.transform.rotation = mf.transform.rotation;
			// The new object has no parent, so the world scale becomes its local scale.
			g.transform.localScale = mf.transform.lossyScale;
			var f = g.AddComponent<MeshFilter>();
			var rend = g.AddComponent<MeshRenderer>();

			// A mesh with a single submesh is shared as is instead of being copied.
			if( count > 1 )
				f.sharedMesh = MeshFromSubmesh( mf.sharedMesh, i );
			else
				f.sharedMesh = mf.sharedMesh;

			rend.sharedMaterial = mf.GetComponent<Renderer>().sharedMaterials[i];

			out_renderers.Add( g.GetComponent<Renderer>() );
		}

		return out_renderers.ToArray();
	}

	/// <summary>
	/// Copies only the vertices that the submesh's triangles reference, in ascending original
	/// order, and renumbers the triangles: triangles 4, 7, 5 keep vertices 4, 5, 7 as 0, 1, 2 and
	/// become 0, 2, 1.
	/// </summary>
	static Mesh MeshFromSubmesh( Mesh oldMesh, int subIndex )
	{
		var newMesh = new Mesh();
		int[] submeshTris = oldMesh.GetTriangles( subIndex );
		HashSet<int> tris = new HashSet<int>( submeshTris );

		List<Vector3> verts = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<Vector2> uv2s = new List<Vector2>();
		List<Color32> colors = new List<Color32>();
		List<Vector3> normals = new List<Vector3>();
		List<Vector4> tangents = new List<Vector4>();

		Vector3[] oldVerts = oldMesh.vertices;
		Vector2[] oldUVs = oldMesh.uv;
		Vector2[] oldUV2s = oldMesh.uv2;
		Color32[] oldColors = oldMesh.colors32;
		Vector3[] oldNormals = oldMesh.normals;
		Vector4[] oldTangents = oldMesh.tangents;

		Dictionary<int, int> mapping = new Dictionary<int, int>();

		int newCount = 0;
		for( int i = 0; i < oldVerts.Length; i++ )
		{
			if( tris.Contains( i ) )
			{
				verts.Add( oldVerts[i] );
				// uv, normals and tangents are indexed without length checks, so the source mesh
				// needs them for every vertex.
				uvs.Add( oldUVs[i] );

				// uv2 and colours are copied only when the source has them; otherwise their lists
				// stay empty.
				if( i < oldUV2s.Length )
                {
				    uv2s.Add( oldUV2s[i] );
				}

				if( i < oldColors.Length )
				{
					colors.Add( oldColors[i] );
				}

				normals.Add( oldNormals[i] );
				tangents.Add( oldTangents[i] );
				mapping.Add( i, newCount );
				newCount++;
			}
		}

		int[] triangles = new int[submeshTris.Length];
		for( int i = 0; i < triangles.Length; i++ )
		{
			// Every referenced index was added to mapping above, so this lookup finds it.
			triangles[i] = mapping[submeshTris[i]];
		}

		newMesh.vertices = verts.ToArray();
		newMesh.uv = uvs.ToArray();
		newMesh.uv2 = uv2s.ToArray();
		newMesh.colors32 = colors.ToArray();
		newMesh.normals = normals.ToArray();
		newMesh.tangents = tangents.ToArray();

		// Set after the vertices so the new indices refer to the filled vertex array.
		newMesh.triangles = triangles;
		newMesh.RecalculateBounds();

		return newMesh;
	}
}
