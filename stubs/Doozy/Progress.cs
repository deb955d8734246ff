// Stands in for Doozy UI (Doozy.Engine.Progress): Progressor and the text that shows its value.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Doozy.Engine.Progress
{
    public enum TargetProgress
    {
        Progress
    }

    // Holds a value between a minimum and a maximum and passes it to its targets at once.
    public class Progressor : MonoBehaviour
    {
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;
        public List<ProgressTarget> ProgressTargets = new List<ProgressTarget>();

        public float Value { get { return m_Value; } }

        // Where the value stands between minimum and maximum, 0 to 1.
        public float Progress
        {
            get { return m_MaxValue > m_MinValue ? Mathf.Clamp01((m_Value - m_MinValue) / (m_MaxValue - m_MinValue)) : 0f; }
        }

        public void SetMin(float value)
        {
            m_MinValue = value;
            UpdateProgress();
        }

        public void SetMax(float value)
        {
            m_MaxValue = value;
            UpdateProgress();
        }

        public void SetValue(float value)
        {
            m_Value = m_MaxValue > m_MinValue ? Mathf.Clamp(value, m_MinValue, m_MaxValue) : m_MinValue;
            UpdateProgress();
        }

        public void SetProgress(float progress)
        {
            SetValue(m_MinValue + (m_MaxValue - m_MinValue) * Mathf.Clamp01(progress));
        }

        public float GetProgress(TargetProgress targetProgress)
        {
            return Progress;
        }

        public void UpdateProgress()
        {
            foreach (ProgressTarget target in ProgressTargets)
            {
                if (target != null)
                    target.UpdateTarget(this);
            }
        }
    }

    public abstract class ProgressTarget : MonoBehaviour
    {
        public abstract void UpdateTarget(Progressor progressor);
    }

    // Shows the value as a whole number (or, with Percentage, the progress in percent) followed by Suffix.
    public class ProgressTargetText : ProgressTarget
    {
        public Text Text;
        public string Suffix = "";
        public bool Percentage;

        public override void UpdateTarget(Progressor progressor)
        {
            if (Text == null)
                return;
            float shown = Percentage ? progressor.Progress * 100f : progressor.Value;
            Text.text = Mathf.RoundToInt(shown) + Suffix;
        }
    }
}
