/*
 * A destroyable object that makes sure it has a DamageReciever initialized from both its balance
 * and itself. Its damage and death handlers are empty, so hits and deaths trigger nothing here.
 */
using System;
using Game.Environment.Effector;
using Game.Interaction.GameInteractables;
using Game.Player;
using Patterns;
using Patterns.Modularity;
using Patterns.Portable.Singletons;
using UnityEngine;
using Patterns.SaveSystems;
using Game.UI;
using Game.CombatSystem;
using Services.Analytics;

namespace Game.Environment
{
    [Serializable]
    public class PlayerEnvironmentObject : DestroyableObject
    {
        public DissolveEffector _dissolver;
        public DissolveEffector Dissolver
        {
            get
            {
                if (_dissolver == null)
                {
                    _dissolver = GetComponent<DissolveEffector>();
                }
                return _dissolver;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Both calls reach the same DamageReciever: the first creates it if missing, and the
            // second finds it.
            this.FirstOrCreate<DamageReciever>().Initialize(Balance);
            this.FirstOrCreate<DamageReciever>().Initialize(this);
        }

        /// <summary>
        /// Overridden with an empty body and no base call, so the base damage handling does not
        /// run.
        /// </summary>
        protected override void ListenDamageRecived(Game.DataBase.Classes.AttackData attackData, Transform damager)
        {
        }

        protected override void ListenDie(Transform killer)
        {
        }

        [ContextMenu("Clear Drop")]
        public override void Clear()
        {
            base.Clear();
        }
    }


}
