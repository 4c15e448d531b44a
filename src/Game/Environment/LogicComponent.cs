/*
 * Module that has no entity by Awake registers with a TParent manager on the same object, and that
 * manager's Register then sets its entity.
 */
using Patterns.Modularity;




namespace Game.Environment {


    public class LogicComponent<TParent> : SerializableMonoModule where TParent : ComponentsManagerBase
    {

        public TParent Entity { get { return _entity as TParent; } }

        protected virtual void Awake()
        {
            if (Entity == null) {
                TParent manager = GetComponent<TParent>();
                if (manager != null) {
                    manager.Register(this);
                }
            }
        }
    }
}
