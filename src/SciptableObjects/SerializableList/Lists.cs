/*
 * List assets for GameObjects and for two component types. The component lists inherit the
 * distance queries GetEnvironment and IsNear from ComponentList.
 */
using Game.CombatSystem;
using Game.Interaction;
using UnityEngine;

namespace SciptableObjects.SerializableList
{
    [CreateAssetMenu(menuName = "ScriptableObjects/Lists/GameObjectList")]
    public class GameObjectList : SerializableList<GameObject>
    {
    }

    [CreateAssetMenu(menuName = "ScriptableObjects/Lists/DamageRecieverList")]
    public class DamageRecieverList : ComponentList<DamageReciever>
    {
    }

    [CreateAssetMenu(menuName = "ScriptableObjects/Lists/InteractableList")]
    public class InteractableList : ComponentList<InteractableModule>
    {
    }
}
