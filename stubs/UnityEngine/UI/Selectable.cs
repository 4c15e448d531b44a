// Stand-in for Unity's UnityEngine.UI Selectable, Button, Toggle, Slider and InputField (hold values, raise their events).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public virtual bool IsInteractable() => interactable;
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    /// <summary>A tap (pointer click) on an active, interactable button raises onClick.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    /// <summary>Setting isOn to a new value raises onValueChanged; a tap flips it.</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        bool _isOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => _isOn;
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    /// <summary>value is kept within minValue..maxValue (rounded when wholeNumbers); a change raises onValueChanged.</summary>
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float _min, _max = 1f, _value;
        bool _whole;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get => _min; set { _min = value; Set(_value); } }
        public float maxValue { get => _max; set { _max = value; Set(_value); } }
        public bool wholeNumbers { get => _whole; set { _whole = value; Set(_value); } }
        public virtual float value { get => _value; set => Set(value); }

        void Set(float input)
        {
            float v = _min <= _max ? Mathf.Clamp(input, _min, _max) : Mathf.Clamp(input, _max, _min);
            if (_whole) v = Mathf.Round(v);
            if (v == _value) return;
            _value = v;
            onValueChanged.Invoke(v);
        }
    }

    /// <summary>Setting text to a new value raises onValueChanged; onEndEdit is raised by whoever ends the edit.</summary>
    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        string _text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get => _text;
            set { value ??= ""; if (_text == value) return; _text = value; onValueChanged.Invoke(value); }
        }
    }
}
