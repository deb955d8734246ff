// Stands in for Doozy UI (Doozy.Engine.UI): UIView, its show and hide behaviours, and UIAction.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Doozy.Engine.UI
{
    [Serializable]
    public class UIAction
    {
        public UnityEvent Event = new UnityEvent();
        public List<string> GameEvents = new List<string>();   // sent as GameEventMessages after Event

        internal void Invoke(GameObject source)
        {
            Event.Invoke();
            foreach (string gameEvent in GameEvents.ToArray())
                GameEventMessage.SendEvent(gameEvent, source);
        }
    }

    [Serializable]
    public class Move
    {
        public float StartDelay;
    }

    [Serializable]
    public class UIAnimation
    {
        public Move Move = new Move();
    }

    // OnStart and OnFinished run as a show or hide begins and ends (a show's both at once here).
    [Serializable]
    public class UIViewBehavior
    {
        public UIAnimation Animation = new UIAnimation();
        public UIAction OnStart = new UIAction();
        public UIAction OnFinished = new UIAction();
    }

    // Shows at once; a hide (as its animation would) finishes at the end of the frame, unless a Show
    // comes first. An instant hide finishes at once. As in Doozy, a hidden view keeps its GameObject
    // active (its scripts run); only its own flag says it is hidden. A view whose GameObject is
    // inactive counts as hidden too.
    [RequireComponent(typeof(RectTransform))]
    public class UIView : MonoBehaviour
    {
        public string ViewCategory = "General";
        public string ViewName = "";
        public UIViewBehavior ShowBehavior = new UIViewBehavior();
        public UIViewBehavior HideBehavior = new UIViewBehavior();

        public UIView()
        {
            StandInRegistry<UIView>.Add(this);
        }

        bool m_Hidden, m_Hiding;

        public bool IsVisible { get { return gameObject.activeSelf && !m_Hidden && !m_Hiding; } }

        public bool IsHidden { get { return m_Hidden || !gameObject.activeSelf; } }

        public bool IsHiding { get { return m_Hiding; } }

        // The views of that category and name in the scene, hidden ones included.
        public static List<UIView> GetViews(string viewCategory, string viewName)
        {
            return StandInRegistry<UIView>.Live().FindAll(v => v.ViewCategory == viewCategory && v.ViewName == viewName);
        }

        public void Show(bool instantAction = false)
        {
            m_Hiding = false;
            m_Hidden = false;
            gameObject.SetActive(true);
            ShowBehavior.OnStart.Event.Invoke();
            ShowBehavior.OnFinished.Event.Invoke();
        }

        public void Hide(bool instantAction = false)
        {
            HideBehavior.OnStart.Event.Invoke();
            if (instantAction || IsHidden)
            {
                m_Hiding = true;
                FinishHide();
            }
            else if (!m_Hiding)
            {
                m_Hiding = true;
                UnityEngine.StandIn.Engine.FrameUpdate += FinishHide;
            }
        }

        void FinishHide()
        {
            UnityEngine.StandIn.Engine.FrameUpdate -= FinishHide;
            if (this == null || !m_Hiding)
                return;
            m_Hiding = false;
            m_Hidden = true;
            HideBehavior.OnFinished.Event.Invoke();
        }

        public void InstantHide()
        {
            Hide(true);
        }
    }
}
