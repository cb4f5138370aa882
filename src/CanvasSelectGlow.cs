/*
 * Marks this canvas's painting as the one under the cursor while the player aims at it from within
 * 2 units.
 */
using System;
using Quarirex;
using UnityEngine;

public class CanvasSelectGlow : MonoBehaviour
{
	[NonSerialized]
	public Painting myPainting;

	private Collider _col;

	private void Awake()
	{
		_col = GetComponent<Collider>();
	}

	private void Update()
	{
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
		Ray ray2 = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit raycastHit;
		RaycastHit raycastHit2;
		// Outside Xmode both the screen-centre ray and the mouse ray must hit; in Xmode the centre
		// ray alone is enough.
		if (!EsInput.Xmode && _col.Raycast(ray, out raycastHit, 2f) && _col.Raycast(ray2, out raycastHit2, 2f))
		{
			if (!PaintingManager.OverQuickCraftButton)
			{
				PaintingManager.PaintingUnderCursor = myPainting;
				PaintingManager.CanvasUnderCursor = base.transform;
			}
		}
		else if (EsInput.Xmode && _col.Raycast(ray, out raycastHit2, 2f))
		{
			if (!PaintingManager.OverQuickCraftButton)
			{
				PaintingManager.PaintingUnderCursor = myPainting;
				PaintingManager.CanvasUnderCursor = base.transform;
			}
		}
		else if (PaintingManager.PaintingUnderCursor == myPainting)
		{
			// Clears the selection only if it still belongs to this canvas, so another canvas's
			// selection is kept.
			PaintingManager.PaintingUnderCursor = null;
			PaintingManager.CanvasUnderCursor = null;
		}
	}
}
