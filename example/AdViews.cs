// Double earnings (AdView), the VIP offers (Popup_Vip) and Popup_Offline, as GameScene and GameScene02 hold them.
using Doozy.Engine.Nody;
using UnityEngine;

public static class AdViews
{
    public static void Build(GameObject master, GraphController graph)
    {
    }
}
