/*
 * Flies the player's character controller freely. Movement input is turned to face the mouse-look
 * direction, the right and left triggers add up and down, and the result is multiplied by Speed.
 * With smoothing on, each frame's velocity moves toward that target by a deltaTime fraction, about
 * 1.7% at 60 frames per second.
 */
using Quarirex;
using UnityEngine;

public class EsFlyMotor : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance; Start sets it and OnDestroy clears it.
    /// </summary>
    public static bool SmoothFlyActive;

    public static float Speed = 12f;

    private Vector3 lastDir = Vector3.zero;

    private void Start()
    {
        SmoothFlyActive = true;
    }

    private void OnDestroy()
    {
        SmoothFlyActive = false;
    }

    private void Update()
    {
        Vector3 dirVec = EsInput.MoveDirectionVector;
        dirVec = Player.mouseLook.transform.TransformDirection(dirVec);
        dirVec += Vector3.up * InControl.InputManager.ActiveDevice.RightTrigger.Value;
        dirVec += Vector3.down * InControl.InputManager.ActiveDevice.LeftTrigger.Value;
        dirVec *= Speed;

        Vector3 target = Vector3.Lerp(lastDir, dirVec, Time.deltaTime);
        
        if (!SmoothFlyActive)
        {
            Player.charController.Move(dirVec * Time.deltaTime);
        }
        else
        {
            Player.charController.Move(target * Time.deltaTime);
        }

        lastDir = target;
    }
}
