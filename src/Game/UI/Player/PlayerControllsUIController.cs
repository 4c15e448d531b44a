/*
 * Drives the on-screen touch controls: movement, jump, run and crouch toggles, the attack panel
 * with its weapon icon and durability bar, the use-progress indicator and the build-placement
 * panel. Button and toggle handlers turn input into static events, or into direct calls on the
 * BuildController singleton and InputData. Equipment events stay subscribed for the object's whole
 * lifetime, so durability keeps updating while the panel is hidden. Build, auto-attack and
 * use-progress events are followed only while the panel is enabled. Enabling also reads the
 * current placement state and the auto-attack setting, so the panel matches them at once.
 */
using System;
using Patterns.Portable.CNControls.Scripts.CnInputSystem;
using Patterns.Portable.CNControls.Scripts.Controllers;
using Patterns.Portable.Singletons;
using Game.BuildSystem;
using Game.Character;
using Game.Character.PersonEquip;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Constants;
using Game.Interaction;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Player
{
    public class PlayerControllsUIController : Patterns.Portable.UI.UIController.UIController
    {
        public static event Action<bool> OnSetRun;
        public static event Action<bool> OnSetCrouch;
        public static event Action OnJump;
        public GameObject BuildPanel;

        // Attack Panel
        public GameObject AttackPanel;

        public GameObject Attack;
        public ImageTintUIModule AttackButton;
        public Toggle AutoAttackToggle;
        public Image Durability;
        public Image WeaponIcon;

        // Attack Panel end
        public GameObject BlockButton;
        public GameObject MovePanel;
        public GameObject JumpButton;
        public GameObject CrouchButton;
        public GameObject UseButton;
        public Image UseProgress;

        public GameObject ControllsPanel;
        public GameObject TouchPad;
        public SimpleJoystick Joystick;

        /// <summary>
        /// Shows or hides the attack, use, build, touch pad and joystick groups together.
        /// </summary>
        public void SetActivePanels(bool state)
        {
            AttackPanel.SetActive(state);
            UseButton.SetActive(state);
            BuildPanel.SetActive(state);
            TouchPad.SetActive(state);
            Joystick.gameObject.SetActive(state);
        }

        void Awake()
        {
            EquipController.OnRecordEquiped += UpdateWeaponDurability;
            EquipController.OnEquipUpdated += UpdateWeaponDurability;
        }

        void OnDestroy()
        {
            EquipController.OnRecordEquiped -= UpdateWeaponDurability;
            EquipController.OnEquipUpdated -= UpdateWeaponDurability;
        }

        /// <summary>
        /// Syncs with placement state that may have changed while the panel was disabled, and only
        /// does so when a BuildController instance exists.
        /// </summary>
        protected override void OnEnable()
        {
            if (SingletonMono<BuildController>.Instance)
            {
                OnBuild(SingletonMono<BuildController>.Instance.PlacingData);
            }

            AutoAttackToggle.isOn = InputData.AutoAttack;
            InputData.OnAutoAttackChange += UpdateAutoAttack;
            BuildController.OnPlacingData += OnBuild;
            ScreenUseController.OnUseProgress += UpdateUseProgress;
        }

        protected override void OnDisable()
        {
            InputData.OnAutoAttackChange -= UpdateAutoAttack;
            BuildController.OnPlacingData -= OnBuild;
            ScreenUseController.OnUseProgress -= UpdateUseProgress;
        }

        public void Update()
        {
            // Jump is polled every frame from the CN input manager, and each press raises OnJump.
            if (CnInputManager.GetButtonDown("Jump"))
            {
                if (OnJump != null)
                    OnJump();
            }
        }

        public void ClearWeapon()
        {
            WeaponIcon.sprite = null;
            WeaponIcon.color = Color.clear;
            WeaponIcon.enabled = false;
            Durability.fillAmount = 0;
        }

        /// <summary>
        /// Equip events pass true on equip and false on unequip. An unequip clears the panel only
        /// when the removed item was a weapon, so taking off other gear leaves the weapon display
        /// alone.
        /// </summary>
        private void UpdateWeaponDurability(ItemRecord rec, bool state, IEquipable balance)
        {
            if (state)
            {
                UpdateWeaponDurability(rec, balance);
            }
            else
            {
                if (balance is Weapon)
                {
                    ClearWeapon();
                }
            }
        }

        /// <summary>
        /// Non-weapon items return early, and a null record only logs a warning.
        /// </summary>
        public void UpdateWeaponDurability(ItemRecord record, IEquipable weapon)
        {
            if (!(weapon is Weapon))
            {
                return;
            }

            if (record == null)
            {
                Debug.LogWarning("[Record Not Found]");
                return;
            }

            // The icon is set only while the slot is empty, so ClearWeapon must run before another
            // weapon's icon can replace the current one.
            if (WeaponIcon.sprite == null)
            {
                WeaponIcon.sprite = record.Name.ToSprite();
                WeaponIcon.color = Color.white;
                WeaponIcon.enabled = true;
            }
            // Divides the remaining durability by the weapon's full durability, both as floats, so
            // 30 out of 120 fills a quarter of the bar.
            Durability.fillAmount = ((float)record.Durability / (float)weapon.Durability);
        }

        public void UpdateUseProgress(float value)
        {
            // A progress value of exactly 0 hides the indicator.
            UseProgress.enabled = (value != 0);
            UseProgress.fillAmount = value;
        }

        /// <summary>
        /// Null placing data means the player is not building, so the normal controls show and the
        /// build panel hides. Any placement swaps the two.
        /// </summary>
        public void OnBuild(PlacingData buildObject)
        {
            ControllsPanel.SetActive(buildObject == null);

            BuildPanel.SetActive(!(buildObject == null));
        }

        public void Cansel()
        {
            SingletonMono<BuildController>.Instance.Cancel();
        }

        public void Accept()
        {
            // Confirms the placement the BuildController currently holds.
            SingletonMono<BuildController>.Instance.AcceptPlaceItem(SingletonMono<BuildController>.Instance.PlacingData);
        }

        public void Rotate()
        {
            SingletonMono<BuildController>.Instance.Rotate();
        }

        /// <summary>
        /// The run and crouch toggles only raise events carrying their on state; listeners decide
        /// what happens.
        /// </summary>
        public void SetRun(Toggle toggle)
        {
            if (OnSetRun != null)
                OnSetRun(toggle.isOn);
        }

        public void SetCrouch(Toggle toggle)
        {
            if (OnSetCrouch != null)
                OnSetCrouch(toggle.isOn);
        }

        /// <summary>
        /// Writes the toggle into InputData. UpdateAutoAttack handles the other direction and sets
        /// the toggle from InputData change events.
        /// </summary>
        public void SetAutoAttack(Toggle toggle)
        {
            InputData.AutoAttack = toggle.isOn;
        }

        public void UpdateAutoAttack(bool state)
        {
            AutoAttackToggle.isOn = state;
        }

        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
