/*
 * Lists, per level of detail, the renderers a tile combines.
 */
using UnityEngine;

public class ElegantCombineChunkMember : MonoBehaviour
{
	public Renderer[] Lod0;
	public Renderer[] Lod1;
	public Renderer[] Lod2;
	[HideInInspector]
	public bool isChunkMember = true;

}
