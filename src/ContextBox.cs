/*
 * Holds the UI references for a context panel: title, description, schematic and item icons, and
 * arrays of ingredient icons, labels, texts and panels.
 */
using Quarirex;
using UnityEngine;
using UnityEngine.UI;

public class ContextBox : MonoBehaviour
{
	public UnityEngine.UI.Text title;

	public UnityEngine.UI.Text description;

	public UnityEngine.UI.Image SchematicIcon;

	public UnityEngine.UI.Image ItemIcon;

	public UnityEngine.UI.Image[] ingredientIcons;

	public UnityEngine.UI.Text[] ingredientLabels;

	public UnityEngine.UI.Text[] ingredientText;

	public GameObject[] ingredientPanels;
}
