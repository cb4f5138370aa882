/*
 * Bait picker for fishing. Start fills the BaitItems slots, in order, with every inventory bait
 * that has a positive amount. SetBait shows the chosen bait, points the set-bait button at it and
 * records it in both the instance and the static lastSelectedBait.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarirex;
using UnityEngine.UI;

public class FishingBaitUI : MonoBehaviour
{
    public MultiPurposeButton[] BaitItems;
	public Image Bait;
	public string BaitItem;
	
    public MultiPurposeButton SetBaitButton;
	public Text SetBaitText;
	public GameObject SetBaitGreyed;
	
	public GameObject Arrow;

    public static FishingBaitUI instance = null;
    public static string LastUsedRod;
    public static string lastSelectedBait;

    void Start()
	{
        instance = this;

        SetBaitText.text = Localization.GetTranslation("setbait");
		
        int i = 0;
        // Slot i gets the i-th bait from GetBaits; slots past the bait count are left as they
        // were.
        foreach (var item in GetBaits())
		{
            BaitItems[i].icon.sprite = Sprites.GetSprite(item.sprite);
            BaitItems[i].icon.gameObject.SetActive(true);
			BaitItems[i].stringId = item.nameId;
            i++;
		}
	}

    public void SetBait(string item, bool opening = false)
	{
		Bait.sprite = Sprites.GetSprite(Inventory.GetItem(item).sprite);
		Bait.gameObject.SetActive(true);
		
		SetBaitText.text = Localization.GetTranslation("setbait");
		SetBaitButton.stringId = item;
		// Choosing a bait is what lifts the greyed overlay from the set-bait button.
		SetBaitGreyed.SetActive(false);
		
		BaitItem = item;
        lastSelectedBait = item;
	}

    public static List<Item> GetBaits()
    {
        List<Item> baits = new List<Item>();

        foreach (var item in Inventory.itemDictionary.Values)
        {
            if (item.type == Item.Type.BAIT && item.amount > 0)
                baits.Add(item);
        }

        return baits;
    }
}
