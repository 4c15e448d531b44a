/*
 * Holds two input modules. One turns the E key into activating SmartUseController. The other,
 * UserControl, watches the on-screen Attack button and reports each release as a click or a long
 * click with the touch position.
 */
using System;
using Game.Use;
using Game.Player.Input;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Game.Player.Input
{
    [Serializable]
    public class UseInputModule : InputModule
    {
        public UseInputModule(PersonInput entity) : base(entity)
        {
        }

        public override void Execute()
        {
            // Only ever sets IsActive to true.
            if (UnityEngine.Input.GetKeyDown(KeyCode.E))
                SingletonMono<SmartUseController>.Instance.IsActive = true;
        }
    }
}

/// <summary>
/// A zero position marks that no touch is in progress, and a zero start time marks that no press
/// has been timed.
/// </summary>
public class UserControl : Game.Player.Input.InputModule
{
    private float touchTime = 0f;
    public const float touchTimeDelta = 0.17f;

    public const string ScreenTouchButtonName = "Attack";

    [SerializeField]
    private Vector3 _touchPossition = Vector3.zero;

    public UserControl(PersonInput entity) : base(entity)
    {
    }

    #region ControlEvents

    public static event Action<Vector3> OnClicked;
    public static event Action<Vector3> OnLongClick;

    #endregion

    public override void Execute()
    {
        if (Patterns.Portable.CNControls.Scripts.CnInputSystem.CnInputManager.GetButton(ScreenTouchButtonName))
        {
            // The start time is taken on the first held frame only.
            if (touchTime == 0f)
                touchTime = Time.time;

            _touchPossition = Patterns.Portable.CNControls.Scripts.CnInputSystem.CnInputManager.GetButtonPossition(ScreenTouchButtonName);
        }
        else if (_touchPossition == Vector3.zero)
        {
            // Not held and nothing stored, so the start time is reset.
            touchTime = 0f;
        }

        if (_touchPossition != Vector3.zero && Patterns.Portable.CNControls.Scripts.CnInputSystem.CnInputManager.GetButtonUp(ScreenTouchButtonName))
        {
            // A release counts as a click when it comes within 0.17 seconds plus one frame's
            // delta. Pressed at 10.00 and released at 10.15 with deltaTime 0.016 is a click, since
            // 10.186 is later; released at 10.30 is a long click.
            if (touchTime + touchTimeDelta + Time.deltaTime > Time.time)
            {
                OnClicked?.Invoke(_touchPossition);

            }
            else
                OnLongClick?.Invoke(_touchPossition);

            // Both are reset so the next press starts a new measurement.
            _touchPossition = Vector3.zero;
            touchTime = 0f;
        }
    }
}
