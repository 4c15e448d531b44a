/*
 * Owns the player's input modules and the components they drive. Awake builds the move, look, use
 * and attack modules and registers them, and LateUpdate calls Execute on each registered module
 * every frame. UI events become InputData flags, and the crouch toggle also sets stealth. Opening
 * the inventory turns off hand and look IK, and equip events hand weapons to the attack
 * controller. SetController redirects movement to another IMoveController.
 */
using Game.Character;
using Game.Character.PersonEquip;
using Game.Character.PlayerAttack;
using Game.DataBase.Classes;
using Game.UI.Player;
using Patterns.Modularity;
using Game.UI;
using Game.Use;
using Patterns.PostProcessing;
using Patterns.Portable.Singletons;
using UnityEngine;

//Глобальный класс, который занимается Вводом
namespace Game.Player.Input
{
    public class PersonInput : MonoListManager<InputModule>
    {
        [SerializeField] private Character.MoveInputModule _move;
        [SerializeField] private Character.LookInputModule _look;
        [SerializeField] private UseInputModule _use;
        [SerializeField] private AttackInputModule _attack;

        //Ссылки на компоненты
        [SerializeField] public HumanoidController _controller;
        [SerializeField] public HumanoidAttack _attackController;


        /// <summary>
        /// Editor context action, also run by Unity's Reset. It fills the component references from
        /// this object when they are empty and builds the modules as Awake does.
        /// </summary>
        [ContextMenu("Init")]
        void Reset()
        {
            if (!_controller)
                _controller = GetComponent<HumanoidController>();

            if (!_attackController)
                _attackController = GetComponent<HumanoidAttack>();

            Initialize
            (   _move = new Character.MoveInputModule(this),
                _look = new Character.LookInputModule(this),
                _use = new UseInputModule(this),
                _attack = new AttackInputModule(this)
            );
        }

        void Awake()
        {
            // Touches no longer generate simulated mouse input.
            UnityEngine.Input.simulateMouseWithTouches = false;

            Initialize
            (
                _move = new Character.MoveInputModule(this),
                _look = new Character.LookInputModule(this),
                _use = new UseInputModule(this),
                _attack = new AttackInputModule(this)
            );
        }

        void OnDestroy()
        {
            // The look module's static subscription would keep it and this input alive after the
            // player is gone.
            SettingsController.OnSensitivityChange -= _look.ChangeSensitivity;
        }

        public void OnEnable()
        {
            EquipController.OnRecordEquiped += HandleWeaponEquip;
            PlayerControllsUIController.OnSetRun += ListenRunState;
            PlayerControllsUIController.OnSetCrouch += ListenCrouchState;
            PlayerControllsUIController.OnJump += ListenJump;
            PlayerCanvasUIController.OnActivateInventory += SetActiveHandsIk;
        }

        public void OnDisable()
        {
            EquipController.OnRecordEquiped -= HandleWeaponEquip;
            PlayerControllsUIController.OnSetRun -= ListenRunState;
            PlayerControllsUIController.OnSetCrouch -= ListenCrouchState;
            PlayerControllsUIController.OnJump -= ListenJump;
            PlayerCanvasUIController.OnActivateInventory -= SetActiveHandsIk;
        }

        private void SetActiveHandsIk(bool state)
        {
            // Hand and look IK are off while the inventory is open and back on when it closes.
            _controller.DoHandsIk = !state;
            _controller.DoLookIk = !state;
        }

        private void ListenRunState(bool state)
        {
            InputData.IsRun = state;
        }

        private void ListenCrouchState(bool state)
        {
            // Crouching sets the player's Invisibility to 1 and standing sets it to 0. The stealth
            // post-process volume follows the same state.
            if (PlayerObject.Instance)
                PlayerObject.Instance.DamageReciever.Invisibility = state ? 1 : 0;

            SingletonMono<PostProcessManager>.Instance._stealthVolume.enabled = state;
            InputData.IsCrouch = state;
        }

        private void ListenJump()
        {
            // Cleared by MoveInputModule after its next Move call.
            InputData.IsJump = true;
        }

        /// <summary>
        /// Sends movement input to the given controller (a ridden animal), or back to the
        /// player's own one with null. The player's own body is stopped when it hands over.
        /// </summary>
        public void SetController(IMoveController controller)
        {
            if (controller != null && _controller)
                _controller.Move(0f, 0f, MoveState.None);
            _move.linkedController = controller;
        }

        private void LateUpdate()
        {
            // Runs after all Update calls each frame, in the order of the module list.
            foreach (var item in _modules)
                item.Execute();
        }


        private void HandleWeaponEquip(ItemRecord itemRecord, bool state, IEquipable balance)
        {
            // Only Weapon balances are handled: an equip event sets the weapon, and an unequip
            // event clears the attack controller's weapon.
            if (balance is not Weapon weapon)
            {
                return;
            }

            _attackController.SetWeapon(state ? weapon : null);
        }

        /// <summary>
        /// Create always returns default and Destroy does nothing; the modules are built in Awake
        /// and Reset instead.
        /// </summary>
        public override TTarget Create<TTarget>()
        {
            return default;
        }

        public override void Destroy<TTarget>()
        {
            
        }
    }
}
