/*
 * Turns the equipment preview camera off whenever this object is enabled, then switches it on or
 * off each time the equipment UI raises OnSupermanSetActive.
 */
using Game.Character.PersonEquip;
using UnityEngine;

namespace Game
{
    public class InventoryCamera : Patterns.Portable.Singletons.SingletonMono<InventoryCamera>
    {
        public Camera _camera;

        private void OnEnable()
        {
            // The camera starts hidden until the equipment UI asks for it.
            ListenSetActive(false);
            EquipSystemUIController.OnSupermanSetActive += ListenSetActive;
        }

        private void OnDisable()
        {
            EquipSystemUIController.OnSupermanSetActive -= ListenSetActive;
        }

        public void ListenSetActive(bool state)
        {
            if (_camera)
            {
                _camera.enabled = state;
            }
        }
    }
}
