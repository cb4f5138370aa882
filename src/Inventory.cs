/*
 * Keeps the player's item counts and known crafting recipes in static tables, and offers static
 * methods to give, remove, use, craft and drop items. Item and schematic objects live in the
 * static Items and Schematics arrays. Awake indexes Items by nameId into itemDictionary, and every
 * lookup passes the name through FirstLetterToUpper before going through GetItem or GetSchematic.
 * GiveItem, RemoveItem and UseItem change counts, raise the static events other code listens to,
 * and run each item id's game action. AttemptCraft checks a recipe, animates missing ingredients
 * in the inventory UI, and passes success to CompleteCraft or to construction mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quarirex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;
using Steamworks;

/// <summary>
/// Unity adds a Player component to the GameObject if one is missing when this component is
/// attached.
/// </summary>
[RequireComponent(typeof(Player))]

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; UseItem's book cases and Drop read the Inspector-assigned fields through it,
    /// so they need an Inventory that has already woken.
    /// </summary>
    public static Inventory instance;

    /// <summary>
    /// Raised only by the one-item GiveItem overload, once per call, including the nested call that
    /// hands out Water; the bulk overload never raises it.
    /// </summary>
    public delegate void OnGotItemAction();
    public static event OnGotItemAction OnGotItem;

    /// <summary>
    /// Raised by every RemoveItem call, even when the count was already zero, and by
    /// InvokeRemoveItemEvent.
    /// </summary>
    public delegate void OnRemoveItemAction();
    public static event OnRemoveItemAction OnRemoveItem;

    /// <summary>
    /// While any handler is subscribed, UseItem passes it the normalized name and skips all
    /// built-in item behaviour until ClearOnUse empties it.
    /// </summary>
    public delegate void OnUseAction(string item);
    public static event OnUseAction OnUse;                           

    /// <summary>
    /// Window objects that UseItem opens when the book item of the same name is used.
    /// </summary>
    public GameObject NewsTeas;
    public GameObject NewsAircraft;
    public GameObject NewsDreamTeas;
    public GameObject NewsElixir;
    public GameObject NewsPotionseller;
    public GameObject ShippingCompanyMessage;
    public GameObject SimpleTeas;
    public GameObject AncientBrews;
    public GameObject FishingBook;

    /// <summary>
    /// Drop searches these for a prefab whose PickableItem name matches the dropped item.
    /// </summary>
    public GameObject[] ItemPrefabs;

    /// <summary>
    /// The Glowstones count doubles as currency, so setting Money writes that item's amount
    /// directly and raises no event.
    /// </summary>
    public static int Money
    {
        get => GetItem("Glowstones").amount;
        set => GetItem("Glowstones").amount = value;
    }

    private void Awake()
    {
        // itemDictionary is static and outlives scene loads, so it is emptied before refilling;
        // otherwise a second Awake would make Add throw on the first repeated key. The Item
        // objects are the same static instances, so their amounts carry over.
        instance = this;
        itemDictionary.Clear();

        // Entries are inserted in nameId order; Add throws if two Items share a nameId, so every
        // id must be unique.
        var sortedItems = Items.OrderBy(o => o.nameId);

        foreach (var item in sortedItems)
        {
            itemDictionary.Add(item.nameId, item);
        }
    }

    /// <summary>
    /// Adds one of an item and runs the pickup side effects: the elixir token, a one-time tutorial
    /// prompt, a free Water, and OnGotItem.
    /// </summary>
    public static void GiveItem(string name)
    {
        // name must be a known item id, because GetItem returns null for anything else.
        Item item = GetItem(name);
        // Compared against the raw argument, so only this exact spelling sets the token, even
        // though GetItem would accept a lowercase first letter.
        if(name == "ElixirofLife")
        {
            Tokens.SetBool("bought_life_potion", true);
        }
        item.amount++;

        // Shown only for the first item ever received, with controller or keyboard button art
        // chosen by EsInput.Xmode; the token keeps it from repeating.
        if (!Tokens.GetBool("NotFirstItemRecieved"))
        {
            
            if (EsInput.Xmode)
            {
                DialogueInterpreter.ShowTutorialButtonLocalized("Open Inventory", "xboxControllerButtonB");
            }
            else
            {
                DialogueInterpreter.ShowTutorialButtonLocalized("Open Inventory", "TabButton");
            }
            
            
            Tokens.SetBool("NotFirstItemRecieved", true);
        }

        // Receiving any drink while holding no Water also grants one Water. The nested call cannot
        // recurse further, because it raises Water to 1 before its own check. Example: receiving
        // ScragTea with 0 Water leaves Water at 1 and ScragTea up by one, with OnGotItem raised
        // twice.
        if (item.type == ItemType.drink && GetItem("Water").amount == 0)
            GiveItem("Water");



        if (OnGotItem != null)
        {
            OnGotItem.Invoke();
        }

    }

    /// <summary>
    /// Bulk add with no tutorial, token or event. fromLoad skips the Water grant, so restoring a
    /// save reproduces the stored counts exactly. A zero or negative amount adds nothing. Example:
    /// GiveItem("Water", 2) with no Water grants one through the nested call, then adds two,
    /// leaving 3.
    /// </summary>
    public static void GiveItem(string name, int amount, bool fromLoad=false)
    {
        Item item = GetItem(name);
        if (!fromLoad && item.type == ItemType.drink && GetItem("Water").amount == 0)
            GiveItem("Water");
        for (int i = 0; i < amount; i++)
        {
            item.amount++;
        }
    }

    /// <summary>
    /// Marks a recipe as known. An already-known recipe returns early, so repeated grants neither
    /// notify nor add a duplicate NewSchematics entry.
    /// </summary>
    public static void GiveSchematic(string name, bool flash = true)
    {
        var schematic = GetSchematic(name);
        if (schematic.has)
        {
            return;
        }

        // With flash false the recipe is learned silently and is not listed in NewSchematics.
        if (flash)
        {
            NewSchematics.Add(schematic);

            string get = Localization.GetTranslation("received");
            string schem = Localization.GetTranslation("schematic");
            // The notice joins three translated parts with spaces: the received text, the
            // schematic's translated name, then the schematic word.
            DialogueInterpreter.Notify(get + " " + Localization.GetTranslation(schematic.nameId) + " " + schem, schematic.sprite, "Schematic");
        }
        schematic.has = true;
    }

    /// <summary>
    /// Removes one and clamps at zero, so removing an item the player lacks still leaves 0 and
    /// still raises OnRemoveItem.
    /// </summary>
    public static void RemoveItem(string name)
    {
        Item item = GetItem(name);
        item.amount--;
        if (item.amount < 0)
        {
            item.amount = 0;
        }
        if (OnRemoveItem != null)
        {
            OnRemoveItem.Invoke();
        }
    }

    /// <summary>
    /// Raises OnRemoveItem without touching any count. CompleteCraft, for instance, subtracts
    /// ingredient amounts directly and does not raise this event itself.
    /// </summary>
    public static void InvokeRemoveItemEvent()
    {
        if (OnRemoveItem != null)
        {
            OnRemoveItem.Invoke();
        }
    }

    /// <summary>
    /// Drops every OnUse handler at once, which brings back the built-in switch in UseItem.
    /// </summary>
    public static void ClearOnUse() => OnUse = null;
    /// <summary>
    /// Runs the built-in action for an item id. Only some cases consume the item: Water,
    /// MudwillowsTincture, books, the map, MountainwortTea and buildable items keep their count.
    /// </summary>
    public static void UseItem(string name)
    {
        // The case labels below are in normalized form, so "water" and "Water" both reach the
        // Water case.
        name = FirstLetterToUpper(name);
        if (OnUse != null)
        {
            OnUse(name);
            return;
        }

        switch (name)
        {
            // Opens the bait picker only when FishingBaitUI reports at least one bait, and records
            // this rod id for it; otherwise the no-bait window opens.
            case "FishingPole":
                InventoryUi.Close();
                if (FishingBaitUI.GetBaits().Count > 0)
                {
                    DialogueInterpreter.OpenCustomWindow(GameManager.instance.FishingBaitUi);
                    FishingBaitUI.LastUsedRod = name;
                }
                else
                {
                    string title = Localization.GetTranslation("nobaittitle");
                    string body = Localization.GetTranslation("nobaitbody");
                    DialogueInterpreter.OpenCustomWindow(FishingComponent.instance.NoBaitUI);
                }

                break;
            case "SilverDreamTea":
                // The dream tea is taken from the inventory before the dream starts.
                RemoveItem(name);
                InventoryUi.Close();
                DreamSequences.StartDream(name, true);

                AudioManager.Play("Sip");
                break;
            case "BlueDreamTea":
                RemoveItem(name);
                InventoryUi.Close();
                DreamSequences.StartDream(name, true);
                

                AudioManager.Play("Sip");
                break;

            // Uses the same no-argument SetTeaByString call as Water and shows a thought by its
            // localization key before one elixir is removed.
            case "ElixirofLife":
                InventoryUi.Close();
                TeaController.SetTeaByString();
                DialogueInterpreter.ThinkLocalized("yflnthg");

                RemoveItem(name);

                AudioManager.Play("Sip");
                break;

            // This case never removes Water, so it can be drunk any number of times.
            case "Water":
                TeaController.SetTeaByString();
                AudioManager.Play("Sip");
                break;

            case "LyndowianBrew":
                TeaController.SetTeaByString("LyndowianBrew");
                AudioManager.Play("Sip");
                Inspiration.AddInspiration(.23f);
                RemoveItem(name);
                break;

            case "MeadowspiceMead":
                TeaController.SetTeaByString("MeadowspiceMead");
                AudioManager.Play("Sip");
                Inspiration.AddInspiration(.19f);
                RemoveItem(name);
                break;

            // Sets the treasure_eyes token on every use and keeps the tincture in the inventory.
            case "MudwillowsTincture":
                Tokens.SetBool("treasure_eyes", true);
                TeaController.SetTeaByString("MudwillowsTincture");
                AudioManager.Play("Sip");
                break;

            case "Cheese":
                AudioManager.Play("Munch");
                RemoveItem(name);
                break;
            case "Acorn":
                AudioManager.Play("Munch");
                RemoveItem(name);
                break;
            // The flyer enters construct mode with false, while Tent, Raft, ReedBoat and Bicycle
            // pass true.
            case "AirBalloonFlyer":
                Player.construction.EnterConstructMode("AirBalloonFlyer",false);
                break;
            case "Canvas":
                // There are three outcomes. Holding a canvas with no paintings yet goes straight
                // to paint mode. Holding a canvas or any painting opens the canvas picker. Holding
                // neither shows the modal. Example: 1 canvas and 2 paintings opens the picker; 0
                // canvases and 0 paintings shows the modal.
                if (GetItem("Canvas").amount > 0 && PaintingManager.Paintings.Count == 0)
                    PaintingManager.EnterPaintMode();
                else if (GetItem("Canvas").amount > 0 || PaintingManager.Paintings.Count > 0)
                    PaintingManager.Open(PaintingManager.MenuType.PickCanvas);
                else
                    DialogueInterpreter.OpenModalWindow("Create a Painting", "You currently have nothing to paint on. You need to acquire a canvas.", 24, "Close", "Okay", null, null, null, false);
                break;
            case "Tent":
                Player.construction.EnterConstructMode("Tent", true);
                break;
            case "Raft":
                Player.construction.EnterConstructMode("Raft", true);
                break;
            case "ReedBoat":
                Player.construction.EnterConstructMode("ReedBoat", true);
                break;
            case "Map":
                Map.OpenMap();
                break;

            // Player menus close before the springs are collected.
            case "EmptyVial":
                EsInput.ClosePlayerMenus();

               HotSpringQuest.CollectSprings();

                break;
                // Each book case closes the inventory first, then opens the window object assigned
                // in the Inspector, read through instance.
                case "NewsTeas":
                    InventoryUi.Close();
                    DialogueInterpreter.OpenCustomWindow(instance.NewsTeas);

                    break;
                case "NewsAircraft":
                    InventoryUi.Close();
                    DialogueInterpreter.OpenCustomWindow(instance.NewsAircraft);

                    break;
                case "NewsDreamTeas":
                    InventoryUi.Close();
                    DialogueInterpreter.OpenCustomWindow(instance.NewsDreamTeas);

                    break;
                case "NewsElixir":
                    InventoryUi.Close();
                    DialogueInterpreter.OpenCustomWindow(instance.NewsElixir);
                    break;
                case "NewsPotionseller":
                    InventoryUi.Close();
                    DialogueInterpreter.OpenCustomWindow(instance.NewsPotionseller);

                    break;

                case "SimpleTeas":
                    InventoryUi.Close();
                    DialogueInterpreter.OpenCustomWindow(instance.SimpleTeas);

                    break;
                case "FishingBook":
                    InventoryUi.Close();
                    DialogueInterpreter.OpenCustomWindow(instance.FishingBook);

                    break;
                case "AncientBrews":
                    InventoryUi.Close();
                     
                    DialogueInterpreter.OpenCustomWindow(instance.AncientBrews);

                    break;
                case "ShippingCompanyMessage":
                    InventoryUi.Close();
                    DialogueInterpreter.OpenCustomWindow(instance.ShippingCompanyMessage);

                    break;
                // MountainwortTea opens the map instead of being drunk, and is not consumed.
                case "MountainwortTea":
                    InventoryUi.Close();
                    Map.OpenMap();

                    break;
            case "Bicycle":
                Player.construction.EnterConstructMode("Bicycle", true);
                break;
            // These teas share one pattern: set the tea, play the sip, add a fixed inspiration
            // amount, then remove one.
            case "ScragTea":
                TeaController.SetTeaByString("ScragTea");
                AudioManager.Play("Sip");
                Inspiration.AddInspiration(.15f);
                RemoveItem(name);
                break;
            case "BloomsacTea":
                TeaController.SetTeaByString("BloomsacTea");
                AudioManager.Play("Sip");
                Inspiration.AddInspiration(.15f);
                RemoveItem(name);
                break;
            case "EarthrootTea":
                TeaController.SetTeaByString("EarthrootTea");
                AudioManager.Play("Sip");
                Inspiration.AddInspiration(.15f);
                RemoveItem(name);
                break;
            case "NetherleafTea":
                TeaController.SetTeaByString("NetherleafTea");
                AudioManager.Play("Sip");
                Inspiration.AddInspiration(.15f);
                RemoveItem(name);
                break;
            case "SeshaTea":
                TeaController.SetTeaByString("SeshaTea");
                AudioManager.Play("Sip");
                Inspiration.AddInspiration(.15f);
                RemoveItem(name);
                break;
            // Drinkable only after the apothecary quest token is set; before that a localized
            // thought is shown and nothing is consumed.
            case "KaiHydrathistle":
                if (Tokens.GetBool("q_help_apothecary_complete"))
                {
                    TeaController.SetTeaByString("KaiHydrathistle");
                    AudioManager.Play("Sip");
                    Inspiration.AddInspiration(.15f);
                    RemoveItem(name);
                }
                else
                {
                    DialogueInterpreter.ThinkLocalized("cntdothrnw");
                }
                break;
            case "MysteryBlend":
                TeaController.SetTeaByString("MysteryBlend");
                AudioManager.Play("Sip");
                Inspiration.AddInspiration(0.08f);
                RemoveItem(name);
                break;
            case "Hydrathistle":
                TeaController.SetTeaByString("Hydrathistle");
                AudioManager.Play("Sip");
                Inspiration.AddInspiration(0.21f);
                RemoveItem(name);
                break;
            // Consumed only when ShezQuest reports the player inside the vine area, which also
            // sets poisoned_vine; elsewhere a thought is shown and the antidote is kept.
            case "TiemsAntidote":
                EsInput.ClosePlayerMenus();
              
                bool isWithin = ShezQuest.isPlayerWithinVine();

               
                if(isWithin)
                {
                    Tokens.SetBool("poisoned_vine", true);
                    RemoveItem("TiemsAntidote");
                    DialogueInterpreter.ThinkLocalized("poisvine");
                }
                else
                {
                    DialogueInterpreter.ThinkLocalized("novinear");
                }
                
                break;
            // Any other non-empty id plays the snap sound as feedback, while a null or empty id
            // does nothing.
            default:
                if(name != null && name != String.Empty)
                AudioManager.Play("String_Snap");
                break;
        }
        
    }

    /// <summary>
    /// Zeroes every item count and forgets every schematic; NewSchematics and the event subscribers
    /// are left as they are.
    /// </summary>
    public static void ClearInventory()
    {
        foreach (Item item in itemDictionary.Values)
        {
            item.amount = 0;
        }

        foreach (var schematic in Schematics)
        {
            schematic.has = false;
        }
    }

    /// <summary>
    /// Normalizes the name and looks it up in itemDictionary. An unknown id logs an error and
    /// returns null, so callers that use the result need a valid id.
    /// </summary>
    public static Item GetItem(string name)
    {
        name = FirstLetterToUpper(name);

        if (itemDictionary.TryGetValue(name, out var i))
        {
            return i;
        }

        Debug.LogError("Found no item named " + name);
        return null;
    }

    /// <summary>
    /// A null or empty name returns null without logging. Otherwise a linear scan compares the
    /// normalized name with each nameId, and no match logs a warning and returns null.
    /// </summary>
    public static Schematic GetSchematic(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        name = FirstLetterToUpper(name);

        Schematic schematic = null;
        foreach (var schem in Schematics)
        {
            if (schem.nameId == name)
            {
                schematic = schem;
                break;
            }
        }

        if (schematic == null)
        {
            Debug.LogWarning("The Schematic " + name + " doesn't exist.");
        }

        return schematic;
    }

    /// <summary>
    /// True only when every ingredient's held amount reaches its required amount; the loop checks
    /// all ingredients rather than stopping at the first shortfall. An empty recipe gives true.
    /// Example: Canvas with Boards 2 and Fabric 1 fails on Fabric.
    /// </summary>
    public static bool HasIngredients(string name)
    {
        var schematic = GetSchematic(name);
        var canCraft = true;
        foreach (var ingredients in schematic.recipe)
        {
            if (GetItem(ingredients.RequiredItem).amount < ingredients.RequiredAmount)
            {
                canCraft = false;
            }
        }

        return canCraft;
    }

    /// <summary>
    /// Returns whether the recipe could be paid for, and either starts the craft or animates the
    /// ingredients that fall short.
    /// </summary>
    public static bool AttemptCraft(string name)
    {
        Schematic schematic = GetSchematic(name);
        bool canCraft = true;
        // failed holds positions within the recipe, which index ingredientIcons below, so the
        // context box must show its icons in recipe order.
        var failed = new List<int>();
        var i = 0;
        foreach (var ingredients in schematic.recipe)
        {
            if (GetItem(ingredients.RequiredItem).amount < ingredients.RequiredAmount)
            {
                canCraft = false;
                failed.Add(i);
            }
            i++;
        }

        // With InvToggle off the craft runs at once. There is no failure animation, and
        // construction schematics also go through CompleteCraft instead of construct mode.
        if (!EsInput.InvToggle)
        {
            if (canCraft)
            {
                CompleteCraft(name, true);
            }
            return canCraft;
        }


        var endScale = Vector3.one;
        var startScale = new Vector3(1.3f, 1.3f, 1.0f);
        // Example: Tent needs Fabric 4, Twine 5 and Stick 6; holding 4, 3 and 6 gives failed =
        // [1], so only the second icon pulses and false is returned.
        if (canCraft == false) //fail
        {
            AudioManager.Play("String_Snap");
            foreach (var f in failed)
            {
                var rectTransform = InventoryUi.instance.contextBox.ingredientIcons[f].rectTransform;

                // One tween per failed icon, its id tagged with the icon index, scaling x and y
                // between 1.3 and 1 over 0.2 seconds.
                var tween = new Tweener.Tween("FailedIngredient" + f, rectTransform,
                    v3 => { rectTransform.localScale = v3; }, endScale, startScale, 0.2f,
                    Tweener.Tween.LerpType.HumpHermite);
                TweenManager.Add(tween);
            }

            return false;

        }
        else
        {
            // Construction schematics only switch to construct mode here, and no ingredients are
            // deducted at this point.
            if(schematic.type == ItemType.construction)
            {
                Player.construction.EnterConstructMode(schematic.nameId, false);
            }
            else
            {
                CompleteCraft(name, true);
            }
        }

        return true;

    }

    /// <summary>
    /// Deducts ingredients unless free is set, optionally grants the product, then plays the
    /// schematic's sound and rebuilds the inventory UI. The subtraction is not clamped, so callers
    /// are expected to have checked the amounts.
    /// </summary>
    public static void CompleteCraft(string name, bool give, bool free= false)
    {
        // The flyer has no schematic; this branch returns before GetSchematic and only uses up one
        // flyer.
        if (name == "AirBalloonFlyer")
        {
            RemoveItem("AirBalloonFlyer");
            AudioManager.Play("Menu_Recipe");
            return;
        }
        // Canvas crafts raise a CanvasesCrafted stat through Steamworks by reading it, adding 1,
        // writing it back and storing. This is skipped when Steam is not initialized or the read
        // fails.
        if (name == "Canvas" &&  SteamManager.Initialized)
        {
            int stat = 0;
            if (SteamUserStats.GetStat("CanvasesCrafted", out stat))
            {
                stat += 1;
                SteamUserStats.SetStat("CanvasesCrafted", stat);
                SteamUserStats.StoreStats();
            }
        }

        Schematic schematic = GetSchematic(name);
        if(!free)
        {
            foreach (var ingredients in schematic.recipe)
            {
                // Example: Canvas with Boards 5 and Fabric 3 leaves Boards 3 and Fabric 1.
                GetItem(ingredients.RequiredItem).amount -= ingredients.RequiredAmount;
            }
        }

        // GiveItem also applies the Water rule and raises OnGotItem for the product.
        if (give)
            GiveItem(schematic.nameId);

        AudioManager.Play(schematic.craftsound);
        InventoryUi.RebuildAll();
    }

    /// <summary>
    /// Removes one of the item and spawns its pickup prefab in front of the player; it does nothing
    /// when the count is below 1.
    /// </summary>
    public static void Drop(string name)
    {
        if (GetItem(name).amount < 1)
        {
            return;
        }

        RemoveItem(name);
        // The spawn point is two units along the player's local forward axis, raised 1.6 on world
        // y.
        var dropPos = Player.t.TransformPoint(Vector3.forward * 2);
        dropPos.y += 1.6f;
        bool found = false;
        foreach (var go in instance.ItemPrefabs)
        {
            // Matching uses the raw name argument, not the normalized form.
            if (go.GetComponent<PickableItem>().name == name)
            {
                Instantiate(go, dropPos, Random.rotation);
                found = true;
                break;
            }
        }

        // When no prefab matches, the item has still been removed.
        if (!found)
        {
            Debug.LogWarning("There is no matching prefab for " + name);
        }

    }

    /// <summary>
    /// Collects held painting-type items in the dictionary's enumeration order, returning an empty
    /// array when there are none.
    /// </summary>
    public static Item[] GetPaintings()
    {
        var paintings = new List<Item>();
        foreach (Item item in itemDictionary.Values)
        {
            if (item.type == ItemType.painting && item.amount > 0)
            {
                paintings.Add(item);
            }
        }

        return paintings.ToArray();
    }

    /// <summary>
    /// Normalizes ids by splitting on single spaces. When the whole string is longer than one
    /// character, words over two characters get their first letter capitalized with the rest
    /// untouched, and shorter words are lowercased. A one-character string is uppercased. Examples:
    /// "water" gives "Water", "elixirofLife" gives "ElixirofLife", "x" gives "X", and "" stays "".
    /// </summary>
    private static string FirstLetterToUpper(string str)
    {
        if (str == null)
        {
            return null;
        }

        var words = str.Split(' ');
        var capitalized = new List<string>();
        foreach (var word in words)
        {
            if (str.Length > 1)
            {
                if (word.Length > 2)
                {
                    capitalized.Add(char.ToUpper(word[0]) + word.Substring(1));
                }
                else
                {
                    capitalized.Add(word.ToLower());
                }
            }
            else
            {
                capitalized.Add(word.ToUpper());
            }
        }

        // Rejoins the words with single spaces in their original order.
        str = string.Empty;
        for (int i = 0; i < words.Length; i++)
        {
            if (i == 0)
            {
                str = capitalized[i];
            }
            else
            {
                str = str + " " + capitalized[i];
            }
        }

        return str;
    }


    /// <summary>
    /// Keyed by nameId. A key must equal its own FirstLetterToUpper form or GetItem can never reach
    /// it; each id in Items is one word longer than two letters starting in uppercase, so each is
    /// left unchanged.
    /// </summary>
    public static Dictionary<string, Item> itemDictionary = new Dictionary<string, Item>();


    /// <summary>
    /// Item counts live in these shared objects, so they persist across scene loads until
    /// ClearInventory or direct assignment resets them.
    /// </summary>
    public static Item[] Items = new Item[]
    {
        new Item("FooxitarEggs", ItemType.consumable, "FooxitarEggs-desc",1f, 3, "egg_icon", true),
        new Item("InkyCap", ItemType.consumable, "InkyCap-desc",1f, 1, "shroom_icon", true, true),
        new Item("DrymouthedSandfish", ItemType.consumable, "DrymouthedSandfish-desc", 0, 16, "sandfish_icon", true),
        new Item("UltramarineMinnow", ItemType.consumable, "UltramarineMinnow-desc",0, 4, "minnow_icon", true),
        new Item("ThunderTrout", ItemType.consumable, "ThunderTrout-desc",0, 9, "thundertrout_icon", true),
        new Item("Pastries", ItemType.consumable, "Pastries-desc",.5f, 3, "Pastries_icon", true),
        new Item("ToxicTuber", ItemType.consumable, "ToxicTuber-desc",.5f, 3, "ToxicTuber_icon", true),
        new Item("Mountainwort", ItemType.material, "Mountainwort-desc", 0, 3, "es_Mountainwort", true, true),
        new Item("BlackThistle", ItemType.material, "BlackThistle-desc", 0, 3, "Blackthistle_icon", true, true),
        new Item("BadWeed", ItemType.material, "BadWeed-desc", .5f, 3, "es_ScragWeed", true, true),
        new Item("Soap", ItemType.material, "Soap-desc", .5f, 1, "soap_icon", true),
        new Item("Roots", ItemType.material, "Roots-desc", .5f, 1, "roots_icon", true, true),
        new Item("WhiteBloomsac", ItemType.material, "WhiteBloomsac-desc", 3, 1, "bloom_icon", true, true),
        new Item("Fabric", ItemType.material, "Fabric-desc", 2, 3, "cloth_icon", true),
        new Item("Boards", ItemType.material, "Boards-desc", 7, 1, "boards_icon", true),
        new Item("Feather", ItemType.material, "Feather-desc", .1f, 1, "feathers_icon", true),
        new Item("Twine", ItemType.material, "Twine-desc", .1f, 15, "twine_icon", true),
        new Item("Stick", ItemType.material, "Stick-desc", 4, 1, "stick_icon", true),
        new Item("Canvas", ItemType.material, "Canvas-desc", 10, 5, "canvas_icon", true),
        new Item("Sealant", ItemType.material, "Sealant-desc", 1, 6, "Sealant_icon", false),
        new Item("Wax", ItemType.material, "Wax-desc", 1, 10, "wax_icon", true),
        new Item("Glowstones", ItemType.glowstone, "Glowstones-desc", .1f, 0, "flint_icon", true),
        new Item("LetterofReference", ItemType.material, "LetterofReference-desc", .1f, 0, "scroll_icon"),
        new Item("EmptyVial", ItemType.equipment, "EmptyVial-desc", .5f, 0, "vial_empty_icon"),
        new Item("HotSpringSample", ItemType.material, "HotSpringSample-desc", .5f, 0, "vial_filled_icon"),
        new Item("HeavyReeds", ItemType.material, "HeavyReeds-desc", .5f, 3, "reeds_icon", true, true),
        new Item("Repellant", ItemType.material, "Repellant-desc", .5f, 3, "Repellent_icon"),
        new Item("TiemsAntidote", ItemType.material, "TiemsAntidote-desc", .5f, 3, "Tiems_antidote_icon"),
        new Item("ZipTrolley", ItemType.equipment, "ZipTrolley-desc", 9, 70, "zip_icon"),
        new Item("Coat", ItemType.equipment, "Coat-desc", 6, 80, "coat_icon"),
        new Item("Easel", ItemType.equipment, "Easel-desc", 1, 0, "easel_icon"),
        new Item("Map", ItemType.equipment, "Map-desc", 1, 0, "map_icon_inv"),
        new Item("Rope", ItemType.equipment, "Rope-desc", .5f, 10, "Rope_icon"),
        new Item("FishingPole", ItemType.equipment, "FishingPole-desc", .5f, 40, "fishing_pole_icon"),
        new Item("TeaKettle", ItemType.equipment, "TeaKettle-desc", 5, 20, "TeaKettle_icon"),
        new Item("Tent", ItemType.construction, "Tent-desc", 0, 250, "tent_icon"),
        new Item("FirePit", ItemType.construction, "FirePit-desc", 0, 200, "firepit_icon", true),
        new Item("Raft", ItemType.construction, "Raft-desc", 0, 200, "raft_icon"),
        new Item("ReedBoat", ItemType.construction, "ReedBoat-desc", 0, 400, "es_ReedBoat"),
        new Item("Bicycle", ItemType.construction, "Bicycle-desc", 0, 400, "Bicycle_icon"),
        new Item("LyndowianBrew", ItemType.drink, "LyndowianBrew-desc", 0, 1, "lyndowian_brew_icon", true),
        new Item("MeadowspiceMead", ItemType.drink, "MeadowspiceMead-desc", 0, 6, "meadowspice_icon", true),
        new Item("MountainwortTea", ItemType.drink, "MountainwortTea-desc", 0, 3, "es_MountainwortTea", true),
        new Item("SilverDreamTea", ItemType.drink, "SilverDreamTea-desc", 0, 3, "DreamTea_Icon", true),
        new Item("BlueDreamTea", ItemType.drink, "BlueDreamTea-desc", 0, 3, "DreamTea_Icon_2", true),
        new Item("RedDreamTea", ItemType.drink, "RedDreamTea-desc", 0, 3, "DreamTea_Icon", true),
        new Item("Water", ItemType.drink, "Water-desc", 0, 0, "Water_flask_icon"),
        new Item("MudwillowsTincture", ItemType.drink, "MudwillowsTincture-desc", .5f, 0, "mudwillow_tincture_icon"),
        new Item("ElixirofLife", ItemType.drink, "ElixirofLife-desc", .5f, 10, "elixir_icon", true),
        new Item("MysteryBlend", ItemType.drink, "MysteryBlend-desc", .5f, 10, "Blended_tea_icon", true),
        new Item("KaiHydrathistle", ItemType.drink, "KaiHydrathistle-desc", 50, 3, "Kai_hydra_icon", true),
        new Item("Hydrathistle", ItemType.drink, "Hydrathistle-desc", 200, 3, "Blackthistle_tea_icon", true),
        new Item("ScragTea", ItemType.drink, "ScragTea-desc", 1, 3, "ScragweedTea_icon", true),
        new Item("BloomsacTea", ItemType.drink, "BloomsacTea-desc", 1, 3, "BloomsacTea_icon", true),
        new Item("EarthrootTea", ItemType.drink, "EarthrootTea-desc", 1, 3, "Earthroot_tea_icon", true),
        new Item("NetherleafTea", ItemType.drink, "NetherleafTea-desc", 1, 3, "Netherleaf Tea 2", true),
        new Item("SeshaTea", ItemType.drink, "SeshaTea-desc", 1, 3, "Sesha_tea_icon", true),
        new Item("NewsTeas", ItemType.book, "NewsTeas-desc", .5f, 10, "Shadian_post_icon", true),
        new Item("NewsAircraft", ItemType.book, "NewsAircraft-desc", .5f, 10, "Shadian_post_icon", true),
        new Item("NewsDreamTeas", ItemType.book, "NewsDreamTeas-desc", .5f, 10, "Shadian_post_icon", true),
        new Item("NewsElixir", ItemType.book, "NewsElixir-desc", .5f, 10, "Shadian_post_icon", true),
        new Item("NewsPotionseller", ItemType.book, "NewsPotionseller-desc", .5f, 10, "Shadian_post_icon", true),
        new Item("ShippingCompanyMessage", ItemType.book, "ShippingCompanyMessage-desc", .5f, 10, "Shipping_scroll_icon", true),
        new Item("CuriousNote", ItemType.book, "CuriousNote-desc", 0, 0, "Curious_note_icon", true),
        new Item("AirBalloonFlyer", ItemType.book, "AirBalloonFlyer-desc",.1f, 0, "Balloon_flyer_icon"),
        new Item("KaisReport", ItemType.book, "KaisReport-desc", .5f, 10, "Analysis_icon", true),
        new Item("SimpleTeas", ItemType.book, "SimpleTeas-desc", .5f, 10, "book_icon", true),
        new Item("AncientBrews", ItemType.book, "AncientBrews-desc", .5f, 10, "book_icon", true),
        new Item("FishingBook", ItemType.book, "FishingBook-desc", .5f, 10, "book_icon", true),
        new Item("OldPops", ItemType.miscellaneous, "OldPops-desc", .5f, 10, "sandfish_icon"),
        new Item("LockedBox", ItemType.miscellaneous, "LockedBox-desc", 5, 20, "Locked_box_icon"),
        new Item("AysunRing", ItemType.miscellaneous, "AysunRing-desc", 5, 20, "Aysuns"),
        new Item("SinkwoodInnKey", ItemType.miscellaneous, "SinkwoodInnKey-desc", 5, 20, "es_Key_icon"),
        new Item("Amulet", ItemType.miscellaneous, "Amulet-desc", 1, 0, "amulet_icon"),
    };

    /// <summary>
    /// Recipes that name their product and ingredients by item nameId; every id used here must
    /// exist in Items, or GetItem returns null during crafting. Their has flags are static as well.
    /// </summary>
    public static Schematic[] Schematics = new Schematic[]
    {
        new Schematic("Twine", ItemType.material, "twine_icon",
            new[] {new Ingredient("Roots", 4)}),
        new Schematic("Canvas", ItemType.material, "canvas_icon",
            new[] {new Ingredient("Boards", 2), new Ingredient("Fabric", 2)}),
        new Schematic("Tent", ItemType.construction, "tent_icon",
            new[] {new Ingredient("Fabric", 4), new Ingredient("Twine", 5), new Ingredient("Stick", 6)}),
        new Schematic("FirePit", ItemType.construction, "firepit_icon",
            new[] {new Ingredient("Stick", 4)}),
        new Schematic("Raft", ItemType.construction, "raft_icon",
            new[] {new Ingredient("WhiteBloomsac", 10), new Ingredient("Twine", 2), new Ingredient("Stick", 1), new Ingredient("Sealant", 1)}),
        new Schematic("ReedBoat", ItemType.construction, "es_ReedBoat",
            new[] {new Ingredient("HeavyReeds", 10), new Ingredient("Twine", 4), new Ingredient("Stick", 1)}),
        new Schematic("Bicycle", ItemType.construction, "", "button_click1",
            new[] { new Ingredient("Stick", 1) }),
        new Schematic("FishingPole", ItemType.equipment, "fishing_pole_icon",
            new[] {new Ingredient("Stick", 1), new Ingredient("Twine", 2)}),
        new Schematic("Rope", ItemType.equipment, "Rope_icon",
            new[] {new Ingredient("Twine", 4)}),
    };

    /// <summary>
    /// GiveSchematic appends to this list when flash is true; nothing in this class removes
    /// entries.
    /// </summary>
    public static List<Schematic> NewSchematics = new List<Schematic>();
}
