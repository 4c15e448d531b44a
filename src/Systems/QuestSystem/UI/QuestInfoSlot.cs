/*
 * A pooled UI slot that shows a reward's count text and the sprite looked up from a sprite name,
 * and hands its game object back to SmartPool when despawned.
 */
using UnityEngine;
using UnityEngine.UI;
using Patterns.Portable.Singletons;
using Game.Constants;
using Game.Character;
using Systems.Pool;

namespace Systems.QuestSystem.UI
{
    public class QuestInfoSlot : MonoBehaviour
    {
		[SerializeField]
        private Image _image;
        [SerializeField]
        private Text _countText;

        private int count;
        private string _spriteName;


		public void InitializeSlot(string reward, string spriteName)
		{
			_spriteName = spriteName;
			// The count text is optional, but the image must be assigned, since the sprite is set
			// without a null check.
			if (_countText != null)
				_countText.text = reward;
			_image.sprite = GameConveter.ToSprite(spriteName);
		}

		public void SetActive()
		{   
		}

		/// <summary>
		/// Returns the slot to the pool instead of destroying it, so a later InitializeSlot can
		/// reuse it.
		/// </summary>
		public void Despawn()
		{
			SmartPool.Instance.Despawn(gameObject);
		}
    }
}
