using System;
using UnityEngine;

public class FreshPainting : MonoBehaviour
{
	public Quarirex.Painting painting;

	/// <summary>
	/// Adds every painting left lying around to the collection.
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
	/// Each enabled painting subscribes itself, so one save adds each painting left lying around
	/// to the collection once.
	/// </summary>
	void OnEnable()
	{
		SaveLoad.OnSaveGame += OnInteract;
	}
	void OnDisable()
	{
		SaveLoad.OnSaveGame -= OnInteract;
	}
}
