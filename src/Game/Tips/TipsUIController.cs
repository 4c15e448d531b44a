/*
 * Shows or hides a single tip panel and writes the tip's localized text into it.
 */
using Patterns.Portable.UI.UIController;
using Plugins.SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tips
{
    public class TipsUIController : UIController
    {
        [SerializeField]
        private GameObject _panel;
        [SerializeField][Header("Nullable")]
        private Text _tipText;
        [SerializeField][Header("Nullable")] 
        private Image _background;
        [SerializeField][Header("Nullable")] 
        private Image _border;
        
        public void SetTip(GameTip msg)
        {
            if (msg == null)
            {
                SetActive(false);
                return;
            }
            SetActive(true);
            // Falls back to the raw message when the localized lookup returns an empty string.
            _tipText.text = LocalizationManager.GetTip(msg.Message) == string.Empty ? 
                msg.Message : 
                LocalizationManager.GetTip(msg.Message);
            _tipText.color = Color.white;
        }

        public override void SetActive(bool state = false)
        {
            _panel.SetActive(state);
            // Only the panel is required; each optional graphic is toggled only when it is
            // assigned.
            if (_background) _background.enabled = state;
            if (_border) _border.enabled = state;
            if (_tipText) _tipText.enabled = state;
        }
    }
}
