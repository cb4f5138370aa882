/*
 * Runs one shake as a state machine: Idle, FadeIn, Active, FadeOut, Completed, moved forward by
 * repeated ProcessShake calls. The state checks are sequential ifs, so a single call can pass
 * through several states. Each state's callback fires when that state is entered. Each offset is a
 * Perlin noise vector, scaled per axis by the settings' strength, the fade easing and the strength
 * modifier.
 */
using UnityEngine;

public class ShakeHandle
{
    public enum ShakeStatus
    {
        Idle,
        FadeIn,
        Active,
        FadeOut,
        Completed
    }
    /// <summary>
    /// Callbacks are optional and run synchronously inside ProcessShake.
    /// </summary>
    public delegate void OnShakeDelegate(ShakeHandle handle);
    public OnShakeDelegate onShakeFadeIn;
    public OnShakeDelegate onShakeActive;
    public OnShakeDelegate onShakeFadeOut;
    public OnShakeDelegate onShakeCompleted;

    private ShakeSettings settings;
    private Vector2 rndOffset;

    private float currentFadeInTime = 0f;
    private float currentActiveTime = 0f;
    private float currentFadeOutTime = 0f;
    /// <summary>
    /// Noise sampling time starts at 1 and advances by deltaTime / oscillation, so 2.5 at 0.02 s
    /// per frame adds 0.008. An oscillation of 0 or below freezes the noise.
    /// </summary>
    private float randomTime = 1f;
    private float strengthModifier = 1f;

    private ShakeStatus status = ShakeStatus.Idle;

    public ShakeHandle(ShakeSettings settings)
    {
        this.settings = settings;
        // Each axis gets a random offset in [-0.5, 0.5), so separate handles sample different
        // parts of the noise.
        rndOffset = new Vector2(Random.value - 0.5f, Random.value - 0.5f);
    }

    /// <summary>
    /// These static accessors read handle fields directly, so a null handle throws
    /// NullReferenceException.
    /// </summary>
    public static ShakeStatus GetStatus(ShakeHandle handle) { return handle.status; }
    public static void SetCompleted(ShakeHandle handle) { handle.status = ShakeStatus.Completed; }
    public static void SetStrength(ShakeHandle handle, float strength) { handle.strengthModifier = strength; }

    public static void ProcessShake(ShakeHandle handle, float deltaTime, ref Vector3 outPosOffset, ref Vector3 outRotationOffset)
    {
        // A completed handle contributes zero offset until its owner removes it.
        if(handle.status == ShakeStatus.Completed)
        {
            outPosOffset = Vector3.zero;
            outRotationOffset = Vector3.zero;
            return;
        }

        var settings = handle.settings;
        var rndvec = GetRandomVector(handle.randomTime, handle.rndOffset);
        handle.randomTime += settings.oscillation > 0f ? (1f / settings.oscillation) * deltaTime : 0;

        if(handle.status == ShakeStatus.Idle) // Transition
        {
            handle.status = ShakeStatus.FadeIn;
            if (handle.onShakeFadeIn != null) handle.onShakeFadeIn(handle);
        }

        if(handle.status == ShakeStatus.FadeIn)
        {
            // Progress is normalised to 0–1 and keeps going while it is at most 1. With fadeInTime
            // 1 and deltaTime 0.5, progress goes 0.5, 1.0, 1.5, and the fourth call switches to
            // Active. A fadeInTime of 0 or below enters Active in the same call.
            if (settings.fadeInTime > 0 && handle.currentFadeInTime <= 1)
            {
                handle.currentFadeInTime += (1f / settings.fadeInTime) * deltaTime;
                var ease = EasingFunction.GetEasingFunction(settings.fadeInEase);
                float easingValue = ease(0f, 1f, handle.currentFadeInTime);

                Vector3 posOffset = MultiplyVectorParts(rndvec, settings.strength_pos * easingValue * handle.strengthModifier);
                Vector3 rotOffset = MultiplyVectorParts(rndvec, settings.strength_rot * easingValue * handle.strengthModifier);
                outPosOffset = posOffset;
                outRotationOffset = rotOffset;
            }
            else
            {
                handle.status = ShakeStatus.Active;
                if (handle.onShakeActive != null) handle.onShakeActive(handle);
            }
        }

        if(handle.status == ShakeStatus.Active)
        {
            if (settings.isInfinite || (settings.duration > 0 && handle.currentActiveTime <= 1))
            {
                // For infinite shakes the factor 0 freezes currentActiveTime, so they leave Active
                // only through SetCompleted.
                float infinite = settings.isInfinite ? 0 : 1f;
                handle.currentActiveTime += (1f / settings.duration) * deltaTime * infinite;
                Vector3 posOffset = MultiplyVectorParts(rndvec, settings.strength_pos * handle.strengthModifier);
                Vector3 rotOffset = MultiplyVectorParts(rndvec, settings.strength_rot * handle.strengthModifier);
                outPosOffset = posOffset;
                outRotationOffset = rotOffset;
            }
            else
            {
                handle.status = ShakeStatus.FadeOut;
                if (handle.onShakeFadeOut != null) handle.onShakeFadeOut(handle);
            }
        }

        if (handle.status == ShakeStatus.FadeOut)
        {
            if (settings.fadeOutTime > 0 && handle.currentFadeOutTime <= 1)
            {
                handle.currentFadeOutTime += (1f / settings.fadeOutTime) * deltaTime;
                var ease = EasingFunction.GetEasingFunction(settings.fadeoutEase);
                // Easing from 1 to 0 shrinks the strength as fade-out progresses.
                float easingValue = ease(1f, 0f, handle.currentFadeOutTime);

                Vector3 posOffset = MultiplyVectorParts(rndvec, settings.strength_pos * easingValue * handle.strengthModifier);
                Vector3 rotOffset = MultiplyVectorParts(rndvec, settings.strength_rot * easingValue * handle.strengthModifier);
                outPosOffset = posOffset;
                outRotationOffset = rotOffset;
            }
            else
            {
                handle.status = ShakeStatus.Completed;
                if (handle.onShakeCompleted != null) handle.onShakeCompleted(handle);
            }
        }
    }

    private static Vector3 GetRandomVector(float time, Vector2 offset)
    {
        Vector3 value = Vector3.zero;
        value.x = Mathf.PerlinNoise(time + offset.x, 0f) - 0.5f;
        value.y = Mathf.PerlinNoise(0f, time + offset.y) - 0.5f;
        // Z samples the noise along a diagonal, so it differs from x and y.
        value.z = Mathf.PerlinNoise(time + offset.x, time+offset.y) - 0.5f;
        return value;
    }

    /// <summary>
    /// Multiplies the two vectors component by component.
    /// </summary>
    private static Vector3 MultiplyVectorParts(Vector3 v1, Vector3 v2)
    {
        v1.x = v1.x * v2.x;
        v1.y = v1.y * v2.y;
        v1.z = v1.z * v2.z;
        return v1;
    }
}
