/*
 * Holds a reference to a text mesh for a canvas count.
 */
using UnityEngine;

public class CanvasCount : MonoBehaviour
{
	public TextMesh CanvasCountText;
}
