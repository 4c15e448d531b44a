using Game.DataBase.Classes;
using Systems.Pool;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Game.Character.PersonEquip
{
    /// <summary>
    /// Shows the equipped weapon in the character's hand: the item prefab "Items/&lt;name&gt;" is
    /// spawned under WeaponRoot, and the previous one is returned to the pool.
    /// </summary>
    public class EquipVisualController : MonoBehaviour
    {
        public const string ItemsPath = "Items/";

        /// <summary>
        /// Hand bone the weapon is held by; the object itself when none is set.
        /// </summary>
        public Transform WeaponRoot;

        public GameObject _weaponEquiped;

        public Weapon EquipedWeapon { get; private set; }

        public void EquipWeapon(Weapon weapon)
        {
            if (_weaponEquiped != null)
            {
                if (AutoMonoSingleton<SmartPool>.Instance)
                {
                    AutoMonoSingleton<SmartPool>.Instance.Despawn(_weaponEquiped);
                }
                _weaponEquiped = null;
            }

            EquipedWeapon = weapon;
            if (weapon == null)
            {
                return;
            }

            Transform root = WeaponRoot != null ? WeaponRoot : transform;
            _weaponEquiped = AutoMonoSingleton<SmartPool>.Instance.Spawn(ItemsPath + weapon.Name, root.position, root.rotation,
                root, Vector3.one);
            if (_weaponEquiped == null)
            {
                Debug.LogWarning("[EquipVisualController] No prefab " + ItemsPath + weapon.Name);
                return;
            }
            // A held weapon is no pickup: its physics stays off.
            var body = _weaponEquiped.GetComponent<Rigidbody>();
            if (body != null)
            {
                body.isKinematic = true;
            }
        }
    }
}
