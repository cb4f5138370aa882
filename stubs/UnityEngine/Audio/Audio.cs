// Stand-in for UnityEngine.AudioSource, AudioClip and UnityEngine.Audio.AudioMixer (Unity engine): play state and time kept against the engine clock, no sound made.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    // Playback position runs on Time.unscaledTime (sound ignores timeScale) and is worked out when read.
    public class AudioSource : Behaviour
    {
        AudioClip _clip;
        bool _playing;
        float _pos, _mark, _pitch = 1f, _oneShotEnd = float.NegativeInfinity;

        static float Now { get { return Time.unscaledTime; } }
        float Length { get { return _clip != null ? _clip.length : 0f; } }
        /// <summary>
        /// A negative pitch moves the position forward just as a positive one does here; Unity
        /// plays the clip backward.
        /// </summary>
        float Raw { get { return _pos + (_playing ? (Now - _mark) * Mathf.Abs(_pitch) : 0f); } }

        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public AudioClip clip { get { return _clip; } set { if (value != _clip) { _clip = value; _playing = false; _pos = 0f; } } }
        public float pitch { get { return _pitch; } set { _pos = Raw; _mark = Now; _pitch = value; } }

        public float time
        {
            get
            {
                float raw = Raw, len = Length;
                if (len <= 0f) return 0f;
                if (loop) return raw % len;
                return raw < len ? raw : 0f;
            }
            set { _pos = Mathf.Clamp(value, 0f, Length); _mark = Now; }
        }

        public bool isPlaying
        {
            get
            {
                if (Now < _oneShotEnd) return true;
                if (!_playing || Length <= 0f) return false;
                return loop || Raw < Length;
            }
        }

        public void Play()
        {
            if (_clip == null) return;
            if (_playing || (!loop && _pos >= Length)) _pos = 0f;
            _playing = true; _mark = Now;
        }

        public void Stop() { _playing = false; _pos = 0f; _oneShotEnd = float.NegativeInfinity; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        /// <summary>
        /// volumeScale is ignored: in this stub a one-shot only keeps isPlaying true until the clip
        /// would end at the current pitch.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            float end = Now + clip.length / Mathf.Max(0.01f, Mathf.Abs(_pitch));
            if (end > _oneShotEnd) _oneShotEnd = end;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { _floats[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return _floats.TryGetValue(name, out value); }
    }
}
