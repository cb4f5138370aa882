/*
 * Runs a dream sequence. On Start it moves the player to the spawn point, swaps in gravity 15 and
 * jump height 5, and stretches the fog volume to height 600, storing the old values first. It also
 * plays music and leaves indoor audio. After a five-second lock, Update fades the screen to white
 * and the master volume to zero as the player falls from 3 to 80 units below the spawn. At 80
 * units below, End restores the stored values, ends the dream and destroys this object.
 */
using UnityEngine;
using Quarirex;

public class SilverDreamTea : MonoBehaviour {

    public static bool isInWorld = false;
    public Transform Spawn;

    float storeGravity;
    float storeJump;
    Vector3 oldFogScale;
    [System.NonSerialized]
    public bool lockFader = false;

    Color clearWhite = new Color(1, 1, 1, 0);
    bool updateLock = true;

    public static SilverDreamTea instance;

    public GameObject SpawnTube;

	// Use this for initialization
	void Start ()
    {
        instance = this;
        
        Player.position = Spawn.position;
        Player.mouseLook.SetFacing(0, Spawn.eulerAngles.y);
        Player.mouseLook.Settle();

        storeGravity = Player.motor.movement.gravity;
        Player.motor.movement.gravity = 15;

        storeJump = Player.motor.jumping.baseHeight;
        Player.motor.jumping.baseHeight = 5;

        oldFogScale = DayCycler.instance.fogVolume.fogVolumeScale;
        Vector3 newScale = oldFogScale;
        newScale.y = 600;
        DayCycler.instance.fogVolume.fogVolumeScale = newScale;
        
        // Player input is unlocked half a second after the start.
        EsInvoke.Invoke(Start2, 0.5f);
        EsInvoke.Invoke(delegate 
        {
            updateLock = false;
        }, 5);

        MusicManager.Play("Blossom", MusicManager.TransitionType.Instant, 100);
        AudioManager.ExitIndoors();

        isInWorld = true;
	}

    void Start2()
    {
        EsInput.PlayerLock = false;
    }

	// Update is called once per frame
	void Update ()
    {
        if (updateLock) return;
        
        float height = -(Player.t.position.y - Spawn.position.y);
        // E.g. 41.5 units below spawn maps to (41.5 - 3) / 77 = 0.5, giving a half-white fader and
        // half volume.
        height = height.RemapClamped(3, 80, 0, 1);
        
        if(!lockFader)
        {
            Player.hud.fader.color = Color.Lerp(clearWhite, Color.white, height);
        }

        AudioManager.MasterVolume = Mathf.Lerp(1, 0, height);

        if (Player.t.position.y - Spawn.position.y < -80)
        {
            End();
        }
    }

    void End()
    {
        isInWorld = false;

        DreamSequences.EndDream();

        DayCycler.instance.fogVolume.fogVolumeScale = oldFogScale;

        Player.motor.movement.gravity = storeGravity;
        Player.motor.jumping.baseHeight = storeJump;

        Destroy(gameObject);

        AudioManager.EnterIndoors(true);
    }
}
