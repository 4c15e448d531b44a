/*
 * Base for objects that persist state through SaveController: the constructor subscribes to its
 * static OnSave and OnLoad events, and Dispose removes both handlers. Subclasses supply the
 * storage key and the snapshot handling.
 */
using System;
using Patterns.SaveSystems;

namespace Systems.QuestSystem.Observers.SaveObs
{
	public abstract class AbstractObserver : IDisposable
	{
		protected abstract string SAVE_KEY { get; }

		protected AbstractObserver()
		{
			SaveController.OnSave += OnSaveHandler;
			SaveController.OnLoad += OnLoadHandler;
		}

		protected abstract void OnSaveHandler(int saveID);

		protected abstract void OnLoadHandler(int Id);

		protected abstract void ApplySnapshot();

		public void Dispose()
		{
			SaveController.OnSave -= OnSaveHandler;
			SaveController.OnLoad -= OnLoadHandler;
		}
	}
}
