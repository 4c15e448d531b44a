using System;
using UnityEngine;

namespace Game.Attack
{
    /// <summary>
    /// Sits beside an Animator and turns the attack clips' animation events into
    /// OnAttackChangeActive: true with the attack's collider index when the hit window opens,
    /// false when it closes.
    /// </summary>
    public class AttackAnimatorListener : MonoBehaviour
    {
        public event Action<bool, int> OnAttackChangeActive;

        /// <summary>
        /// Animation event: the hit window of attack collider i opens.
        /// </summary>
        public void AttackStart(int i)
        {
            SetAttackActive(true, i);
        }

        /// <summary>
        /// Animation event: the hit window of attack collider i closes.
        /// </summary>
        public void AttackEnd(int i)
        {
            SetAttackActive(false, i);
        }

        public void SetAttackActive(bool state, int i)
        {
            OnAttackChangeActive?.Invoke(state, i);
        }
    }
}
