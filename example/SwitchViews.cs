// The world panel: buying world 2 and switching worlds, as GameScene and GameScene02 hold them.
using Doozy.Engine.Nody;
using UnityEngine;

public static class SwitchViews
{
    public static void Build(GameObject master, GraphController graph)
    {
    }
}
