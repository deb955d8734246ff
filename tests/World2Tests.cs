// World 2's simulation, started through the example's GameScene02: walkers, queues, payments,
// spawners and the trains' boarding window.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Core.Utilities;
using Doozy.Engine;
using Doozy.Engine.UI;
using MelroNia;
using PassengerTransportTycoon;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class World2Tests
{
    // A first start (world 1), the switch to world 2 as the game saves it, then a second start,
    // which opens the saved world.
    public World2Tests()
    {
        Play.StartWorldTwo();
        // The second start must land in world 2's scene, or none of the lookups below refer to
        // that world.
        Assert.Equal("GameScene02", SceneManager.GetActiveScene().name);
    }

    static T Find<T>(string name) where T : Component
    {
        // FindObjectsOfType returns only active objects by default, and First throws when no
        // component has that name.
        return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name);
    }

    // Unlocks a facility as the management panel does: the data, then its upgrade message.
    static void Unlock(int id)
    {
        GameDataManager.instance.UnlockFacilityById(id);
        GameEventMessage.SendEvent("LvUpFacility_" + id);
        // One run after the message lets the scene build the unlocked facility before the test
        // goes on.
        Engine.Run(1);
    }

    [Fact]
    public void WalkerQueuesAtShopPaysThePriceAndGoesBackToThePoolAtTheExit()
    {
        Unlock(2);
        TargetGroupBase shop = EZPath.Instance.GetTargetGroup(TargetEnum.Hamburg);
        TargetQueueBase queue = (TargetQueueBase)shop.TargetList[0];
        LinkBase selector = queue.LinkSelector;
        EZAILerp served = null;
        bool wasInQueue = false;
        BigInteger paid = 0;
        // The selector's own action is kept and called from the wrapper, so the walker is still
        // served normally while the test watches.
        Action pay = selector.NextAction;
        selector.NextAction = () =>
        {
            served = ((LinkGroupSelector)selector).curAI;
            // Queue membership is read before the original action runs, since serving may move the
            // walker on.
            wasInQueue = queue.AIQueue.Contains(served);
            BigInteger before = GameDataManager.instance.GetMoney();
            pay();
            // The money change across that single call is the shop's payment, compared to its
            // price below.
            paid = GameDataManager.instance.GetMoney() - before;
        };

        Assert.True(Play.RunUntil(() => served != null, 120));
        Assert.True(wasInQueue);
        Assert.Equal(Global.FacilityPrice(2), paid);

        TargetBase last = null;
        // While the walker is active its current target is noted; once it is deactivated, last
        // holds the target it had just before, which must be the exit.
        Assert.True(Play.RunUntil(() =>
        {
            if (served.gameObject.activeSelf)
                last = served.CurTarget;
            return !served.gameObject.activeSelf;
        }, 60));
        Assert.Equal(TargetEnum.PassengerExit1, last.Group.TargetType);
        Assert.True(served != null);
        // A walker named "Passenger1(Clone)" must sit under the pool parent keyed
        // "PathFinder/Passenger1", the same key used to create walkers from the pool.
        Assert.Equal(EZPool.Instance.PooledObectsParent["PathFinder/" + served.name.Replace("(Clone)", "")], served.transform.parent);
        // A walker back in the pool must also have its AI state reset.
        Assert.Equal(AIStateEnum.None, served.AIState);
    }

    [Fact]
    public void SpawnerStopsWhileTheTicketQueuesAreFull()
    {
        Engine.Run(2);
        // With cars stopped, only the passenger spawner adds walkers, so the passenger count
        // reflects it alone.
        Find<AIPoolAuto>("CarSpawner").gameObject.SetActive(false);
        TargetGroupBase ticket = EZPath.Instance.GetTargetGroup(TargetEnum.Ticket);
        foreach (TargetBase machine in ticket.TargetList)
            machine.LinkSelector.DelayTime = 10000;
        AIPoolAuto spawner = Find<AIPoolAuto>("PassengerSpawner");
        spawner.SpawnTime = 0.5f;
        // Counts active walkers whose name contains "Passenger"; pooled, inactive ones are not
        // found.
        Func<int> passengers = () => UnityEngine.Object.FindObjectsOfType<EZAILerp>().Count(ai => ai.name.Contains("Passenger"));

        Assert.True(Play.RunUntil(() => ticket.IsFull, 60));
        int count = passengers();
        Engine.Run(10);
        // Ten more units of running while the queues are full must bring no new passenger.
        Assert.Equal(count, passengers());

        foreach (TargetBase machine in ticket.TargetList)
            machine.LinkSelector.DelayTime = 0.5f;
        // Once the machines serve again and places free up, the spawner must resume.
        Assert.True(Play.RunUntil(() => passengers() > count, 20));
    }

    [Fact]
    public void WalkersTurnedAwayWhileEveryAngryExitIsTakenLeaveLaterAndGoBackToThePool()
    {
        // Busy lines: the ticket office serves no one and a car comes every half second.
        TargetGroupBase ticket = EZPath.Instance.GetTargetGroup(TargetEnum.Ticket);
        foreach (TargetBase machine in ticket.TargetList)
            machine.LinkSelector.DelayTime = 10000;
        AIPoolAuto cars = Find<AIPoolAuto>("CarSpawner");
        cars.SpawnTime = 0.5f;
        Engine.Run(15);
        // Then on until every angry exit is taken, if the walkers drawn were slow to fill them.
        Assert.True(Play.RunUntil(() => EZPath.Instance.GetTargetGroup(TargetEnum.HallAngry).TargetList.All(exit => !exit.IsEmpty), 120));

        cars.gameObject.SetActive(false);
        // Counts active walkers that still have the ticket office among their groups but stand in
        // no ticket queue, that is, those turned away; the cast throws if a ticket target is not a
        // queue.
        Func<int> notQueued = () => UnityEngine.Object.FindObjectsOfType<EZAILerp>().Count(ai => ai.TargetGroupList.Contains(TargetEnum.Ticket)
            && !ticket.TargetList.Any(q => ((TargetQueueBase)q).AIQueue.Contains(ai)));
        // Turned-away walkers leave the scene as they exit, so the count must reach zero within
        // the limit.
        Assert.True(Play.RunUntil(() => notQueued() == 0, 600));
    }

    [Fact]
    public void TrainOpensItsBoardingWindowAtTheStop()
    {
        Unlock(4);
        EZAIPoint_GetOnNotify train = Find<EZAIPoint_GetOnNotify>("Train4");
        // The boarding window is found by its parent's name and must refer to the same train.
        LinkGetOnNotify window = UnityEngine.Object.FindObjectsOfType<LinkGetOnNotify>().First(w => w.transform.parent.name == "Rail4");
        Assert.Same(train, window.AIPointGetOnNotify);

        Assert.True(Play.RunUntil(() => window.IsReached, 60));
        // When the window opens, the train must stand exactly at the window's position.
        Assert.Equal(window.transform.position, train.transform.position);
        // The window must close within its own time limit plus a margin of 2.
        Assert.True(Play.RunUntil(() => !window.IsReached, window.LimitTime + 2));
        // After closing, the train must move on past the stop along z.
        Assert.True(Play.RunUntil(() => train.transform.position.z > window.transform.position.z, 5));
    }

    [Fact]
    public void VipBusOfferSendsABusWhoseVisitorsGetOffForTheTicketOffice()
    {
        Engine.Run(1);
        Find<AIPoolAuto>("CarSpawner").gameObject.SetActive(false);
        // Both spawners are stopped so any new Passenger walker can only come from the bus.
        Find<AIPoolAuto>("PassengerSpawner").gameObject.SetActive(false);
        Func<EZAILerp[]> passengers = () => UnityEngine.Object.FindObjectsOfType<EZAILerp>().Where(ai => ai.name.Contains("Passenger")).ToArray();
        int before = passengers().Length;
        UIPopupManager.ShowPopup("Popup_Vip", true).GetComponent<Popup_Vip>().Init(VipType.Bus, 5);
        // One step lets the popup appear as a clone under the master canvas before its button is
        // clicked.
        Engine.Step();
        Assert.StartsWith("clicked", Commands.Click("MasterCanvas/Popup_Vip(Clone)/WatchBtn"));

        EZAILerp bus = null;
        // The assignment inside the condition keeps the bus once it appears, for the last check.
        Assert.True(Play.RunUntil(() => (bus = UnityEngine.Object.FindObjectsOfType<EZAILerp>().FirstOrDefault(ai => ai.name.Contains("BusVip"))) != null, 5));
        // Five new walkers match the count of 5 given to the popup.
        Assert.True(Play.RunUntil(() => passengers().Length == before + 5, 30));
        Assert.Contains(passengers().Last().TargetGroupList, t => t == TargetEnum.Ticket);
        Assert.True(Play.RunUntil(() => !bus.gameObject.activeSelf, 30));
    }

    [Fact]
    public void WalkersWithNowhereToGoWaitAtTheHallUntilAShopOpens()
    {
        // The hall leads only to the burger shop, still locked: no group there has a target.
        TargetGroupBase hall = EZPath.Instance.GetTargetGroup(TargetEnum.Hall);
        TargetGroupBase shop = EZPath.Instance.GetTargetGroup(TargetEnum.Hamburg);
        // The hall's list of next groups is cut down to the shop alone.
        var next = hall.GetComponent<LinkGroupMustPass>().NextTargetGroupList;
        next.Clear();
        next.Add(shop);
        LinkGroupSelector[] points = hall.TargetList.Select(t => (LinkGroupSelector)t.LinkSelector).ToArray();
        Assert.True(Play.RunUntil(() => points.Any(p => p.curAI != null), 60));
        EZAILerp waiting = points.First(p => p.curAI != null).curAI;
        UnityEngine.Vector3 at = waiting.transform.position;
        EZAILerp replanned = EZPool.Instance.Create("PathFinder/Passenger1").GetComponent<EZAILerp>();
        replanned.TargetGroupList.Clear();
        // A pooled walker with an empty group list is handed straight to the last free hall point;
        // Last throws if every point is taken.
        points.Last(p => p.curAI == null).RunWithoutBase(replanned);

        Engine.Run(5);
        Assert.DoesNotContain(TargetEnum.Hamburg, waiting.TargetGroupList);
        // For five units of running, the waiting walker is neither given the shop nor moved from
        // its point.
        Assert.Equal(at, waiting.transform.position);

        Unlock(2);
        Assert.True(Play.RunUntil(() => waiting.CurTarget.Group == shop, 20));
        // After the unlock, the walker that came with no groups has been given exactly the shop.
        Assert.Equal(new[] { TargetEnum.Hamburg }, replanned.TargetGroupList);
    }

    [Fact]
    public void AnAreaRegisteringItsRowsIsRebuiltAsTheParkGrows()
    {
        TargetAreaMin park = Find<TargetAreaMin>("CarParkMP");
        park.CheckChildName = true;
        FacilityDomain carPark = GameDataManager.instance.GetFacilityById(0);
        // Levels 2 and 3 are raised one at a time, each with its message and a run, as repeated
        // upgrades would do.
        for (int level = 2; level <= 3; level++)
        {
            carPark.level_1 = level;
            GameEventMessage.SendEvent("LvUpFacility_0");
            Engine.Run(1);
        }

        TargetGroupBase row = park.transform.GetChild(2).GetComponent<TargetGroupBase>();
        // The third row must be the very group EZPath returns for its type, showing the rebuilt
        // area registered it.
        Assert.Same(row, EZPath.Instance.GetTargetGroup(row.TargetType));
    }

    [Fact]
    public void AreasWithNoGroupLeftToChooseHandOutNoTarget()
    {
        TargetAreaMin park = Find<TargetAreaMin>("CarParkMP");
        for (int i = 0; i < park.transform.childCount; i++)
            park.transform.GetChild(i).gameObject.SetActive(false);
        // With every row inactive, the area is made to set itself up again from what is left.
        park.AwakeManual();
        Assert.Null(park.GetNextTarget());

        // A fresh area with no children at all must also return null.
        TargetAreaMinAverage average = new GameObject("Average").AddComponent<TargetAreaMinAverage>();
        Assert.Null(average.GetNextTarget());
    }

    [Fact]
    public void ATransferEndSpawnsTheWalkersHandedInTogetherOneAfterTheOther()
    {
        Engine.Run(1);
        Find<AIPoolAuto>("CarSpawner").gameObject.SetActive(false);
        Find<AIPoolAuto>("PassengerSpawner").gameObject.SetActive(false);
        // A transfer: two points in, one queue out that sends a new walker to the exit 3 s later.
        TargetGroupBase exit = EZPath.Instance.GetTargetGroup(TargetEnum.PassengerExit1);
        GameObject built = new GameObject("Transfer");
        // Kept inactive while it is assembled, so the components' start-up code runs only once
        // every part and link is in place.
        built.SetActive(false);
        TargetGroup outGroup = TransferGroup(built.transform, "Out", exit);
        GameObject outPoint = new GameObject("Out0");
        outPoint.transform.SetParent(outGroup.transform, false);
        outPoint.AddComponent<TargetQueueBase>();
        outPoint.AddComponent<AIPoolBase>().SpawnType = AIEnum.Passenger;
        LinkTransferEnd end = outPoint.AddComponent<LinkTransferEnd>();
        end.DelayTime = 3;
        TargetGroup inGroup = TransferGroup(built.transform, "In", outGroup);
        var starts = new LinkTransferStart[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject inPoint = new GameObject("In" + i);
            inPoint.transform.SetParent(inGroup.transform, false);
            inPoint.AddComponent<TargetPointBase>();
            starts[i] = inPoint.AddComponent<LinkTransferStart>();
        }
        // Activating the root brings up the whole hierarchy at once; the step lets it finish
        // starting.
        built.SetActive(true);
        Engine.Step();

        // Two walkers reach the points in together; the end is taken by the first.
        foreach (LinkTransferStart start in starts)
        {
            EZAILerp walker = EZPool.Instance.Create("PathFinder/Passenger1").GetComponent<EZAILerp>();
            walker.gameObject.SetActive(true);
            start.Run(walker);
        }
        var spawned = new Dictionary<EZAILerp, float>();
        // Records when each walker headed only for the exit is first seen; the count is asserted
        // after, not the return value.
        Play.RunUntil(() =>
        {
            foreach (EZAILerp ai in UnityEngine.Object.FindObjectsOfType<EZAILerp>())
            {
                if (ai.TargetGroupList.SequenceEqual(new[] { TargetEnum.PassengerExit1 }) && !spawned.ContainsKey(ai))
                    spawned[ai] = Time.time;
            }
            return spawned.Count == 2;
        }, 15);

        Assert.Equal(2, spawned.Count);
        // The second spawn starts once the first is done (3 s later), not while it runs.
        Assert.InRange(spawned.Values.Max() - spawned.Values.Min(), end.DelayTime - 0.5f, 15);
    }

    static TargetGroup TransferGroup(Transform parent, string name, TargetGroupBase next)
    {
        // Builds a group under the given parent whose walkers must pass on to the given next
        // group.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        LinkGroupMustPass mustPass = go.AddComponent<LinkGroupMustPass>();
        mustPass.DependOnNext = false;
        mustPass.NextTargetGroupList.Add(next);
        TargetGroup group = go.AddComponent<TargetGroup>();
        group.TargetName = "None";
        return group;
    }
}
