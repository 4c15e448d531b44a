using System;
using UnityEngine;
using UnityEngine.UI;

namespace Patterns.Portable.UI.Buttons
{
    /// <summary>
    /// A button with an on/off look (e.g. a tab): the active object shows while it is toggled on.
    /// Taps are reported to OnClick, so a GameButtonGroup can switch it.
    /// </summary>
    public class GameButton : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private GameObject _activeState;
        [SerializeField] private GameObject _inactiveState;

        public event Action<GameButton> OnClick;

        public Button Button
        {
            get
            {
                if (_button == null)
                {
                    _button = GetComponent<Button>();
                }
                return _button;
            }
        }

        private void Awake()
        {
            if (Button != null)
            {
                Button.onClick.AddListener(Click);
            }
        }

        public void Click()
        {
            OnClick?.Invoke(this);
        }

        public void SetToggle(bool state)
        {
            if (_activeState) _activeState.SetActive(state);
            if (_inactiveState) _inactiveState.SetActive(!state);
        }
    }
}
