/*
 * Base game event with empty hooks; InCondition returns false unless a subclass overrides it, as
 * GlobalMapGameEvent does.
 */
using UnityEngine;
using System;

namespace Game
{
    public class SimpleGameEvent : MonoBehaviour
    {
        public DateTime EndTime;
        public GameEvents EventName;

        public virtual void SetActive(bool state)
        {
        }

        public virtual bool InCondition()
        {
            return false;
        }

        public void EnterAction()
        {
        }
        public void ExitAction()
        {
        }
    }
}
