/*
 * Holds the player's input as static state shared by the input modules. UI and button handlers set
 * the flags, and ActiveState folds them into one MoveState for MoveInputModule. AutoAttack raises
 * OnAutoAttackChange whenever its value actually changes.
 */
using System;
using Game.Player;
using Game.Character.PlayerAttack;
using Game.DataBase;
using Game.UI.Player;
using Patterns.Modularity;
using Patterns.RangedFloat;
using Patterns.Portable;
using Patterns.Portable.CNControls.Scripts.CnInputSystem;
using UnityEngine;

namespace Game.Character
{
    public class InputData
    {
        public static event Action<bool> OnAutoAttackChange;
        public static bool IsCrouch, IsJump, IsBlock, IsAttack;
        /// <summary>
        /// True only when a player exists, its attack state machine has a melee attack state, and
        /// that state's own machine is in its pause sub-state.
        /// </summary>
        public static bool IsAttackPaused => PlayerObject.HasInstance
            && PlayerObject.Instance.Input._attackController.AttacksManager.StateMachine.GetFirstState<AttackMeleeState>() is { } attackMeleeState
            && attackMeleeState.StateMachine.CurrentState is AttackPauseState;

        /// <summary>
        /// Checked in priority order. Blocking or a paused attack gives Walk over everything, then
        /// crouch, jump and run follow. With the defaults the result is Run, and crouching while
        /// blocking gives Walk.
        /// </summary>
        public static MoveState ActiveState
        {
            get
            {
                if (IsBlock || IsAttackPaused)
                {
                    return MoveState.Walk;
                }

                if (IsCrouch)
                {
                    return MoveState.Crouch;
                }
                
                if (IsJump)
                {
                    return MoveState.Jump;
                }
                
                if (IsRun)
                {
                    return MoveState.Run;
                }

                return MoveState.None;
            }
        }

        private static bool _autoAttack;
        public static bool AutoAttack
        {
            get => _autoAttack;
            set
            {
                // Listeners fire only on a real change, so setting the same value every frame, as
                // AttackInputModule does, raises nothing.
                if(_autoAttack != value)
                {
                    _autoAttack = value;
                    OnAutoAttackChange?.Invoke(_autoAttack);
                }
            }
        }
        
        /// <summary>
        /// Starts true, so the player runs unless the UI's run toggle turns it off.
        /// </summary>
        public static bool IsRun = true;
    }
}
