/*
 * Abstract base for weapon behaviours from the older attack system, marked Obsolete. Initialize
 * supplies the HumanoidAttack that the hooks use. Subclasses may override the start, pause, break,
 * begin and end hooks; pause and break default to false. Every subclass must provide Execute and a
 * recharge coroutine.
 */
using UnityEngine;
using System.Collections;
using Game.Character.PersonEquip;
using Game.Character.PlayerAttack;
using Game.DataBase.Classes;
using System;

namespace Game.Character.PlayerAttack.Oblolete
{
    /// <summary>
    /// Поведение для всех видо атаки
    /// </summary>
    [Obsolete("Transfered to state machine")]
    public abstract class AttackWeaponBase
    {
	    protected HumanoidAttack HumanoidAttack;
        
        /// <summary>
        /// Must be called before any hook that uses HumanoidAttack.
        /// </summary>
        public void Initialize(HumanoidAttack humanoidAttack)
        {
	        HumanoidAttack = humanoidAttack;
        }
        
        public virtual bool CanStart(Animator animator)
        {
	        // By default an attack may start only while the animator's IsAttack flag is false.
	        return !animator.GetBool("IsAttack");
        }
        
        public virtual void OnBegin()
        {
        }
        
        public virtual void OnEnd()
        {
        }
        
        public virtual bool PauseCondition()
        {
	        return false;
        }
        
        public virtual void ExecutePause()
        {
        }
        
        public virtual bool BreakCondition()
        {
	        return false;
        }
        
        /// <summary>
        /// Coroutine meant to wait until the weapon can attack again, using the animator and the
        /// attack balance.
        /// </summary>
        public abstract IEnumerator WaitForRecharge(Animator animator, AttackBalance balance);
        
        public abstract void Execute(Ray ray);
    }
}
