/*
 * Abstract state tied to an entity of reference type T; subclasses supply the active and ended
 * flags and the Enter, Execute and Exit steps.
 */
using UnityEngine;

namespace Patterns.Portable.SimpleStateMachine
{
	[System.Serializable]
	public abstract class SimpleState<T> : IExecutable, IExecutableBase where T : class
	{
		[HideInInspector]
		protected T Entity;

		public abstract bool IsActive { get; }

		public abstract bool IsEnded { get; }

		protected SimpleState(T entity)
		{
			Entity = entity;
		}

		public abstract void Enter();

		public abstract void Execute();

		public abstract void Exit();
	}
}
