/*
 * Drives the camera's local rotation: it rolls the camera by sideways velocity, eases toward that
 * roll, and layers Perlin sway and earthquake offsets on top. Each frame first subtracts the
 * offsets added in the previous frame, so they never accumulate. The earthquake also shakes the
 * camera's local position.
 */
using UnityEngine;

public class BobController : MonoBehaviour
{
    public Transform camTrans;       // Here you can place the camera to let the script controll it
    public EsCharacterMotor motor;
    Quaternion lastRot;

    float m_Lean;                         // Rotation of Camera
    public float LeanIntensity;
    public static float Lean => instance.m_Lean;
    public float SwayIntensity;
    public float EarthquakeIntensity;

    public static BobController instance;


    void Awake()
    {
        lastRot = camTrans.localRotation;
        instance = this;
    }

    Vector3 lastQuakeDispl = Vector3.zero;
    Vector3 lastSwayDispl = Vector3.zero;

    void Update()
    {
        if (SwayIntensity > 0.01f) {
            // Undoing last frame's sway lets the lastRot smoothing work on the unshaken rotation.
            camTrans.localEulerAngles -= lastSwayDispl;
        }

        if (EarthquakeIntensity > 0.01f) {
            camTrans.localEulerAngles -= lastQuakeDispl;
        }

        Vector3 localVelocity = motor.transform.InverseTransformDirection(motor.movement.velocity);

        // Moving right gives a negative roll; 2 units/s sideways with LeanIntensity 1 gives -2.6
        // degrees.
        m_Lean = localVelocity.x * -1 * 1.3f * LeanIntensity;
        var eu = camTrans.localRotation.eulerAngles;
        Vector3 euler = new Vector3(eu.x, eu.y, m_Lean);

        if (float.IsNaN(euler.sqrMagnitude)) {
            return;
        }

        if (euler.x == float.NaN) {
            return;
        }

        var actualRot = Quaternion.Euler(euler);
        // Eases from last frame's result toward the target at a rate of 5 per second.
        var slerped = Quaternion.Slerp(lastRot, actualRot, Time.deltaTime * 5);
        camTrans.localRotation = slerped;

        lastRot = camTrans.localRotation;

        if (SwayIntensity > 0.01f) {
            var perlin = Mathfx.PerlinEulerRot(Time.timeSinceLevelLoad * 0.2f);
            perlin *= SwayIntensity;
            camTrans.localEulerAngles += perlin;
            lastSwayDispl = perlin;
        }

        if (EarthquakeIntensity > 0.01f) {
            var perlin = Mathfx.PerlinEulerRot(Time.timeSinceLevelLoad * 3);
            perlin *= EarthquakeIntensity;
            camTrans.localEulerAngles += perlin;
            lastQuakeDispl = perlin;

            var pos = Mathfx.PerlinVectorPos(Time.timeSinceLevelLoad * 3);
            pos.z = 0;
            // At an intensity of 10 or more, the full Perlin offset applies; z stays 0.
            camTrans.localPosition = Vector3.Lerp(Vector3.zero, pos, EarthquakeIntensity * 0.1f);
        }
    }
}
