// Propaganda, property statistics, legendary upgrades and Popup_Legend, as GameScene and GameScene02 hold them.
using Doozy.Engine.Nody;
using UnityEngine;

public static class BoostViews
{
    public static void Build(GameObject master, GraphController graph)
    {
    }
}
