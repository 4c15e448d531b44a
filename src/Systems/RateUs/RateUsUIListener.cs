/*
 * Forwards a UI event to RateUsManager, whose checks decide whether the prompt opens.
 */
using UnityEngine;

namespace Systems.RateUs
{
    public class RateUsUIListener : MonoBehaviour
    {
        public void Show()
        {
            RateUsManager.Instance.Show();
        }
    }
}
