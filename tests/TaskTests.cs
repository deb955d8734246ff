// Job 10: the task list and its claims, the beginner task chain on the main menu, and the
// time-limited task with its popup (x1, or x3 after a rewarded ad).
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Core.Utilities;
using Doozy.Engine;
using Doozy.Engine.UI;
using PassengerTransportTycoon;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class TaskTests
{
    /// <summary>
    /// Set by StartPastGuide; every test that uses it calls StartPastGuide first, so it points at
    /// the running game's manager.
    /// </summary>
    GameDataManager data;

    // A saved game past the guide, started again: the main menu is up.
    void StartPastGuide()
    {
        Play.StartPastGuide();
        // Two runs let the restarted game bring up the main menu before the test acts.
        Engine.Run(2);
        data = GameDataManager.instance;
    }

    /// <summary>
    /// Finds a task row on screen by matching its description text to the des configured for that
    /// task id; it returns null when no row shows that task, which tells a test that a claimed task
    /// has left the list.
    /// </summary>
    static TaskItem Row(int taskId)
    {
        string des = GameConfigManager.instance.GetTaskById(taskId).des;
        return Object.FindObjectsOfType<TaskItem>().FirstOrDefault(r => r.desText.text == des);
    }

    [Fact]
    public void MetTaskIsClaimedPaysAndIsReplaced()
    {
        StartPastGuide();
        for (int i = 0; i < 9; i++)
            data.LvUpFacilityById(1, 0);                                  // bus station Lv.10: task 1
        // The loop stops on the seat count reaching 8, not after a fixed number of upgrades, so it
        // does not depend on how many seats each level adds.
        while (Global.FacilitySeat(1) < 8)
            data.LvUpFacilityById(1, 1);                                  // more seats: task 3 (diamonds)
        Assert.StartsWith("clicked", Commands.Click("MainMenu/BottomGroup/Task"));
        Engine.Run(1);
        Assert.Contains("node Task", Play.Screen());
        // The list shows three rows at a time.
        Assert.Equal(3, Object.FindObjectsOfType<TaskItem>().Length);
        Assert.True(Row(1).button.Interactable);

        BigInteger money = data.GetMoney();
        int diamonds = data.GetDiamond();
        // Both clicks go straight to the buttons; the claims are checked together after one run.
        Row(1).button.ExecuteClick();
        Row(3).button.ExecuteClick();
        Engine.Run(1);
        // Task 1 pays 20000 money and task 3 pays 10 diamonds; completedTaskIds keeps the claims
        // in click order, 1 then 3.
        Assert.Equal(money + 20000, data.GetMoney());
        Assert.Equal(diamonds + 10, data.GetDiamond());
        Assert.Equal(new[] { 1, 3 }, data.Domain.completedTaskIds);
        Assert.Null(Row(1));
        Assert.NotNull(Row(4));                                           // the next unfinished tasks
        Assert.NotNull(Row(5));
        // The Complete text is the number of claimed tasks over the number of configured tasks: 2
        // after two claims.
        Assert.Contains("Task/Complete: 2/" + GameConfigManager.instance.Config.TaskConfig.Length, Play.Screen());

        // Task 2 (ticket machines total Lv.8) is not met: its claim is refused and pays nothing.
        Assert.False(Row(2).button.Interactable);
        // The click is sent to the button even though it is not interactable, so the test shows
        // the claim itself is refused: no money, no record, the row stays.
        Row(2).button.ExecuteClick();
        Engine.Run(1);
        Assert.Equal(money + 20000, data.GetMoney());
        Assert.DoesNotContain(2, data.Domain.completedTaskIds);
        Assert.NotNull(Row(2));

        Assert.StartsWith("clicked", Commands.Click("Task/Close"));
        Assert.Contains("node MainMenu", Play.Screen());
    }

    [Fact]
    public void NewTaskCardClaimsOrJumpsToItsTarget()
    {
        StartPastGuide();
        var jumps = new List<int>();
        var events = new List<string>();
        // These listeners record the facility id of each camera jump and the name of each game
        // event the card sends.
        Message.AddListener<GuideManager.CustomMessage>(m => jumps.Add(m.facilityId));
        Message.AddListener<GameEventMessage>(m => events.Add(m.EventName));
        for (int i = 0; i < 4; i++)
            data.LvUpFacilityById(1, 0);                                  // bus station Lv.5: new task 1
        Engine.Run(2);
        string screen = Play.Screen();
        // "5K" is the expected short form of the 5000 paid when the card is claimed below.
        Assert.Contains("NewTask/bg/done/Award/Text: 5K", screen);

        BigInteger money = data.GetMoney();
        Assert.StartsWith("clicked", Commands.Click("NewTask"));
        Engine.Run(1);
        Assert.Equal(money + 5000, data.GetMoney());
        Assert.Equal(2, data.Domain.newTask.id);
        // The undone text is task 2's des formatted with 5 as its only argument.
        Assert.Contains("NewTask/bg/undone/Text: " + string.Format(GameConfigManager.instance.GetNewTaskById(2).des, 5), Play.Screen());

        // Unmet: ticket machines (building 0) pays nothing and sends the camera to 200 + 1 * 10 + 0.
        Commands.Click("NewTask");
        Engine.Run(1);
        Assert.Equal(money + 5000, data.GetMoney());
        // Only one jump is recorded: claiming task 1 sent none, and the unmet task 2 sent one.
        Assert.Equal(new[] { 210 }, jumps);

        // Unmet new task 4, unlock the burger shop: "GoTo Facility".
        data.Domain.completedNewTaskIds.AddRange(new[] { 2, 3 });
        // Task 4 is set directly, with 2 and 3 marked done, so the chain skips ahead without
        // meeting the earlier tasks.
        data.Domain.newTask = new TaskDomain(4);
        Engine.Run(1);
        Commands.Click("NewTask");
        Assert.Contains("GoTo Facility", events);
        // Clicking an unmet task does not advance the chain: the id stays 4.
        Assert.Equal(4, data.Domain.newTask.id);
    }

    [Fact]
    public void TimeLimitedTaskStartsCountsPaysAndEnds()
    {
        StartPastGuide();
        // No time-limited task exists at start; one must begin once Config.TimeLimited_Interval
        // has passed plus a margin of 2.
        Assert.Equal(0, data.Domain.timeLimited.id);
        Engine.Run(Config.TimeLimited_Interval + 2);
        Assert.NotEqual(0, data.Domain.timeLimited.id);
        // The card's timer must start with "02:5", a time just under three minutes, shortly after
        // the task starts.
        Assert.Contains("MainMenu/TimeLimited/TimeText: 02:5", Play.Screen());

        // A legendary upgrade task (id 3: one upgrade, 10 diamonds) as StartTimeLimitedTask sets it.
        foreach (int mul in new[] { 1, 3 })
        {
            // The task is reset on each pass, so the x1 and x3 payouts are checked on the same
            // task with value 0 and time left.
            data.Domain.timeLimited.id = 3;
            data.Domain.timeLimited.value = 0;
            data.Domain.timeLimited.timeLeft = 100;
            // A propaganda start is another kind of action, so the task's value stays 0.
            data.StartPropaganda(1, 60);                                  // another kind: not counted
            Assert.Equal(0, data.Domain.timeLimited.value);
            Engine.Run(2);
            Assert.StartsWith("clicked", Commands.Click("MainMenu/TimeLimited"));
            Engine.Step();
            Popup_TimeLimited popup = Object.FindObjectOfType<Popup_TimeLimited>();
            // The award button is off while value is 0.
            Assert.False(popup.GetAwardBtn.Interactable);
            data.LvUpLegendaryById(1);
            Assert.Equal(1, data.Domain.timeLimited.value);
            // A step lets the popup refresh and turn the award button on after the upgrade raised
            // value to 1.
            Engine.Step();
            Assert.True(popup.GetAwardBtn.Interactable);

            int diamonds = data.GetDiamond();
            if (mul == 1)
                popup.GetAwardBtn.ExecuteClick();
            else
            {
                popup.AdAwardBtn.ExecuteClick();
                Assert.Equal(diamonds, data.GetDiamond());                // paid once the ad has played
                // The run lets the ad finish playing, after which the x3 payout must have arrived.
                Engine.Run(3);
            }
            // The payout is 10 diamonds times mul: 10 by the plain button, 30 through the ad.
            Assert.Equal(diamonds + 10 * mul, data.GetDiamond());
            // A claim ends the task, setting id to 0, and no popup may stay visible.
            Assert.Equal(0, data.Domain.timeLimited.id);
            Assert.False(UIPopup.AnyPopupVisible);
            Engine.Run(1);
        }

        // Time runs out: the card slides away and the task ends.
        data.StartTimeLimitedTask();
        Engine.Run(2);
        Assert.Contains("MainMenu/TimeLimited/TimeText", Play.Screen());
        // With one unit of time left, the task must run out within the next three units; then id
        // is 0 and the timer text has gone from the screen.
        data.Domain.timeLimited.timeLeft = 1;
        Engine.Run(3);
        Assert.Equal(0, data.Domain.timeLimited.id);
        Assert.DoesNotContain("MainMenu/TimeLimited/TimeText", Play.Screen());
    }

    /// <summary>
    /// Records each task id it gets and, when stopOnEvent is set, removes itself from inside its
    /// own handler.
    /// </summary>
    sealed class TaskListener : EventListener<TaskEvent>
    {
        public bool stopOnEvent;
        public List<int> taskIds = new List<int>();

        public void OnEvent(TaskEvent e)
        {
            taskIds.Add(e.taskId);
            if (stopOnEvent)
                this.EventStopListening();
        }
    }

    [Fact]
    public void AListenerThatStopsListeningOnATaskEventLeavesTheNextOneCalled()
    {
        var first = new TaskListener { stopOnEvent = true };
        var second = new TaskListener();
        // first is registered before second, so first is called ahead of second for each event.
        first.EventStartListening();
        second.EventStartListening();
        TaskEvent.Trigger(1);
        TaskEvent.Trigger(2);
        // second is removed at the end so it does not stay registered for later tests in the same
        // process.
        second.EventStopListening();
        // first got only event 1, because it stopped inside that event, and second still got both,
        // so removing a listener during dispatch must not skip the next one.
        Assert.Equal(new[] { 1 }, first.taskIds);
        Assert.Equal(new[] { 1, 2 }, second.taskIds);
    }
}
