/*
 * Opens the commissions menu in store-book mode when interacted with.
 */
using UnityEngine;

public class CommissionsBook : MonoBehaviour
{
	private void OnInteract()
	{
		PaintingCommissions.Open(PaintingCommissions.MenuType.StoreBook);
	}
}
