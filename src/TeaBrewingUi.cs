/*
 * Runs the tea brewing screen. Held tea ingredients are listed in a fixed pool of item buttons,
 * and the player moves up to three into AddedIngredients, taking them out of Inventory. Brew
 * matches those three against the recipe table regardless of order, falling back to MysteryBlend.
 * The static methods work through the instance set in Start, while Update handles mouse-wheel
 * scrolling and the more-up/more-down arrows. Brewing gives the result item, shows a notification,
 * and raises a Steam stat once per tea type, which a token records.
 */
using System;
using System.Linq;
using Quarirex;
using UnityEngine;
using UnityEngine.UI;

public class TeaBrewingUi : MonoBehaviour
{
    /// <summary>
    /// Ingredient order inside a recipe does not matter, because Brew sorts both lists before
    /// comparing them.
    /// </summary>
    public class Recipe
    {
        public readonly string[] Ingredients;
        public readonly string Result;

        public Recipe(string[] ingredients, string result)
        {
            Ingredients = ingredients;
            Result = result;
        }
    }

    public MultiPurposeButton[] itemList;
    public RectTransform ItemScroller;
    public RectMask2D ItemScrollerMask;
    public GameObject MoreUp, MoreDown;
    public GameObject Items;
    public Text ItemsHeaderText;
    public static ItemType ItemTypeFilter = ItemType.everything; 
    public Transform AddedIngredientsContainer;
    public Image Result;
    public GameObject BrewGreyout;
    public RectTransform TeaNotify;
    public Text TeaNotifyText;

    /// <summary>
    /// Three slots whose index matches the child index in AddedIngredientsContainer; a null or
    /// empty entry marks a free slot.
    /// </summary>
    public string[] AddedIngredients = new string[3];

    private static TeaBrewingUi instance;
    
    /// <summary>
    /// Brew checks the recipes in this order and the first match wins.
    /// </summary>
    private Recipe[] Recipes = new[] {
        new Recipe(new[] { "Mountainwort", "Mountainwort", "Mountainwort" }, "MountainwortTea"),
        new Recipe(new[] { "InkyCap", "Roots", "Roots" }, "EarthrootTea"),
        new Recipe(new[] { "BlackThistle", "BlackThistle", "InkyCap" }, "Hydrathistle"),
        new Recipe(new[] { "WhiteBloomsac", "WhiteBloomsac", "WhiteBloomsac" }, "BloomsacTea"),
        new Recipe(new[] { "WhiteBloomsac", "WhiteBloomsac", "Roots" }, "LyndowianBrew"),
        new Recipe(new[] { "BadWeed", "BadWeed", "BadWeed" }, "ScragTea"),
        new Recipe(new[] { "Mountainwort", "BadWeed", "WhiteBloomsac" }, "NetherleafTea"),
        new Recipe(new[] { "Roots", "HeavyReeds", "HeavyReeds" }, "SeshaTea"),
    };
    
    void Start()
    {
        instance = this;
        Open();
    }

    /// <summary>
    /// Number of pool buttons currently in use; it also tells GetBottomItem where the list ends.
    /// </summary>
    static int itemListCount = 0;

    /// <summary>
    /// Cancels construction and painting modes, shows the screen, resets the scroll, rebuilds the
    /// list and restores the selection.
    /// </summary>
    public static void Open()
    {
        if(Player.construction.ConstructionMode)
            Player.construction.CancelConstruction();

        if(EsInput.PaintMode)
            PaintingManager.ExitPaintMode();
        if(EsInput.PickCanvasToggle)
            PaintingManager.Close(true, true);

        // Activation has to come before RebuildAll, which does nothing while the object is
        // inactive in the hierarchy.
        instance.gameObject.SetActive(true);
        var pos = instance.ItemScroller.anchoredPosition;
        // A y of 0 is the top of the list, the same lower bound that wheel scrolling clamps to.
        instance.ItemScroller.anchoredPosition = new Vector2(instance.ItemScroller.anchoredPosition.x, 0);
        RebuildAll();

        AudioManager.Play("Menu_Open");
        SelectFirstItem();
    }

    private static Vector3 selectedButtonPos = Vector3.zero;

    /// <summary>
    /// Saves the selected button's position so the next Open can reselect by position; Vector3.zero
    /// stands for no selection.
    /// </summary>
    public static void Close()
    {
        if(UiInput.Selected != null)
        {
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
    }

    static void SelectFirstItem()
    {
        // Reselection only happens when both InvToggle and Xmode are set.
        if(!EsInput.InvToggle || !EsInput.Xmode)
            return;
        
        if(selectedButtonPos != Vector3.zero)
            UiInput.SelectAtPosition(selectedButtonPos);
    }

    static void ClearItemList()
    {
        itemListCount = 0;
        foreach(var b in instance.itemList)
        {
            b.gameObject.SetActive(false);
        }
    }

    static void AddItemButton(Item item)
    {
        // Items beyond the pool size get no button.
        if(itemListCount >= instance.itemList.Length)
            return;

        var btn = instance.itemList[itemListCount];
        ++itemListCount;
        btn.gameObject.SetActive(true);

        btn.icon.sprite = Sprites.GetSprite(item.sprite);

        if(btn.text != null)
            btn.text.text = Localization.GetTranslation(item.nameId);

        // Lets FocusItem find this button by item name.
        btn.stringId = item.nameId;

        if(btn.amount != null)
        {
            btn.amount.fontSize = 27;
            btn.amount.text = item.amount.ToString();
        }
    }

    static void RebuildItemList()
    {
        ClearItemList();
        
        foreach(var cItem in Inventory.itemDictionary.Values)
        {
            // Lists only ingredients actually held, excluding Easel and Canvas.
            if(cItem.amount > 0 && cItem.nameId != "Easel" && cItem.nameId != "Canvas" && cItem.isTeaIngredient)
            {
                AddItemButton(cItem);
            }
        }
    }

    public static void RebuildAll()
    {
        if(!instance.gameObject.activeInHierarchy)
            return;

        RebuildItemList();
    }

    public static MultiPurposeButton GetBottomItem()
    {
        // The last shown item; the first slot when none is shown.
        return instance.itemList[Mathf.Max(itemListCount - 1, 0)];
    }

    public static MultiPurposeButton GetTopItem()
    {
        return instance.itemList[0];
    }
    
    /// <summary>
    /// The list fits when the bottom item's lower edge is at or above the mask's lower edge and the
    /// top item's upper edge is at or below the mask's top. Scrolling is then skipped entirely.
    /// </summary>
    public static bool CheckItemListFits()
    {
        var botItem = GetBottomItem().rectTransform;
        var topItem = GetTopItem().rectTransform;
        var containerRect = instance.ItemScrollerMask.rectTransform;

        var botOffset = botItem.GetWorldLowestY() - containerRect.GetWorldLowestY();
        var topOffset = topItem.GetWorldHighestY() - containerRect.GetWorldHighestY();

        return botOffset >= 0 && topOffset <= 0;
    }

    /// <summary>
    /// If the last item sits above the mask bottom, the list is moved down by that gap. With the
    /// item bottom at y 120 and the mask bottom at 100, it moves down 20 so they line up, which
    /// stops the list from being scrolled past its end.
    /// </summary>
    public static void ClampItemListBottom()
    {
        var botItem = GetBottomItem().rectTransform;
        var containerRect = instance.ItemScrollerMask.rectTransform;
        var botOffset = botItem.GetWorldLowestY() - containerRect.GetWorldLowestY();
        var pos = instance.ItemScroller.position;
        if(botOffset >= 0)
            pos.y -= botOffset;
        instance.ItemScroller.position = pos;
    }

    public static void FocusItem(string itemName)
    {
        foreach(var b in instance.itemList)
        {
            if(b.stringId == itemName)
            {
                FocusItem(b);
                return;
            }
        }
    }

    /// <summary>
    /// Scrolls just far enough to bring the item inside the mask. A negative bottom offset moves
    /// the list up by that amount, and a positive top offset moves it down.
    /// </summary>
    public static void FocusItem(MultiPurposeButton itemButton)
    {
        var currItem = itemButton.rectTransform;
        var containerRect = instance.ItemScrollerMask.rectTransform;
        var botOffset = currItem.GetWorldLowestY() - containerRect.GetWorldLowestY();
        var topOffset = currItem.GetWorldHighestY() - containerRect.GetWorldHighestY();
        var pos = instance.ItemScroller.position;
        if(botOffset < 0)
            pos.y -= botOffset;
        else if(topOffset > 0)
            pos.y -= topOffset;
        instance.ItemScroller.position = pos;
    }

    void ScrollItemListInput()
    {
        if(Input.GetAxis("Mouse ScrollWheel") == 0)
            return;
        if(CheckItemListFits())
            return;

        var listAnchored = instance.ItemScroller.anchoredPosition;
        // The wheel axis is scaled by −500, so an axis of 0.1 moves the list 50 units down the
        // anchored y. Clamping at 0 stops it at the top, and ClampItemListBottom stops it at the
        // end.
        listAnchored.y += Input.GetAxis("Mouse ScrollWheel") * -500;
        listAnchored.y = Mathf.Max(listAnchored.y, 0);
        instance.ItemScroller.anchoredPosition = listAnchored;
        ClampItemListBottom();
    }

    void CheckItemScrollArrows()
    {
        var botItem = GetBottomItem().rectTransform;
        var topItem = GetTopItem().rectTransform;
        var containerRect = instance.ItemScrollerMask.rectTransform;

        var botOffset = botItem.GetWorldLowestY() - containerRect.GetWorldLowestY();
        var topOffset = topItem.GetWorldHighestY() - containerRect.GetWorldHighestY();

        // The down arrow appears only when the last item is more than 100 units below the mask,
        // but the up arrow shows as soon as the first item passes the top.
        MoreDown.SetActive(botOffset < -100);
        MoreUp.SetActive(topOffset > 0);
    }

    void Update()
    {
        ScrollItemListInput();
        CheckItemScrollArrows();
    }
    
    public static void AddIngredient(string item, MultiPurposeButton itemButton)
    {
		// Does nothing if none of the item is held.
		if(Inventory.GetItem(item).amount == 0) return;
		
        for(int i = 0; i < instance.AddedIngredients.Length; i++)
        {
            // Fills the first free slot only; when all three are taken nothing is removed from the
            // inventory.
            if(string.IsNullOrEmpty(instance.AddedIngredients[i]))
            {
                Inventory.RemoveItem(item);
                    itemButton.amount.text = Inventory.GetItem(item).amount.ToString(); ;
                instance.AddedIngredients[i] = item;
                Image itemImage = instance.AddedIngredientsContainer.GetChild(i).GetComponent<MultiPurposeButton>().icon;
                itemImage.sprite = Sprites.GetSprite(Inventory.GetItem(item).sprite);
                itemImage.gameObject.SetActive(true);
                // Hides the previous brew result once a new ingredient goes in.
                instance.Result.gameObject.SetActive(false);
                break;
            }
        }

        // isMoreAvailable ends true only when no slot is empty, and only then is the Brew button
        // ungreyed.
        bool isMoreAvailable = true;
        for(int i = 0; i < instance.AddedIngredients.Length; i++)
        {
            if(string.IsNullOrEmpty(instance.AddedIngredients[i]))
            {
                isMoreAvailable = false;
                break;
            }
        }
    
        if(isMoreAvailable) instance.BrewGreyout.SetActive(false);
    }

    public static void RemoveIngredientAt(int index, Image icon)
    {
        // Puts the ingredient back in the inventory, and rebuilding the list then shows the
        // restored count. Brew is greyed again because a slot is now empty.
        Inventory.GiveItem(instance.AddedIngredients[index]);
        instance.AddedIngredients[index] = null;
        icon.gameObject.SetActive(false);
        instance.BrewGreyout.SetActive(true);
        instance.TeaNotify.gameObject.SetActive(false);

        RebuildItemList();
    }

    public static void Brew()
    {
        instance.BrewGreyout.SetActive(true);

        for(int i = 0; i < instance.Recipes.Length; i++)
        {
            // Sorting both arrays compares them as multisets. InkyCap, Roots, Roots in any order
            // sorts to the same sequence as EarthrootTea's recipe.
            var order = instance.Recipes[i].Ingredients.OrderBy(t => t).ToArray();
            var secondOrder = instance.AddedIngredients.OrderBy(t => t).ToArray();

            if(secondOrder.SequenceEqual(order))
            {
                Brew2(instance.Recipes[i].Result);
                return;
            }
        }

        Brew2("MysteryBlend");
    }

    private static void Brew2(string result)
    {
        instance.BrewGreyout.SetActive(true);

        // Empties the slots and hides their icons so the next brew starts blank.
        for(int i = 0; i < instance.AddedIngredientsContainer.childCount; i++)
        {
            instance.AddedIngredients[i] = null;
            instance.AddedIngredientsContainer.GetChild(i).GetComponent<MultiPurposeButton>().icon.gameObject.SetActive(false);
        }

        instance.Result.sprite = Sprites.GetSprite(Inventory.GetItem(result).sprite);

        instance.Result.gameObject.SetActive(true);

        AudioManager.Play("Brew");


        // The result item is added to the inventory before the list is rebuilt, so a brewed tea
        // shows up if it counts as an ingredient.
        Inventory.GiveItem(result);

        instance.TeaNotifyText.text = Localization.GetTranslation("youbrewed") + " " + Localization.GetTranslation(result) + "!";
        // Keeps the width at 878 and grows the banner height from 0 to 94 over 0.3 seconds.
        TweenManager.Tween("tea_notif", instance, (Vector2 v2) => instance.TeaNotify.sizeDelta = v2, new Vector2(878, 0), new Vector2(878, 94), 0.3f);
        instance.TeaNotify.gameObject.SetActive(true);

        RebuildItemList();

        var token = result + "_type_brewed";
        // The token is set only after the Steam stat was read and stored, so a failed read is
        // retried the next time that tea is brewed.
        if(!Tokens.GetBool(token))
        {
            int prevCount = 0;
            if(Steamworks.SteamUserStats.GetStat("TeaTypesBrewed", out prevCount))
            {
                ++prevCount;
                Steamworks.SteamUserStats.SetStat("TeaTypesBrewed", prevCount);
                Steamworks.SteamUserStats.StoreStats();

                Tokens.SetBool(token, true);
            }
        }       

    }
}
