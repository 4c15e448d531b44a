// Stand-in for Unity's audio: AudioClip (name, length), AudioSource (plays a clip for its length, silently).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] bool _playing, _paused;
        [NonSerialized] float _startTime, _pausedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        /// <summary>The last clip given to PlayOneShot and its volume scale.</summary>
        [field: NonSerialized] public AudioClip lastOneShot { get; private set; }

        static float Now => Time.unscaledTime;
        float Elapsed => ((_paused ? _pausedAt : Now) - _startTime) * Mathf.Abs(pitch);

        public bool isPlaying
        {
            get
            {
                if (!_playing || _paused || clip == null || !isActiveAndEnabled) return false;
                if (loop) return true;
                if (Elapsed < clip.length) return true;
                _playing = false;
                return false;
            }
        }

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) return;
            _playing = true;
            _paused = false;
            _startTime = Now;
        }
        public void Stop() { _playing = false; _paused = false; }
        public void Pause()
        {
            if (!_playing || _paused) return;
            _paused = true;
            _pausedAt = Now;
        }

        public void PlayOneShot(AudioClip oneShot) => PlayOneShot(oneShot, 1f);
        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            // The clip is only recorded, volumeScale is ignored, and isPlaying does not change; in
            // Unity, PlayOneShot plays the clip on top of the source's own sound.
            lastOneShot = oneShot;
        }

        void OnEnable() { if (playOnAwake) Play(); }
    }
}
