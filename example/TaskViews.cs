// The task list, the beginner task card and Popup_TimeLimited, as GameScene and GameScene02 hold them.
using Doozy.Engine.Nody;
using UnityEngine;

public static class TaskViews
{
    public static void Build(GameObject master, GraphController graph)
    {
    }
}
