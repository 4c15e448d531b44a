/*
 * Turns the movement axes into a Move call each frame, on the linked controller when one is set or
 * else on the player's own controller. The movement state comes from ForceState, or from InputData
 * when ForceState is None.
 */
using System;
using Patterns.Portable.CNControls.Scripts.CnInputSystem;

using UnityEngine;

namespace Game.Character
{
    [Serializable]
    public class MoveInputModule : Player.Input.InputModule
    {
        /// <summary>
        /// None means no override; any other value replaces InputData.ActiveState.
        /// </summary>
        [SerializeField] public MoveState _forceState = MoveState.None;
        
        public float HorizontalInput { get; private set; }
        public float VerticalInput { get;private set; }
        public MoveState ForceState
        {
            get => _forceState;
            set => _forceState = value;
        }

        /// <summary>
        /// The controller the input drives instead of the player's own (a ridden animal); null
        /// drives the player's HumanoidController.
        /// </summary>
        public IMoveController linkedController;

        public MoveInputModule(Player.Input.PersonInput entity) : base(entity)
        {
        }

        public override void Execute()
        {
            // The check is on the player's own controller, so nothing moves without it even when a
            // linked controller is set.
            if (!Entity._controller)
                return;

            // Axes are doubled and then clamped, so half deflection already reaches full input:
            // 0.3 becomes 0.6, and 0.7 becomes 1.
            HorizontalInput = Mathf.Clamp(CnInputManager.GetAxis("Horizontal") * 2f, -1f, 1f);
            VerticalInput = Mathf.Clamp(CnInputManager.GetAxis("Vertical") * 2f, -1f, 1f);

            (linkedController ?? Entity._controller).Move
                (HorizontalInput, VerticalInput,
                    ForceState != MoveState.None ? ForceState : InputData.ActiveState
                );

            // Jump is a one-shot flag. It is passed to Move once and cleared here so the next
            // frame doesn't jump again.
            if (InputData.IsJump)
                InputData.IsJump = false;
        }
    }
}
