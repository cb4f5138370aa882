/*
 * Keeps static lists of the scene loaders and runs the loading screen shown after a save is loaded
 * without a quickload. Awake clears the static state and subscribes OnLoad to SaveLoad.OnLoadGame.
 * HoldLoadingScreen pauses input, holds the screen for at least two seconds, advances a smoothed
 * progress bar while any loader has an operation in flight, then waits for a click or controller
 * press. After that press it either opens the main menu or returns control to the player.
 * GetCurrentScene and GetCurrentSceneLoader find the loader whose inner collider lies under the
 * player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InControl;
using Quarirex;

public class EsSceneManager : MonoBehaviour
{
    public static bool showingLoadingScreen = false;
    public static EsSceneLoader Current;

    public static bool LoadingNewGame = false;

    /// <summary>
    /// Filled by each EsSceneLoader's Awake and cleared in this Awake, so loaders must register
    /// after this component's Awake to be tracked.
    /// </summary>
    public static List<EsSceneLoader> Loaders = new List<EsSceneLoader>();

    public static List<EsSceneLoader> Loaded = new List<EsSceneLoader>();

    public static Queue<EsSceneLoader> LoadQueue = new Queue<EsSceneLoader>();


    Vector2 loadBarStart = new Vector2(533, 0);
    Vector2 loadBarEnd = new Vector2(533, 55);
    /// <summary>
    /// Pre-filled with 400 zeros, so its length stays fixed at 400 and the moving average can be
    /// kept by adding the newest sample and subtracting the dequeued one.
    /// </summary>
    Queue<float> LoadingProgressQueue = new Queue<float>(new float[400]);
    float movingAvgProgress;

    string[] LoadingHintIds = new string[] {
        "ColdHint",
        "TopicHint",
        "CanvasHint",
        "JournalHint",
        "CherishHint",
        "AutorunHint",
        "NightHint",
        "ReedHint",
        "MountainwortHint"
    };

    /// <summary>
    /// True while any registered loader holds an in-flight Loading operation; the loading screen
    /// loops on this.
    /// </summary>
    public static bool isLoading
    {
        get
        {
            for (int i = 0; i < Loaders.Count; i++)
                if (Loaders[i].Loading != null)
                    return true;

            return false;
        }
    }

    void Awake()
    {
        Current = null;

        showingLoadingScreen = false;

        Loaders.Clear();
        Loaded.Clear();
        LoadQueue.Clear();

        // Paired with the removal in OnDisable.
        SaveLoad.OnLoadGame += OnLoad;
    }

    void OnDisable()
    {
        SaveLoad.OnLoadGame -= OnLoad;
    }

    public static void UnloadAllScenes()
    {
        foreach (var loader in Loaders)
        {
            loader.Unload();
        }
    }

    void OnLoad()
    {
        // Quickloads skip the loading screen entirely.
        if (!SaveLoad.quickload)
            StartCoroutine(HoldLoadingScreen());
    }

    IEnumerator HoldLoadingScreen()
    {
        showingLoadingScreen = true;
        GameManager.instance.menu.LoadingProgressSlider.value = 0f;


        Transform spinner = GameManager.instance.menu.LoadingSpinner;
        RectTransform bar = GameManager.instance.menu.LoadingBar;
        TweenManager.Tween("lspinner", spinner, delegate (Vector3 v3) { spinner.localScale = v3; }, Vector3.zero, Vector3.one, 0.3f);
        TweenManager.Tween("load bar", bar, delegate (Vector2 v2) { bar.sizeDelta = v2; }, loadBarStart, loadBarEnd, 0.2f);

        // Hints appear only when a save is loaded rather than a new game, and not when the main
        // menu opens after loading.
        if (!LoadingNewGame)
        {
            GameManager.instance.menu.LoadingHintText.gameObject.SetActive(!GameManager.instance.openMainMenuAfterLoad);
            string hint = GetHint();
            GameManager.instance.menu.LoadingHintText.text = hint;
        }
        else
        {
            GameManager.instance.menu.LoadingHintText.gameObject.SetActive(false);
        }

        GameManager.instance.menu.LoadingContinue.gameObject.SetActive(false);

        Player.mouseLook.DisableMouseInput = true;

        GameManager.instance.menu.gameObject.SetActive(true);
        GameManager.instance.menu.LoadingScreen.gameObject.SetActive(true);
        GameManager.instance.menu.Black.gameObject.SetActive(true);
        GameManager.instance.hud.GetComponent<Canvas>().enabled = false;

        if (!GameManager.instance.openMainMenuAfterLoad)
            EsInput.Pause = true;

        float timer = 0;
        float minLoadTime = 2f;


        // Counts unscaled time, so the two-second minimum elapses even while time scale is zero.
        while (timer < minLoadTime)
        {
            timer += Time.unscaledDeltaTime;
            yield return null;
        }

        // Cycling 400 zeros through the queue sets every sample to zero while keeping its length,
        // matching the reset of movingAvgProgress below.
        for (int i = 0; i < LoadingProgressQueue.Count; i++)
        {
            LoadingProgressQueue.Enqueue(0f);
            LoadingProgressQueue.Dequeue();
        }
        movingAvgProgress = 0f;
        timer = 0f;

        while (isLoading)
        {
            float avgProgress = 0;
            int counter = 0;
            // Loaders with an operation in flight contribute its progress, loaded ones count as 1,
            // and idle unloaded ones are left out; for example, one at 0.5 plus one loaded gives
            // (0.5 + 1) / 2 = 0.75.
            foreach (var loader in EsSceneManager.Loaders)
            {
                if (loader.Loading != null)
                {
                    avgProgress += loader.Loading.progress;
                    counter++;
                }
                else if (loader.Loaded)
                {
                    avgProgress += 1;
                    counter++;
                }
            }

            float progress = counter > 0 ? avgProgress / counter : 0;
            LoadingProgressQueue.Enqueue(progress);
            // Keeps a running sum of the last 400 samples; dividing by the count below gives their
            // mean, so the bar rises gradually.
            movingAvgProgress += progress - LoadingProgressQueue.Dequeue();
            timer += Time.unscaledDeltaTime;

            // Mathf.Lerp clamps t, so over 5 seconds the shown value moves from the averaged
            // progress towards 0.7 and then stays at 0.7.
            GameManager.instance.menu.LoadingProgressSlider.value = Mathf.Lerp(movingAvgProgress / LoadingProgressQueue.Count, 0.7f, timer / 5f);
            yield return null;
        }

        // After every loader finishes, a fixed 4 real-time seconds pass before the screen moves
        // on.
        yield return new WaitForSecondsRealtime(4);

        if (GameManager.instance.openMainMenuAfterLoad)
        {
            timer = 0f;
            // Only on the way to the main menu does the bar fill from 0.7 to 1 over 3 seconds.
            while (timer < 3f)
            {
                timer += Time.unscaledDeltaTime;
                GameManager.instance.menu.LoadingProgressSlider.value = Mathf.Lerp(0.7f, 1f, timer / 3f);
                yield return null;
            }
        }

        TweenManager.Tween("lspinner", spinner, delegate (Vector3 v3) { spinner.localScale = v3; }, Vector3.one, Vector3.zero, 0.3f);
        TweenManager.Tween("load bar", bar, delegate (Vector2 v2) { bar.sizeDelta = v2; }, loadBarEnd, loadBarStart, 0.2f);

        // The continue prompt appears 0.3 seconds later, when the spinner's 0.3-second shrink
        // ends.
        EsInvoke.Invoke(ShowContinue, 0.3f);

        // Waits for either a left mouse click or a press of Action1 on the active InControl
        // device.
        while (!Input.GetMouseButtonDown(0) && !InControl.InputManager.ActiveDevice.Action1.WasPressed)
        {
            yield return null;
        }

        GameManager.instance.menu.LoadingScreen.gameObject.SetActive(false);
        GameManager.instance.menu.Black.gameObject.SetActive(false);

        // Master volume rises from 0 to 1 over 4 seconds, alongside the 4-second fade from black
        // below.
        TweenManager.Tween("master vol", AudioManager.instance, delegate (float f) { AudioManager.MasterVolume = f; }, 0f, 1f, 4);

        if (GameManager.instance.openMainMenuAfterLoad)
        {
            GameManager.FinishOpenMenu();
        }
        else
        {
            SaveLoad.ResetFacingFromLastLoad();
            Player.motor.enabled = true;
            EsInput.PlayerLock = false;
            // The gameplay path restores the stored FoV directly.
            Player.cam.fieldOfView = PlayerPrefs.GetInt("FoV");
        }

        GameManager.instance.hud.GetComponent<Canvas>().enabled = true;
        EsInput.Pause = false;
        GameManager.instance.openMainMenuAfterLoad = false;
        Player.hud.Fade(Color.black, Color.clear, 4);
        Player.mouseLook.DisableMouseInput = false;
        showingLoadingScreen = false;
        LoadingNewGame = false;
    }

    void ShowContinue()
    {
        GameManager.instance.menu.LoadingContinue.gameObject.SetActive(true);
        GameManager.instance.menu.xmodeContinue.SetActive(EsInput.Xmode);
    }

    /// <summary>
    /// The hint is drawn uniformly from the ids still allowed; working on a copy keeps removals
    /// from affecting the field for later calls.
    /// </summary>
    string GetHint()
    {
        // Copy array to list
        List<string> localHints = new List<string>(LoadingHintIds);

        // Remove if stuff not available
        if (!Inventory.GetSchematic("ReedBoat").has) localHints.Remove("ReedHint");

        if (EsInput.Xmode) localHints.Remove("AutorunHint");

        // Get Translation
        return Localization.GetTranslation($"{localHints[Random.Range(0, localHints.Count)]}");
    }

    /// <summary>
    /// Returns the first loader, in registration order, whose inner collider is under the player;
    /// if none matches, it logs an error and returns null.
    /// </summary>
    public static string GetCurrentScene()
    {
        foreach (var scene in Loaders)
        {
            if (scene.IsInScene(Player.position))
            {
                return scene.Scene;
            }
        }
        Debug.LogError("Player is not in any scene");
        return null;
    }

    /// <summary>
    /// Same search as GetCurrentScene, but returns the loader itself.
    /// </summary>
    public static EsSceneLoader GetCurrentSceneLoader()
    {
        foreach (var scene in Loaders)
        {
            if (scene.IsInScene(Player.position))
            {
                return scene;
            }
        }
        Debug.LogError("Player is not in any scene");
        return null;
    }
}
