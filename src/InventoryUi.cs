/*
 * Runs the inventory menu through static methods that act on one scene instance, which is fetched
 * from GameManager on first use. Open cancels construction and painting modes, shows the panel,
 * rebuilds the item and schematic buttons and picks a starting button. Close saves the selected
 * button's position so the next open can select it again, then leaves deposit mode. Rebuilding
 * fills a fixed pool of item buttons, and static counters record how many are in use. Each frame
 * Update handles wheel scrolling, the more-items arrows, and the gamepad bumpers and trigger.
 */
using System;
using UnityEngine;
using Quarirex;
using UnityEngine.UI;
using Tweener;
using InControl;

public class InventoryUi : MonoBehaviour
{
	public MultiPurposeButton[] itemList;
	public MultiPurposeButton[] schematicList; 
	public ContextBox contextBox;
	public RectTransform ItemScroller;
	public RectMask2D ItemScrollerMask;
	public GameObject MoreUp;
	public GameObject MoreDown;
	public MultiPurposeButton[] Tabs;

	public MultiPurposeButton CanvasButton;
	public MultiPurposeButton EaselButton;
	public MultiPurposeButton PaintingButton; 

	public GameObject Items;
	public GameObject Context;
	public GameObject EaselBox;
	public GameObject Schematics;
	public GameObject BumperInfo;
	public Text ItemsHeaderText;
	public Text GlowstoneAmount;
	/// <summary>
	/// Index into Tabs of the engaged tab. It is static, so it survives closing the menu.
	/// RebuildAll indexes Tabs with it, so Tabs needs at least four entries at start. Update steps
	/// it down and wraps -1 to the last index.
	/// </summary>
	public static int TabIndex = 3; 

	/// <summary>
	/// Decides which items RebuildItemList shows. everything shows all items, and equipment also
	/// lets construction items through. SetDepositMode narrows it to consumables.
	/// </summary>
	public static Quarirex.ItemType ItemTypeFilter = Quarirex.ItemType.everything;

	/// <summary>
	/// Number of pool buttons filled by the last rebuild, which is also the index of the next free
	/// button. GetBottomItem and Update read it.
	/// </summary>
	static private int itemListCount = 0;
    /// <summary>
    /// Counts the schematic slots that got an owned schematic during the current rebuild.
    /// </summary>
    static private int schematicListSlotNumber = 0;
    /// <summary>
    /// Tint for schematics and ingredients the player lacks materials for.
    /// </summary>
    static private Color CantMakeColor = new Color(.65f, 0.25f, 0.1f, 1f);

    private static InventoryUi m_instance = null;
    /// <summary>
    /// Resolved from GameManager on first access and cached. Every static method in this class goes
    /// through it.
    /// </summary>
    public static InventoryUi instance
    {
        get
        {
            if(m_instance == null)
            {
                m_instance = GameManager.instance.inventoryUi;
            }

            return m_instance;
        }
    }


	public static void Open()
	{
		// Already open: returning here avoids a second rebuild and scroll reset.
		if(EsInput.InvToggle) return; 

		if(Player.construction.ConstructionMode)
		{
			Player.construction.CancelConstruction();
		}

		if(EsInput.PaintMode)
        {
            PaintingManager.ExitPaintMode();
        }

        if(EsInput.PickCanvasToggle)
        {
            PaintingManager.Close(true, true);
        }

		// Must come before RebuildAll, which does nothing while the object is inactive in the
		// hierarchy.
		instance.gameObject.SetActive(true);

		Vector2 scrollpos = instance.ItemScroller.anchoredPosition; 
		// Scrolls the list back to the top and keeps the x offset.
		instance.ItemScroller.anchoredPosition = new Vector2(instance.ItemScroller.anchoredPosition.x, 0f);

		RebuildAll();

        // SelectFirstItem returns early unless InvToggle is set, so this has to happen before that
        // call.
        EsInput.InvToggle = true; 
        EsInput.PlayerLock = true; 
		// Outside Xmode the cursor is freed and the bumper hints are hidden.
		if(!EsInput.Xmode)
		{
			EsInput.CursorLock = false;
			instance.BumperInfo.SetActive(false);
		}
		else 
		{
			instance.BumperInfo.SetActive(true);
		}

        AudioManager.Play("Menu_Open");

		SelectFirstItem();

        Inspiration.Show();
	}

	public static void Close()
	{
		if(!EsInput.InvToggle) return;

		// store what button we're on 
		if(UiInput.Selected != null)
		{
			// World position of the selected button, read by SelectFirstItem on the next Open.
			// Vector3.zero stands for nothing to restore.
			selectedButtonPos = UiInput.Selected.rectTransform.position; 
		}
		else
		{
			selectedButtonPos = Vector3.zero; 
		}

		instance.gameObject.SetActive(false);

		EsInput.InvToggle = false; 
        EsInput.PlayerLock = false;
        EsInput.CursorLock = true; 

		AudioManager.Play("Menu_Close");
        Inspiration.Hide();

		// Resets the filter and restores the hidden panels, so a deposit session does not carry
		// into the next open.
		UnsetDepositMode(); 
	}

	static Vector3 selectedButtonPos = Vector3.zero; 

	/// <summary>
	/// Only changes the filter and panels. The list shows the consumable filter from the next
	/// RebuildAll onward.
	/// </summary>
	public static void SetDepositMode()
	{
		ItemTypeFilter = ItemType.consumable;
		instance.Context.SetActive(false);
		instance.EaselBox.SetActive(false);
		instance.Schematics.SetActive(false);
		instance.BumperInfo.SetActive(false);
		instance.ItemsHeaderText.text = "B A I T";
	}

	public static void UnsetDepositMode()
	{
		Inventory.ClearOnUse();

		ItemTypeFilter = ItemType.everything;
		instance.Context.SetActive(true);
		instance.EaselBox.SetActive(true);
		instance.Schematics.SetActive(true);
		instance.BumperInfo.SetActive(true);
		instance.ItemsHeaderText.text = "I N V E N T O R Y";
	}

	static private void SelectFirstItem()
	{
		// Acts only while the menu is open and Xmode is on.
		if(!EsInput.InvToggle || !EsInput.Xmode) return; 

		if(selectedButtonPos != Vector3.zero)
		{
			UiInput.SelectAtPosition(selectedButtonPos);
		}

		// if there wasn't an item there, then just select the top item
		if(selectedButtonPos == Vector3.zero || UiInput.Selected == null || UiInput.Selected.isSchematicButton())
		{
			instance.focusPanel(0);
		}
	}


	static private void ClearItemList()
	{
		// Resets the counter so AddItemButton refills the pool from index 0.
		itemListCount = 0;
		foreach(MultiPurposeButton butt in instance.itemList)
		{
            butt.gameObject.SetActive(false);
        }
	}

    static private void ClearSchematicList()
    {
        schematicListSlotNumber = 0;
        foreach(MultiPurposeButton slot in instance.schematicList)
        {
            // Slots stay active but are made transparent and disabled. AddSchematicButton restores
            // the ones the player owns.
            slot.icon.color = Color.clear;
            slot.enabled = false;
        }
    }

	static private void AddItemButton(Item item)
	{
        // Items past the pool's length get no button at all.
        if(itemListCount >= instance.itemList.Length) // don't try to add a button if you don't' have the button to put it in 
            return;

		MultiPurposeButton button = instance.itemList[itemListCount];
		itemListCount += 1;

		button.gameObject.SetActive(true);

		button.icon.sprite = Sprites.GetSprite(item.sprite);
		if(button.text != null)
        {
            button.text.text = Localization.GetTranslation(item.nameId);
        }

        button.stringId = item.nameId;

        if(button.amount != null)
        {
            // These two items show an infinity sign in a larger font instead of a count.
            if(item.nameId == "Water" || item.nameId == "MudwillowsTincture")
            {
                button.amount.fontSize = 40;
                button.amount.text = "∞"; 
            }
            else
            {
                button.amount.fontSize = 27;
                button.amount.text = item.amount.ToString();
            }
        }
	}

    static private void AddSchematicButton(MultiPurposeButton slot)
    {
        // The slot's existing stringId chooses its schematic. Missing or unowned schematics leave
        // the slot cleared.
        Schematic schema = Inventory.GetSchematic(slot.stringId);

        if(schema == null || !schema.has)
            return; 

        slot.enabled = true;
        slot.icon.sprite = Sprites.GetSprite(schema.sprite);
        slot.icon.color = new Color(.784f, .784f, .784f, 1f);
        slot.stringId = schema.nameId;


        // Both the icon and its highlight colour show whether Inventory reports the ingredients as
        // available.
        if(!Inventory.HasIngredients(schema.nameId))
        {
            slot.icon.color = CantMakeColor;
            slot.GetComponent<ColorLerpOnSelect>().HighlightedColor = CantMakeColor; 
        }
        else
        {
            slot.icon.color = new Color(.784f, .784f, .784f, 1f);
            slot.GetComponent<ColorLerpOnSelect>().HighlightedColor = new Color(.75f, .75f, .75f, .9f); 
        }
        
        if(Inventory.NewSchematics.Contains(schema))
        {
            Image img = slot.GetComponent<Image>();
            // Newly learned schematics flash: the slot image fades to dark grey over .7 seconds.
            // When it ends, endAction queues the tween's flipped copy.
            Tween tween = new Tween("NewSchemaFlash" + slot.stringId, img, (pct) => { img.color = pct; }, img.color, new Color(.3f, .3f, .3f, 1f), .7f, Tween.LerpType.Hermite);
            tween.endAction = () => { TweenManager.Add(TweenManager.Find(tween.name).GetFlipped()); };
            TweenManager.Add(tween);
        }


        schematicListSlotNumber++; 
    }


	static private void RebuildItemList()
	{
		ClearItemList();

		foreach(var item in Inventory.itemDictionary.Values)
		{
			// skip any items that are 0 and ingredient counters
			if(item.type == ItemType.glowstone)
			{
				instance.GlowstoneAmount.text = item.amount.ToString();
				continue; 
			}
			else if(item.amount > 0
			       && item.nameId != "Easel"
			       && item.nameId != "Canvas"
			       )
			{
				if(ItemTypeFilter == ItemType.everything)
				{
					AddItemButton(item);
				}
				else if(ItemTypeFilter == item.type)
				{
					AddItemButton(item);
				}
				else if(ItemTypeFilter == ItemType.equipment && item.type == ItemType.construction)
				{
					AddItemButton(item);
				}
			}
		}


		// The paintings button shows the count from PaintingManager instead of an inventory
		// amount.
		instance.PaintingButton.amount.text = PaintingManager.GetShowablePaintings().ToString();
	}

    static private void RebuildSchematicList()
    {
        ClearSchematicList();
        foreach(var slot in instance.schematicList)
            AddSchematicButton(slot);
    }

	public static void RebuildAll(bool resetItemScroll = false)
	{
		// While the menu is hidden this does nothing, so callers need not check whether it is
		// open.
		if(!instance.gameObject.activeInHierarchy)
			return;

		// Every tab is disengaged first, so only the one at TabIndex ends up engaged.
		for(int i = 0; i < instance.Tabs.Length; i++) {
			instance.Tabs[i].DisengageTab();
		}

		instance.Tabs[TabIndex].EngageTab();

		RebuildItemList();
		RebuildSchematicList();

		if(resetItemScroll)
		{
			// Also zeroes the x offset, unlike the reset in Open.
			instance.ItemScroller.anchoredPosition = new Vector2(0, -.01f);
		}
	}

	// return the object that is closest to scroller bottom 
	public static MultiPurposeButton GetBottomItem()
	{
		// Returns the first unused button past the last shown item, or the last button when every
		// button is filled.
		return instance.itemList[Mathf.Min(itemListCount, instance.itemList.Length - 1)];
	}

	/// <summary>
	/// Always pool button 0, even when no items are shown.
	/// </summary>
	public static MultiPurposeButton GetTopItem()
	{
		return instance.itemList[0];
	}

	public static bool CheckItemListFits()
	{
		RectTransform bottom = GetBottomItem().rectTransform;
		RectTransform top = GetTopItem().rectTransform;
		RectTransform mask = instance.ItemScrollerMask.rectTransform;

		// Both differences are in world units. A positive bottomDiff means that slot's lower edge
		// sits above the mask's lower edge.
		float bottomDiff = bottom.GetWorldLowestY() - mask.GetWorldLowestY(); // check if it's past the bottom
		float topDiff = top.GetWorldHighestY() - mask.GetWorldHighestY(); // check if it is above the top

		// True when both the list's top and the slot past its end (the last slot when full) lie
		// within the mask, so no scrolling is needed.
		return bottomDiff >= 0 && topDiff <= 0; 
	}

	/// <summary>
	/// Used after wheel scrolling so the list cannot scroll past its end. If the bottom slot's
	/// lower edge is 20 units above the mask's, bottomDiff is 20 and the scroller drops by 20,
	/// which puts that edge on the mask's edge.
	/// </summary>
	public static void ClampItemListBottom()
	{
		RectTransform bottom = GetBottomItem().rectTransform;
		RectTransform mask = instance.ItemScrollerMask.rectTransform;

		float bottomDiff = bottom.GetWorldLowestY() - mask.GetWorldLowestY();

		Vector3 pos = instance.ItemScroller.position; 

		if(bottomDiff >= 0)
		{
			pos.y -= bottomDiff; 
		}

		instance.ItemScroller.position = pos;
	}


	/// <summary>
	/// Focuses the first pool button whose stringId matches. With no match nothing moves.
	/// </summary>
	public static void FocusItem(string itemName)
	{
		foreach(var button in instance.itemList)
		{
			if(button.stringId == itemName)
			{
				FocusItem(button);
				break; 
			}
		}
	}

	/// <summary>
	/// Scrolls only as far as needed to bring the button inside the mask. A lower edge 30 units
	/// below the mask's gives bottomDiff -30, and pos.y rises by 30.
	/// </summary>
	public static void FocusItem(MultiPurposeButton itemButton)
	{
		RectTransform bottom = itemButton.rectTransform;
		RectTransform mask = instance.ItemScrollerMask.rectTransform;

		float bottomDiff = bottom.GetWorldLowestY() - mask.GetWorldLowestY(); // if negative, it's off the bottom 
		float topDiff = bottom.GetWorldHighestY() - mask.GetWorldHighestY(); // if positive, it's off the top 

		Vector3 pos = instance.ItemScroller.position; 

		if(bottomDiff < 0)
		{
			pos.y -= bottomDiff; 
		}
		else if(topDiff > 0)
		{
			pos.y -= topDiff; 
		}

		
		instance.ItemScroller.position = pos; 
	}


	public static void SetContextBoxNothing()
	{
		// Ingredient rows are hidden because only schematics use them.
		DeactivateAllIngr();

		ContextBox box = instance.contextBox;
		box.title.text = string.Empty;
		box.ItemIcon.gameObject.SetActive(false);
		box.SchematicIcon.gameObject.SetActive(false);
		box.description.text = string.Empty;
	}

	public static void SetContextBox(Item item)
	{
		// Runs before the null check, so the ingredient rows are hidden even when the method
		// returns early.
		DeactivateAllIngr();

		ContextBox box = instance.contextBox;
		if(box.title == null || item == null)
			return;
		
		box.title.text = Localization.GetTranslation(item.nameId);
		box.SchematicIcon.gameObject.SetActive(false);
		box.ItemIcon.gameObject.SetActive(true);
		box.ItemIcon.sprite = Sprites.GetSprite(item.sprite); 
        box.description.text = "\t" + Localization.GetTranslation(item.description);
        
	}

	public static void SetContextBox(Schematic schema)
	{
		ContextBox box = instance.contextBox;
		box.title.text = Localization.GetTranslation(schema.nameId);
		box.SchematicIcon.gameObject.SetActive(true);
		box.ItemIcon.gameObject.SetActive(false);
		box.SchematicIcon.sprite = Sprites.GetSprite(schema.sprite);
		// The description comes from the item that shares the schematic's nameId.
		box.description.text = "\t" + Localization.GetTranslation(Inventory.GetItem(schema.nameId).description);


		// The box has four ingredient rows. Rows past the recipe length are hidden, and
		// ingredients beyond the fourth are not shown.
		for(int i = 0; i < 4; i++)
		{
			if(i < schema.recipe.Length)
			{
				SetIngrPairActive(i, true); 
				box.ingredientIcons[i].sprite = Sprites.GetSprite(Inventory.GetItem(schema.recipe[i].RequiredItem).sprite);
				box.ingredientText[i].text = Localization.GetTranslation(Inventory.GetItem(schema.recipe[i].RequiredItem).nameId);

				int ingrAmount = Inventory.GetItem(schema.recipe[i].RequiredItem).amount;
				int reqAmount = schema.recipe[i].RequiredAmount;

				// Each row is coloured on its own, so a recipe can show some rows as met and
				// others in CantMakeColor.
				if(ingrAmount >= reqAmount)
				{
					Color ingr = new Color(.7f, .7f, .7f, 7f); 
					box.ingredientIcons[i].color = ingr;
					box.ingredientLabels[i].color = ingr;
					box.ingredientText[i].color = ingr;
				}
				else
				{
					box.ingredientIcons[i].color = CantMakeColor;
					box.ingredientLabels[i].color = CantMakeColor;
					box.ingredientText[i].color = CantMakeColor;
				}

				// Shows owned against needed, for example 3/5.
				box.ingredientLabels[i].text = ingrAmount + "/" + reqAmount; 
			}
			else
			{
				SetIngrPairActive(i, false); 
			}
		}
	}

	static void DeactivateAllIngr()
	{
		for(int i = 0; i < 4; i++)
			SetIngrPairActive(i, false);
	}

	static void SetIngrPairActive(int i, bool b)
	{
		ContextBox box = instance.contextBox;
		box.ingredientPanels[i].SetActive(b);
	}

	void ScrollItemListInput()
	{
		// Does nothing without wheel input, or when every item already fits in the mask.
		if(Input.GetAxis("Mouse ScrollWheel") == 0)
			return; 

		if(CheckItemListFits())
			return;

		Vector2 pos = instance.ItemScroller.anchoredPosition; 

		// A positive wheel value lowers y. A value of 0.1 moves it by -50, then the Max clamps the
		// result at the top position 0.
		pos.y += Input.GetAxis("Mouse ScrollWheel") * -500; 
        pos.y = Mathf.Max(pos.y, 0);

		instance.ItemScroller.anchoredPosition = pos;

		// After the top clamp, this limits the bottom so the list end stays at the mask edge.
		ClampItemListBottom(); 
	}

	// Sets arrows indicating more items in the item scroll box that isn't visible 
	void CheckItemScrollArrows()
	{
		RectTransform bottom = GetBottomItem().rectTransform;
		RectTransform top = GetTopItem().rectTransform;
		RectTransform mask = instance.ItemScrollerMask.rectTransform;

		float bottomDiff = bottom.GetWorldLowestY() - mask.GetWorldLowestY();
		float topDiff = top.GetWorldHighestY() - mask.GetWorldHighestY();

		// Needs the slot past the list's end to sit more than 100 units below the mask before the
		// down arrow shows.
		if(bottomDiff < -100)
			MoreDown.SetActive(true);
		else
			MoreDown.SetActive(false);
			
		if(topDiff > 0)
			MoreUp.SetActive(true);
		else
			MoreUp.SetActive(false);
		
	}

	/// <summary>
	/// right is -1 or 1. The selected button's screen x puts it in a third of the screen (left 0,
	/// middle 1, right 2), and the bumper shifts that by one. Example: middle third with the right
	/// bumper gives panel 2.
	/// </summary>
	private void bumperInput(int right)
	{
		if(UiInput.Selected == null)
		{
			// go to left most panel 
			focusPanel(1);
		}
		else
		{
			float currentScreenPos = RectTransformUtility.WorldToScreenPoint(null, UiInput.Selected.rectTransform.position).x;
			int mover = 0; 
			if(currentScreenPos.Between(Screen.width * .333f, Screen.width * .666f)) mover = 1;
			else if(currentScreenPos > Screen.width * .666f) mover = 2; 

			focusPanel(mover + right); 
		}
	}

	// Selects a button based on what panel you have 
	private void focusPanel(int panel)
	{
		// -1 and 3 come from pressing past the leftmost or rightmost panel and are ignored.
		if(panel == -1 || panel == 3) return; 

		if(panel == 0) // item panel 
		{
			if(itemList.Length > 0)
				UiInput.Selected = itemList[0]; // top middle item is always 0 
		}
		else if(panel == 1) // schematics / paintings
		{
			UiInput.Selected = UiInput.GetButtonByStringId("Paintings");
		}
		else
		{
			// Panel 2 clears the selection and triggers the craft button instead of selecting it.
			UiInput.Selected = null; 
			bigCraftButton.Use(); 
		}
	}

    public BigCraftButton bigCraftButton; 

    void Update()
    {
        ScrollItemListInput(); 
        CheckItemScrollArrows(); 


		if(Input.GetKeyDown(KeyCode.Joystick1Button4))
		{
			bumperInput(-1); 
		}
		else if(Input.GetKeyDown(KeyCode.Joystick1Button5)) 
		{
			bumperInput(1); 
		}

		// The left trigger cycles tabs backwards and wraps around, then rebuilds. It selects the
		// top button only when at least one item button is filled.
		if(InputManager.ActiveDevice.LeftTrigger.WasPressed)
		{
			TabIndex--; 
			if(TabIndex == -1)
			{
				TabIndex = Tabs.Length-1; 
			}

			RebuildAll(); 

			if(itemListCount > 0)
			{
				UiInput.SelectTopMostButton();
			}
		}
    }
}
