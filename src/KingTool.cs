/*
 * Sends a world position through the UI camera as a screen ray and returns the point where that
 * ray meets a fixed plane. If there is no camera or the ray misses, the input is returned
 * unchanged.
 */
using Core.Utilities;
using PassengerTransportTycoon;
using UnityEngine;

public class KingTool {
    public static Vector3 FloorRayCast(Vector3 mousePos)
    {
        // The normal points along z and the plane passes through (0,10,0), so the plane is z = 0.
        Plane floorplane = new Plane(Vector3.forward, new Vector3(0, 10, 0));
        if (sceneCam != null)
        {
            float theDistance;
            Vector3 screenPoint = sceneCam.WorldToScreenPoint(mousePos);
            Ray theRay = sceneCam.ScreenPointToRay(screenPoint);
            if (floorplane.Raycast(theRay, out theDistance))
            {
                return (theRay.GetPoint(theDistance));
            }
        }
        return mousePos;
    }

    /// <summary>
    /// This is evaluated on first use of KingTool, so EffectsManager.instance must exist by then;
    /// if it does not, the type initializer throws.
    /// </summary>
    private static Camera sceneCam = EffectsManager.instance.uiCamera;
}
