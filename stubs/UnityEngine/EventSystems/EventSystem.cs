// Stands in for the Unity engine: UIBehaviour, EventSystem and BaseRaycaster.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        // Enabled event systems, oldest first; current is the first of them.
        static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        [SerializeField] int m_DragThreshold = 10;

        public static EventSystem current
        {
            get
            {
                s_Enabled.RemoveAll(e => e == null);
                return s_Enabled.Count > 0 ? s_Enabled[0] : null;
            }
        }

        public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }

        // Nothing lays out or hit-tests the UI here: the pointer is over UI when the feed says so.
        public bool IsPointerOverGameObject() { return UIFeed.PointerOverUI; }

        internal override void StandInEnable() { s_Enabled.Add(this); }

        internal override void StandInDisable() { s_Enabled.Remove(this); }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
    }
}

namespace UnityEngine.StandIn
{
    // What the example (and tests) feed to EventSystem.IsPointerOverGameObject.
    public static class UIFeed
    {
        public static bool PointerOverUI { get; set; }
    }
}
