/*
 * Sets the day cycle's Percents to a serialized value at start, waiting frame by frame for the
 * DayCycleManager singleton if it does not exist yet.
 */
using System.Collections;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Game.DayCycle
{
    public class SetDayTime : MonoBehaviour
    {
        [SerializeField] private bool SetOnStart = true;

        /// <summary>
        /// Fraction of the day written to DayCycle.Percents, 0.72 by default.
        /// </summary>
        [SerializeField] private float DayTimePercents = 0.72f;

        private void Start()
        {
            if (!SetOnStart)
                return;

            if (SingletonMono<DayCycleManager>.Instance)
                SingletonMono<DayCycleManager>.Instance.DayCycle.Percents = DayTimePercents;
            else
                StartCoroutine(SetGameTime(DayTimePercents));
        }

        private IEnumerator SetGameTime(float time)
        {
            // Checks once per frame and keeps waiting as long as no manager appears.
            while (!SingletonMono<DayCycleManager>.Instance)
            {
                yield return null;
            }

            SingletonMono<DayCycleManager>.Instance.DayCycle.Percents = time;
        }
    }
}
