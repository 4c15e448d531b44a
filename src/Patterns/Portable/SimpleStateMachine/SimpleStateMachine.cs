using System.Collections.Generic;
using System.Linq;

namespace Patterns.Portable.SimpleStateMachine
{
	/// <summary>
	/// Holds a list of states of one entity and runs the current one. ChangeState exits the
	/// current state and enters the new one (null leaves the machine idle).
	/// </summary>
	[System.Serializable]
	public class SimpleStateMachine<TParent, TState>
		where TParent : class
		where TState : SimpleState<TParent>
	{
		private readonly List<TState> _states = new List<TState>();

		public SimpleStateMachine(TParent root)
		{
			Root = root;
		}

		public TParent Root { get; private set; }

		public TState CurrentState { get; private set; }

		public TState PreviousState { get; private set; }

		/// <summary>
		/// The states in the order given to Initialize.
		/// </summary>
		public List<TState> StatesList
		{
			get { return _states; }
		}

		public TState this[int index]
		{
			get { return _states[index]; }
		}

		/// <summary>
		/// Replaces the states; the current state is kept.
		/// </summary>
		public void Initialize(params TState[] states)
		{
			_states.Clear();
			if (states != null)
			{
				_states.AddRange(states.Where(x => x != null));
			}
		}

		public void ChangeState(TState newState)
		{
			PreviousState = CurrentState;
			if (CurrentState != null)
			{
				CurrentState.Exit();
			}
			CurrentState = newState;
			if (CurrentState != null)
			{
				CurrentState.Enter();
			}
		}

		public void Execute()
		{
			if (CurrentState != null)
			{
				CurrentState.Execute();
			}
		}

		/// <summary>
		/// The first listed state of type T, or null.
		/// </summary>
		public T GetFirstState<T>() where T : TState
		{
			return _states.OfType<T>().FirstOrDefault();
		}
	}
}
