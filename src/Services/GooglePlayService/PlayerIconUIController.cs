/*
 * Shows the player's profile picture in a UI Image. On Start, if already connected, it uses the
 * cached player or fetches one. While enabled, it fetches again each time authentication reports
 * success. Both paths end in CheckPlayerIcon, which requests the icon only when none is cached.
 * ProcessIcon then assigns the sprite and turns the image on.
 */
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UIController;
using SA.Android.GMS.Games;
using UnityEngine;
using UnityEngine.UI;

namespace Services.GooglePlayService
{
    public class PlayerIconUIController : UIController
    {
        [SerializeField]
        private Image _playerImage;

        protected void Start()
        {
            if (AuthenticationManager.Instance.Behaviour.IsConnected)
            {
                if (PlayerDataManager.Player == null)
                {
                    PlayerDataManager.Connect(CheckPlayerIcon);
                }
                else
                {
                    CheckPlayerIcon(PlayerDataManager.Player);
                }
            }
        }

        #region Listening

        protected override void OnEnable() {
            AbstractAuthenticationBehaviour.OnConnectResult += ListenConnectResult;
        }

        protected override void OnDisable() {
            AbstractAuthenticationBehaviour.OnConnectResult -= ListenConnectResult;
        }


        public void ListenConnectResult(bool state) {
            if (state) {
                PlayerDataManager.Connect(CheckPlayerIcon);
            }
        }

        #endregion

        public void CheckPlayerIcon(AN_Player player) {
            if (PlayerDataManager.PlayerIcon == null) {
                PlayerDataManager.LoadIcon(player, ProcessIcon);
            }
        }

        private void ProcessIcon(Sprite icon) {
            _playerImage.sprite = icon;
            // The image is turned on only once a sprite arrives, so it can stay hidden until then.
            _playerImage.enabled = true;
        }
    }
}
