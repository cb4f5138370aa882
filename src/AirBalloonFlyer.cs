/*
 * Shows a flyer built from a painting marked "is_flyer" and records where the player places it.
 * OnEnable picks that painting and applies its texture, its canvas scale and the translated
 * balloon name. OnPlayerConstruct stores the name of the first placement volume containing the
 * flyer in the shared static Placement, or null, and marks the painting given. OnInteract removes
 * the flyer and returns it to the inventory.
 */
using Quarirex;
using TMPro;
using UnityEngine;

public class AirBalloonFlyer : MonoBehaviour
{
	private Painting painting;

	public TextMeshPro text;

	public static string Placement = null;

	private float nodeRadius = 17f;

	private int nodeAmountRequirement = 1;

	private void OnEnable()
	{
		Placement = null;
		Painting[] paintings = PaintingManager.Paintings.ToArray();
		foreach (Painting painting in paintings)
		{
			// If several paintings match, the last one in the list wins, because each match
			// overwrites the field.
			if (painting.PaintingObjects != null && painting.PaintingObjects.Length != 0 && painting.PaintingObjects[0] == "is_flyer")
			{
				this.painting = painting;
			}
		}
		if (!(this.painting == null))
		{
			GetComponentInChildren<Renderer>().materials[0].SetTexture("_Diffuse", this.painting.GetTexture());
			base.transform.localScale = this.painting.GetCanvasScale();
			text.text = Localization.GetTranslation(PilotQuest.AirBalloonName);
		}
	}

	private void OnPlayerConstruct()
	{
		bool placed = false;
		FlyerPlacementVolume[] array = Object.FindObjectsOfType<FlyerPlacementVolume>();
		foreach (FlyerPlacementVolume flyerPlacementVolume in array)
		{
			if (flyerPlacementVolume.boxCol.IsPointInBox(base.transform.position))
			{
				Placement = flyerPlacementVolume.PlaceName;
				placed = true;
				QuestLog.Log("PilotQuestTitle", "PilotQuestLog3a");
				break;
			}
		}
		if (!placed)
		{
			Placement = null;
		}
		painting.wasGiven = true;
	}

	private void OnInteract()
	{
		ConstructionsRegistry.Unregister(base.gameObject);
		Object.Destroy(base.gameObject);
		Inventory.GiveItem("AirBalloonFlyer");
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawSphere(base.transform.position, nodeRadius);
	}
}
