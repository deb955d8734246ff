// The task list, the beginner task card and Popup_TimeLimited, as GameScene and GameScene02 hold them.
using Doozy.Engine.Nody;
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.StandIn;
using static Build;

/// <summary>
/// Builds the task list, its row prefab and the time-limited popup onto the given master object and
/// graph.
/// </summary>
public static class TaskViews
{
    public static void Build(GameObject master, GraphController graph)
    {
        // The list: a row per shown task, the completed count, a close button back to the main menu.
        UIView view = View("Task", master, "Transport", "Task");
        TaskView tasks = Add<TaskView>(view.gameObject);
        // TaskView.OnShow runs each time the task view starts to show, not only once at load.
        EventWiring.AddPersistentListener(view.ShowBehavior.OnStart.Event, tasks, "OnShow");
        tasks.completeText = Text("Complete", view.gameObject);
        tasks.itemContent = Ui("Content", view.gameObject);
        tasks.itemPrefab = TaskItem();
        UIButton close = UIButton("Close", view.gameObject);
        close.OnClick.OnTrigger.GameEvents.Add("GoTo MainMenu");
        close.SetLabelText("Close");
        // The node's category and name repeat the View call above. The open button's "GoTo Task"
        // event reaches the node by its name, Task.
        graph.AddNode("Task", ("Transport", "Task"));
        UIButton open = UIButton("MainMenu/BottomGroup/Task", master);
        open.OnClick.OnTrigger.GameEvents.Add("GoTo Task");
        open.SetLabelText("Tasks");
        Text("MainMenu/TaskTip", master, "!");                           // a task can be claimed

        // The popup is built here, before any use, and registered under the same name that
        // TimeLimitedPopup passes to Popup.
        UIPopupManager.RegisterPopup("Popup_TimeLimited", TimeLimitedPopup());
    }

    static GameObject TaskItem()
    {
        GameObject row = UiPrefab("TaskItem");
        TaskItem item = Add<TaskItem>(row);
        item.nameText = Text("Name", row);
        item.desText = Text("Des", row);
        item.awardImg1 = Image("Award/Image1", row);
        item.awardImg2 = Image("Award/Image2", row);
        item.awardText = Text("Award/Text", row);
        item.valuePro = Progressor("Progressor", row);
        item.valueText = Text("Progressor/Text", row);
        // The Claim button calls the row's own OnClick, so every row instantiated from this prefab
        // carries that wiring.
        item.button = UIButton("Button", row, item, "OnClick");
        item.button.SetLabelText("Claim");
        return row;
    }

    static GameObject TimeLimitedPopup()
    {
        GameObject popup = Popup("Popup_TimeLimited");
        Popup_TimeLimited limited = Add<Popup_TimeLimited>(popup);
        limited.TimeText = Text("TimeText", popup);
        limited.TaskText = Text("TaskText", popup);
        limited.Progressor = Progressor("Progressor", popup);
        limited.AwardGO = Ui("Award", popup);
        // The award images and text are made under Award but are not kept in any field. Only
        // AwardGO holds their parent.
        Image("Award/Image1", popup);
        Image("Award/Image2", popup);
        Text("Award/Text", popup);
        limited.GetAwardBtn = UIButton("GetAwardBtn", popup);
        // GetAward receives 1, which matches the x1 label. The ad button below calls WatchAd with
        // no argument.
        EventWiring.AddPersistentListener(limited.GetAwardBtn.OnClick.OnTrigger.Event, limited, "GetAward", 1);
        limited.GetAwardBtn.SetLabelText("x1");
        limited.AdAwardBtn = UIButton("AdAwardBtn", popup, limited, "WatchAd");
        limited.AdAwardBtn.SetLabelText("x3");
        // The close button is not stored. It only calls OnClose on the popup script.
        UIButton("Close", popup, limited, "OnClose").SetLabelText("Close");
        return popup;
    }
}
