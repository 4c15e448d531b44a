using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SciptableObjects.AudioEvents
{
    /// <summary>
    /// A looping sound that becomes the source's clip and whose volume is faded by a coroutine run
    /// on a given MonoBehaviour. A source faded to zero is stopped.
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObjects/Audio/ScriptableFadingAudio")]
    public class ScriptableFadingAudio : ScriptableAudio
    {
        /// <summary>
        /// Seconds a fade over the whole 0..1 volume range takes.
        /// </summary>
        public float FadeTime = 2f;

        private readonly Dictionary<AudioSource, Coroutine> _fades = new Dictionary<AudioSource, Coroutine>();

        public override void Play(AudioSource source)
        {
            var clip = RandomClip;
            if (source == null || clip == null)
            {
                return;
            }
            source.clip = clip;
            source.loop = true;
            source.pitch = Pitch.RandomValue;
            source.volume = Volume.RandomValue;
            source.Play();
        }

        public void Fade(float targetVolume, AudioSource source, MonoBehaviour runner)
        {
            if (source == null || runner == null)
            {
                return;
            }

            Coroutine running;
            if (_fades.TryGetValue(source, out running) && running != null)
            {
                runner.StopCoroutine(running);
            }
            _fades[source] = runner.StartCoroutine(FadeRoutine(targetVolume, source));
        }

        private IEnumerator FadeRoutine(float targetVolume, AudioSource source)
        {
            float speed = FadeTime > 0 ? 1f / FadeTime : float.PositiveInfinity;
            while (source != null && !Mathf.Approximately(source.volume, targetVolume))
            {
                source.volume = Mathf.MoveTowards(source.volume, targetVolume, speed * Time.deltaTime);
                yield return null;
            }

            if (source != null)
            {
                _fades.Remove(source);
                if (targetVolume <= 0f)
                {
                    source.Stop();
                }
            }
        }
    }
}
