using System;
using System.Collections.Generic;
using Patterns.Modularity;
using Patterns.Portable.UI.UISlot.Modules;
using UnityEngine;
using UnityEngine.UI;

namespace Patterns.Portable.UI.UISlot
{
    /// <summary>
    /// A reusable UI cell: a text, an icon, a background, a button, the data it stands for and the
    /// callback a tap runs with that data. Extra parts are UIModules found on the slot and its
    /// children, or added on demand by FirstOrCreate.
    /// </summary>
    public class SimpleUISlot : MonoListManager<UIModule>
    {
        [SerializeField] private Text _text;
        public Image SlotImage;
        [SerializeField] private Image _background;
        public Button _button;

        private Action<SimpleUISlot, object> _callback;
        private bool _modulesCollected;

        /// <summary>
        /// The data given with the callback; null for an empty slot.
        /// </summary>
        public object OnClickData { get; private set; }

        public bool IsEmpty
        {
            get { return OnClickData == null; }
        }

        public string Text
        {
            get { return _text ? _text.text : null; }
        }

        public Color BackdroundColor
        {
            get { return _background ? _background.color : Color.clear; }
            set
            {
                if (_background)
                {
                    _background.color = value;
                }
            }
        }

        private void Awake()
        {
            if (_button == null)
            {
                _button = GetComponent<Button>();
            }
            if (_button != null)
            {
                _button.onClick.AddListener(Click);
            }
            CollectModules();
        }

        #region Content

        /// <summary>
        /// Sets text, icon and icon colour at once; a default colour means white, a null icon hides
        /// the image.
        /// </summary>
        public void Init(string text, Sprite icon = null, Color color = default(Color))
        {
            SetText(text);
            SetIcon(icon);
            SetIconColor(color == default(Color) ? Color.white : color);
        }

        public void SetText(string text)
        {
            if (_text)
            {
                _text.enabled = !string.IsNullOrEmpty(text);
                _text.text = text;
            }
        }

        public void SetTextColor(Color color)
        {
            if (_text)
            {
                _text.color = color;
            }
        }

        public void SetIcon(Sprite icon)
        {
            if (SlotImage)
            {
                SlotImage.sprite = icon;
                SlotImage.enabled = icon != null;
            }
        }

        public void SetIconColor(Color color)
        {
            if (SlotImage)
            {
                SlotImage.color = color;
            }
        }

        public void SetInteractable(bool state)
        {
            if (_button)
            {
                _button.interactable = state;
            }
        }

        /// <summary>
        /// A null callback leaves the slot inert but still holding the data.
        /// </summary>
        public void SetCallback(Action<SimpleUISlot, object> callback, object data = null)
        {
            _callback = callback;
            OnClickData = data;
        }

        /// <summary>
        /// Empties the slot and all its modules.
        /// </summary>
        public void Clear()
        {
            SetText(string.Empty);
            SetIcon(null);
            SetIconColor(Color.white);
            SetTextColor(Color.white);
            SetInteractable(true);
            _callback = null;
            OnClickData = null;

            CollectModules();
            foreach (var module in _modules)
            {
                if (module != null)
                {
                    module.Clear();
                }
            }
        }

        #endregion

        #region Click

        /// <summary>
        /// A tap: runs the callback, after asking first when a ConfirmationUIModule wants that.
        /// </summary>
        public void Click()
        {
            if (_callback == null)
            {
                return;
            }
            var confirmation = FirstOrDefault<ConfirmationUIModule>();
            if (confirmation != null && confirmation.DoAsk)
            {
                confirmation.Ask(InvokeCallback);
                return;
            }
            InvokeCallback();
        }

        private void InvokeCallback()
        {
            _callback?.Invoke(this, OnClickData);
        }

        #endregion

        #region Modules

        public override TTarget FirstOrDefault<TTarget>(Func<UIModule, bool> predicate = null)
        {
            CollectModules();
            foreach (var module in _modules)
            {
                if (module is TTarget && (predicate == null || predicate(module)))
                {
                    return (TTarget)module;
                }
            }
            return default(TTarget);
        }

        public override TTarget Create<TTarget>()
        {
            var module = gameObject.AddComponent<TTarget>();
            module.Initialize(this);
            return module;
        }

        public override void Destroy<TTarget>()
        {
            var module = FirstOrDefault<TTarget>();
            if (module != null)
            {
                _modules.Remove(module);
                Destroy(module);
            }
        }

        /// <summary>
        /// Takes the modules of this slot and of its children, leaving those that belong to a
        /// nested slot.
        /// </summary>
        private void CollectModules()
        {
            if (_modulesCollected)
            {
                return;
            }
            _modulesCollected = true;
            foreach (var module in GetComponentsInChildren<UIModule>(true))
            {
                if (OwnerOf(module) == this && !_modules.Contains(module))
                {
                    module.Initialize(this);
                    _modules.Add(module);
                }
            }
        }

        private static SimpleUISlot OwnerOf(Component module)
        {
            var current = module.transform;
            while (current != null)
            {
                var slot = current.GetComponent<SimpleUISlot>();
                if (slot != null)
                {
                    return slot;
                }
                current = current.parent;
            }
            return null;
        }

        #endregion
    }
}
