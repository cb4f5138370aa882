// Stand-in for the EasingFunction helper class (a common open easing library, global namespace): the easing formulas the callers name.
using UnityEngine;

public static class EasingFunction
{
    /// <summary>
    /// Only four easing curves exist in this stub; the library's Ease enum and its set of functions
    /// list many more.
    /// </summary>
    public enum Ease
    {
        Linear,
        EaseInCubic,
        EaseOutCubic,
        EaseInOutCubic
    }

    public delegate float Function(float start, float end, float value);

    public static float Linear(float start, float end, float value) { return Mathf.Lerp(start, end, value); }

    public static float EaseInCubic(float start, float end, float value) { return (end - start) * value * value * value + start; }

    public static float EaseOutCubic(float start, float end, float value)
    {
        value--;
        return (end - start) * (value * value * value + 1f) + start;
    }

    public static float EaseInOutCubic(float start, float end, float value)
    {
        value *= 2f;
        end -= start;
        if (value < 1f) return end * 0.5f * value * value * value + start;
        value -= 2f;
        return end * 0.5f * (value * value * value + 2f) + start;
    }

    public static Function GetEasingFunction(Ease easingFunction)
    {
        switch (easingFunction)
        {
            case Ease.EaseInCubic: return EaseInCubic;
            case Ease.EaseOutCubic: return EaseOutCubic;
            case Ease.EaseInOutCubic: return EaseInOutCubic;
            default: return Linear;
        }
    }
}
