/*
 * Only holds an inspector-assigned Renderer reference and has no behaviour.
 */
using UnityEngine;

public class Imposter : MonoBehaviour
{
	public Renderer FarImposterRenderer;
}
