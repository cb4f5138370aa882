/*
 * Tracks the main camera's x and z each frame while keeping the height it had at Start; the
 * subtraction cancels, so x and z equal the camera's.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
    Vector3 initialPos;

    Transform followTrans;

    void Start()
    {
        initialPos = transform.position;

        followTrans = Camera.main.transform;
    }

    void Update()
    {
        var fp = followTrans.position;

        Vector3 npos;

        npos.x = initialPos.x + (fp.x - initialPos.x);
        npos.y = initialPos.y;
        npos.z = initialPos.z + (fp.z - initialPos.z);

        transform.position = npos;
    }
}
