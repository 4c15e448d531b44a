using Patterns.Portable.SimpleStateMachine;

namespace Game.Character.PlayerAttack
{
    /// <summary>
    /// The drawn pose of a ranged attack: held while attack stays pressed.
    /// </summary>
    public class AttackIdleState : SimpleState<HumanoidAttack>
    {
        public AttackIdleState(HumanoidAttack entity) : base(entity)
        {
        }

        public override bool IsActive => true;

        public override bool IsEnded => !InputData.IsAttack;

        public override void Enter()
        {
        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
        }
    }
}
