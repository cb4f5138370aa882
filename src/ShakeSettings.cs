/*
 * Asset that holds one shake's duration, fade timings and easings, per-axis strengths and noise
 * rate, created from the Shake/ShakeSettings menu. ShakeHandle reads these values on every call,
 * so editing them changes shakes that are already running.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ShakeSettings", menuName = "Shake/ShakeSettings", order = 1)]
public class ShakeSettings : ScriptableObject
{
    [Header("Duration")]
    public bool isInfinite = false;
    public float duration = 1;

    [Header("Fade In")]
    public EasingFunction.Ease fadeInEase = EasingFunction.Ease.EaseInCubic;
    public float fadeInTime = 1;

    [Header("Fade Out")]
    public EasingFunction.Ease fadeoutEase = EasingFunction.Ease.EaseInCubic;
    public float fadeOutTime = 1;

    [Header("Strength")]
    public Vector3 strength_pos = Vector3.zero;
    public Vector3 strength_rot = Vector3.zero;

    [Header("oscillation")]
    public float oscillation = 2.5f;
}
