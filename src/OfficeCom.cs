/*
 * Opens the facility view when this office is tapped. Start subscribes OnTapped to InputController
 * and OnDestroy unsubscribes it. A tap casts a ray from the main camera through all colliders, and
 * the first hit carrying a BaseCom decides the outcome: if it is this OfficeCom, "GoTo Facility"
 * is sent with this GameObject; otherwise nothing happens.
 */
using Core.Input;
using Core.Utilities;
using Doozy.Engine;
using PassengerTransportTycoon;
using UnityEngine;

public class OfficeCom : BaseCom {

    public int getID()
    {
        return ConfigID;
    }

    public GameObject GetProgressPrefab()
    {
        return progressPrefab;
    }
    public RectTransform GetGameWorldCanvas()
    {
        return GameWorldCanvas;
    }

    public void OnTapped(PointerActionInfo pointer)
    {
        // Taps that start over UI are ignored, as are taps while a guide is running.
        if (pointer.startedOverUI || Global.isGuideRuning(true))
            return;

        RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(pointer.currentPosition));
        // "First" means first in the array RaycastAll returns, which is not sorted by distance.
        foreach (var h in hits)
        {
            if (h.collider.gameObject.GetComponent<BaseCom>())
            {
                if (h.collider.gameObject.GetComponent<OfficeCom>() != this)
                    break;
                print("点击了：：" + this.name);
                GameEventMessage.SendEvent("GoTo Facility", gameObject);
                break;
            }

        }
    }
    // Use this for initialization
    void Start () {
        if (InputController.instanceExists)
        {
            InputController.instance.tapped += OnTapped;
        }
    }

    private void OnDestroy()
    {
        if (!InputController.instanceExists)
            return;
        InputController.instance.tapped -= OnTapped;
    }
}
