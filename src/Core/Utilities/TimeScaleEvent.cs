/*
 * Asks for a change of the game's time scale through EventManager: For sets the given scale,
 * Unfreeze goes back to 1. The time scale follows the events it carries.
 */
using UnityEngine;

namespace Core.Utilities
{
    public enum TimeScaleMethods
    {
        For,
        Unfreeze
    }

    public struct TimeScaleEvent
    {
        public TimeScaleMethods TimeScaleMethod;
        public float TimeScale;
        public float Duration;
        public bool Lerp;
        public float LerpSpeed;
        public bool Infinite;

        /// <summary>
        /// One static event is refilled on every Trigger and then sent, so between calls it holds
        /// the values of the last call.
        /// </summary>
        static TimeScaleEvent e;
        static TimeScaleFollower follower;

        public static void Trigger(TimeScaleMethods method, float timeScale, float duration, bool lerp, float lerpSpeed, bool infinite)
        {
            // The follower is created and added as a listener on the first Trigger only; later
            // calls reuse it.
            if (follower == null)
            {
                follower = new TimeScaleFollower();
                EventManager.AddListener(follower);
            }
            e.TimeScaleMethod = method;
            e.TimeScale = timeScale;
            e.Duration = duration;
            e.Lerp = lerp;
            e.LerpSpeed = lerpSpeed;
            e.Infinite = infinite;
            EventManager.TriggerEvent(e);
        }

        /// <summary>
        /// Turns each TimeScaleEvent it receives into a Time.timeScale value.
        /// </summary>
        private class TimeScaleFollower : EventListener<TimeScaleEvent>
        {
            public void OnEvent(TimeScaleEvent timeScaleEvent)
            {
                // For sets the scale at once: Trigger(For, 0.5f, ...) leaves Time.timeScale at
                // 0.5.
                if (timeScaleEvent.TimeScaleMethod == TimeScaleMethods.For)
                {
                    Time.timeScale = timeScaleEvent.TimeScale;
                }
                else
                {
                    // Unfreeze, the only other method, puts time back to normal speed.
                    Time.timeScale = 1;
                }
            }
        }
    }
}
