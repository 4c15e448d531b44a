/*
 * Labels a world-space pointer marker. Init points the canvas at the map input camera and hides
 * the title. SetTitle and SetIcon show the text or sprite they are given, and hide that element
 * instead when passed null or an empty string.
 */
using Patterns.Portable.Cameras;
using Patterns.Portable.Singletons;
using Game.GlobalMap;
using Services.Analytics;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
	public class PointerUIController : MonoBehaviour
	{
		public Canvas canvas;
		public Image pointerImage;
		public Text title;
		public LookAt lookAt;
		public void Init()
		{
			canvas.worldCamera = MapInputManager.Instance.camera;
			SetTitle();
		}

		public void SetTitle(string data = null)
		{
			if (string.IsNullOrEmpty(data))
			{
				title.enabled = false;
				return;
			}

			title.enabled = true;
			title.text = data;
		}

		public void SetIcon(Sprite sprite = null)
		{
			if (sprite == null)
			{
				pointerImage.enabled = false;
				return;
			}
			
			pointerImage.enabled = true;
			pointerImage.sprite = sprite;

		}
	}
}
