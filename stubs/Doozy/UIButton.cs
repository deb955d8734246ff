// Stands in for Doozy UI (Doozy.Engine.UI): UIButton and UIToggle.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Doozy.Engine.UI
{
    [Serializable]
    public class UIButtonBehavior
    {
        public UIAction OnTrigger = new UIAction();
    }

    [RequireComponent(typeof(RectTransform))]
    public class UIButton : MonoBehaviour
    {
        public UIButtonBehavior OnClick = new UIButtonBehavior();
        public UIButtonBehavior OnPointerDown = new UIButtonBehavior();
        public UIButtonBehavior OnPointerUp = new UIButtonBehavior();
        public Text TextLabel;
        [SerializeField] bool m_Interactable = true;

        public bool Interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public RectTransform RectTransform { get { return GetComponent<RectTransform>(); } }

        public void EnableButton()
        {
            Interactable = true;
        }

        public void DisableButton()
        {
            Interactable = false;
        }

        // A click as a tap gives it; a disabled button ignores it.
        public void ExecuteClick(bool debug = false)
        {
            if (Interactable)
                OnClick.OnTrigger.Invoke(gameObject);
        }

        // Writes TextLabel, or the first Text below the button when none is set.
        public void SetLabelText(string text)
        {
            Text label = TextLabel != null ? TextLabel : GetComponentInChildren<Text>();
            if (label != null)
                label.text = text;
        }
    }

    // OnToggleOn and OnToggleOff run when the state changes.
    [RequireComponent(typeof(RectTransform))]
    public class UIToggle : MonoBehaviour
    {
        public UIAction OnToggleOn = new UIAction();
        public UIAction OnToggleOff = new UIAction();
        [SerializeField] bool m_IsOn = true;

        public bool IsOn { get { return m_IsOn; } }

        public void ToggleOn()
        {
            if (m_IsOn)
                return;
            m_IsOn = true;
            OnToggleOn.Event.Invoke();
        }

        public void ToggleOff()
        {
            if (!m_IsOn)
                return;
            m_IsOn = false;
            OnToggleOff.Event.Invoke();
        }
    }
}
