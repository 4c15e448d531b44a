/*
 * Menu entry that lets the player mount or dismount a tamed, living creature's RideModule. Use
 * branches on IsRidable. When the seat is free, player input goes to the creature's mover and the
 * player is seated at the ride root. Otherwise input and seat are released. A death handler on the
 * player runs that same release path.
 */
using Game.Interaction;
using Game.Player;
using Transform = UnityEngine.Transform;

namespace Game.Environment.SmartAI.Modules.TameInteraction
{
    public class RideInteractable : InteractableObject<RideModule>
    {
        public override float InteractTime
        {
            get { return 0.3f; }
        }

        public override bool IsActive
        {
            // The first check guards against a destroyed module before the creature's tame and
            // alive state is read.
            get { return Entity && Entity.Entity && Entity.Entity.IsTamed && Entity.Entity.IsAlive; }
        }

        public override string MenuName
        {
            get { return Entity.IsRidable ? "Ride" : "Unride"; }
        }

        public override void Use()
        {
            SetActive(Entity.IsRidable);
        }

        public void ProcessDie(Transform obj)
        {
            SetActive(false);
        }

        private void SetActive(bool state)
        {
            if (state)
            {
                // Input is redirected to the creature's mover, so movement drives the creature
                // while the player is carried along at RideRoot.
                PlayerObject.Instance.Input.SetController(Entity.Entity.Entity.Move);
                Entity.SetActive(PlayerObject.Instance.transform);
                // The controller and player local transforms are reset so the rider sits exactly
                // at the seat's origin.
                PlayerObject.Instance.Input._controller.transform.localPosition = UnityEngine.Vector3.zero;
                PlayerObject.Instance.Input._controller.transform.localRotation = UnityEngine.Quaternion.identity;
                // ClampY stays on only while riding, and the dismount branch clears it again.
                PlayerObject.Instance.Input._controller._targetManager._clamper.ClampY = true;
                PlayerObject.Instance.transform.localRotation = UnityEngine.Quaternion.identity;
                // The dismount branch removes this handler again, so the player's death while
                // riding goes through the same release path.
                PlayerObject.Instance.DamageReciever.OnDie += ProcessDie;
            }
            else
            {
                PlayerObject.Instance.Input.SetController(null);
                Entity.SetActive(null);
                PlayerObject.Instance.Input._controller._targetManager._clamper.ClampY = false;
                PlayerObject.Instance.DamageReciever.OnDie -= ProcessDie;
            }
        }
    }
}
