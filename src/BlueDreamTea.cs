/*
 * Runs a dream scene around a tree. Start moves the player to Spawn, hides the day cycle and
 * delays both input and Update. Update then whites out the screen and lowers master volume as the
 * player falls below Spawn, and ends the dream 80 units down. GrowTree and KillTree each fire once
 * through the static instance and schedule a white fade and then End. End restores the day cycle,
 * destroys the scene and briefly deactivates and reactivates the Persistent object.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BlueDreamTea : MonoBehaviour
{
    public Transform Spawn;
    Vector3 oldFogScale;
    Color clearWhite = new Color(1, 1, 1, 0);
    [NonSerialized]
    public bool lockFader;

    bool updateLock = true;

    public static bool isInWorld = false;

    public static BlueDreamTea instance;

    public GameObject MainTree;
    public MeshRenderer TreeMeshRenderer;
    public Rigidbody TreeBrokenTop;
    public GameObject TreeBrokenBottom;
    bool grewTree;
    bool killedTree;

    void Start()
    {
        EsEvents.AddEvent("BlueDreamTea.End", End);

        instance = this;

        if (DayCycler.instance != null) {
            DayCycler.instance.gameObject.SetActive(false);
        }

        Quarirex.Player.position = Spawn.position;
        Quarirex.Player.mouseLook.SetFacing(0, Spawn.eulerAngles.y);
        Quarirex.Player.mouseLook.Settle();
        EsInvoke.Invoke(Start2, 0.5f);
        // Update stays idle for the first 5 seconds.
        EsInvoke.Invoke(() => updateLock = false, 5);

        MusicManager.Play("Ambient 1");
        AudioManager.ExitIndoors();

        isInWorld = true;
    }

    void Start2()
    {
        EsInput.PlayerLock = false;
    }

    void Update()
    {
        if (updateLock) {
            return;
        }

        float depth = -(Quarirex.Player.t.position.y - Spawn.position.y);
        // Depth below Spawn is mapped from 3..80 onto 0..1, so falling 41.5 units gives 0.5: a
        // half-white screen and master volume 0.5.
        depth = depth.RemapClamped(3, 80, 0, 1);

        if (!lockFader) {
            Quarirex.Player.hud.fader.color = Color.Lerp(clearWhite, Color.white, depth);
        }

        AudioManager.MasterVolume = Mathf.Lerp(1, 0, depth);

        if (Quarirex.Player.t.position.y - Spawn.position.y < -80) {
            End();
        }
    }

    /// <summary>
    /// These static entry points act through instance, so they need a live scene; the grewTree flag
    /// turns repeat calls into no-ops.
    /// </summary>
    public static void GrowTree()
    {
        if (instance.grewTree) {
            return;
        }

        instance.grewTree = true;

        TweenManager.Tween("earthquake", instance, f => BobController.instance.EarthquakeIntensity = f, 0, 20, 4);
        AudioManager.Play("Earthquake");
        MusicManager.FadeOut(15);
        // Stops Update from overwriting the HUD fade scheduled below.
        instance.lockFader = true;
        // Timeline in scaled time: the tree starts growing at 2 seconds, the white fade starts at
        // 12 and End runs at 17.5.
        EsInvoke.ScaledInvoke(() => {
            TweenManager.Tween("growTree", instance, v3 => instance.MainTree.transform.localScale = v3, instance.MainTree.transform.localScale, new Vector3(8, 8, 8), 20);
        }, 2);
        EsInvoke.ScaledInvoke(() => {
            Quarirex.Player.hud.Fade(Color.clear, Color.white, 5, true);
        }, 12);
        EsInvoke.ScaledInvoke(instance.End, 17.5f);
    }

    public static void KillTree()
    {
        if (instance.killedTree) {
            return;
        }

        instance.killedTree = true;

        instance.MainTree.SetActive(false);
        instance.TreeBrokenBottom.SetActive(true);
        instance.TreeBrokenTop.gameObject.SetActive(true);
        instance.StartCoroutine(instance.ToppleTree());
        AudioManager.Play("TreeFall", instance.MainTree.transform.position);
        
        MusicManager.FadeOut(6);
        instance.lockFader = true;
        
        EsInvoke.ScaledInvoke(() => {
            Quarirex.Player.hud.Fade(Color.clear, Color.white, 2, true);
        }, 2.3f);
        
        EsInvoke.ScaledInvoke(instance.End, 6);
    }

    IEnumerator ToppleTree()
    {
        float timer = 0;

        while (timer < 3) {
            timer += Time.deltaTime;

            // Pushes left at a point 20 units above the broken top for 3 seconds, tipping it over.
            TreeBrokenTop.AddForceAtPosition(Vector3.left * 100 * Time.deltaTime, TreeBrokenTop.transform.position + Vector3.up * 20);
            yield return null;
        }
    }

    void End()
    {
        // Persistent is switched off 0.05 seconds from now and back on 0.05 seconds after that.
        EsInvoke.Invoke(() => TogglePersistent(), 0.05f);
        isInWorld = false;
        DreamSequences.EndDream();
        TweenManager.Tween("earthquake", BobController.instance, f => BobController.instance.EarthquakeIntensity = f, BobController.instance.EarthquakeIntensity, 0, 0.1f);
        Destroy(gameObject);

        AudioManager.EnterIndoors(true);
        BlueDreamUsable.EndDestroy();
        if (DayCycler.instance != null) {
            DayCycler.instance.gameObject.SetActive(true);
        }
        Destroy(transform.parent.gameObject);
    }

    void TogglePersistent()
    {
        var persistent = GameObject.Find("Persistent");
        persistent.SetActive(false);

        EsInvoke.Invoke(() => TogglePersistent2(persistent), 0.05f);
    }

    void TogglePersistent2(GameObject persistent)
    {
        persistent.SetActive(true);
    }
}
