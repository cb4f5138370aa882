/*
 * Each LateUpdate copies the sun light's colour into the material's _Color and the sun's local
 * rotation onto this transform, with the property ID looked up once in Awake.
 */
using UnityEngine;

public class FollowSun : MonoBehaviour
{
    public Light Sun;

    public Material SunMaterial;

    int _matColPropertyId;
    Transform _transform;
    Transform sunTrans;

    void Awake()
    {
        _transform = transform;
        sunTrans = Sun.transform;

        _matColPropertyId = Shader.PropertyToID("_Color");
    }
    
    void LateUpdate()
    {
        SunMaterial.SetColor(_matColPropertyId, Sun.color);

        _transform.localEulerAngles = sunTrans.localEulerAngles;
    }
}
