// Popup_Option and the world-2 guide (GuideViewK, Indicator), as GameScene and GameScene02 hold them.
using Doozy.Engine.Nody;
using UnityEngine;

public static class GuideViews
{
    public static void Build(GameObject master, GraphController graph)
    {
    }
}
