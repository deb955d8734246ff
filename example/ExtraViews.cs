// Free money, effects and the developer aids, as GameScene and GameScene02 hold them.
using Doozy.Engine.Nody;
using UnityEngine;

public static class ExtraViews
{
    public static void Build(GameObject master, GraphController graph)
    {
    }
}
