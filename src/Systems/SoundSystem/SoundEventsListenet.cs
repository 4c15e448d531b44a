/*
 * Plays one-shot clips on a single AudioSource: one when the shop activates and one on a player
 * level-up. Reset fills in the source from the same object when the component is added or reset in
 * the editor. The level value passed to LevelUp is not used.
 */
using UnityEngine;
using Game.Shop;
using Game.Character;
namespace Systems.SoundSystem
{
    public class SoundEventsListenet : MonoBehaviour
    {
        public AudioSource _source;
        public AudioClip _shopAudioClip;
        public AudioClip _playerLevelUpClip;

        private void Reset()
        {
            _source = GetComponent<AudioSource>();
        }

        private void OnEnable()
        {
            ShopManager.OnShopActivate += ListenShop;
            PlayerLevelManager.OnLevelUp += LevelUp;
        }

        private void OnDisable()
        {
            ShopManager.OnShopActivate -= ListenShop;
            PlayerLevelManager.OnLevelUp -= LevelUp;
        }

        private void ListenShop()
        {
            _source.PlayOneShot(_shopAudioClip);
        }

        private void LevelUp(float i)
        {
            _source.PlayOneShot(_playerLevelUpClip);
        }
    }
}
