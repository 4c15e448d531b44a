/*
 * Settings screen that loads current values from SettingsController when it is enabled, and passes
 * each control change back to it. Play returns to the game canvas and saves, and SetDefaults
 * resets and then saves. The individual setters call no Save here, so their changes are saved only
 * through one of those two.
 */
using Patterns;
using Patterns.Portable.UI.UIController;
using Patterns.Portable.Singletons;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
	public class SettingsUIController : UIController
	{
		[SerializeField]
		private Toggle soundToggle;
		[SerializeField]
		private Toggle hintsToggle;
		[SerializeField]
		private Slider sensitivitySlider;
		[SerializeField]
		private Slider graphicsQualitySlider;

		protected override void OnEnable()
		{
			if (soundToggle)
			{
				soundToggle.isOn = SettingsController.Instance.SettingsCurrent.Sound;
			}
			
			if (sensitivitySlider)
			{
				sensitivitySlider.value = SettingsController.Instance.SettingsCurrent.Sensitivity;
			}
			
			if (graphicsQualitySlider)
			{
				graphicsQualitySlider.value = SettingsController.Instance.SettingsCurrent.GraphicsQuality;
			}
		}

		public void Play()
		{
			GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);
			SettingsController.Instance.Save();
		}

		public void SetAutOResolution(Toggle golle)
		{
			// The auto-resolution flag is stored on ResolutionManager, not on SettingsController,
			// so Save here does not pass through it.
			ResolutionManager.IsAutoEnabled = golle.isOn;
		}

		public void SetSensitivity(Slider slider)
		{
			SettingsController.Instance.SetSensitivity(slider.value);
		}
		public void SetDefaults()
		{
			SettingsController.Instance.SetDefaults();
			SettingsController.Instance.Save();
		}

		public void SetSound(Toggle toggleSpriteSwap)
		{
			SettingsController.Instance.SetSound(toggleSpriteSwap.isOn);
		}

		public void SetGraphicLevel(Slider slider)
		{
			// The slider value is truncated to an int, so 2.7 becomes graphics level 2.
			int value = (int)slider.value;
			
			SettingsController.Instance.SetGraphic(value);
		}
	}
}
