/*
 * Keeps a set of GameButtons where tapping one marks it as the active toggle and turns the others
 * off. Each member's OnClick is routed to SetActiveToggle, at Awake for serialized members or
 * through Init, and Clear detaches them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Patterns.Portable.UI.Buttons
{
    /// <summary>
    /// Buttons of which one at a time is toggled on; tapping a member toggles it on and the others
    /// off.
    /// </summary>
    public class GameButtonGroup : MonoBehaviour
    {
        [SerializeField] private List<GameButton> _buttons = new List<GameButton>();

        public GameButton ActiveButton { get; private set; }

        public List<GameButton> Buttons
        {
            get { return _buttons; }
        }

        private void Awake()
        {
            foreach (var button in _buttons)
            {
                Subscribe(button);
            }
        }

        /// <summary>
        /// Replaces the members; null entries are skipped.
        /// </summary>
        public void Init(IEnumerable<GameButton> buttons)
        {
            Clear();
            foreach (var button in buttons)
            {
                // Skips nulls and repeats, so a button passed twice is one member and gets one
                // handler.
                if (button != null && !_buttons.Contains(button))
                {
                    _buttons.Add(button);
                    Subscribe(button);
                }
            }
        }

        public void Clear()
        {
            foreach (var button in _buttons)
            {
                if (button != null)
                {
                    button.OnClick -= SetActiveToggle;
                }
            }
            _buttons.Clear();
            ActiveButton = null;
        }

        public void SetActiveToggle(GameButton active)
        {
            ActiveButton = active;
            foreach (var button in _buttons)
            {
                if (button != null)
                {
                    // Compared by reference: a null active button, or one not in the list, turns
                    // every member off.
                    button.SetToggle(button == active);
                }
            }
        }

        private void Subscribe(GameButton button)
        {
            if (button != null)
            {
                // Removing first keeps a single handler per button, e.g. when Awake runs after
                // Init has already subscribed the same buttons.
                button.OnClick -= SetActiveToggle;
                button.OnClick += SetActiveToggle;
            }
        }
    }
}
