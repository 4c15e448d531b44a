/*
 * Turns a two-axis on-screen use control into interactions, and Update reads the axes each frame,
 * counting any non-zero value as pressed. When a press starts, the closest interactable either
 * opens a menu of its active options or is used at once. While the control is held, the option
 * nearest the stick is highlighted. On release, that option is clicked and the menu is cleared,
 * and OnUseInput listeners hear each change of the pressed state.
 */
using Game.Interaction;
using Patterns.Portable.CNControls.Scripts.CnInputSystem;
using Patterns.Portable.Singletons;
using System;
using UnityEngine;

namespace Game.Use
{
    public class SmartUseController : SingletonMono<SmartUseController>
    {
        [SerializeField]
        private SmartUseUIController _uiController;

        private const string UseXAxis = "Use X Axis";
        private const string UseYAxis = "Use Y Axis";

        private Vector3 _position;
        private Vector3 _lastPosition;
        private Vector3 _pressPosition;

        public static event Action<bool> OnUseInput;

        public bool _isActive;

        [SerializeField]
        private float minimumDelta = 0.15f;

        private void Reset()
        {
            if (!_uiController)
            {
                _uiController = FindObjectOfType<SmartUseUIController>();
            }
        }

        public void Start()
        {
            _uiController.SetActive(IsActive);
        }

        private void CheckIsActive()
        {
            _position.x = CnInputManager.GetAxis(UseXAxis);
            _position.y = CnInputManager.GetAxis(UseYAxis);

            // Zero is the released state: _pressPosition keeps the first non-zero reading of a
            // press and is reset to zero on release, while _lastPosition keeps the latest reading,
            // which release acts on because _position is already zero by then.
            if (_position != Vector3.zero)
            {
                if (_pressPosition == Vector3.zero)
                {
                    _pressPosition = _position;
                }
                _lastPosition = _position;
            }

            IsActive = _position != Vector3.zero;
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    // The state handlers run before OnUseInput fires, so listeners see the menu
                    // already opened or cleared.
                    ProcessStateChange(value);

                    OnUseInput?.Invoke(_isActive);
                }
            }
        }

        private void Update()
        {
            // Must run first, because a release is detected and handled inside this call, before
            // the frame clears the menu below.
            CheckIsActive();

            if (IsActive)
            {
                var distance = (_pressPosition - _lastPosition).magnitude;
                _uiController.SetActiveButton(_position);
                return;
            }
            _uiController.SetActive(false);
            _uiController.Clear();
        }

        private void ProcessStateChange(bool value)
        {
            if (value)
            {
                ProcessActive();
                return;
            }
            ProcessNotActive();
        }

        private void ProcessActive()
        {
            var interMgr = InteractionTrigger.Instance.Closest as InteractableManagerModule;
            if (interMgr)
            {
                var interactables = interMgr.GetAllActive();
                Debug.Log("ProcessStateChange " + interactables.Length);
                if (interactables.Length > 0)
                {
                    _uiController.SetActive(true);
                    _uiController.Initialize(interactables);
                    return;
                }
            }
            ScreenUseController.Instance.Use(InteractionTrigger.Instance.Closest);
        }

        private void ProcessNotActive()
        {
            // Clicked before Clear, because Clear empties the button list and ClickActiveButton
            // does nothing on an empty list.
            _uiController.ClickActiveButton(_lastPosition);

            _uiController.SetActive(false);
            _uiController.Clear();
            _pressPosition = Vector3.zero;
        }
    }
}
