/*
 * Tracks weather through static fields and a static instance. StartStorm finds a storm by name,
 * starts it and records an end time. Update ends all storms once the game day passes that time,
 * unless the "cant_leave_mystery" token is set. On load, wetness is reset; a storm whose end time
 * is still ahead is restarted instantly by name, and otherwise any active storm is ended
 * instantly.
 */
using UnityEngine;
using IxviVel;
using Quarirex;

public class StormManager : MonoBehaviour {

    public static float StormEndTime = 0;

    public Storm[] Storms;

    public static bool AnyStormInProgress = false;

    public static StormManager instance;
    public static string LatestStormName = "";

    void Awake () {
        instance = this;
        Shader.SetGlobalFloat("_Wetness", 0);
    }

    void OnEnable()
    {
        SaveLoad.OnLoadGame += OnLoad;
    }

    private void OnDisable()
    {
        SaveLoad.OnLoadGame -= OnLoad;
    }

    void OnLoad()
    {
        Shader.SetGlobalFloat("_Wetness", 0);
        if (StormManager.StormEndTime < TimeCycler.GameDaysPlayed)
        {
            if (StormManager.AnyStormInProgress && !Tokens.GetBool("cant_leave_mystery"))
                 StormManager.EndAllStorms(true);

            return;
        }

        StormManager.StartStorm(StormManager.LatestStormName, true);
    }

    private void Update()
    {
        if(AnyStormInProgress && TimeCycler.GameDaysPlayed > StormManager.StormEndTime && !Tokens.GetBool("cant_leave_mystery"))
        {
            StormManager.EndAllStorms();
        }
    }

    public static void StartStorm(string stormName, bool instant = false)
    {
        for (int i = 0; i < instance.Storms.Length; i++)
        {
            if (instance.Storms[i].StormName == stormName)
            {
                // A storm's EndStorm clears the Instant flag set here.
                if (instant == true)
                    instance.Storms[i].Instant = true;

                instance.Storms[i].TryStartStorm();

                // The end time is the earlier of now plus StormLength and the next cutoff at day
                // fraction .23 or .67. E.g. at day 5.4 the 5.23 cutoff has passed, so 5.67 is
                // used, and with StormLength .1 the end is min(5.5, 5.67) = 5.5.
                float quarterPastMidnight = Mathf.Floor(TimeCycler.GameDaysPlayed) + .23f;
                float earlyMorning = Mathf.Floor(TimeCycler.GameDaysPlayed) + .67f;

                float endTime = quarterPastMidnight;

                if (TimeCycler.GameDaysPlayed > endTime)
                    endTime = earlyMorning;
                if (TimeCycler.GameDaysPlayed > endTime)
                    endTime = quarterPastMidnight + 1;

                StormEndTime = Mathf.Min(TimeCycler.GameDaysPlayed + instance.Storms[i].StormLength, endTime);

                LatestStormName = stormName;

                AnyStormInProgress = true;
                return;
            }
        }

        Debug.LogError("There is no storm named " + stormName);
    }

    public static void EndAllStorms(bool instant = false)
    {
        AnyStormInProgress = false;
        for (int i = 0; i < instance.Storms.Length; i++)
        {
            // Inactive storm objects are skipped, and EndStorm itself ignores storms that are not
            // in progress.
            if (instance.Storms[i].gameObject.activeInHierarchy)
            {
                if (instant == true)
                    instance.Storms[i].Instant = true;
                instance.Storms[i].EndStorm();
            }
        }
    }


}
