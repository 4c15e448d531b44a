using UnityEngine;

namespace Game.Interaction
{
    /// <summary>
    /// Something the player can use: it takes InteractTime seconds, shows MenuName in the use
    /// menu, and can be highlighted (Add) and unhighlighted (Remove) while it is the nearest.
    /// </summary>
    public interface IInteractable
    {
        float InteractTime { get; }

        Collider Collider { get; set; }

        string MenuName { get; }

        bool IsActive { get; set; }

        void Use();

        void Add();

        void Remove();
    }
}
