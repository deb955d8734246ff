// Stands in for the Unity engine: the input that the example and the tests feed to Input (stand-in API).
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class InputFeed
    {
        internal static Vector3 s_MousePosition;
        internal static bool s_MouseHeld;
        internal static bool s_MouseDown;
        internal static bool s_MouseUp;
        internal static float s_Scroll;
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        internal static readonly List<Touch> s_Touches = new List<Touch>();

        // Down and Up are seen during the next frame only.
        public static void SetMouse(Vector3 position, bool leftDown)
        {
            s_MousePosition = position;
            if (leftDown && !s_MouseHeld)
                s_MouseDown = true;
            if (!leftDown && s_MouseHeld)
                s_MouseUp = true;
            s_MouseHeld = leftDown;
        }

        public static void Scroll(float delta) { s_Scroll += delta; }

        // Began and Moved turn Stationary after a frame; Ended and Canceled touches go.
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches.Clear();
            s_Touches.AddRange(touches);
        }

        public static void PressKey(KeyCode key) { s_KeysDown.Add(key); }

        internal static void EndFrame()
        {
            s_MouseDown = s_MouseUp = false;
            s_Scroll = 0f;
            s_KeysDown.Clear();
            s_Touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < s_Touches.Count; i++)
            {
                Touch touch = s_Touches[i];
                touch.phase = TouchPhase.Stationary;
                touch.deltaPosition = Vector2.zero;
                s_Touches[i] = touch;
            }
        }

        internal static void Reset()
        {
            s_MousePosition = Vector3.zero;
            s_MouseHeld = false;
            EndFrame();
            s_Touches.Clear();
        }
    }
}
