/*
 * Coroutine bodies for StartCoroutine that run one-shot actions after a scaled or unscaled delay,
 * or call actions repeatedly with a progress fraction.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Patterns.Portable.Extensions
{
    public static class CoroutineExtensions
    {
        public static IEnumerator DelayedAction(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        public static IEnumerator DelayedActionRealtime(float seconds, Action action)
        {
            yield return new WaitForSecondsRealtime(seconds);
            action();
        }

        /// <summary>
        /// Calls func once per frame with elapsed/time, starting at 0. The extra deltaTime in the
        /// bound lets the last call reach about 1: time 1 at a steady deltaTime of 0.5 gives 0, 0.5
        /// and 1.
        /// </summary>
        public static IEnumerator CycledAction(float time, Action<float> func)
        {
            for (float i = 0; i < time + Time.deltaTime; i += Time.deltaTime)
            {
                yield return null;
                func(i/time);
            }
        }

        public static IEnumerator CycledAction(float delay, float cycleLength, Action<float> func)
        {
            
            yield return new WaitForSeconds(delay);
            
            for (float i = 0; i < cycleLength + Time.deltaTime; i += Time.deltaTime)
            {
                yield return null;
                func(i/cycleLength);
            }
        }

        /// <summary>
        /// Steps every 0.1 real seconds, so the first value is 0.1/time; a time of 0.5 gives about
        /// 0.2, 0.4 and so on up to 1.
        /// </summary>
        public static IEnumerator CycledActionRealtime(float time, Action<float> func)
        {
            for (float i = 0; i < time;)
            {
                yield return new WaitForSecondsRealtime(.1f);
                i += .1f;
                func(i/time);
            }
        }
    }
}
