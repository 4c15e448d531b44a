/*
 * Per-object component manager that adds a serialized balance version and a name derived from its
 * game object.
 */
using UnityEngine;




namespace Game.Environment {


    [DisallowMultipleComponent]
    public class ComponentsManager : ComponentsManagerBase
    {
        [Header("Data"), SerializeField]
        public int BalanceVersion;
        [SerializeField]
        protected string _sourceName;

        public string SourceName
        {
            get
            {
                if (string.IsNullOrEmpty(_sourceName))
                {
                    // Derived lazily and cached: keeps the text before the first space or
                    // parenthesis, so "Crate (1)" becomes "Crate".
                    _sourceName = this.gameObject.name.Split(' ', '(')[0];
                }
                return _sourceName;
            }
        }

        public virtual void Clear()
        {
            // Clearing makes the next SourceName read derive the name again.
            _sourceName = string.Empty;
        }
    }
}
