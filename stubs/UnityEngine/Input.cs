// Stands in for the Unity engine: Input, KeyCode, Touch and TouchPhase; the state comes from StandIn.InputFeed.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return InputFeed.s_MousePosition; } }

        public static Vector2 mouseScrollDelta { get { return new Vector2(0f, InputFeed.s_Scroll); } }

        // Only the left button (0) is fed.
        public static bool GetMouseButton(int button) { return button == 0 && InputFeed.s_MouseHeld; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && InputFeed.s_MouseDown; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && InputFeed.s_MouseUp; }

        public static bool GetKeyDown(KeyCode key) { return InputFeed.s_KeysDown.Contains(key); }

        /// <summary>
        /// Same check as GetKeyDown; in Unity, GetKey stays true on every frame a key is held, and
        /// GetKeyDown is true only on the frame it is pressed.
        /// </summary>
        public static bool GetKey(KeyCode key) { return InputFeed.s_KeysDown.Contains(key); }

        public static int touchCount { get { return InputFeed.s_Touches.Count; } }

        public static Touch GetTouch(int index) { return InputFeed.s_Touches[index]; }

        public static Touch[] touches { get { return InputFeed.s_Touches.ToArray(); } }
    }
}
