// Stands in for the Unity engine: ParticleSystem, playing for its duration or looping (no particles are drawn).
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem m_System;

            public bool loop { get { return m_System.m_Looping; } set { m_System.SetLoop(value); } }
        }

        [SerializeField] bool m_Looping = true;
        [SerializeField] float m_Duration = 5f;
        bool m_Playing;
        float m_StartTime;
        float m_EndTime;

        public MainModule main { get { return new MainModule { m_System = this }; } }

        // A system that does not loop stops by itself at the end of its cycle.
        public bool isPlaying { get { return m_Playing && Time.time < m_EndTime; } }

        public void Play()
        {
            if (isPlaying)
                return;
            m_Playing = true;
            m_StartTime = Time.time;
            m_EndTime = m_Looping ? float.PositiveInfinity : m_StartTime + m_Duration;
        }

        public void Stop() { m_Playing = false; }

        // Turning looping off lets the cycle under way finish.
        void SetLoop(bool value)
        {
            m_Looping = value;
            if (!isPlaying)
                return;
            float cycles = (float)Math.Floor((Time.time - m_StartTime) / m_Duration) + 1f;
            m_EndTime = value ? float.PositiveInfinity : m_StartTime + cycles * m_Duration;
        }

        internal override void StandInDisable() { Stop(); }
    }
}
