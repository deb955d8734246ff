// Facility and park upgrade panels (LvUpFacilityView, LvUpParkChildView) and Popup_Info, as GameScene and GameScene02 hold them.
using Doozy.Engine.Nody;
using UnityEngine;

public static class UpgradeViews
{
    public static void Build(GameObject master, GraphController graph)
    {
    }
}
