/*
 * Drives the entity's invulnerability from events raised by an animator listener. Initialize calls
 * FindOrCreateComponent only when no listener is assigned. OnEnable and OnDisable attach and
 * detach ListenInvul. Each event cross-fades the optional mesh effect and copies the flag to the
 * damage receiver's Invul.IsActive.
 */
using Game.Attack;
using Game.DataBase.Classes;
using Game.Environment;
using Game.Interaction.GameInteractables;
using Patterns.Interfaces;
using Patterns.Portable;
using Patterns.Portable.Extensions;
using Patterns.Portable.GameConditions;
using SciptableObjects.AudioEvents;
using Game.Environment.SmartAI;
using UnityEngine;

namespace Game.Environment.SmartAI.Modules
{
            public class InvulModule : LogicComponent<SmartAI>
    {
        public InvulAnimatorListener Listener;
        public MeshEffectCrossFade InvulEffector;
        
      void OnEnable()
        {
            Listener.OnInvulChangeActive += ListenInvul;
        }


        void OnDisable()
        {
            Listener.OnInvulChangeActive -= ListenInvul;
        }
        public override void Initialize(MonoBehaviour data)
        {
            base.Initialize(data);

            if (Listener == null)
            {
                Listener = gameObject.FindOrCreateComponent<InvulAnimatorListener>();
            }
        }


        /// <summary>
        /// The effect goes to 1 when invulnerability turns on and to 0 when it turns off. The
        /// receiver flag is set even when no effect is assigned.
        /// </summary>
        void ListenInvul(bool state)
        {
            if(InvulEffector != null)
            {
                if (state)
                {
                    InvulEffector.CrossFade(1,0.5f);
                }
                else
                {
                    InvulEffector.CrossFade(0, 0.5f);
                }
            }
            Entity.DamageReciever.Invul.IsActive = state;
        }


    }
}
