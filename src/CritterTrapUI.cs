/*
 * Lets the player pick bait for the critter trap in the scene. Start mirrors the trap's current
 * bait and fills the bait buttons with each bait item the player holds. SetBaitIcon swaps the
 * chosen bait between inventory and BaitItem, SetBait hands that choice to the trap, and UnsetBait
 * returns it to inventory and clears the trap.
 */
using System;
using System.Collections.Generic;
using Quarirex;
using UnityEngine;
using UnityEngine.UI;

public class CritterTrapUI : MonoBehaviour
{
	public MultiPurposeButton[] BaitItems;

	public UnityEngine.UI.Image Bait;

	public static CritterTrapUI instance;

	/// <summary>
	/// Item id currently held out of the inventory as bait; empty when none.
	/// </summary>
	public string BaitItem;

	public MultiPurposeButton SetBaitButton;

	public UnityEngine.UI.Text SetBaitText;

	public GameObject SetBaitGreyed;

	public GameObject Arrow;

	private void Start()
	{
		CritterTrapUI.instance = this;
		CritterTrap critterTrap = UnityEngine.Object.FindObjectOfType<CritterTrap>();
		// Existing bait is shown with opening set, so no inventory item moves.
		if (!string.IsNullOrEmpty(critterTrap.Bait))
		{
			this.SetBaitIcon(critterTrap.Bait, true);
			this.SetBaitText.text = Localization.GetTranslation("removebait");
			this.SetBaitGreyed.SetActive(false);
			this.SetBaitButton.stringId = "remove";
		}
		else
		{
			this.SetBaitText.text = Localization.GetTranslation("setbait");
		}
		// Buttons are filled from index 0, one per consumable, so BaitItems needs at least as many
		// entries as there are consumables.
		int slot = 0;
		foreach (Item item in this.GetConsumables())
		{
			this.BaitItems[slot].icon.sprite = Sprites.GetSprite(item.sprite);
			this.BaitItems[slot].icon.gameObject.SetActive(true);
			this.BaitItems[slot].stringId = item.nameId;
			slot++;
		}
	}

	public void UnsetBait()
	{
		Debug.Log("the bait is unset!");
		this.Bait.gameObject.SetActive(false);
		Inventory.GiveItem(this.BaitItem);
		this.BaitItem = string.Empty;
		UnityEngine.Object.FindObjectOfType<CritterTrap>().SetBait(string.Empty);
		this.SetBaitText.text = Localization.GetTranslation("setbait");
		this.SetBaitGreyed.SetActive(true);
	}

	public void SetBaitIcon(string item, bool opening = false)
	{
		this.Bait.sprite = Sprites.GetSprite(Inventory.GetItem(item).sprite);
		this.Bait.gameObject.SetActive(true);
		// The previous bait is given back first, so at most one item is out of the inventory at a
		// time; switching from A to B returns A and removes B.
		if (!string.IsNullOrEmpty(this.BaitItem) && !opening)
		{
			Inventory.GiveItem(this.BaitItem);
		}
		if (!opening)
		{
			Inventory.RemoveItem(item);
		}
		this.SetBaitText.text = Localization.GetTranslation("setbait");
		this.SetBaitButton.stringId = string.Empty;
		this.SetBaitGreyed.SetActive(false);
		this.BaitItem = item;
	}

	public void SetBait()
	{
		UnityEngine.Object.FindObjectOfType<CritterTrap>().SetBait(this.BaitItem);
	}

	/// <summary>
	/// Only bait-type items with a positive amount are listed.
	/// </summary>
	private List<Item> GetConsumables()
	{
		List<Item> list = new List<Item>();
		foreach (Item item in Inventory.itemDictionary.Values)
		{
			if (item.type == Item.Type.CTBait && item.amount > 0)
			{
				list.Add(item);
			}
		}
		return list;
	}
}
