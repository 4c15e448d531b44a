/*
 * One state of a sound machine, which fades its clip in on entry and out on exit. Enter starts the
 * clip at zero volume and fades it to Audio.Volume.RandomValue. Exit hands its source to the
 * machine as LastAudioSource, promotes the previous LastAudioSource to ActiveAudioSource, then
 * fades to zero. IsEnded is always true.
 */
using UnityEngine;
using Patterns.Portable.SimpleStateMachine;
using SciptableObjects.AudioEvents;

namespace Systems.SoundSystem
{
    public class SoundState : SimpleState<SoundStateMachine>
    {
        public ScriptableFadingAudio Audio;
        public AudioSource AudioSource;
        public override bool IsActive
        {
            get
            {
                return AudioSource != null && AudioSource.isPlaying;
            }
        }
        public override bool IsEnded
        {
            get { return true; }
        }

        /// <summary>
        /// Only the clip is taken from the pair; AudioSource must be set before Enter.
        /// </summary>
        public SoundState(PairStateSound pair, SoundStateMachine machine) : base(machine)
        {
            Audio = pair.Audio;
        }

        public override void Enter()
        {
            if (!Audio) return;
            Audio.Play(AudioSource);
            AudioSource.volume = 0;
            Audio.Fade(Audio.Volume.RandomValue, AudioSource, Entity);
        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
            if (AudioSource)
            {
                Entity.ActiveAudioSource = Entity.LastAudioSource ;
                Entity.LastAudioSource = AudioSource;
            }

            if (Audio) Audio.Fade(0, AudioSource, Entity);
        }
    }
}
