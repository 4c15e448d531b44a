/*
 * Each Execute reads the Horizontal and Vertical axes from CnInputManager, scales them and passes
 * them to the controller given to Initialize, together with a move state. Initialize must run
 * before Execute, because Execute calls linkedController after checking only Entity._controller.
 */
using System;
using Game.Player.Input;
using Patterns.Portable.CNControls.Scripts.CnInputSystem;
using UnityEngine;

namespace Game.Character
{
    [System.Serializable]
    public class JoystickInputModule : InputModule
    {
        public IMoveController linkedController;

        public float HorizontalInput { get; private set; }
        public float VerticalInput { get; private set; }

        [SerializeField] public MoveState _forceState = MoveState.None;

        public MoveState ForceState
        {
            get { return _forceState; }
            set { _forceState = value; }
        }

        public JoystickInputModule(PersonInput entity) : base(entity)
        {
        }

        public void Initialize(IMoveController controller)
        {
            linkedController = controller;
        }

        public override void Execute()
        {
            if (!Entity._controller)
            {
                return;
            }

            // Doubling before the clamp lets half deflection reach full speed: an axis of 0.3
            // gives 0.6, while 0.7 gives 1.4, which is clamped to 1.
            HorizontalInput = Mathf.Clamp((CnInputManager.GetAxis("Horizontal")-0f) * 2f, -1f, 1f);
            VerticalInput = Mathf.Clamp((CnInputManager.GetAxis("Vertical")-0f) * 2f, -1f, 1f);
            // Any ForceState other than None overrides the state taken from InputData.
            linkedController.Move(HorizontalInput, VerticalInput, ForceState != MoveState.None ? ForceState :InputData.ActiveState);
            // A set jump flag is cleared on this Execute, so it does not carry over to the next
            // one.
            if (InputData.IsJump)
            {
                InputData.IsJump = false;
            }
        }
    }
}
