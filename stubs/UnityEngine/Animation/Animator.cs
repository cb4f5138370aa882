// Stand-in for UnityEngine.Animator, AnimatorStateInfo, RuntimeAnimatorController, AnimatorOverrideController and AvatarIKGoal (Unity engine): parameters, layer weights and the current state kept, nothing animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class RuntimeAnimatorController : Object { }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        public bool IsName(string name)
        {
            if (name == null) return false;
            return Animator.StringToHash(name) == hash || Animator.StringToHash(name.Substring(name.LastIndexOf('.') + 1)) == hash;
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<int, object> _params = new Dictionary<int, object>();
        Dictionary<int, float> _layerWeights = new Dictionary<int, float>();
        Dictionary<int, AnimatorStateInfo> _states = new Dictionary<int, AnimatorStateInfo>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        // Unity's hash is its own; any fixed string hash serves, since names and hashes meet only here.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        T Get<T>(int id) { object v; return _params.TryGetValue(id, out v) && v is T ? (T)v : default(T); }

        public void SetFloat(string name, float value) { _params[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { _params[id] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetBool(string name, bool value) { _params[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { _params[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetInteger(string name, int value) { _params[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { _params[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        /// <summary>
        /// A trigger set here stays true until ResetTrigger; in Unity a transition that uses it
        /// clears it, but nothing here uses triggers.
        /// </summary>
        public void SetTrigger(string name) { _params[StringToHash(name)] = true; }
        public void SetTrigger(int id) { _params[id] = true; }
        public void ResetTrigger(string name) { _params[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { _params[id] = false; }

        public float GetLayerWeight(int layerIndex) { float w; return _layerWeights.TryGetValue(layerIndex, out w) ? w : layerIndex == 0 ? 1f : 0f; }
        public void SetLayerWeight(int layerIndex, float weight) { _layerWeights[layerIndex] = weight; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            _states[layer < 0 ? 0 : layer] = new AnimatorStateInfo { hash = stateNameHash };
        }
        /// <summary>
        /// Switches state at once with no blend, ignoring the duration, unlike Unity's CrossFade.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { Play(stateName, layer, normalizedTimeOffset); }

        /// <summary>
        /// Only states set by Play or CrossFade are reported; a layer never played gives a default
        /// info.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { AnimatorStateInfo s; _states.TryGetValue(layerIndex, out s); return s; }

        /// <summary>
        /// IK calls have no effect in this stub.
        /// </summary>
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
    }
}
