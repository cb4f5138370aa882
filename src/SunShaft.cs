/*
 * Each frame, points this object along the shared sun direction and keeps its own local z roll
 * unchanged.
 */
using UnityEngine;

public class SunShaft : MonoBehaviour {
  void Update () {
    float zRotation = transform.localEulerAngles.z;
    transform.forward = PassLightToShaders.SunDir;
    Vector3 currentAngles = transform.localEulerAngles;
    currentAngles.z = zRotation;
    transform.localEulerAngles = currentAngles;
  }
}
