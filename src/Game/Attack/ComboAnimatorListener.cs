using System;
using UnityEngine;

namespace Game.Attack
{
    /// <summary>
    /// Turns the combo window of the attack clips into OnAttackComboChange: true while a second
    /// press may chain the next hit, false once the window closes.
    /// </summary>
    public class ComboAnimatorListener : MonoBehaviour
    {
        public event Action<bool> OnAttackComboChange;

        public bool IsComboOpen { get; private set; }

        /// <summary>
        /// Animation event: the combo window opens.
        /// </summary>
        public void ComboStart()
        {
            SetCombo(true);
        }

        /// <summary>
        /// Animation event: the combo window closes.
        /// </summary>
        public void ComboEnd()
        {
            SetCombo(false);
        }

        public void SetCombo(bool state)
        {
            if (IsComboOpen == state)
            {
                return;
            }
            IsComboOpen = state;
            OnAttackComboChange?.Invoke(state);
        }
    }
}
