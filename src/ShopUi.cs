/*
 * Sets up the shop panel from Inventory: the money text, and for each buy button its greyouts,
 * cost or remaining-amount text, and whether it can be pressed. BuyButtons, BuyGreyouts,
 * OwnedGreyouts and RemainingAmounts are parallel arrays matched by index. Refresh simply runs
 * Start again, so callers use it to recompute everything after money or items change.
 */
using Quarirex;
using UnityEngine;
using UnityEngine.UI;

public class ShopUi : MonoBehaviour
{
    public static ShopUi instance;

    public bool UseOwnedGreyouts;

    public MultiPurposeButton[] BuyButtons;
    public GameObject[] BuyGreyouts;
    public GameObject[] OwnedGreyouts;
    public Text[] RemainingAmounts;
    public Text GlowstonesAmount;

    void Start()
    {
        instance = this;

        GlowstonesAmount.text = Inventory.Money.ToString();

        for (int i = 0; i < BuyButtons.Length; i++)
        {
            Item item = Inventory.GetItem(BuyButtons[i].stringId);
            // Stays false unless this is a purchase row and owned greyouts are in use, so sell
            // rows are never blocked by ownership.
            bool owned = false;
            if (BuyButtons[i].purpose == MultiPurposeButton.Purpose.Purchase || BuyButtons[i].purpose == MultiPurposeButton.Purpose.PurchaseMarkedUp)
            {
                var price = item.worth;
                if (BuyButtons[i].purpose == MultiPurposeButton.Purpose.PurchaseMarkedUp)
                {
                    price = item.MarkedUpWorth;
                }

                // Greyed out only when the price is strictly above the money held: a price of 50
                // with 50 money leaves the item buyable.
                BuyGreyouts[i].SetActive(price > Inventory.Money);
                if (UseOwnedGreyouts)
                {
                    OwnedGreyouts[i].SetActive(item.amount >= 1);
                    owned = OwnedGreyouts[i].activeSelf;
                }
                // The price label is looked up as a sibling named "cost" under the button's
                // parent.
                Text cost = BuyButtons[i].transform.parent.Find("cost").GetComponent<Text>();
                if (cost != null)
                {
                    cost.text = price.ToString();
                }
            }
            else if (BuyButtons[i].purpose == MultiPurposeButton.Purpose.Sell)
            {
                // A sell row is greyed out once none of the item is left, and its count shows how
                // many remain.
                BuyGreyouts[i].SetActive(item.amount <= 0);
                RemainingAmounts[i].text = item.amount.ToString();
            }

            // This runs last and combines the price greyout with the owned check above.
            BuyButtons[i].enabled = !BuyGreyouts[i].activeSelf && !owned;
        }
    }

    public void Refresh()
    {
        Start();
    }

}
