// Stand-in for UnityEngine.ParticleSystem with its emission module (Unity engine): play state and module values kept, no particles simulated.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool _playing = true;
        MinMaxCurve _rateOverTime = 10f;

        public bool isPlaying { get { return _playing; } }
        public void Play(bool withChildren = true) { _playing = true; foreach (var c in Children(withChildren)) c._playing = true; }
        public void Stop(bool withChildren = true) { _playing = false; foreach (var c in Children(withChildren)) c._playing = false; }
        /// <summary>
        /// No particles exist in this stub, so only the play flags count; Unity also reports true
        /// while particles emitted before Stop are still alive.
        /// </summary>
        public bool IsAlive(bool withChildren = true)
        {
            if (_playing) return true;
            foreach (var c in Children(withChildren)) if (c._playing) return true;
            return false;
        }

        ParticleSystem[] Children(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[0]; }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem _system;
            internal EmissionModule(ParticleSystem system) { _system = system; }
            public MinMaxCurve rateOverTime { get { return _system._rateOverTime; } set { _system._rateOverTime = value; } }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
    }
}
