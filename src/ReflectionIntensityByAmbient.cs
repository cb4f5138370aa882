/*
 * Sets the reflection probe's intensity from the average of the global shader color
 * GlobalAmbientColor, blended with the probe's starting intensity by Factor, in edit mode as well.
 * OnDisable restores the starting intensity, and OnEnable reruns Awake to capture it again.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ReflectionIntensityByAmbient : MonoBehaviour
{
    private ReflectionProbe _probe;
    private float initialProbeIntensity;

    [Range(0, 1)]
    public float Factor = 1;

    private float OverallIntensity = 1f;
    private int globalColorShaderID;

    void Awake()
    {
        _probe = GetComponent<ReflectionProbe>();
        initialProbeIntensity = _probe.intensity;
        globalColorShaderID = Shader.PropertyToID("GlobalAmbientColor");

        OverallIntensity = 0.9f;
    }

    void OnDisable()
    {
        _probe.intensity = initialProbeIntensity;
    }

    void OnEnable()
    {
        Awake();
    }

    void Update()
    {
        Color globalAmbientColor = Shader.GetGlobalColor(globalColorShaderID);

        // Pure red is treated as "no update", leaving the last intensity in place.
        if (globalAmbientColor == Color.red) return;

        float intensity = (globalAmbientColor.r + globalAmbientColor.g + globalAmbientColor.b) / 3; // mix to monochrome for intensity...
        float finalIntensity = intensity * OverallIntensity;

        // Example: ambient (0.5, 0.5, 0.5) × 0.9 gives 0.45; with a starting intensity of 1 and
        // Factor 0.5, the result is 0.725.
        _probe.intensity = Mathf.Lerp(initialProbeIntensity, finalIntensity, Factor);
    }
}
