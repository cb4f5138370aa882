/*
 * Streams one additive scene, plus optional piggyback scenes, in and out around the player,
 * showing an imposter object while the scene is absent. Awake registers the loader in
 * EsSceneManager.Loaders. Update polls every 30 frames, starts the Load coroutine when the player
 * is over OuterCollider (or a wider ring, depending on the loading distance mode), and calls
 * Unload when the player leaves. Loading holds the async operation while it is in flight, and
 * EsSceneManager reads it for progress; Loaded flips only when the coroutine finishes.
 * InnerCollider serves only IsInScene, which tells which scene the player stands in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Quarirex;

public class EsSceneLoader : MonoBehaviour
{
    public string Scene;
    public GameObject Imposter;

    public Collider InnerCollider;
    public Collider OuterCollider;

    /// <summary>
    /// Staggers polling by sibling index: with an offset of 3, checks run on frames where
    /// frameCount + 3 is a multiple of 30, so sibling loaders do not all raycast on the same frame.
    /// </summary>
    int intervalOffset;

    public AsyncOperation Loading;
    public bool Loaded = false;

    public bool ForceLoadForMainMenu;

    public string[] PiggyBackScenes;

    void Awake()
    {
        intervalOffset = transform.GetSiblingIndex();

        EsSceneManager.Loaders.Add(this);

        // Initialization
        if (GameManager.instance.SceneLoading) Imposter.SetActive(true);

        // Show the imposter until this scene has actually been loaded.
        if (!GameManager.instance.SceneLoading && !IsSceneLoaded()) Imposter.SetActive(true);
    }

    void Update()
    {
        if (!GameManager.instance.SceneLoading)
            return;

        if (ZipLine.Ziplining)
            return;

        if ((Time.frameCount + intervalOffset) % 30 != 0) return;

        if (DrummerQuest.isUnderground)
            return;

        // While the main menu is open, loaders flagged ForceLoadForMainMenu load regardless of
        // distance, and the unload branch skips them.
        if (Loading == null && !Loaded && IsInVicinity(Player.position))
        {
            StartCoroutine(Load());
        }
        else if (Loading == null && !Loaded && ForceLoadForMainMenu && GameManager.isMainMenuOpen)
        {
            StartCoroutine(Load());
        }
        else if (Loaded && !IsInVicinity(Player.position))
        {
            if (!ForceLoadForMainMenu || !GameManager.isMainMenuOpen)
            {
                Unload();
            }
        }
    }

    bool IsInVicinity(Vector3 pos)
    {
        // Rays start 50 units above the position and reach 300 units down, so the collider counts
        // from 50 above to 250 below the player.
        pos += Vector3.up * 50;
        Ray ray = new Ray(pos, Vector3.down);
        RaycastHit hit;

        if (OuterCollider.Raycast(ray, out hit, 300))
        {
            return true;
        }

        if (GameManager.instance.SceneLoadingDistance == GameManager.SceneLoadingDistanceMode.Far)
        {
            float r = 70;
            // 0.709 is close to 1/√2, so the diagonal sample points also lie about 70 units from
            // the centre (70 * 0.709 ≈ 49.6 along each axis).
            float r2 = r * 0.709f;

            Ray[] corners = new Ray[] {
        new Ray (pos + Vector3.left * r  , Vector3.down),
        new Ray (pos + Vector3.right * r, Vector3.down),
        new Ray (pos + Vector3.forward * r  , Vector3.down),
        new Ray (pos + Vector3.back * r , Vector3.down),
        new Ray (pos + Vector3.left * r2 + Vector3.forward * r2 , Vector3.down),
        new Ray (pos + Vector3.right * r2 + Vector3.forward * r2, Vector3.down),
        new Ray (pos + Vector3.left * r2 + Vector3.back * r2 , Vector3.down),
        new Ray (pos + Vector3.right * r2 + Vector3.back * r2, Vector3.down)
    };

            for (int i = 0; i < corners.Length; i++) if (OuterCollider.Raycast(corners[i], out hit, 300))
                {
                    return true;
                }
        }
        else if (GameManager.instance.SceneLoadingDistance == GameManager.SceneLoadingDistanceMode.Extreme)
        {
            // Extreme mode treats every loader as in range, so while streaming is on, loaded
            // scenes are never unloaded by Update.
            return true;
        }

        return false;
    }

    public bool IsInScene(Vector3 pos)
    {
        pos += Vector3.up * 50;
        Ray ray = new Ray(pos, Vector3.down);
        RaycastHit hit;

        if (InnerCollider.Raycast(ray, out hit, 300))
        {
            return true;
        }

        return false;
    }

    public void Unload()
    {
        if (!Loaded)
            return;

        Imposter.SetActive(true);
        // When only piggyback scenes are handled, the main Scene is neither loaded nor unloaded by
        // this loader.
        if (!GameManager.instance.LoadPiggybackSceneOnly)
        {
            SceneManager.UnloadSceneAsync(Scene);
        }

        for (int i = 0; i < PiggyBackScenes.Length; i++)
            SceneManager.UnloadSceneAsync(PiggyBackScenes[i]);

        Loaded = false;
    }

    IEnumerator Load()
    {
        if (!GameManager.instance.LoadPiggybackSceneOnly)
        {
            Loading = SceneManager.LoadSceneAsync(Scene, LoadSceneMode.Additive);
        }

        for (int i = 0; i < PiggyBackScenes.Length; i++)
        {
            // Piggyback scenes are checked by name and skipped if already loaded, since more than
            // one loader may list the same one.
            Scene s = SceneManager.GetSceneByName(PiggyBackScenes[i]);

            if (!s.isLoaded)
            {
                SceneManager.LoadSceneAsync(PiggyBackScenes[i], LoadSceneMode.Additive);
            }
        }

        // No operation is stored in Loading in this mode, so the coroutine waits a fixed 0.1
        // seconds; piggyback operations are not awaited in either branch.
        if (GameManager.instance.LoadPiggybackSceneOnly)
        {
            yield return new WaitForSeconds(0.1f);
        }
        else
        {
            while (!Loading.isDone)
            {
                yield return null;
            }
        }

        // Loaded is set before Loading is cleared, so in the frame EsSceneManager.isLoading turns
        // false this loader already counts as loaded.
        Loaded = true;
        Loading = null;
        Imposter.SetActive(false);
    }

    bool IsSceneLoaded()
    {
        // Matches by name across every scene the SceneManager currently holds; Awake uses this to
        // decide whether the imposter must cover a missing scene.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene s = SceneManager.GetSceneAt(i);

            if (s.name == Scene)
                return true;
        }

        return false;
    }
}
