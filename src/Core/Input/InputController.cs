/*
 * Turns the engine's mouse, touch and wheel input into pointer events. A press let go within
 * tapTime that never moved past the drag threshold is a tap. A pointer that moves past the
 * threshold is dragged: dragged is raised each frame it moves, and the first time it covers the
 * whole move from the press. Two touches down together raise pinched whenever either moves.
 * Disabling the controller forgets the pointers that are down.
 */
using System;
using System.Collections.Generic;
using Core.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Core.Input
{
    /// <summary>
    /// Runs before the scripts that listen, so they see this frame's events in their Update.
    /// </summary>
    [DefaultExecutionOrder(-50)]
    public class InputController : Singleton<InputController>
    {
        private const int k_MouseButtonCount = 3;

        /// <summary>
        /// Used when there is no EventSystem to take pixelDragThreshold from.
        /// </summary>
        private const int k_DefaultDragThreshold = 10;

        /// <summary>
        /// The longest press, in seconds of real time, that still counts as a tap.
        /// </summary>
        public float tapTime = 0.3f;

        public event Action<PointerActionInfo> tapped;
        public event Action<PointerActionInfo> dragged;
        public event Action<PointerActionInfo> released;
        public event Action<PinchInfo> pinched;
        public event Action<WheelInfo> spunWheel;

        private readonly MouseButtonInfo[] m_MouseButtons = new MouseButtonInfo[k_MouseButtonCount];
        private readonly List<TouchInfo> m_Touches = new List<TouchInfo>();

        public int activeTouchCount
        {
            get { return m_Touches.Count; }
        }

        private void Update()
        {
            UpdateTouches();
            UpdateMouse();
        }

        private void OnDisable()
        {
            Array.Clear(m_MouseButtons, 0, m_MouseButtons.Length);
            m_Touches.Clear();
        }

        private void UpdateMouse()
        {
            Vector2 position = UnityEngine.Input.mousePosition;
            for (int i = 0; i < k_MouseButtonCount; i++)
            {
                if (m_MouseButtons[i] == null && UnityEngine.Input.GetMouseButtonDown(i))
                {
                    m_MouseButtons[i] = new MouseButtonInfo { mouseButtonId = i };
                    Press(m_MouseButtons[i], position);
                }

                var button = m_MouseButtons[i];
                if (button == null)
                    continue;

                Move(button, position);
                Drag(button);
                if (!UnityEngine.Input.GetMouseButton(i))
                {
                    m_MouseButtons[i] = null;
                    Release(button);
                }
            }

            var wheel = UnityEngine.Input.mouseScrollDelta.y;
            if (wheel != 0f && spunWheel != null)
            {
                var info = new WheelInfo { zoomAmount = wheel };
                Press(info, position);
                spunWheel(info);
            }
        }

        private void UpdateTouches()
        {
            var touches = UnityEngine.Input.touches;
            var moved = false;
            foreach (var touch in touches)
            {
                var info = m_Touches.Find(t => t.touchId == touch.fingerId);
                if (info == null)
                {
                    // A touch that began while the controller was disabled is ignored.
                    if (touch.phase != TouchPhase.Began)
                        continue;
                    info = new TouchInfo { touchId = touch.fingerId };
                    Press(info, touch.position);
                    m_Touches.Add(info);
                }

                Move(info, touch.position);
                moved |= info.flickVelocity.magnitude > 0f;
            }

            if (moved && m_Touches.Count >= 2 && pinched != null)
                pinched(new PinchInfo { touch1 = m_Touches[0], touch2 = m_Touches[1] });

            foreach (var info in m_Touches.ToArray())
            {
                Drag(info);
                var index = Array.FindIndex(touches, t => t.fingerId == info.touchId);
                if (index < 0 || touches[index].phase == TouchPhase.Ended || touches[index].phase == TouchPhase.Canceled)
                {
                    m_Touches.Remove(info);
                    Release(info);
                }
            }
        }

        private void Press(PointerActionInfo pointer, Vector2 position)
        {
            pointer.startPosition = position;
            pointer.currentPosition = position;
            pointer.previousPosition = position;
            pointer.startTime = Time.realtimeSinceStartup;
            pointer.startedOverUI = EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
        }

        private void Move(PointerActionInfo pointer, Vector2 position)
        {
            pointer.previousPosition = pointer.currentPosition;
            pointer.currentPosition = position;
            pointer.flickVelocity = position - pointer.previousPosition;
        }

        private void Drag(PointerActionInfo pointer)
        {
            if (!pointer.isDrag)
            {
                var threshold = EventSystem.current != null
                    ? EventSystem.current.pixelDragThreshold
                    : k_DefaultDragThreshold;
                if ((pointer.currentPosition - pointer.startPosition).magnitude < threshold)
                    return;
                pointer.isDrag = true;
                pointer.previousPosition = pointer.startPosition;
            }
            else if (pointer.flickVelocity.magnitude <= 0f)
            {
                return;
            }

            if (dragged != null)
                dragged(pointer);
        }

        private void Release(PointerActionInfo pointer)
        {
            if (!pointer.isDrag && Time.realtimeSinceStartup - pointer.startTime <= tapTime && tapped != null)
                tapped(pointer);
            if (released != null)
                released(pointer);
        }
    }
}
