using Patterns.RangedFloat;
using UnityEngine;

namespace SciptableObjects.AudioEvents
{
    /// <summary>
    /// A sound asset: one of its clips, picked at random, played with a random volume and pitch
    /// from its ranges.
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObjects/Audio/ScriptableAudio")]
    public class ScriptableAudio : ScriptableObject
    {
        public AudioClip[] Clips;
        public RangedFloat Volume = new RangedFloat(1f, 1f);
        public RangedFloat Pitch = new RangedFloat(1f, 1f);

        public AudioClip RandomClip
        {
            get
            {
                if (Clips == null || Clips.Length == 0)
                {
                    return null;
                }
                return Clips[UnityEngine.Random.Range(0, Clips.Length)];
            }
        }

        /// <summary>
        /// Plays one clip over whatever the source is playing.
        /// </summary>
        public virtual void Play(AudioSource source)
        {
            var clip = RandomClip;
            if (source == null || clip == null)
            {
                return;
            }
            source.pitch = Pitch.RandomValue;
            source.PlayOneShot(clip, Volume.RandomValue);
        }
    }
}
