/*
 * Asset-creatable property list that builds each new entry with its parameterless constructor;
 * Destroy has an empty body.
 */
using System;




namespace Patterns.Modularity.ScriptableModularSystem {
    [Serializable, UnityEngine.CreateAssetMenu]
    public class PropertyList : ScriptableManagableList<PropertyBase>
    {
        public override TTarget Create<TTarget>()
        {
            return new TTarget();
        }

        public override void Destroy<TTarget>()
        {

        }
    }
}
