// Stands in for the Unity engine: Time, advanced by the frame loop.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        static double s_FixedTime;
        static double s_Unscaled;
        static float s_DeltaTime;
        static float s_UnscaledDeltaTime;
        static bool s_InFixedStep;

        public static float time { get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); } }

        // Inside FixedUpdate this is fixedDeltaTime, as in Unity.
        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }

        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }

        /// <summary>
        /// This sums the dt values given to Advance, not the real clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            s_Time = s_FixedTime = s_Unscaled = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_InFixedStep = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }

        internal static void Advance(float dt)
        {
            s_UnscaledDeltaTime = dt;
            s_Unscaled += dt;
            s_DeltaTime = dt * timeScale;
            s_Time += s_DeltaTime;
            frameCount++;
        }

        // Fixed steps catch up with the game time, as many as fit.
        internal static bool NextFixedStep()
        {
            // There is no cap like Unity's maximumDeltaTime, so a long frame runs every fixed step
            // that fits.
            if (fixedDeltaTime <= 0f || s_FixedTime + fixedDeltaTime > s_Time + 1E-06)
                return false;
            s_FixedTime += fixedDeltaTime;
            s_InFixedStep = true;
            return true;
        }

        internal static void EndFixedSteps() { s_InFixedStep = false; }
    }
}
