/*
 * Shows EnableObject while the player holds at least one of the listed items, checking at Start
 * and again on every inventory gain or removal while enabled.
 */
using UnityEngine;

/// <summary>
/// Enables gameobject if player has any items
/// </summary>
public class HasItemsEnabler : MonoBehaviour
{
    public GameObject EnableObject;
    public string[] Items;

    void Start()
    {
        Refresh();
    }

    void OnEnable()
    {
        Inventory.OnGotItem += Refresh;
        Inventory.OnRemoveItem += Refresh;
    }

    void OnDisable()
    {
        Inventory.OnGotItem -= Refresh;
        Inventory.OnRemoveItem -= Refresh;
    }

    void Refresh()
    {
        bool hasItem = false;

        // Stops at the first item with a positive amount; an empty list hides the object.
        for (int i = 0; i < Items.Length; i++)
        {
            var item = Inventory.GetItem(Items[i]);
            if (item.amount > 0)
            {
                hasItem = true;
                break;
            }
        }

        EnableObject.SetActive(hasItem);
    }
}
