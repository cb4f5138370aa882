/*
 * Moves the player into a dream and back in timed stages, through static calls on the single
 * instance that Awake records. StartDream stores the player's position, facing, mounted raft and
 * scene-loading flag, raises chromatic aberration and fades the volume out. After 2.5 seconds
 * StartDream2 closes the eyelids, and DreamSetup follows once they are shut: it unloads side
 * scenes, hides the current scene and the main-scene rafts, and spawns the named dream. EndDream
 * undoes each of these from the stored lists and values, and EndDream2 completes the return 3.1
 * seconds later.
 */
using System.Collections.Generic;
using Quarirex;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public class DreamSequences : MonoBehaviour
{
    public GameObject[] Dreams;

    /// <summary>
    /// Set by the latest Awake. Every static method dereferences it, so a DreamSequences must have
    /// woken before StartDream or EndDream is called.
    /// </summary>
    private static DreamSequences instance;

    private string dreamName;

    private GameObject InstantiatedDreamObject;

    private List<GameObject> deactivatedSceneObjects = new List<GameObject>();

    private Vector3 storePos;

    private float storeY;

    private float storeHeadX;

    private Raft mountedRaft;

    /// <summary>
    /// Names of the scenes DreamSetup unloaded; EndDream reloads them additively and then clears
    /// the list. deactivatedSceneObjects works the same way for root objects.
    /// </summary>
    private List<string> unloadedScenes = new List<string>();

    private bool wasSceneLoadingOn;

    private void Awake()
    {
        instance = this;
    }

    public static void StartDream(string dream, bool playerLock = true)
    {
        Tokens.SetBool("is_dreaming", true);
        
        // Saving stays locked from here until EndDream2.
        EsInput.SaveLock = true;
        instance.storePos = Player.position;
        instance.storeY = Player.t.eulerAngles.y;
        instance.storeHeadX = Player.headTrans.eulerAngles.x;
        instance.mountedRaft = Raft.GetPlayerMountedRaft();
        instance.wasSceneLoadingOn = GameManager.instance.SceneLoading;
        GameManager.instance.SceneLoading = false;
        EsInput.PlayerLock = playerLock;
        EsInput.PlayerMenusLock = true;
        instance.dreamName = dream;

        PostProcessingProfile ppp = Player.cam.GetComponent<PostProcessingBehaviour>().profile;
        ChromaticAberrationModel.Settings cas = ppp.chromaticAberration.settings;
        ppp.chromaticAberration.enabled = true;

        // Chromatic aberration rises from 0 to 1 over 7 seconds, spanning the eyelid close and the
        // dream setup.
        TweenManager.Tween("chr ab", instance, f => SetChromaticAberration(ppp, cas, f), 0f, 1f, 7f);
        
        EsInvoke.ScaledInvoke(StartDream2, 2.5f);
        
        TweenManager.Tween("master vol", AudioManager.instance, f => AudioManager.MasterVolume = f, 1f, 0f, 5f);
    }

    /// <summary>
    /// Sets the intensity on the settings captured at StartDream and assigns them back to the
    /// profile on each tween step.
    /// </summary>
    private static void SetChromaticAberration(PostProcessingProfile ppp, ChromaticAberrationModel.Settings cas, float f)
    {
        cas.intensity = f;
        ppp.chromaticAberration.settings = cas;
    }

    private static void StartDream2()
    {
        EyeLids.SetOpen();
        EyeLids.CloseEyes();
        // Waits for the eyelids to finish closing, plus two more seconds, before the scene swap
        // below.
        EsInvoke.ScaledInvoke(DreamSetup, EyeLids.dur + 2f);
    }

    private static void DreamSetup()
    {
        if (EsInput.Mounted)
        {
            Raft.GetPlayerMountedRaft().Dismount(true);
        }
        
        EsSceneLoader sceneLoader = EsSceneManager.GetCurrentSceneLoader();
        
        foreach (string t in sceneLoader.PiggyBackScenes)
        {
            // This scene stays loaded and is not recorded, so EndDream does not reload it.
            if (t == "Excavators Quest")
                continue;
            
            instance.unloadedScenes.Add(t);
            
            
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(t);
        }
        string scene = sceneLoader.Scene;
        GameManager.instance.DreamDeactivate.SetAllActive(false);

        List<GameObject> go = new List<GameObject>();
        go.AddRange(UnityEngine.SceneManagement.SceneManager.GetSceneByName(scene).GetRootGameObjects());
        
        // Rafts in the "Main" scene are hidden as well, alongside the current scene's root
        // objects.
        foreach (var raft in FindObjectsOfType<Raft>())
        {
            if(raft.gameObject.scene.name == "Main")
                go.Add(raft.gameObject);
        }
        
        foreach (GameObject root in go)
        {
            instance.deactivatedSceneObjects.Add(root);
            root.SetActive(false);
        }


        // Only the first prefab whose name equals the dream name is spawned. With no match, no
        // dream object appears, but the rest of the setup still runs.
        foreach (GameObject dream in instance.Dreams)
        {
            if (( dream != null ) && ( dream.name == instance.dreamName ))
            {
                instance.InstantiatedDreamObject = Instantiate(dream);
                break;
            }
        }
        EyeLids.SetClosed();
        EyeLids.OpenEyes();

        TweenManager.Tween("master vol", AudioManager.instance, f => AudioManager.MasterVolume = f, 0f, 1f, 5f);
        EsInput.PlayerMenusLock = false;
        
    }

    public static void EndDream()
    {
        GameManager.instance.DreamDeactivate.SetAllActive(true);
        // Reactivates everything DreamSetup hid in one pass, before the unloaded scenes are
        // reloaded.
        instance.deactivatedSceneObjects.ToArray().SetAllActive(true);
        
        foreach (string sceneName in instance.unloadedScenes)
        {
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        }

        instance.unloadedScenes.Clear();
        instance.deactivatedSceneObjects.Clear();
        GameManager.instance.SceneLoading = instance.wasSceneLoadingOn;
        Player.position = instance.storePos;
        
        if (instance.mountedRaft != null)
        {
            instance.mountedRaft.Mount();
        }
        // Restores the head pitch and body yaw saved at StartDream.
        Player.mouseLook.SetFacing(instance.storeHeadX, instance.storeY, true);
        Player.mouseLook.Settle();
        GameManager.instance.hud.Fade(GameManager.instance.hud.fader.color, Color.black, 3f, true);
        // The hud fades to black over 3 seconds, and EndDream2 runs just after, at 3.1 seconds.
        EsInvoke.ScaledInvoke(instance.EndDream2, 3.1f);

        // Every active NPC is reset from its schedule on return.
        foreach(NpcMotor npc in NpcMotor.ActiveNpcs.Values)
        {
            npc.InitializeFromSchedule();
        }
    }
    
    
    private void EndDream2()
    {
        EsInput.SaveLock = false;
        GameManager.instance.hud.Fade(Color.black, Color.clear, 1f, true);
        EyeLids.SetClosed();
        EyeLids.OpenEyes();

        PostProcessingProfile ppp = Player.cam.GetComponent<PostProcessingBehaviour>().profile;
        ChromaticAberrationModel.Settings cas = ppp.chromaticAberration.settings;
        SetChromaticAberration(ppp, cas, 0f);
        ppp.chromaticAberration.enabled = false;
        
        TweenManager.Tween("master vol", AudioManager.instance, f => AudioManager.MasterVolume = f, 0f, 1f, 5f);
        
        // The inspiration is added five seconds later, while the dream token is cleared straight
        // away.
        EsInvoke.ScaledInvoke(() => Inspiration.AddInspiration(0.75f), 5f);
        Tokens.SetBool("is_dreaming", false);
    }
}
