using UnityEngine;

namespace Patterns.Portable.GameConditions
{
    /// <summary>
    /// A condition on a trigger collider: a collider that enters it, lies on CollisionLayer and has
    /// Tag (when one is set) is reported through OnCall (the collider) and OnHitTransform (its
    /// transform). SetActive switches this object's colliders.
    /// </summary>
    public class TriggerCondition : AbstractCondition
    {
        public override void SetActive(bool state)
        {
            foreach (var col in GetComponents<Collider>())
            {
                col.enabled = state;
            }
        }

        private void OnTriggerEnter(Collider other)
        {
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
