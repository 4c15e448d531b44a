using System.Collections.Generic;
using UnityEngine;

namespace Patterns.Portable.UI.UIController
{
    /// <summary>
    /// A controller holding child controllers of which at most one is shown at a time. When no
    /// list is assigned, the children are the controllers below this object whose nearest parent
    /// controller is this one. A parent that has no parent controller above it initializes
    /// itself, and so its whole tree, on Start.
    /// </summary>
    public class UIControllerParent : UIController
    {
        [SerializeField]
        private List<UIController> _uiControllers = new List<UIController>();

        public List<UIController> UIControllers
        {
            get
            {
                if (_uiControllers == null || _uiControllers.Count == 0)
                    _uiControllers = CollectChildren();
                return _uiControllers;
            }
            set { _uiControllers = value; }
        }

        private List<UIController> CollectChildren()
        {
            var result = new List<UIController>();
            foreach (var controller in GetComponentsInChildren<UIController>(true))
            {
                if (controller == this)
                    continue;
                if (NearestParent(controller) == this)
                    result.Add(controller);
            }
            return result;
        }

        private static UIControllerParent NearestParent(UIController controller)
        {
            var parent = controller.transform.parent;
            while (parent != null)
            {
                var found = parent.GetComponent<UIControllerParent>();
                if (found != null)
                    return found;
                parent = parent.parent;
            }
            return null;
        }

        protected virtual void Start()
        {
            if (NearestParent(this) == null)
                Initialize();
        }

        public override void Initialize()
        {
            base.Initialize();
            foreach (var controller in UIControllers)
            {
                if (controller != null)
                    controller.Initialize();
            }
        }

        /// <summary>
        /// For a button's event: shows the child controller on that object, hides the others.
        /// </summary>
        public virtual void SetActivePanel(GameObject go)
        {
            SetActiveController(go);
        }

        /// <summary>
        /// Shows the child controller on go and hides the other children; null hides them all.
        /// </summary>
        public UIController SetActiveController(GameObject go)
        {
            UIController target = null;
            if (go != null)
            {
                foreach (var controller in UIControllers)
                {
                    if (controller != null && controller.gameObject == go)
                    {
                        target = controller;
                        break;
                    }
                }
                if (target == null)
                    target = go.GetComponent<UIController>();
            }
            Show(target);
            return target;
        }

        /// <summary>
        /// Shows the given controller and hides the other children.
        /// </summary>
        public T SetActiveController<T>(T controller) where T : UIController
        {
            Show(controller);
            return controller;
        }

        /// <summary>
        /// Finds the child controller of type T; true shows it and hides the others, false hides
        /// it alone.
        /// </summary>
        public virtual T SetActiveController<T>(bool active) where T : UIController
        {
            var target = GetController<T>();
            if (target == null)
            {
                Debug.LogWarning("[UIControllerParent] " + name + " has no " + typeof(T).Name);
                return null;
            }
            if (active)
                Show(target);
            else
                target.SetActive(false);
            return target;
        }

        private void Show(UIController target)
        {
            foreach (var controller in UIControllers)
            {
                if (controller != null && controller != target && controller.IsActive())
                    controller.SetActive(false);
            }
            if (target != null)
                target.SetActive(true);
            OnChangeActiveController(target);
        }

        /// <summary>
        /// Called after the shown child changed (null when all are hidden).
        /// </summary>
        protected virtual void OnChangeActiveController(UIController controller)
        {
        }

        public T GetController<T>() where T : UIController
        {
            foreach (var controller in UIControllers)
            {
                var typed = controller as T;
                if (typed != null)
                    return typed;
            }
            return null;
        }

        /// <summary>
        /// Looks among the children first, then down through child parents.
        /// </summary>
        public T GetControllerRecursive<T>() where T : UIController
        {
            var direct = GetController<T>();
            if (direct != null)
                return direct;
            foreach (var controller in UIControllers)
            {
                var parent = controller as UIControllerParent;
                if (parent == null)
                    continue;
                var found = parent.GetControllerRecursive<T>();
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
