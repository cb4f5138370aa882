/*
 * Drops the player back at a spawn point when a collider with a Player component enters this
 * trigger. On entry it plays a dive sound, holds the SilverDreamTea fader lock for 3 and fades the
 * HUD to white. Respawn is queued 0.5 later: it shows the spawn tube, places the player ten units
 * above the spawn, turns the camera to the spawn's yaw, locks input for 1 and then fades back.
 */
using Quarirex;
using System.Collections;
using UnityEngine;

public class SilverDreamWaterDeath : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Player>() != null)
        {
            AudioManager.Play("Dive");

            SilverDreamTea.instance.lockFader = true;
            EsInvoke.ScaledInvoke(() =>
            {
                SilverDreamTea.instance.lockFader = false;
            }, 3f);
            Player.hud.Fade(Color.clear, Color.white, 0.1f, true);
            EsInvoke.ScaledInvoke(Respawn, 0.5f);
        }
    }

    private void Respawn()
    {
        Transform spawn = SilverDreamTea.instance.Spawn;
        SilverDreamTea.instance.SpawnTube.SetActive(true);
        // Clears pending Invoke calls, so a tube timer left from an earlier fall cannot hide this
        // tube early.
        CancelInvoke();
        Invoke("DeactivateTube", 1.9f);
        // Teleport Drop
        StartCoroutine(PinTheFuckingPlayerDown(spawn.position + Vector3.up * 10));
        // Fixing Camera
        Player.mouseLook.SetFacing(0, spawn.eulerAngles.y, true);
        Player.mouseLook.Settle();

        EsInput.PlayerLock = true;
        EsInvoke.ScaledInvoke(() =>
        {
            EsInput.PlayerLock = false;
        }, 1f);

        EsInvoke.ScaledInvoke(() =>
        {
            Player.hud.Fade(Color.white, Color.clear, 1f, true);
        }, 0.5f);
    }
    private IEnumerator PinTheFuckingPlayerDown(Vector3 pos)
    {
        Player.position = pos;
        yield return new WaitForEndOfFrame();
        Player.position = pos;
        yield return 0;
        Player.position = pos;
    }

    private void DeactivateTube()
    {
        SilverDreamTea.instance.SpawnTube.SetActive(false);
    }
}
