/*
 * Builds a menu of pooled buttons and labels, one pair per interactable, and picks among them by
 * input position. SetActiveButton highlights the button closest to the input and ClickActiveButton
 * uses that button's interactable; both do nothing while the menu is empty. Clear returns
 * everything to the pool.
 */
using Game.Interaction;
using Patterns.Portable.Extensions;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UIController;
using Patterns.Portable.UI.UISlot;
using System.Collections.Generic;
using Systems.Pool;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Use
{
    public class SmartUseUIController : UIController
    {
        [SerializeField]
        private Transform _backgroundsRoot;
        [SerializeField]
        private SimpleUISlot _backgroundPrefab;
        [SerializeField]
        private Transform _optionsRoot;
        [SerializeField]
        private Text _optionPrefab;

        private readonly List<SimpleUISlot> _spawnedButtons = new List<SimpleUISlot>();
        private readonly List<Text> _spawnedTexts = new List<Text>();

        public void SetActiveButton(Vector3 input)
        {
            if (_spawnedButtons.Count == 0)
            {
                return;
            }
            // The input is treated as a point in the background root's local space and converted
            // to world space before being compared with the buttons.
            input = _backgroundsRoot.TransformPoint(input);

            var closest = input.Closest(_spawnedButtons.ToArray());
            foreach (var slot in _spawnedButtons)
            {
                if (closest != slot)
                {
                    // Every other button is deselected on each call so only the closest keeps the
                    // selected look.
                    slot._button.OnDeselect(null);
                }
            }
            closest._button.OnSelect(null);
        }

        public void ClickActiveButton(Vector3 input)
        {
            if (_spawnedButtons.Count == 0)
            {
                return;
            }
            input = _backgroundsRoot.TransformPoint(input);

            var closest = input.Closest(_spawnedButtons.ToArray());
            closest.Click();
        }

        public void Initialize(params IInteractable[] options)
        {
            // Clearing first means repeated calls replace the menu rather than adding to it.
            Clear();
            foreach (var item in options)
            {
                var spawned = SmartPool.Instance.Spawn(_backgroundPrefab);
                spawned.transform.SetParent(_backgroundsRoot);
                // Reset after parenting, since SetParent keeps the world transform and could leave
                // a pooled object with a different local scale.
                spawned.transform.localScale = Vector3.one;
                // The interactable is handed to the slot with the callback and comes back as o, so
                // a click uses the option this button was made for.
                spawned.SetCallback((s, o) => ScreenUseController.Instance.Use(o as IInteractable), item);
                _spawnedButtons.Add(spawned);

                var spawnedtext = SmartPool.Instance.Spawn(_optionPrefab);
                spawnedtext.transform.SetParent(_optionsRoot);
                spawnedtext.transform.localScale = Vector3.one;
                spawnedtext.text = item.MenuName;
                _spawnedTexts.Add(spawnedtext);
            }
        }

        [ContextMenu("Clear")]
        public void Clear()
        {
            foreach (var item in _spawnedButtons)
            {
                SmartPool.Instance.Despawn(item.gameObject);
            }
            _spawnedButtons.Clear();
            foreach (var item in _spawnedTexts)
            {
                SmartPool.Instance.Despawn(item.gameObject);
            }
            _spawnedTexts.Clear();
        }
    }
}
