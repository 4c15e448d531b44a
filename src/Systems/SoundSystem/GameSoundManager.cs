/*
 * Drives two sound state machines, one for ambient sound and one for additive sound, from the zone
 * the player stands in. On each player update it checks the additive machine and looks up the zone
 * at the player's target root through SoundZoneManager. It then moves both machines to that zone's
 * type; when the player is outside every zone, the current state is kept. Start initializes both
 * machines.
 */
using UnityEngine;
using Patterns.Portable.Extensions;
using SciptableObjects.AudioEvents;
using Patterns.Portable.Singletons;

namespace Systems.SoundSystem
{
    public class GameSoundManager : MonoBehaviour
    {
        [Header("Ambient")]
        public SoundStateMachine AmbientStateMachine;

        [Header("Additive")]
        public SoundStateMachine AdditiveStateMachine;

        [SerializeField] private AmbientSoundType _nextType;


        #region Listeners
        public void OnEnable() 
        {
            Game.Player.PlayerObject.OnPlayerUpdate += PlayerUpdate;
        }
        public void OnDisable()
        {
            Game.Player.PlayerObject.OnPlayerUpdate -= PlayerUpdate;
        }

        public void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Applies the type chosen in the inspector whenever it is edited, so a state can be
        /// previewed from the editor. SetState's null checks cover machines that are not yet
        /// assigned.
        /// </summary>
        void OnValidate()
        {
            SetState(_nextType);
        }
        #endregion

        #region Control
        public void Initialize()
        {
            AmbientStateMachine.InitializeStateMachine();
            AdditiveStateMachine.InitializeStateMachine();
        }


        public void SetState(AmbientSoundType nextType)
        {
            if (AmbientStateMachine != null) AmbientStateMachine.SetState(nextType);
            if (AdditiveStateMachine != null) AdditiveStateMachine.SetState(nextType);
        }
        #endregion

        #region Player
        public void PlayerUpdate()
        {           
            AdditiveStateMachine.CheckState();
            var zone = SoundZoneManager.Instance.GetZone(Game.Player.PlayerObject.Instance.Input._controller._targetManager._targetRoot.position);
            if (zone == null) return;
            SetState(zone.Type);
        }
        #endregion

    }

    [System.Serializable]
    public class PairStateSound 
    {
        /// <summary>
        /// Links an ambient type to the fading audio and the state that play for it.
        /// </summary>
        public AmbientSoundType Type;
        public ScriptableFadingAudio Audio;
        public SoundState SoundState;
    }

    [System.Serializable]
    public class PairAwalibleStateSound
    {
        /// <summary>
        /// A continuous clip together with the ambient types it belongs to.
        /// </summary>
        public ScriptableAudio ContiniousAudio;
        public AmbientSoundType[] AwalibleTypes;
    }
}
