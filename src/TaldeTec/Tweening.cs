using System;
using System.Collections;
using UnityEngine;

namespace TaldeTec
{
    /// <summary>
    /// Coroutines that move a value from start to end over a number of seconds of frame time.
    /// </summary>
    public static class Tweening
    {
        public static IEnumerator UIFade(CanvasGroup group, float from, float to, float seconds, Easing easing)
        {
            return Action((float t) =>
            {
                float eased = easing == Easing.EASE_QUAD_IN ? t * t : t;
                group.alpha = from * (1f - eased) + to * eased;
            }, seconds);
        }

        /// <summary>
        /// Calls the action with t from 0 towards 1 once a frame, and with exactly 1 at the end.
        /// </summary>
        public static IEnumerator Action(Action<float> action, float seconds)
        {
            for (float time = 0f; time < seconds; time += Time.deltaTime)
            {
                action(time / seconds);
                yield return null;
            }
            action(1f);
        }
    }

    public enum Easing
    {
        EASE_QUAD_IN,
    }
}
