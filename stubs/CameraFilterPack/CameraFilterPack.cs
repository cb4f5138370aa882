// Stand-in for two Camera Filter Pack camera effects (CameraFilterPack_3D_Shield, CameraFilterPack_Pixelisation_OilPaintHQ): keep their fields, draw nothing.
using UnityEngine;

public class CameraFilterPack_3D_Shield : MonoBehaviour
{
    public float _FadeShield;
    public float LightIntensity;
    public float Intensity;
}

public class CameraFilterPack_Pixelisation_OilPaintHQ : MonoBehaviour
{
}
