using System;
using UnityEngine;

public class FreshPainting : MonoBehaviour
{
	public Quarirex.Painting painting;

	/// <summary>
	/// Runs before each save, so paintings left lying around are still added to the collection.
	/// </summary>
	public static void GatherPaintings()
	{
		var paints = UnityEngine.Object.FindObjectsOfType<FreshPainting>();
		foreach (var paint in paints)
		{
			paint.OnInteract();
		}
	}

	void OnInteract()
	{
		// The browse hint appears only for the first painting, with a button icon matching the
		// input mode.
		if (PaintingManager.Paintings.Count == 0)
		{
			if (!EsInput.Xmode)
			{
				DialogueInterpreter.ShowTutorialButtonLocalized("Browse your paintings", "PButton", false);
			}
			else
			{
				DialogueInterpreter.ShowTutorialButtonLocalized("Browse your paintings", "xboxControllerButtonX", false);
			}
		} 
		PaintingManager.Paintings.Add(painting);
		Destroy(gameObject);
	}

	/// <summary>
	/// Each enabled painting subscribes separately, so one save calls GatherPaintings once per
	/// subscriber.
	/// </summary>
	void OnEnable()
	{
		SaveLoad.OnSaveGame += GatherPaintings;
	}
	void OnDisable()
	{
		SaveLoad.OnSaveGame -= GatherPaintings;
	}
}
