/*
 * Interacting locks the player, frees the cursor outside Xmode, turns off head bob and moves the
 * camera to CamLoc over lerpLength seconds. Escape or the controller's Action2 button moves the
 * camera back, and Finish restores control after the same delay. Each completed lerp flips
 * isSitting and EsInput.isPlayingInstrument, so sitting and standing lerps must alternate to keep
 * both flags in step.
 */
using InControl;
using UnityEngine;

public class PlayerSitSpot : MonoBehaviour
{
    public Transform CamLoc;

    public bool isSitting;

    float lerpLength = 2;

    void Update()
    {
        // Exit input is ignored while Finish is pending, so pressing again during the stand-up
        // lerp does not start a second one.
        if (!isSitting || IsInvoking("Finish"))
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape) || InputManager.ActiveDevice.Action2.WasPressed)
        {
            Exit();
        }
    }

    void OnInteract()
    {
        EsInput.PlayerLock = true;

        if (!EsInput.Xmode)
            EsInput.CursorLock = false;

        Quarirex.Player.mouseLook.GetComponent<BobController>().enabled = false;

        Transform cam = Quarirex.Player.camTrans;

        // The target is converted into the camera's local frame because LerpToLoc animates
        // localPosition and localRotation.
        StartCoroutine(LerpToLoc(cam.InverseTransformPoint(CamLoc.position), Quaternion.Inverse(cam.parent.rotation) * CamLoc.rotation));
    }

    System.Collections.IEnumerator LerpToLoc(Vector3 pos, Quaternion rot)
    {
        float timer = 0;
        Transform cam = Quarirex.Player.camTrans;
        Vector3 initialPos = cam.localPosition;
        Quaternion initialRot = cam.localRotation;
        while (timer < lerpLength)
        {
            cam.localPosition = Mathfx.Hermite(initialPos, pos, timer / lerpLength);
            cam.localRotation = Quaternion.Slerp(initialRot, rot, Hermit(timer / lerpLength));
            timer += Time.deltaTime;
            yield return null;
        }
        // These are toggled rather than set, so their value depends on how many lerps have
        // completed.
        EsInput.isPlayingInstrument = !EsInput.isPlayingInstrument;
        isSitting = !isSitting;

        if (!isSitting)
            yield break;

        string leaveText = Localization.GetTranslation("leavetut");
        if (!EsInput.Xmode)
            DialogueInterpreter.ShowTutorialButton(leaveText, "EscButton", false);
        else
            DialogueInterpreter.ShowTutorialButton(leaveText, "xboxControllerButtonB", false);
    }

    void Exit()
    {
        EsInput.CursorLock = true;
        StartCoroutine(LerpToLoc(Vector3.zero, Quaternion.identity));
        Invoke("Finish", lerpLength);
    }

    void Finish()
    {
        EsInput.PlayerLock = false;
        Quarirex.Player.mouseLook.GetComponent<BobController>().enabled = true;
    }

    float Hermit(float t)
    {
        // Smoothstep easing, 3t² − 2t³: t = 0.25 gives 0.15625, t = 0.5 gives 0.5, and t = 1 gives
        // 1.
        return 3 * t * t - 2 * t * t * t;
    }
}
