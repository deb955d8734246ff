/*
 * What InputController hands to its listeners. One PointerActionInfo lives from a press to its
 * release and is updated in place, so a listener may keep it (and move it on for a flick).
 */
using UnityEngine;

namespace Core.Input
{
    public class PointerActionInfo
    {
        public Vector2 startPosition;
        public Vector2 currentPosition;
        public Vector2 previousPosition;
        /// <summary>
        /// The pointer's movement in the last frame, in pixels.
        /// </summary>
        public Vector2 flickVelocity;
        public float startTime;
        public bool isDrag;
        public bool startedOverUI;
    }

    public class MouseButtonInfo : PointerActionInfo
    {
        public int mouseButtonId;
    }

    public class TouchInfo : PointerActionInfo
    {
        public int touchId;
    }

    /// <summary>
    /// Two touches that are down together; at least one of them moved this frame.
    /// </summary>
    public class PinchInfo
    {
        public TouchInfo touch1;
        public TouchInfo touch2;
    }

    /// <summary>
    /// A turn of the mouse wheel at the mouse position; positive zoomAmount zooms in.
    /// </summary>
    public class WheelInfo : PointerActionInfo
    {
        public float zoomAmount;
    }
}
