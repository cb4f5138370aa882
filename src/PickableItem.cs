/*
 * On interaction, gives the named item to the inventory and destroys this object.
 */
using UnityEngine;

public class PickableItem : MonoBehaviour {

	public string item;
	void OnInteract () {
		Inventory.GiveItem (item);
		Destroy (gameObject);
	}
}
