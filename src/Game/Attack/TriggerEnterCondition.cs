using Patterns.Portable.GameConditions;
using UnityEngine;

namespace Game.Attack
{
    /// <summary>
    /// A trigger collider condition: a collider that enters it, lies on CollisionLayer and has
    /// Tag (when one is set) is reported through OnCall (the collider) and OnHitTransform (its
    /// transform).
    /// </summary>
    public class TriggerEnterCondition : ColliderCondition
    {
        private void OnTriggerEnter(Collider other)
        {
            if (other == null || !IsAnyEventActive)
            {
                return;
            }
            if ((CollisionLayer.value & (1 << other.gameObject.layer)) == 0)
            {
                return;
            }
            if (!string.IsNullOrEmpty(Tag) && !other.CompareTag(Tag))
            {
                return;
            }

            OnCallWrap(other);
            OnCallTransformWrap(other.transform);
        }
    }
}
