using System.Collections.Generic;
using UnityEngine;

// For most things, use a CapsuleCollider.
// An invisible wall is more complicated and performs worse.
// However, there are certain cases where you may want a wall that isn't a single shape.
// For example, you might want a very specific wall that follows a rocky outline.
// The user is allowed to place posts - wall sections are generated between posts.
[RequireComponent(typeof(MeshCollider))]
public class InvisibleWall : MonoBehaviour {

	// User specified ----
	public LayerMask PlacementMask = ~0;  // What geometry will the placement raycast hit?
	[HideInInspector]
	public float Height = 2;              // Invisible wall height.
	[HideInInspector]
	public float Trench = 1;              // The wall extends below the user's cursor. It can be negative for walls that float.
	[HideInInspector]
	public bool CompleteCircuit;          // Wall connects last post with first post.
	[HideInInspector]
	public List<Vector3> Posts = new List<Vector3>();  // Localized positions that define the wall polygon.

	[HideInInspector]
	public Mesh generatedMesh;            // Collider mesh that is used when the level is playing.

	void Reset () {
		UpdateMesh();
	}

	public void UpdateMesh () {
		List<Vector3> verts = new List<Vector3>();
		List<int> tris = new List<int>();
		// Each post adds a bottom vertex at index 2i and a top vertex at 2i+1; segment i joins
		// them to post i+1's pair at 2i+2 and 2i+3.
		for (int i = 0; i < Posts.Count; i++) {

			// Add 2 verts from this post.
			verts.Add (Posts[i] + Vector3.down * Trench);
			// With Trench 1 and Height 2 a post at y 0 spans y -1 to y 2.
			verts.Add (Posts[i] + Vector3.up * Height);

			// All done! No more posts.
			if (i == Posts.Count - 1) {
				// Connect end to start.
				if (CompleteCircuit) {

					// First triangle.
					//        "0"  
					//      _ \(5) 
					// "0" (1)_   \
					//   \        (2)
					//    \ _ _ _ \
					//     (4)     (3)  
					//        "0.5"
					tris.AddRange (new int[]{verts.Count-2, verts.Count-1, 0});

					// Second triangle.
					//           "0"
					//       _  / /
					//    _ (5)_/
					// \ \/(1)
					//  \ (2) \ 
					//   \     \
					//    (4)   (3) 
					//      "0.5"
					tris.AddRange (new int[]{verts.Count-1, 1, 0});
				}

				// The last post adds no forward triangles because no post follows it; with one
				// post the mesh has vertices but no triangles.
				break;
			}

			// First triangle.
			//              v0+cursor
			//      _ _ _ _ _\ 0
			// "v0" (1)_   \ 
			//   \        (2)
			//    \ _ _ _ \
			//     (4)     (3)
			//      "v0.5"

			tris.AddRange (new int[]{verts.Count-2, verts.Count-1, verts.Count});

			// Second triangle.
			//           v0+cursor
			//       _ _ _ _/ 0/
			//    _ (5)_/ 
			// \ \/(1)
			//  \ (2) \ 
			//   \     \
			//    (4)    (3)
			//      v0.5

			tris.AddRange (new int[]{verts.Count-1, verts.Count+1, verts.Count});

		}


		// The collider uses this mesh; the gizmo also draws it, so it must exist before posts are
		// drawn.
		generatedMesh = new Mesh();
		generatedMesh.name = "Invisible Wall Mesh";
		generatedMesh.vertices = verts.ToArray();
		generatedMesh.triangles = tris.ToArray();
		generatedMesh.RecalculateNormals();

		// This is super lame. If you modify a mesh that a collider uses then it won't update.
		// To get around this, set the sharedMesh to null and then back to the new mesh.
		// See http://forum.unity3d.com/threads/modifying-a-meshcollider-mesh-doesnt-update-the-collider.18785/
		GetComponent<MeshCollider>().sharedMesh = null;
		GetComponent<MeshCollider>().sharedMesh = generatedMesh;
	}

	// Compute a version of the mesh that has its normal flipped. This doesn't mutate the mesh.
	Mesh GetFlippedNormals (Mesh mesh) {

		// Reverse the order that the vertices of a triangle appear in, while maintaining their index.
		// This should have the effect of flipping the normal of the mesh.
		int[] takenTris = mesh.triangles.Clone() as int[];
		// Swapping the first and third index of each triangle reverses its winding, so the copy
		// faces the other way and both sides show in the gizmo.
		for (int t = 0; t < mesh.triangles.Length; t+=3) {
			takenTris[t  ] = mesh.triangles [t+2];
			takenTris[t+2] = mesh.triangles [t];
		}

		Mesh newMesh = new Mesh();
		newMesh.vertices = mesh.vertices.Clone () as Vector3[];
		newMesh.triangles = takenTris;
		newMesh.RecalculateNormals ();
		return newMesh;
	}
		
	void OnDrawGizmos () {
		
		// Everything is local to this object's transform.
		Gizmos.matrix = transform.localToWorldMatrix;

		// Draw collider.
		if (Posts.Count > 1) {

			// Bright red means the submesh have it's vertices clockwise wrt the viewer's camera.
			// Dark red means the submesh have it's vertices counterclockwise wrt the viewer's camera.
			Gizmos.color = new Color (0.9f, 0.15f, 0.1f);
			// Drawn only with two or more posts, since fewer gives no triangles.
			Gizmos.DrawMesh (generatedMesh);

			Gizmos.color = new Color (0.3f, 0f, 0f, 0.6f);
			Mesh flippedMesh = GetFlippedNormals (generatedMesh);
			Gizmos.DrawMesh ( flippedMesh );
			DestroyImmediate (flippedMesh);
				
		}

		// Draw points.
		Gizmos.color = new Color (0.5f, 0f, 0f);
		for (int i = 0; i < Posts.Count; i++) {
			Gizmos.DrawSphere(Posts[i], 0.5f);
		}
	}

}
