// The management panel (facilities to unlock, propaganda and property tabs) and the building panel, as GameScene and GameScene02 hold them.
using Doozy.Engine.Nody;
using UnityEngine;

public static class UnlockViews
{
    public static void Build(GameObject master, GraphController graph)
    {
    }
}
