using UnityEngine;

namespace Game.Interaction.GameInteractables
{
    /// <summary>
    /// Used, it opens by turning on its hinge (its pivot); used again, it closes.
    /// </summary>
    public class DoorInteractable : InteractableObject<MonoBehaviour>
    {
        [SerializeField]
        private float _openAngle = 90;
        [SerializeField]
        private float _turnSpeed = 180;

        private bool _isOpen;
        private Quaternion _closedRotation;

        public override string MenuName => _isOpen ? "Close" : "Open";
        public override float InteractTime => .25f;

        public override void Use()
        {
            _isOpen = !_isOpen;
        }

        void Start()
        {
            _closedRotation = transform.localRotation;
        }

        public override void Update()
        {
            // Turns toward the open or the closed angle at the turn speed, in degrees a second.
            Quaternion target = _isOpen ? _closedRotation * Quaternion.Euler(0, _openAngle, 0) : _closedRotation;
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, target, _turnSpeed * Time.deltaTime);
        }
    }
}
