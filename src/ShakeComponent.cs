/*
 * Shakes this object's transform by adding the sum of all running shake offsets each LateUpdate,
 * after first taking away the offset applied on the previous frame. This lets other scripts move
 * the object while the shake rides on top, without offsets building up. Execution order 250 makes
 * it run after scripts with the default order. The component disables itself when no shakes
 * remain, and AddShake turns it back on.
 */
using UnityEngine;
using System.Collections.Generic;

[DefaultExecutionOrder(250)]
public class ShakeComponent : MonoBehaviour
{
    public ShakeSettings shakeOnAwake;
    private List<ShakeHandle> shakeList = new List<ShakeHandle>();

    private Vector3 lastShakePosOffset = Vector3.zero;
    private Quaternion lastShakeRotOffset = Quaternion.identity;

    private void Awake()
    {
        if(shakeOnAwake != null)
        {
            AddShake(shakeOnAwake);
        }
        else
        {
            this.enabled = false;
        }
    }


    private void LateUpdate()
    {
        float deltaTime = Time.deltaTime;
        // Removing last frame's offsets gives back the pose without shake, including any movement
        // other code made since then.
        var currPos = transform.position - lastShakePosOffset;
        var currRot = transform.rotation * Quaternion.Inverse(lastShakeRotOffset);

        Vector3 posOff = Vector3.zero;
        Vector3 rotOff = Vector3.zero;
        Vector3 totalPos = Vector3.zero;
        Vector3 totalRot = Vector3.zero;
        // Walking backwards lets RemoveAt drop finished handles without skipping the next element.
        for (int i = shakeList.Count - 1; i >= 0; i--)
        {
            ShakeHandle.ProcessShake(shakeList[i], deltaTime, ref posOff, ref rotOff);
            totalPos += posOff;
            totalRot += rotOff;

            if(ShakeHandle.GetStatus(shakeList[i]) == ShakeHandle.ShakeStatus.Completed)
            {
                shakeList.RemoveAt(i);
            }
        }

        if (shakeList.Count <= 0) this.enabled = false;
        lastShakePosOffset = totalPos;
        // Rotation offsets are summed as Euler angles in degrees and turned into a quaternion only
        // once, so the next frame can invert exactly this value.
        lastShakeRotOffset = Quaternion.Euler(totalRot);

        transform.position = currPos + lastShakePosOffset;
        transform.rotation = currRot * lastShakeRotOffset;
    }

    public ShakeHandle AddShake(ShakeSettings settings, float strengthModifier = 1f)
    {
        if (settings == null) return null;
        ShakeHandle handle = new ShakeHandle(settings);
        ShakeHandle.SetStrength(handle, strengthModifier);
        shakeList.Add(handle);
        this.enabled = true;
        return handle;
    }

    public void RemoveShake(ShakeHandle handle)
    {
        if (handle != null) ShakeHandle.SetCompleted(handle);
    }

}
