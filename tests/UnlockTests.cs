// Jobs 8 and 9: unlocking a facility from the management panel; upgrading and adding building machines.
using System.Linq;
using System.Numerics;
using Core.Utilities;
using Doozy.Engine;
using PassengerTransportTycoon;
using PassengerTransportTycoon.Objects;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class UnlockTests
{
    // A second start from a save past the guide, with that much money.
    static void StartPastGuide(BigInteger money)
    {
        // A new folder is started, the guide is marked done, and money is set to the given amount
        // by adding the difference, which is negative when the start money is higher.
        string data = Play.NewDataFolder();
        Play.Start(data);
        GameDataManager.instance.Domain.guideStepId = -2;
        GameDataManager.instance.AddMoney(money - GameDataManager.instance.GetMoney());
        // Quit saves that state, and the second start on the same folder loads it, as the game
        // would on a later launch.
        Engine.Quit();
        Play.Start(data);
        // One step lets the restarted scene build its menus before the test clicks.
        Engine.Step();
    }

    static BigInteger Cost(int id)
    {
        // Finds the newCost of the facility whose id field matches, not by array index; First
        // throws if no facility has that id.
        return BigInteger.Parse(GameConfigManager.instance.Config.FacilityConfig.First(f => f.id == id).newCost);
    }

    [Fact]
    public void UnlockingAFacilityTakesItsCostAndItsCounterStartsEarning()
    {
        StartPastGuide(new BigInteger(1000000));
        GameObject facility = Commands.Find("Environment/Facility_2");
        // Facility 2 starts locked, so its Route child is inactive.
        Assert.False(facility.transform.Find("Route").gameObject.activeSelf);

        Assert.StartsWith("clicked", Commands.Click("BottomGroup/Management"));
        Engine.Step();
        Assert.Contains("node Facility", Play.Screen());
        Assert.StartsWith("clicked", Commands.Click("Unlock_2/Button"));

        // The cost is charged at the click, before the facility is built.
        Assert.Equal(new BigInteger(1000000) - Cost(2), GameDataManager.instance.GetMoney());
        Assert.False(GameDataManager.instance.IsLockFacilityById(2));
        Assert.Contains("node MainMenu", Play.Screen());
        // The facility is built once the camera has panned to it (FacilityCom.Update).
        GameObject route = facility.transform.Find("Route").gameObject;
        // Steps up to 900 frames and stops as soon as Route turns active, because building waits
        // for the camera pan.
        for (int frame = 0; frame < 900 && !route.activeSelf; frame++)
            Engine.Step();
        Assert.True(route.activeSelf);
        Assert.True(facility.transform.Find("Counter").gameObject.activeSelf);
    }

    [Fact]
    public void TheManagementPanelStaysShownWhenATabOpens()
    {
        StartPastGuide(new BigInteger(1000000));
        // The view is taken before the panel opens, so the test can check that this same view
        // stays visible after a tab is clicked.
        Doozy.Engine.UI.UIView management = Object.FindObjectOfType<ManagementView>().GetComponent<Doozy.Engine.UI.UIView>();

        Assert.StartsWith("clicked", Commands.Click("BottomGroup/Management"));
        Engine.Step();
        Assert.True(management.IsVisible);
        Assert.StartsWith("clicked", Commands.Click("ManagementPanel/PropagandaTab"));
        Engine.Step();
        Assert.True(management.IsVisible);
        Assert.Contains("Propaganda/Title", Play.Screen());
    }

    [Fact]
    public void AFacilityCantBeBoughtWhileItsPredecessorIsLockedOrMoneyIsNotAboveItsCost()
    {
        // Money is set exactly equal to facility 2's cost, the edge case where money is not above
        // the cost.
        StartPastGuide(Cost(2));
        Commands.Click("BottomGroup/Management");
        Engine.Step();

        // Facility 3 follows the locked facility 2: a locked label in place of its buy button.
        Assert.True(Commands.Find("Unlock_3/Locked").activeSelf);
        // "click: nothing visible" means no active button was found at that path, because facility
        // 3's locked label replaces it.
        Assert.StartsWith("click: nothing visible", Commands.Click("Unlock_3/Button"));
        // Money equal to the cost does not buy.
        Assert.EndsWith("is disabled", Commands.Click("Unlock_2/Button"));
        // Nothing is charged and both facilities stay locked.
        Assert.Equal(Cost(2), GameDataManager.instance.GetMoney());
        Assert.True(GameDataManager.instance.IsLockFacilityById(2));
        Assert.True(GameDataManager.instance.IsLockFacilityById(3));
    }

    static void OpenBuilding(string name)
    {
        // Taps a building in the world, then steps once so its upgrade page (node LvUpBuilding)
        // shows.
        Assert.StartsWith("tapped", Commands.TapObject(name));
        Engine.Step();
        Assert.Contains("node LvUpBuilding", Play.Screen());
    }

    [Fact]
    public void AMachineUpgradeTakesItsCostAndRaisesItsLevelAndServiceSpeed()
    {
        StartPastGuide(new BigInteger(1000000));
        OpenBuilding("Building_0");
        // The cost to raise machine 0 of building 0 and the service speed at level 1 are read
        // before the click.
        BigInteger cost = Global.BuildingLvUpCost(0, 0);
        float speed = Global.BuildingServiceSpeed(1);

        Assert.StartsWith("clicked", Commands.Click("LvUpBuildItem(Clone)/LvUp"));
        Engine.Step();

        Assert.Equal(new BigInteger(1000000) - cost, GameDataManager.instance.GetMoney());
        Assert.Equal(2, GameDataManager.instance.GetBuildingLvById(0, 0));
        Assert.True(Global.BuildingServiceSpeed(2) > speed);
        Counter counter = Commands.Find("Environment/Building_0/Machine_0/Counter").GetComponent<Counter>();
        // The counter's billTime is 60 divided by the service speed at level 2; a speed of 4 would
        // give 15.
        Assert.Equal(60 / Global.BuildingServiceSpeed(2), counter.billTime);
        Assert.Contains("LvUpBuildItem(Clone)/Lv: 2", Play.Screen());
    }

    [Fact]
    public void HoldingAMachineUpgradeRepeatsItUntilReleased()
    {
        StartPastGuide(new BigInteger(100000000));
        OpenBuilding("Building_0");

        // The hold is asked for 2 units of time; the level is read after the hold returns.
        Assert.StartsWith("held", Commands.Hold("LvUpBuildItem(Clone)/LvUp", 2f));
        int level = GameDataManager.instance.GetBuildingLvById(0, 0);
        Engine.Run(1f);

        // A level above 3 shows the buy repeated during the hold, and no change over the next unit
        // shows the repeat stopped on release.
        Assert.True(level > 3);
        Assert.Equal(level, GameDataManager.instance.GetBuildingLvById(0, 0));
    }

    [Fact]
    public void AddingAMachineTakesItsPriceAndAddsOneAtLevelOneUpToTheMaximum()
    {
        StartPastGuide(new BigInteger(1000000));
        OpenBuilding("Building_0");

        Assert.StartsWith("clicked", Commands.Click("NewBuildItem(Clone)/Build"));
        Engine.Step();
        // An added machine costs 10000 here.
        Assert.Equal(new BigInteger(1000000 - 10000), GameDataManager.instance.GetMoney());
        // childrenlevels holds one level per machine: two machines, each at level 1.
        Assert.Equal(new[] { 1, 1 }, GameDataManager.instance.GetBuildingDomainById(0).childrenlevels);
        Assert.True(Commands.Find("Environment/Building_0/Machine_1").activeSelf);

        // The last machine: the add row goes away.
        GameDataManager.instance.AddMoney(new BigInteger(1000000000));
        // Machines are added until the count reaches Config.Building_Machine_Max; then the add row
        // is gone and there is one upgrade row per machine.
        while (GameDataManager.instance.GetBuildingDomainById(0).childrenlevels.Count < Config.Building_Machine_Max)
        {
            Assert.StartsWith("clicked", Commands.Click("NewBuildItem(Clone)/Build"));
            Engine.Step();
        }
        Assert.Equal(Config.Building_Machine_Max, GameDataManager.instance.GetBuildingDomainById(0).childrenlevels.Count);
        Assert.Null(Commands.Find("NewBuildItem(Clone)"));
        Assert.Equal(Config.Building_Machine_Max, Engine.AllGameObjects.Count(go => go.name == "LvUpBuildItem(Clone)"));
    }

    [Fact]
    public void WorldTwoUnlocksAFacilityAndUpgradesAMachineFromThePanels()
    {
        Play.StartWorldTwo();
        // Money is set to exactly 1,000,000 by adding the difference.
        GameDataManager.instance.AddMoney(new BigInteger(1000000) - GameDataManager.instance.GetMoney());
        Engine.Step();

        Assert.StartsWith("clicked", Commands.Click("BottomGroup/Management"));
        Engine.Step();
        // The panel lists ids up to 20: in world 2 facility 2 follows the bus terminal.
        BigInteger before = GameDataManager.instance.GetMoney();
        Assert.StartsWith("clicked", Commands.Click("Unlock_2/Button"));
        Assert.Equal(before - Cost(2), GameDataManager.instance.GetMoney());
        Assert.False(GameDataManager.instance.IsLockFacilityById(2));

        // A tap on the ticket office sends this (Touch3DColliderCenter).
        GameEventMessage.SendEvent("GoTo LvUpBuilding", Object.FindObjectsOfType<BuildingComNew>().First(b => b.ConfigID == 0).gameObject);
        // The step lets the page opened by the event show; the event carries the GameObject of the
        // BuildingComNew with ConfigID 0.
        Engine.Step();
        BigInteger money = GameDataManager.instance.GetMoney();
        BigInteger cost = Global.BuildingLvUpCost(0, 0);
        Assert.StartsWith("clicked", Commands.Click("LvUpBuildItem(Clone)/LvUp"));
        Assert.Equal(money - cost, GameDataManager.instance.GetMoney());
        Assert.Equal(2, GameDataManager.instance.GetBuildingLvById(0, 0));
    }

    // A facility with fewer models than tiers: past its last model the last one shows (world 1).
    [Fact]
    public void PastItsLastModelAFacilityShowsTheLastOne()
    {
        StartPastGuide(new BigInteger(1000000));
        FacilityCom station = Object.FindObjectsOfType<FacilityCom>().First(c => c.ConfigID == 1);
        // Two models are given; the level is set to the minLv of tier index 2, a tier past index
        // 1, the last model.
        GameObject first = new GameObject("Model0"), last = new GameObject("Model1");
        station.LvModels = new System.Collections.Generic.List<GameObject> { first, last };
        GameDataManager.instance.GetFacilityById(1).level_1 = GameConfigManager.instance.GetFacilityById(1).children[2].minLv;

        GameEventMessage.SendEvent("LvUpFacility_1");
        Engine.Step();

        // Unity's == reports a destroyed object as null, so the first model was destroyed and the
        // last one is shown.
        Assert.True(first == null);
        Assert.True(last.activeSelf);
    }

    // World 2 objects as a scene may hold them: a locked shop whose queue is hidden from the start
    // (so in no group yet), and a building with more hidden objects than machine models.
    [Fact]
    public void ALockedShopAndABuildingWithMoreHiddenObjectsThanModelsAreSetUp()
    {
        Play.StartWorldTwo();
        GameObject queue = new GameObject("Queue");
        queue.SetActive(false);
        GameObject sign = new GameObject("Sign");
        sign.SetActive(false);
        // The shop's queue and sign are made inactive before the shop exists, as a scene would
        // hold them.
        GameObject shopGo = new GameObject("Shop2");
        BoxCollider shopTouch = shopGo.AddComponent<BoxCollider>();
        FacilityComNew shop = shopGo.AddComponent<FacilityComNew>();
        shop.ConfigID = 2;
        shop.TargetList.Add(queue.AddComponent<TargetPointBase>());
        shop.BuildHideObjects.Add(sign);

        // The hall borrows the ticket office's targets but takes only one of its models.
        BuildingComNew ticket = Object.FindObjectsOfType<BuildingComNew>().First(b => b.ConfigID == 0);
        GameObject hallGo = new GameObject("TicketHall");
        BoxCollider hallTouch = hallGo.AddComponent<BoxCollider>();
        hallTouch.enabled = false;
        BuildingComNew hall = hallGo.AddComponent<BuildingComNew>();
        hall.TargetList = ticket.TargetList;
        hall.LvUpShowList = ticket.LvUpShowList.Take(1).ToList();
        // The hall gets one hidden wall per target, more walls than the single model it has.
        hall.HideList = ticket.TargetList.Select(t => new GameObject("Wall")).ToList();
        hall.HideList.ForEach(wall => wall.SetActive(false));
        Engine.Step();

        // After one step the locked shop's hidden sign is shown and its collider is turned off.
        Assert.True(sign.activeSelf);
        Assert.False(shopTouch.enabled);
        // The first wall was destroyed, which Unity's == reports as null; the other walls are
        // shown and the hall's collider is turned back on.
        Assert.True(hall.HideList[0] == null);
        Assert.True(hall.HideList.Skip(1).All(wall => wall.activeSelf));
        Assert.True(hallTouch.enabled);
    }
}
