using UnityEngine;
/// <summary>
/// Used to make bird look in direction of its velocity
/// </summary>
public class ForwardByVelocity : MonoBehaviour {


    public bool IsEnabled = true;
    public Transform trans;
    public float Smoothing = 1f;

    Vector3 postEulerRot = new Vector3(0, 90, 0);
    Vector3 lastForward = Vector3.zero;
    Vector3 lastPos = Vector3.zero;
    // Update is called once per frame
    void Update()
    {
        if (!IsEnabled)
        {
            return;
        }

        var mheading = (trans.position - lastPos).normalized;
        // Smoothing divides the turn rate; larger values turn more slowly. 0 would divide by zero.
        var targetForward = Vector3.Lerp(lastForward, mheading, Time.deltaTime * (1f / Smoothing));
        trans.rotation = Quaternion.LookRotation(targetForward, Vector3.up);
        // The actual forward is stored after LookRotation so the next blend starts from the real
        // facing.
        lastForward = trans.forward;
        lastPos = trans.position;
    }
}
