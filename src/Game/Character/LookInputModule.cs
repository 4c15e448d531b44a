/*
 * Reads the look axes each frame and passes a scaled delta to the player's HumanoidController.
 * Sensitivity is BaseSensitivity plus an additive part. That part is taken from the settings at
 * construction and kept current through SettingsController's static change event.
 */
using System;
using Patterns.Portable.CNControls.Scripts.CnInputSystem;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Game.Character
{
    [Serializable]
    public class LookInputModule : Player.Input.InputModule
    {
        public float AdditiveSensitivity;

        public string LookAxisX = "Mouse X";
        public string LookAxisY = "Mouse Y";

        public float BaseSensitivity = 0.1f;
        public Vector2 Look = Vector2.zero;

        /// <summary>
        /// Subscribes to a static event, so the module stays reachable and its finalizer can't run
        /// while that event holds it; PersonInput releases it when the player is destroyed.
        /// </summary>
        public LookInputModule(Player.Input.PersonInput entity) : base(entity)
        {
            SettingsController.OnSensitivityChange += ChangeSensitivity;

            // Without a settings instance yet, the additive part stays 0 until the first change
            // event arrives.
            if(AutoMonoSingleton<SettingsController>.HasInstance)
                AdditiveSensitivity = AutoMonoSingleton<SettingsController>.Instance.SettingsCurrent.Sensitivity;
        }

        public float LookSensitivity => BaseSensitivity + AdditiveSensitivity;

        internal void ChangeSensitivity(float value)
        {
            AdditiveSensitivity = value;
        }

        ~LookInputModule()
        {
            SettingsController.OnSensitivityChange -= ChangeSensitivity;
        }

        public override void Execute()
        {
            if (!Entity._controller)
                return;

            // X is scaled by 16 and Y by 9 before sensitivity and frame time are applied. An axis
            // of 1 with sensitivity 0.5 and deltaTime 0.02 gives 0.16 horizontally and 0.09
            // vertically.
            Look.x = CnInputManager.GetAxis(LookAxisX) * 16 * LookSensitivity * Time.deltaTime;
            Look.y = CnInputManager.GetAxis(LookAxisY) * 9 * LookSensitivity * Time.deltaTime;

            Entity._controller.LookDelta(Look.x, Look.y);
        }
    }
}
