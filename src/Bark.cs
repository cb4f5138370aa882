/*
 * Holds two public RectTransform references, text and arrow, and has no behaviour of its own.
 */
using UnityEngine;

public class Bark : MonoBehaviour
{
	public RectTransform text;

	public RectTransform arrow;
}
