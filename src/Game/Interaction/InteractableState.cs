/*
 * Adapts an InteractableModule to the simple state machine. The state counts as active exactly
 * while the module is active, ends once it is not, and entering it calls the module's
 * OnStateEnter. Execute and Exit do nothing.
 */
using Patterns.Portable.SimpleStateMachine;

namespace Game.Interaction
{
    public class InteractableState : SimpleState<InteractableManagerModule>
    {
        public InteractableModule Interactable;

        public InteractableState(InteractableModule interactable, InteractableManagerModule machine) : base(machine)
        {
            Interactable = interactable;
        }

        public override bool IsActive => Interactable.IsActive;
        public override bool IsEnded => !Interactable.IsActive;

        public override void Enter()
        {
            Interactable.OnStateEnter();
        }

        public override void Execute()
        {

        }

        public override void Exit()
        {

        }
    }
}
