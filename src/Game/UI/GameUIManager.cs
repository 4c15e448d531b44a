using System;
using Patterns.Portable.UI.UIController;

namespace Game.UI
{
    /// <summary>
    /// Root of the game's UI: one of its child controllers (game canvas, player canvas, shop,
    /// map...) is shown at a time. OnChangeActive tells each subscribed controller whether it is
    /// the one that became active.
    /// </summary>
    public class GameUIManager : UIControllerParent
    {
        private static GameUIManager _instance;

        public static event Action<bool> OnChangeActive;

        public static GameUIManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<GameUIManager>();
                return _instance;
            }
        }

        public static bool HasInstance
        {
            get { return Instance != null; }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
                _instance = this;
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(_instance, this))
                _instance = null;
        }

        protected override void OnChangeActiveController(UIController controller)
        {
            base.OnChangeActiveController(controller);
            var handlers = OnChangeActive;
            if (handlers == null)
                return;
            foreach (Action<bool> handler in handlers.GetInvocationList())
            {
                handler(controller != null && ReferenceEquals(handler.Target, controller));
            }
        }
    }
}
