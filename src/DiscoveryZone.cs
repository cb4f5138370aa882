/*
 * Checked every eighth frame, marks a zone discovered the first time the camera enters one of its
 * child box colliders. The first entry sets a Discovered token, notifies dialogue, grants
 * inspiration after three seconds, starts music, adds a topic, and raises the discovered count and
 * Steam stat. Later entries replay music only with TriggerMusicEveryTime. Music cycles through
 * Music and AdditionalMusicPlaylist, with the next index saved under a position-keyed state, and
 * each song schedules the next while the camera stays inside. Leaving can return to overworld
 * music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Quarirex;

public class DiscoveryZone : MonoBehaviour
{
    public string ZoneName;
    public string Music;

    public string[] AdditionalMusicPlaylist = new string[0];

    public string Topic;

    public bool TriggerMusicEveryTime;

    public bool PlayOverworldOnExit;

    BoxCollider[] boxCols;
    int boxColCount;

    /// <summary>
    /// 0 selects Music; n selects AdditionalMusicPlaylist[n - 1].
    /// </summary>
    int playlistIndex;

    /// <summary>
    /// Each TriggerMusic increments this; scheduled callbacks compare their captured value so only
    /// the newest chain advances.
    /// </summary>
    int musicChain;

    bool isWithin;


    public float inspiration = 5.2f;

    void Awake()
    {
        boxCols = GetComponentsInChildren<BoxCollider>();
        boxColCount = boxCols.Length;
    }

    void Update()
    {
        if (Time.frameCount % 8 != 0)
        {
            return;
        }

        bool withinZone = false;
        for (int i = 0; i < boxColCount; i++)
        {
            if (boxCols[i].IsPointInBox(Player.camTrans.position))
            {
                withinZone = true;
            }
        }

        if (withinZone)
        {
            Enter();
        }
        else
        {
            Exit();
        }
    }

    void Enter()
    {
        if (isWithin) return;

        // Entries in the first frames or under the main menu are skipped with isWithin still
        // false, so a later check retries them.
        if (Time.frameCount < 2)
            return;

        if (GameManager.isMainMenuOpen)
            return;

        // The token key joins the prefix and zone name, for example "DiscoveredExcavation Site".
        if (Tokens.GetBool("Discovered" + ZoneName) == false)
        {
            Tokens.SetBool("Discovered" + ZoneName, true);

            DialogueInterpreter.EnterZone(ZoneName);

            if (inspiration > 0)
            {
                EsInvoke.Invoke(() => Inspiration.AddInspiration(inspiration), 3);
            }

            if (!string.IsNullOrEmpty(Music))
            {
                StartCoroutine(TriggerMusic());
            }

            if (!string.IsNullOrEmpty(Topic))
            {
                Tokens.AddTopic(Topic, 4);
            }

            CompletionPercentage.DiscoveredLocations++;

            if (SteamManager.Initialized)
            {
                Steamworks.SteamUserStats.SetStat("LocationsDiscovered", CompletionPercentage.DiscoveredLocations);
                Steamworks.SteamUserStats.StoreStats();

                if (ZoneName == "Excavation Site")
                {
                    Steamworks.SteamUserStats.SetAchievement("NorthernReaches");
                    Steamworks.SteamUserStats.StoreStats();
                }
            }
        }
        else if (TriggerMusicEveryTime)
        {

            StartCoroutine(TriggerMusic());
        }

        // Autosaves on every entry that passes the guards, first or repeated.
        SaveLoad.Autosave();

        isWithin = true;
    }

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
        // After a load, restarts music for a zone the camera is already in.
        if (isWithin && TriggerMusicEveryTime)
        {
            StartCoroutine(TriggerMusic());
        }
    }

    IEnumerator TriggerMusic()
    {
        // Waits until the fader is at most half opaque and no loading screen shows.
        while (Player.hud.fader.color.a > 0.5f || EsSceneManager.showingLoadingScreen)
        {
            yield return null;
        }

        var state = SaveStateRegistry.GetSaveState(transform.position.ToPosHash());
        // An unset "ripe" state takes the in-memory index; int.Parse then reads the stored number.
        if (state.State == "ripe")
        {
            state.State = playlistIndex.ToString();
        }
        playlistIndex = int.Parse(state.State);

        var song = Music;
        if (playlistIndex != 0)
        {
            song = AdditionalMusicPlaylist[playlistIndex - 1];
        }

        MusicManager.Play(song, MusicManager.TransitionType.CrossFade, -1, 0f, 0f);
        int chain = ++musicChain;
        // Schedules the next song one second after this one's length; a newer chain makes this
        // callback do nothing.
        EsInvoke.Invoke(() => { if (chain == musicChain) TriggerNextSong(); }, MusicManager.lastSongLength + 1);

        // Wraps around: with two extra songs the index runs 0, 1, 2, then 3 equals 2 + 1 and
        // resets to 0.
        playlistIndex++;
        if (playlistIndex == AdditionalMusicPlaylist.Length + 1)
        {
            playlistIndex = 0;
        }
        state.State = playlistIndex.ToString();
        SaveStateRegistry.Register(state);
    }

    void TriggerNextSong()
    {
        // The delayed callback can fire after the component is destroyed; Unity's null check
        // catches that.
        if (this == null) return;
        if (isWithin)
        {
            StartCoroutine(TriggerMusic());
        }
    }

    void Exit()
    {
        if (!isWithin) return;

        if (Time.frameCount < 2)
            return;

        if (GameManager.isMainMenuOpen)
            return;

        // Exits during loading are ignored, leaving isWithin true.
        if (EsSceneManager.isLoading)
            return;

        // Overworld music starts only when the looper queue is empty.
        if (MusicLooper.MusicLooperQueue.Count == 0 && PlayOverworldOnExit)
        {

            StartCoroutine(TriggerOverworld());
        }

        isWithin = false;

    }

    IEnumerator TriggerOverworld()
    {
        while (Player.hud.fader.color.a > 0.5f || EsSceneManager.showingLoadingScreen)
        {
            yield return null;
        }

        MusicManager.Play("overworld", MusicManager.TransitionType.FadeFirst, 0, 0f, 0f);
    }
}
