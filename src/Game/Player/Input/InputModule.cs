/*
 * Base for the per-frame input modules that PersonInput owns; Execute is called on each one from
 * PersonInput's LateUpdate.
 */
using Patterns.Modularity;
using Patterns.Portable.SimpleStateMachine;

namespace Game.Player.Input
{
    public abstract class InputModule : Module<PersonInput>, IExecutable
    {
        public InputModule(PersonInput entity) : base(entity)
        {
        }

        public abstract void Execute();
    }
}
