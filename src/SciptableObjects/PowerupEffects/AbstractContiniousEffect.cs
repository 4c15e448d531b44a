/*
 * Base for long-lived effects. Applying one reverts it, registers the asset with
 * GameEffectsManager and raises the shared OnEffectApplied. Subclasses fill in Execute, Exit,
 * Save, Load and Delete, report changes through OnEffectUpdated and carry a serialized handler id.
 */
using System;
using UnityEngine;

namespace SciptableObjects.PowerupEffects
{
    public abstract class AbstractContiniousEffect : AbstractEffect, IContiniousEffects, ISaveableEffects
    {
        public event Action<AbstractContiniousEffect> OnEffectUpdated; 
        protected void OnEffectUpdatedExecute()
        {
            OnEffectUpdated?.Invoke(this);
        }

        public virtual bool IsComplete => false;

        public override void ApplyTo(GameObject source, GameObject go)
        {
            Debug.Log(this + " Effect Apply " + go.name);
            // Revert runs first so that an effect applied again starts from a reverted state; in
            // this class it does nothing.
            Revert();
            GameEffectsManager.Instance.AddEffect(this);
            OnEffectApplied?.Invoke(source, this );
        }

        public virtual void Execute()
        {
        }

        public override void Revert()
        {
        }

        public virtual void Exit()
        {
        }

        // ======= Saving =======


        [SerializeField] string _handlerId;

        public string HandlerId
        {
            get { return _handlerId; }
            private set { _handlerId = value; }
        }

        /// <summary>
        /// Runs from the inspector context menu and stores this asset's instance ID as text.
        /// </summary>
        [ContextMenu("InitializeHandler")]
        void InitializeHandler()
        {
            HandlerId = this.GetInstanceID().ToString();
        }

        public virtual void Save()
        {
        }

        public virtual void Load()
        {
        }

        public virtual void Delete()
        {
        }
    }
}
