/*
 * Shows a Ripe or Plucked object according to a saved state, ripe or harvested, kept in
 * SaveStateRegistry under a hash of this object's position. Start reads that state and toggles the
 * objects, and runs again on game load, on Regrow and after a harvest. Interacting with a ripe
 * plant gives its items, records progress, optionally notifies, marks the plant harvested and
 * plays a pluck sound.
 */
using UnityEngine;
using Quarirex;
/// <summary>
/// Crappy harvesting script
/// </summary>
public class Harvestable : MonoBehaviour 
{
    public string item;
    public int amount = 1;
    public GameObject Ripe;
    public GameObject Plucked;

    public string PluckSound;

    public bool Notify;
    SaveStateEntry myState;

    void OnEnable()
    {
        SaveLoad.OnLoadGame += OnLoad;
    }

    void OnDisable()
    {
        SaveLoad.OnLoadGame -= OnLoad;
    }

    void OnLoad()
    {
        Start();
    }

    public void Regrow()
    {
        // Resets the stored state to ripe and registers it before Start re-reads it, so the ripe
        // object shows again.
        myState.State = "ripe";
        SaveStateRegistry.Register(myState);
        Start();
    }

	// Use this for initialization
	void Start () 
	{
        myState = SaveStateRegistry.GetSaveState(transform.position.ToPosHash());

        // A state other than ripe or harvested leaves both objects as they are.
        if(myState.State == "ripe")
        {
            if (Ripe != null) Ripe.SetActive(true);
            if (Plucked != null) Plucked.SetActive(false);
        }
        else if (myState.State == "harvested")
        {
            if (Ripe != null) Ripe.SetActive(false);
            if (Plucked != null) Plucked.SetActive(true);
        }
    }
	
	void OnInteract() 
	{
        // Anything not ripe, including an already harvested plant, ignores the interaction.
        if(myState.State != "ripe")
        {
            return;
        }

        for (int i = 0; i < amount; i++)
        {
            Inventory.GiveItem(item);
            if (item == "BlackThistle")
            {
                Tokens.SetBool("picked any blackthistle", true);
            }
            if (item == "Wax")
            {
                CompletionPercentage.CandlesCollected++;

                int current;
                // The stat is written as the larger of the local count and Steam's stored value,
                // so a local 3 against a stored 5 keeps 5.
                if (SteamManager.Initialized && Steamworks.SteamUserStats.GetStat("CandlesCollected", out current))
                {
                    Steamworks.SteamUserStats.SetStat("CandlesCollected", System.Math.Max(CompletionPercentage.CandlesCollected, current));
                    Steamworks.SteamUserStats.StoreStats();
                }
            }
        }
        if (Notify)
        {
            var item = Inventory.GetItem(this.item);
            DialogueInterpreter.Notify(Localization.GetTranslation("received") + " " + Localization.GetTranslation(item.nameId), item.sprite, "Topic");
        }

        // The state is registered before Start runs, so the refresh shows the plucked object.
        myState.State = "harvested";
        SaveStateRegistry.Register(myState);

        Start();

        if (!string.IsNullOrEmpty(PluckSound))
        {
            AudioManager.Play(PluckSound);
        }
        else
        {
            AudioManager.Play("Grab");
        }
    }
}
