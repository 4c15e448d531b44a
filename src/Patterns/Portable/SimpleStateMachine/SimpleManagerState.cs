using System.Linq;

namespace Patterns.Portable.SimpleStateMachine
{
	/// <summary>
	/// A state that is itself a state machine of sub-states of the same entity. Each Execute
	/// selects a sub-state with SelectStates and runs it; by default the last listed active state
	/// has the highest priority and a running sub-state that has not ended blocks those below it.
	/// </summary>
	[System.Serializable]
	public abstract class SimpleManagerState<T> : SimpleState<T> where T : class
	{
		public SimpleStateMachine<T, SimpleState<T>> StateMachine;

		protected SimpleManagerState(T entity) : base(entity)
		{
			StateMachine = new SimpleStateMachine<T, SimpleState<T>>(entity);
		}

		/// <summary>
		/// Active while any sub-state is, or always when there are none.
		/// </summary>
		public override bool IsActive
		{
			get { return StateMachine.StatesList.Count == 0 || StateMachine.StatesList.Any(x => x.IsActive); }
		}

		public override bool IsEnded
		{
			get { return StateMachine.CurrentState == null || StateMachine.CurrentState.IsEnded; }
		}

		public override void Enter()
		{
		}

		public override void Execute()
		{
			SelectStates(StateMachine);
			StateMachine.Execute();
		}

		public override void Exit()
		{
			StateMachine.ChangeState(null);
		}

		public virtual void SelectStates(SimpleStateMachine<T, SimpleState<T>> stateMachine)
		{
			if (stateMachine == null)
			{
				return;
			}
			for (int i = stateMachine.StatesList.Count - 1; i >= 0; i--)
			{
				var state = stateMachine[i];
				if (state == stateMachine.CurrentState)
				{
					if (!state.IsEnded)
					{
						return;
					}
				}
				else if (state.IsActive)
				{
					stateMachine.ChangeState(state);
					return;
				}
			}
			if (stateMachine.CurrentState != null)
			{
				stateMachine.ChangeState(null);
			}
		}
	}
}
