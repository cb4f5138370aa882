/*
 * One named tween: it drives a setter from a start value to an end value over a duration, shaped
 * by one of the Mathfx curves. TweenManager runs it every frame; the name is its key there, so a
 * new tween under a running name replaces the old one. endAction runs once when the tween
 * completes (not when it is removed or replaced). A tween whose owner is a destroyed Unity object
 * stops without its endAction.
 */
using System;
using UnityEngine;

namespace Tweener
{
    public class Tween
    {
        /// <summary>
        /// Each curve is the Mathfx function of the same name. The hump curves go to the end value
        /// at the middle of the run and come back to the start value.
        /// </summary>
        public enum LerpType
        {
            Hermite,
            Sinerp,
            Coserp,
            Hump,
            HumpHermite,
            HumpHermitePlateau,
            EarlyLerp,
            LateLerp
        }

        /// <summary>
        /// scaled follows Time.deltaTime (stops while paused); unscaled follows real time.
        /// </summary>
        public enum UpdateType
        {
            scaled,
            unscaled
        }

        public string name;
        public object owner;
        public float duration;
        public LerpType lerpType;
        public UpdateType updateType = UpdateType.scaled;
        public Action endAction;

        /// <summary>
        /// Seconds run so far.
        /// </summary>
        public float elapsed;

        // Applies the value at a curve weight (0 = start value, 1 = end value).
        readonly Action<float> applyWeight;
        // Builds the same tween with start and end swapped.
        readonly Func<Tween> makeFlipped;

        public Tween(string name, object owner, Action<float> set, float from, float to, float duration, LerpType lerpType = LerpType.Hermite)
            : this(name, owner, duration, lerpType,
                w => set(Mathf.LerpUnclamped(from, to, w)),
                () => new Tween(name, owner, set, to, from, duration, lerpType))
        {
        }

        public Tween(string name, object owner, Action<Vector2> set, Vector2 from, Vector2 to, float duration, LerpType lerpType = LerpType.Hermite)
            : this(name, owner, duration, lerpType,
                w => set(Vector2.LerpUnclamped(from, to, w)),
                () => new Tween(name, owner, set, to, from, duration, lerpType))
        {
        }

        public Tween(string name, object owner, Action<Vector3> set, Vector3 from, Vector3 to, float duration, LerpType lerpType = LerpType.Hermite)
            : this(name, owner, duration, lerpType,
                w => set(Vector3.LerpUnclamped(from, to, w)),
                () => new Tween(name, owner, set, to, from, duration, lerpType))
        {
        }

        public Tween(string name, object owner, Action<Color> set, Color from, Color to, float duration, LerpType lerpType = LerpType.Hermite)
            : this(name, owner, duration, lerpType,
                w => set(Color.LerpUnclamped(from, to, w)),
                () => new Tween(name, owner, set, to, from, duration, lerpType))
        {
        }

        Tween(string name, object owner, float duration, LerpType lerpType, Action<float> applyWeight, Func<Tween> makeFlipped)
        {
            this.name = name;
            this.owner = owner;
            this.duration = duration;
            this.lerpType = lerpType;
            this.applyWeight = applyWeight;
            this.makeFlipped = makeFlipped;
        }

        /// <summary>
        /// A fresh tween from the end value back to the start value, with the same name, curve,
        /// update type and endAction, so an endAction that adds the flipped tween ping-pongs.
        /// </summary>
        public Tween GetFlipped()
        {
            Tween flipped = makeFlipped();
            flipped.updateType = updateType;
            flipped.endAction = endAction;
            return flipped;
        }

        /// <summary>
        /// True once the owner was a Unity object that has since been destroyed. A null owner
        /// never counts as gone.
        /// </summary>
        public bool OwnerDestroyed
        {
            get
            {
                UnityEngine.Object unityOwner = owner as UnityEngine.Object;
                return !ReferenceEquals(unityOwner, null) && unityOwner == null;
            }
        }

        public bool IsComplete
        {
            get { return elapsed >= duration; }
        }

        /// <summary>
        /// Advances by deltaTime and applies the value for the new time. Returns true when the
        /// tween has reached its end (the end value of the curve has been applied).
        /// </summary>
        public bool Step(float deltaTime)
        {
            elapsed += deltaTime;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            applyWeight(Weight(t));
            return IsComplete;
        }

        float Weight(float t)
        {
            switch (lerpType)
            {
                case LerpType.Sinerp: return Mathfx.Sinerp(0f, 1f, t);
                case LerpType.Coserp: return Mathfx.Coserp(0f, 1f, t);
                case LerpType.Hump: return Mathfx.Hump(0f, 1f, t);
                case LerpType.HumpHermite: return Mathfx.HumpHermite(0f, 1f, t);
                case LerpType.HumpHermitePlateau: return Mathfx.HumpHermitePlateau(0f, 1f, t);
                case LerpType.EarlyLerp: return Mathfx.EarlyLerp(0f, 1f, t);
                case LerpType.LateLerp: return Mathfx.LateLerp(0f, 1f, t);
                default: return Mathfx.Hermite(0f, 1f, t);
            }
        }
    }
}
