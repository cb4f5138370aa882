// Stand-in for the Fog Volume asset's FogVolume component (global namespace; its EFogVolume* enums are in src): keeps its fields, renders no fog.
using UnityEngine;

public class FogVolume : MonoBehaviour
{
    public Color FogMainColor = Color.white;
    public Color InscatteringColor = Color.white;
    public float Visibility;
    public Vector3 fogVolumeScale = Vector3.one;
}
