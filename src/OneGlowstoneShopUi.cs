/*
 * Shows the player's sellable inventory as a fixed pool of item buttons inside a masked scroller,
 * along with the glowstone count. Open leaves construction, paint mode and canvas picking,
 * activates the panel, resets the scroll to the top and refills the buttons. With a pad it then
 * reselects the spot where the last Close left off. Every static method goes through the single
 * instance that Start records, so Start must have run first. Each frame, Update scrolls by mouse
 * wheel between the list's top and its last shown item, then sets the more-up and more-down arrows
 * from the item and mask edge distances.
 */
using Quarirex;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OneGlowstoneShopUi : MonoBehaviour
{
    /// <summary>
    /// Preassigned button slots, filled in order by AddItemButton; items beyond their count are not
    /// shown.
    /// </summary>
    public MultiPurposeButton[]   itemList;
    public RectTransform          ItemScroller;
    public RectMask2D             ItemScrollerMask;
    public GameObject             MoreUp;
    public GameObject             MoreDown;
    public GameObject             Items;
    public Text                   ItemsHeaderText;
    public Text                   GlowstoneAmount;
    public static ItemType        ItemTypeFilter = ItemType.everything;

    /// <summary>
    /// Set by Start; every static method reads it, so none may run before Start.
    /// </summary>
    static OneGlowstoneShopUi instance;


    // ========================================================================
    // monobehaviour methods
    // ========================================================================

    void Start()
    {
        instance = this;
        Open();
    }


    // ========================================================================
    // public static methods
    // ========================================================================

    public static void Open()
    {
        // Ends construction, paint mode and canvas picking before the shop opens.
        if (Player.construction.ConstructionMode)
        {
            Player.construction.CancelConstruction();
        }

        if (EsInput.PaintMode)
        {
            PaintingManager.ExitPaintMode();
        }

        if (EsInput.PickCanvasToggle)
        {
            PaintingManager.Close(true, true);
        }

        // Activated before RebuildAll, which does nothing while the panel is inactive in the
        // hierarchy.
        instance.gameObject.SetActive(true);
        Vector2 oldPosition = instance.ItemScroller.anchoredPosition;
        // Scrolls back to the top; the x stays as it was.
        instance.ItemScroller.anchoredPosition = new Vector2(instance.ItemScroller.anchoredPosition.x, 0);
        RebuildAll();
        AudioManager.Play("Menu_Open");


        SelectFirstItem();
    }

    /// <summary>
    /// World position of the button selected when the shop last closed; Vector3.zero means none was
    /// selected.
    /// </summary>
    static Vector3 selectedButtonPos = Vector3.zero;
    public static void Close()
    {
        // Remembered so SelectFirstItem can put the pad selection back at the same spot on the
        // next Open.
        if (UiInput.Selected != null)
        {
            selectedButtonPos = UiInput.Selected.rectTransform.position;
        }
        else
        {
            selectedButtonPos = Vector3.zero;
        }

        // Hands control back: inventory toggle off, player unlocked, cursor locked.
        instance.gameObject.SetActive(false);
        EsInput.InvToggle = false;
        EsInput.PlayerLock = false;
        EsInput.CursorLock = true;
        AudioManager.Play("Menu_Close");

        Inspiration.Hide();
    }

    static void SelectFirstItem()
    {
        // Restores a selection only when the inventory toggle is on and pad mode is active, and
        // only if Close stored a position.
        if (!EsInput.InvToggle || !EsInput.Xmode) { return; }

        if (selectedButtonPos != Vector3.zero)
        {
            UiInput.SelectAtPosition(selectedButtonPos);
        }
    }

    /// <summary>
    /// Number of slots in use, which is also the index of the next free slot.
    /// </summary>
    static int itemListCount = 0;
    /// <summary>
    /// Hides every slot, so the active ones always form a prefix of itemList; GetBottomItem relies
    /// on this.
    /// </summary>
    static void ClearItemList()
    {
        itemListCount = 0;
        foreach (var item in instance.itemList)
        {
            item.gameObject.SetActive(false);
        }
    }

    static void AddItemButton(Item item)
    {
        // Once every slot is in use, further items are dropped without a message.
        if (itemListCount >= instance.itemList.Length)
        {
            return;
        }

        var button = instance.itemList[itemListCount];
        itemListCount++;
        button.gameObject.SetActive(true);
        button.icon.sprite = Sprites.GetSprite(item.sprite);
        if (button.text != null)
        {
            button.text.text = Localization.GetTranslation(item.nameId);
        }


        // Holds the untranslated name id, which FocusItem(string) matches against.
        button.stringId = item.nameId;

        if (button.amount != null)
        {
            button.amount.fontSize = 27;
            button.amount.text = item.amount.ToString();
        }
    }

    static void RebuildItemList()
    {
        ClearItemList();

        // Glowstone only updates the counter and never gets a button; if the inventory holds no
        // glowstone item, the counter keeps its old text.
        foreach (var item in Inventory.itemDictionary.Values)
        {
            if (item.type == ItemType.glowstone)
            {
                instance.GlowstoneAmount.text = item.amount.ToString();
            }
            else if (item.amount > 0 && item.nameId != "Easel" && item.nameId != "Canvas" && item.isSellable)
            {
                // Listed items need a positive amount, must be sellable, and must be neither Easel
                // nor Canvas; buttons follow the dictionary's enumeration order.
                AddItemButton(item);
            }
        }
    }

    public static void RebuildAll()
    {
        // Skipped while the panel is hidden; Open calls this after activating it.
        if (!instance.gameObject.activeInHierarchy) { return; }

        RebuildItemList();
    }

    public static MultiPurposeButton GetBottomItem()
    {
        // The first slot when none is shown.
        MultiPurposeButton lastButton = instance.itemList[0];
        // Walks the slots from the start and stops at the first hidden one, so with three items
        // shown, slots 0 to 2 are active and slot 2 is returned.
        for (int i = 0; i < instance.itemList.Length; i++)
        {
            if (!instance.itemList[i].gameObject.activeSelf) { break; }
            lastButton = instance.itemList[i];
        }

        return lastButton;
    }

    public static MultiPurposeButton GetTopItem()
    {
        return instance.itemList[0];
    }

    public static bool CheckItemListFits()
    {
        RectTransform bottomItemRect = GetBottomItem().rectTransform;
        RectTransform topItemRect = GetTopItem().rectTransform;
        RectTransform maskRect = instance.ItemScrollerMask.rectTransform;

        // World-space y differences: a bottom distance of 0 or more means the last item's lowest
        // edge is at or above the mask's, and a top distance of 0 or less means the first item's
        // top is at or below the mask's; both together mean the whole list is visible.
        float distFromMaskBottom = bottomItemRect.GetWorldLowestY() - maskRect.GetWorldLowestY();
        float distFromMaskTop = topItemRect.GetWorldHighestY() - maskRect.GetWorldHighestY();

        return (distFromMaskBottom >= 0 && distFromMaskTop <= 0);
    }

    public static void ClampItemListBottom()
    {
        RectTransform bottomItemRect = GetBottomItem().rectTransform;
        RectTransform maskRect = instance.ItemScrollerMask.rectTransform;

        float distFromMaskBottom = bottomItemRect.GetWorldLowestY() - maskRect.GetWorldLowestY();
        Vector3 pos = instance.ItemScroller.position;
        // When the last item sits above the mask bottom, the scroller moves down by that gap so
        // the two bottoms meet; a gap of 30 lowers it by 30, and a negative gap leaves it in
        // place.
        if (distFromMaskBottom >= 0)
        {
            pos.y -= distFromMaskBottom;
        }

        instance.ItemScroller.position = pos;
    }

    /// <summary>
    /// Takes the first slot whose stringId equals the name id, and an unknown name does nothing;
    /// hidden slots keep the id from their last use and can still match.
    /// </summary>
    public static void FocusItem(string itemName)
    {
        foreach (var elt in instance.itemList)
        {
            if (elt.stringId == itemName)
            {
                FocusItem(elt);
                return;
            }
        }
    }

    public static void FocusItem(MultiPurposeButton itemButton)
    {
        RectTransform buttonRect = itemButton.rectTransform;
        RectTransform maskRect = instance.ItemScrollerMask.rectTransform;

        float distFromMaskBottom = buttonRect.GetWorldLowestY() - maskRect.GetWorldLowestY();
        float distFromMaskTop = buttonRect.GetWorldHighestY() - maskRect.GetWorldHighestY();

        Vector3 pos = instance.ItemScroller.position;

        // Scrolls just enough to bring the button inside the mask: a bottom distance of -40 raises
        // the scroller by 40, a top distance of 25 lowers it by 25. A button sticking out at both
        // ends is aligned by its bottom.
        if (distFromMaskBottom < 0)
        {
            pos.y -= distFromMaskBottom;
        }
        else if (distFromMaskTop > 0)
        {
            pos.y -= distFromMaskTop;
        }

        instance.ItemScroller.position = pos;
    }

    void ScrollItemListInput()
    {
        // Nothing to do without wheel input, or when the whole list already fits.
        if (Input.GetAxis("Mouse ScrollWheel") == 0) { return; }
        if (CheckItemListFits()) { return; }

        Vector2 pos = instance.ItemScroller.anchoredPosition;
        // A positive wheel value lowers y toward the top, and 0.1 moves the list by 50 units. The
        // Max keeps y at or above 0, the top position set by Open, and ClampItemListBottom then
        // stops the list from scrolling past its last item.
        pos.y += Input.GetAxis("Mouse ScrollWheel") * -500f;
        pos.y = Mathf.Max(pos.y, 0);
        instance.ItemScroller.anchoredPosition = pos;

        ClampItemListBottom();
    }

    void CheckItemScrollArrows()
    {
        RectTransform bottomItemRect = GetBottomItem().rectTransform;
        RectTransform topItemRect = GetTopItem().rectTransform;
        RectTransform maskRect = instance.ItemScrollerMask.rectTransform;

        float distFromMaskBottom = bottomItemRect.GetWorldLowestY() - maskRect.GetWorldLowestY();
        float distFromMaskTop = topItemRect.GetWorldHighestY() - maskRect.GetWorldHighestY();

        // The down arrow shows only when the last item reaches more than 100 units below the mask
        // bottom; the up arrow shows as soon as the first item's top is above the mask top.
        if (distFromMaskBottom < -100)
        {
            MoreDown.SetActive(true);
        }
        else
        {
            MoreDown.SetActive(false);
        }

        if (distFromMaskTop > 0)
        {
            MoreUp.SetActive(true);
        }
        else
        {
            MoreUp.SetActive(false);
        }
    }

    /// <summary>
    /// Scrolling runs before the arrow check so the arrows reflect this frame's position.
    /// </summary>
    void Update()
    {
        ScrollItemListInput();
        CheckItemScrollArrows();
    }
}
