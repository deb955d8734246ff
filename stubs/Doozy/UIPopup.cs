// Stands in for Doozy UI (Doozy.Engine.UI): UIPopup and UIPopupManager (popups from prefabs the example registers).
using System.Collections.Generic;
using UnityEngine;

namespace Doozy.Engine.UI
{
    public class UIPopup : MonoBehaviour
    {
        internal bool m_Visible;

        public UIPopup()
        {
            StandInRegistry<UIPopup>.Add(this);
        }

        public static bool AnyPopupVisible
        {
            get { return StandInRegistry<UIPopup>.Live().Exists(p => p.m_Visible); }
        }

        internal void Show()
        {
            m_Visible = true;
            gameObject.SetActive(true);
        }

        // A hidden popup is destroyed; the next ShowPopup makes a new one.
        public void Hide()
        {
            if (!m_Visible)
                return;
            m_Visible = false;
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }

    public static class UIPopupManager
    {
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

        // Stand-in only: the prefab (with a UIPopup on its root) that ShowPopup copies for that name.
        public static void RegisterPopup(string popupName, GameObject prefab)
        {
            s_Prefabs[popupName] = prefab;
        }

        public static UIPopup ShowPopup(string popupName, bool addToPopupQueue)
        {
            return ShowPopup(popupName, addToPopupQueue, false, "MasterCanvas");
        }

        // A copy of the prefab under the canvas of that name, shown at once (over any popup already shown).
        public static UIPopup ShowPopup(string popupName, bool addToPopupQueue, bool instantAction, string targetCanvasName)
        {
            if (!s_Prefabs.TryGetValue(popupName, out GameObject prefab) || prefab == null)
            {
                Debug.LogError("UIPopupManager: no popup named '" + popupName + "'.");
                return null;
            }
            GameObject canvas = GameObject.Find(targetCanvasName);
            GameObject copy = canvas != null ? Object.Instantiate(prefab, canvas.transform) : Object.Instantiate(prefab);
            UIPopup popup = copy.GetComponent<UIPopup>();
            if (popup == null)
            {
                Debug.LogError("UIPopupManager: the prefab of '" + popupName + "' has no UIPopup.");
                Object.Destroy(copy);
                return null;
            }
            copy.transform.SetAsLastSibling();
            popup.Show();
            return popup;
        }
    }
}
