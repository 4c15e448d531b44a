/*
 * Before InitializeStateMachine runs, SetState only stores the requested type. Initialization then
 * adds any missing audio sources, builds a SoundState for each pair and applies the stored type.
 * ApplyState handles two things separately: the fading state on the active source and the looping
 * continuous clip on its own source. CheckState restarts the current state once it is no longer
 * active. When no pair matches a type, CurrentState becomes null, and CheckState then does
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Systems.SoundSystem
{
    /// <summary>
    /// Plays one ambience at a time: each ambient type has a SoundState with a fading clip, and a
    /// change of type fades the old clip out on one source while the new one fades in on the other.
    /// A continuous clip plays on a third source while the type is among its available types.
    /// </summary>
    public class SoundStateMachine : MonoBehaviour
    {
        public List<PairStateSound> States = new List<PairStateSound>();
        public List<PairAwalibleStateSound> ContiniousSounds = new List<PairAwalibleStateSound>();

        public AudioSource ActiveAudioSource;
        public AudioSource LastAudioSource;
        public AudioSource ContiniousAudioSource;

        public AmbientSoundType CurrentType { get; private set; }
        public SoundState CurrentState { get; private set; }

        private PairAwalibleStateSound _currentContinious;
        private bool _isInitialized;

        public void InitializeStateMachine()
        {
            // Missing sources are added as components on this object, so the later steps can rely
            // on all three.
            if (ActiveAudioSource == null)
                ActiveAudioSource = gameObject.AddComponent<AudioSource>();
            if (LastAudioSource == null)
                LastAudioSource = gameObject.AddComponent<AudioSource>();
            if (ContiniousAudioSource == null)
                ContiniousAudioSource = gameObject.AddComponent<AudioSource>();

            foreach (var pair in States)
            {
                // Each pair gets a fresh SoundState, so calling this again replaces the previous
                // states.
                pair.SoundState = new SoundState(pair, this);
            }

            _isInitialized = true;
            var type = CurrentType;
            // CurrentState is cleared so that ApplyState treats the stored type's state as a
            // change and enters it, even though CurrentType already holds that type.
            CurrentState = null;
            ApplyState(type);
        }

        public void SetState(AmbientSoundType type)
        {
            if (!_isInitialized)
            {
                CurrentType = type;
                return;
            }
            // A type that is already current is ignored only while a state is set; with a null
            // state the same type is applied again.
            if (type == CurrentType && CurrentState != null)
                return;
            ApplyState(type);
        }

        /// <summary>
        /// Restarts the current ambience once its clip has stopped playing.
        /// </summary>
        public void CheckState()
        {
            if (!_isInitialized || CurrentState == null)
                return;
            if (!CurrentState.IsActive)
            {
                // The state is entered again on the active source, which restarts its clip.
                CurrentState.AudioSource = ActiveAudioSource;
                CurrentState.Enter();
            }
        }

        private void ApplyState(AmbientSoundType type)
        {
            CurrentType = type;

            // A type with no pair gives a null next state, and that null becomes CurrentState.
            var pair = States.FirstOrDefault(x => x.Type == type);
            var next = pair != null ? pair.SoundState : null;
            if (next != CurrentState)
            {
                // The old state is exited only when IsEnded is true at the moment of the switch.
                if (CurrentState != null && CurrentState.IsEnded)
                    CurrentState.Exit();
                CurrentState = next;
                if (CurrentState != null)
                {
                    CurrentState.AudioSource = ActiveAudioSource;
                    CurrentState.Enter();
                }
            }

            // The first continuous entry that lists the type wins. Suppose one entry lists both
            // Forest and Jungle: moving between those two finds the same reference, so its clip
            // keeps playing without a restart.
            var continious = ContiniousSounds.FirstOrDefault(x => x.AwalibleTypes != null && x.AwalibleTypes.Contains(type));
            if (continious != _currentContinious)
            {
                _currentContinious = continious;
                // _currentContinious is already updated by this point, so without a continuous
                // source the change is recorded but nothing plays.
                if (ContiniousAudioSource == null)
                    return;
                ContiniousAudioSource.Stop();
                if (continious != null && continious.ContiniousAudio != null)
                {
                    ContiniousAudioSource.loop = true;
                    // The clip and the volume are picked at random each time the continuous entry
                    // changes.
                    ContiniousAudioSource.clip = continious.ContiniousAudio.RandomClip;
                    ContiniousAudioSource.volume = continious.ContiniousAudio.Volume.RandomValue;
                    ContiniousAudioSource.Play();
                }
            }
        }
    }
}
