/*
 * Hands out queued newspaper items from a post box whose queue and pick-up time are static. A
 * paper shows once more than half a game day has passed since the last pick-up and the queue is
 * non-empty. Picking it up through the event registered in Awake gives the front item, shows a
 * notification, and removes that item from the queue.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarirex;

public class ShadianPost : MonoBehaviour {

    /// <summary>
    /// Static so the queue outlives this object; Awake resets it only the first time, guarded by a
    /// token.
    /// </summary>
    public static List<string> NewsQueue = new List<string>() { "NewsTeas" };
    public static float TimeOfLastPickUp = -1;

    public Interactive interactive;
    public GameObject NewsModelRemove;

    bool set = false;

    float barkTimer = 0;
    float barkInterval = 45;

    private void Awake()
    {
        if(!Tokens.GetBool("shadianPostInitialized"))
        {
            NewsQueue = new List<string>() { "NewsTeas" };
            Tokens.SetBool("shadianPostInitialized", true);
        }
            
        // With -1, a day count of 0 already exceeds the half-day gap (0 - (-1) = 1 > 0.5), so the
        // paper shows at once if any remain.
        TimeOfLastPickUp = -1;
        EsEvents.AddEvent("ShadianPost.PickUpPaper", PickUpPaper);
    }

    private void Start()
    {
        interactive.enabled = false;
        NewsModelRemove.SetActive(false);
    }

    void PickUpPaper()
    {
        TimeOfLastPickUp = TimeCycler.GameDaysPlayed;

        interactive.enabled = false;
        NewsModelRemove.SetActive(false);

        // GiveItem and GetItem both read the front entry, so they must run before RemoveAt drops
        // it.
        Inventory.GiveItem(ShadianPost.NewsQueue[0]);

        string desc = Localization.GetTranslation("received");
        string type = "Topic";
        Item item = Inventory.GetItem(ShadianPost.NewsQueue[0]);

        DialogueInterpreter.Notify(desc + " " + Localization.GetTranslation(item.nameId), item.sprite, type);

        NewsQueue.RemoveAt(0);

        set = false;

    }

    void Update()
    {
        if(TimeCycler.GameDaysPlayed - TimeOfLastPickUp > 0.5f && ShadianPost.NewsQueue.Count > 0)
        {
            interactive.enabled = true;
            NewsModelRemove.SetActive(true);

            set = true;
        }

        if(barkTimer > barkInterval && set && Vector3.Distance(Player.position, transform.position) < 10)
        {
            barkTimer = 0;
        }

        barkTimer += Time.deltaTime;
    }
    


}
