/*
 * Plays one of several show objects while the player stands inside this object's box collider
 * during the ShowStart to ShowEnd part of the day. A show starts at most once per 0.3 game days.
 * Starting a show hides all shows, activates the one at the static showIndex, and fades out the
 * music. The index is recomputed at midnight and on load as the day count modulo the show count.
 */
using UnityEngine;
using Quarirex;

public class ShowManager : MonoBehaviour {

    public float ShowStart = .79f;
    public float ShowEnd = .85f;

    public GameObject[] Shows;

    public static int showIndex;
    public static float timeOfLastShow;

    BoxCollider boxCol;

    void Awake()
    {
        showIndex = 0;
        timeOfLastShow = -1000;
        boxCol = GetComponent<BoxCollider>();
    }

    private void Update()
    {
        bool playerInBox = boxCol.IsPointInBox(Player.position);

        if (playerInBox)
            TryPop();
    }

    void TryPop()
    {
        if (!TimeCycler.DayTime.Between(ShowStart, ShowEnd))
            return;

        // Stops a show that is already running from being restarted every frame.
        if (TimeCycler.GameDaysPlayed - timeOfLastShow < .3f)
            return;

        foreach(var show in Shows)
        {
            show.SetActive(false);
        }

        timeOfLastShow = TimeCycler.GameDaysPlayed;
        Shows[showIndex].SetActive(true);

        MusicManager.FadeOut(0);

    }

    private void OnEnable()
    {
        SaveLoad.OnLoadGame += OnLoad;
        TodEvents.OnMidnight += AtMidnight;
        
    }

    private void OnDisable()
    {
        SaveLoad.OnLoadGame -= OnLoad;
        TodEvents.OnMidnight -= AtMidnight;
    }

    void AtMidnight() 
    {
        // E.g. on day 7.2 with 3 shows the index is 7 % 3 = 1.
        showIndex = Mathf.FloorToInt(TimeCycler.GameDaysPlayed) % Shows.Length;
    }

    void OnLoad()
    {
        foreach (var show in Shows)
        {
            show.SetActive(false);
        }

        showIndex = Mathf.FloorToInt(TimeCycler.GameDaysPlayed) % Shows.Length;
    }

}
