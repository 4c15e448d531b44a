using System;
using UnityEngine;

namespace Game.Attack
{
    /// <summary>
    /// Turns the invulnerable part of a clip (a roll, a dive) into OnInvulChangeActive.
    /// </summary>
    public class InvulAnimatorListener : MonoBehaviour
    {
        public event Action<bool> OnInvulChangeActive;

        /// <summary>
        /// Animation event: invulnerability starts.
        /// </summary>
        public void InvulStart()
        {
            SetInvul(true);
        }

        /// <summary>
        /// Animation event: invulnerability ends.
        /// </summary>
        public void InvulEnd()
        {
            SetInvul(false);
        }

        public void SetInvul(bool state)
        {
            OnInvulChangeActive?.Invoke(state);
        }
    }
}
