using System;
using System.Linq;
using UnityEngine;

namespace Quarirex
{
    /// <summary>
    /// Item class, used for all items in the game.
    /// Items are identified by their nameId.
    /// </summary>
    public class Item
    {
        public readonly string nameId;
        public readonly ItemType type;
        public readonly string description;
        [Range(0.0f, float.MaxValue)]
        public readonly float weight;
        [Range(0, int.MaxValue)]
        public readonly int worth;
        [Range(0, int.MaxValue)]
        public int amount;
        public readonly bool isSellable;
        public readonly bool isTeaIngredient;
        public readonly string sprite;

        public Item(string Name, ItemType Type, string Description, float Weight, int Worth, string spritename, bool isSellable = true, bool isTeaIngredient = false)
        {
            nameId = Name;
            type = Type;
            // Empty or null descriptions get placeholder text.
            description = (string.IsNullOrEmpty(Description)) ? "This is placeholder text." : description = Description;
            weight = Weight;
            worth = Worth;
            amount = 0;

            // Only an empty string selects the fallback icon; a null spritename is stored as null.
            if(spritename == string.Empty) {
                sprite = "question_icon";
            } else {
                sprite = spritename;
            }

            this.isSellable = isSellable;
            this.isTeaIngredient = isTeaIngredient;
        }
        public int MarkedUpWorth
        {
            get
            {
                // Buying price is a flat 4 above worth.
                return worth + 4;
            }
        }

        /// <summary>
        /// The item types under the names the bait pickers use. Baits are the consumables, as in
        /// the inventory's bait deposit mode: FooxitarEggs for the critter trap, the consumables
        /// that fish take for the rod.
        /// </summary>
        public static class Type
        {
            public const ItemType BAIT = ItemType.consumable;
            public const ItemType CTBait = ItemType.consumable;
        }
    }

    /// <summary>
    /// Schematic class, used to unlock recipes in crafting
    /// Schematics are identified by their nameId.
    /// </summary>
    public class Schematic
    {
        public readonly string nameId;
        public readonly ItemType type;
        public bool has;
        public readonly string sprite;
        public readonly string craftsound;
        public readonly Ingredient[] recipe;

        public Schematic(string Name, ItemType Type, string spritename, Ingredient[] Recipe)
        {
            nameId = Name;
            type = Type;
            // Every schematic starts locked until granted.
            has = false;

            if(spritename == string.Empty) {
                sprite = "question_icon";
            } else {
                sprite = spritename;
            }
            craftsound = "Craft_Hard";

            // Ingredients are sorted by item name so recipes with the same ingredients in any
            // order compare equally. A null Recipe throws here.
            recipe = Recipe.OrderBy(o => o.RequiredItem).ToArray();
        }

        public Schematic(string Name, ItemType Type, string spritename, string CraftSound, Ingredient[] Recipe)
        {
            nameId = Name;
            type = Type;
            has = false;
            if(spritename == string.Empty) {
                sprite = "question_icon";
            } else {
                sprite = spritename;
            }

            // An empty craft sound falls back to the same default as the shorter constructor.
            if(CraftSound == string.Empty) {
                craftsound = "Craft_Hard";
            } else {
                craftsound = CraftSound;
            }

            recipe = Recipe.OrderBy(o => o.RequiredItem).ToArray();
        }

    }

    /// <summary> 
    /// Basic structure for defining Schematic ingredients. Defined as the ingredient name and the amount.
    /// </summary>
    public struct Ingredient
    {
        public string RequiredItem;
        public int RequiredAmount;

        public Ingredient(string Name, int Amount)
        {
            RequiredItem = Name;
            RequiredAmount = Amount;
        }

    }

    [System.Serializable]
    public struct IntPair
    {
        public int x;
        public int y;
        public IntPair(int X, int Y)
        {
            x = X;
            y = Y;
        }
    }
}
