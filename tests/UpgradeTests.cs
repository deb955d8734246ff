// Job 6 and 7: a tap on a facility opens its upgrade page, a tap on the park the park panel; the rows
// buy price, seat and interval levels, the park's rows parking and flow.
using System.Linq;
using System.Numerics;
using Core.Utilities;
using Doozy.Engine;
using Doozy.Engine.UI;
using PassengerTransportTycoon;
using PassengerTransportTycoon.Objects;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class UpgradeTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own data folder and its own
    /// start.
    /// </summary>
    readonly string data = Play.NewDataFolder();

    /// <summary>
    /// Starts a new game and marks the guide done before running, so each test begins in world 1
    /// past the guide.
    /// </summary>
    public UpgradeTests()
    {
        Play.Start(data);
        GameDataManager.instance.Domain.guideStepId = -2;
        Engine.Run(1);
    }

    // The facility the world builder made for that id, as the tap sends it.
    static GameObject Facility(int id)
    {
        // The first FacilityCom with that config id; First throws if the world has none.
        return Object.FindObjectsOfType<FacilityCom>().First(c => c.ConfigID == id).gameObject;
    }

    static GameObject Open(string gameEvent, int id)
    {
        // Sends the event with the facility as its payload and waits half a unit. Exactly one
        // Transport view must match: park_child_view for id 0, otherwise facility_child_view_ plus
        // the id, such as facility_child_view_1. Single throws on none or more.
        GameEventMessage.SendEvent(gameEvent, Facility(id));
        Engine.Run(0.5f);
        string view = id == 0 ? "park_child_view" : "facility_child_view_" + id;
        UIView page = UIView.GetViews("Transport", view).Single();
        Assert.True(page.IsVisible);
        return page.gameObject;
    }

    static string Click(GameObject page, int row)
    {
        // The path is built from this page's transform, so the click reaches this page's row and
        // not a row with the same name on another page.
        string result = Commands.Click(Commands.PathOf(page.transform.Find("Items/Item" + row + "/Button")));
        Engine.Run(0.5f);
        return result;
    }

    [Fact]
    public void APriceLevelTakesItsCostAndRaisesTheEarning()
    {
        GameObject page = Open("GoTo LvUpFacility", 1);
        FacilityDomain facility = GameDataManager.instance.GetFacilityById(1);
        // The cost and the counter's earning are read at level 1, before the buy.
        BigInteger cost = Global.FacilityLvUpCost(1);
        Counter counter = Facility(1).GetComponentInChildren<Counter>();
        BigInteger earning = counter.earnMoney;
        Assert.Contains("Item0/Button/Cost: " + Global.serializeNumber(cost), Play.Screen());
        BigInteger money = GameDataManager.instance.GetMoney();

        Assert.StartsWith("clicked", Commands.Click(Commands.PathOf(page.transform.Find("Items/Item0/Button"))));
        // Money is taken at the click itself, before the half-unit run.
        Assert.Equal(money - cost, GameDataManager.instance.GetMoney());
        Engine.Run(0.5f);

        Assert.Equal(2, facility.level_1);
        Assert.True(counter.earnMoney > earning);
        // The counter's earning equals Global.FacilityPrice at the new level.
        Assert.Equal(Global.FacilityPrice(1), counter.earnMoney);
        string screen = Play.Screen();
        Assert.Contains("node LvUpFacility", screen);
        Assert.Contains("Item0/Button/Cost: " + Global.serializeNumber(Global.FacilityLvUpCost(1)), screen);
        Assert.Contains("Level/Min: Lv.2", screen);
    }

    // Pages are made hidden: the one of a facility unlocked later opens first, and Next and Pre step
    // between the pages, each showing its own facility.
    [Fact]
    public void ALaterFacilitysPageOpensFirstAndPagesStep()
    {
        // Facility 2 is unlocked after facility 1's page already exists, so its page is the later
        // one.
        GameDataManager.instance.UnlockFacilityById(2);
        Engine.Run(0.5f);
        Open("GoTo LvUpFacility", 2);
        Assert.Contains("LvUpFacilityChild(Clone)/Title: " + GameConfigManager.instance.GetFacilityById(2).name, Play.Screen());

        // Next goes from facility 2's page to facility 1's, and Pre goes back; only one title
        // shows at a time.
        Assert.StartsWith("clicked", Commands.Click("LvUpFacility/panel/Next"));
        Engine.Run(0.5f);
        string screen = Play.Screen();
        Assert.Contains("LvUpFacilityChild(Clone)/Title: " + GameConfigManager.instance.GetFacilityById(1).name, screen);
        Assert.DoesNotContain("LvUpFacilityChild(Clone)/Title: " + GameConfigManager.instance.GetFacilityById(2).name, screen);
        Assert.StartsWith("clicked", Commands.Click("LvUpFacility/panel/Pre"));
        Engine.Run(0.5f);
        Assert.Contains("LvUpFacilityChild(Clone)/Title: " + GameConfigManager.instance.GetFacilityById(2).name, Play.Screen());
    }

    [Fact]
    public void SeatAndIntervalLevelsChangeSeatsAndInterval()
    {
        GameDataManager.instance.AddMoney(new BigInteger(100000000));
        GameObject page = Open("GoTo LvUpFacility", 1);
        int seats = Global.FacilitySeat(1);
        float interval = Global.FacilityInterval(1);

        // Row 1 buys a seat level and row 2 an interval level: more seats and a shorter interval.
        Click(page, 1);
        Click(page, 2);

        Assert.True(Global.FacilitySeat(1) > seats);
        Assert.True(Global.FacilityInterval(1) < interval);
        string screen = Play.Screen();
        Assert.Contains("Values/Seat/num: " + Global.FacilitySeat(1), screen);
        // The interval number is shown with an "S" suffix.
        Assert.Contains("Values/Interval/num: " + Global.FacilityInterval(1) + "S", screen);
    }

    [Fact]
    public void HoldingARowRepeatsTheBuyUntilReleased()
    {
        GameDataManager.instance.AddMoney(new BigInteger(100000000));
        GameObject page = Open("GoTo LvUpFacility", 1);

        Assert.StartsWith("held", Commands.Hold(Commands.PathOf(page.transform.Find("Items/Item0/Button")), 2f));
        int level = GameDataManager.instance.GetFacilityById(1).level_1;
        Engine.Run(1f);

        Assert.True(level > 3);
        Assert.Equal(level, GameDataManager.instance.GetFacilityById(1).level_1);
    }

    [Fact]
    public void WithTooLittleMoneyTheRowIsDisabledAndTakesNothing()
    {
        GameObject page = Open("GoTo LvUpFacility", 1);
        // Money is lowered to one below the cost by adding -(money - cost + 1); with money 500 and
        // cost 100 it adds -401 and leaves 99.
        GameDataManager.instance.AddMoney(-(GameDataManager.instance.GetMoney() - Global.FacilityLvUpCost(1) + 1));
        Engine.Step();
        BigInteger money = GameDataManager.instance.GetMoney();

        Assert.Contains("is disabled", Commands.Click(Commands.PathOf(page.transform.Find("Items/Item0/Button"))));
        Assert.Equal(1, GameDataManager.instance.GetFacilityById(1).level_1);
        // The check is >= because income may arrive during the step; nothing is taken and the
        // level stays 1.
        Assert.True(GameDataManager.instance.GetMoney() >= money);
    }

    [Fact]
    public void AtTheTopTierThePriceRowShowsMax()
    {
        FacilityChild[] tiers = GameConfigManager.instance.GetFacilityById(1).children;
        // The level is set to the minLv of the last tier, so the price row shows Max in place of
        // its button.
        GameDataManager.instance.GetFacilityById(1).level_1 = tiers[tiers.Length - 1].minLv;
        GameObject page = Open("GoTo LvUpFacility", 1);

        Assert.False(page.transform.Find("Items/Item0/Button").gameObject.activeSelf);
        Assert.True(page.transform.Find("Items/Item0/Max").gameObject.activeSelf);
        Assert.Contains("Level/Max: Max", Play.Screen());
    }

    [Fact]
    public void AParkLevelRaisesTheParkingCount()
    {
        GameObject page = Open("GoTo Park", 0);
        int parking = Global.ParkCout();
        BigInteger cost = Global.ParkCountUpCost();
        Assert.Contains("Item0/Button/Cost: " + Global.serializeNumber(cost), Play.Screen());

        Click(page, 0);

        // One park level adds 5 parking places.
        Assert.Equal(parking + 5, Global.ParkCout());
        Assert.Contains("Values/ParkCount/num: " + Global.ParkCout(), Play.Screen());
    }

    // World 2: a traffic group's page has a tab per line; a locked line's row offers its unlock.
    [Fact]
    public void InWorldTwoALineTabUnlocksTheLine()
    {
        // Once world 2's record exists, the restart on the same folder is expected to open world
        // 2, whose facilities are FacilityComNew.
        MultiSceneDataManager.Instance.InitSceneDomainDatas(2);
        Play.Start(data);
        GameEventMessage.SendEvent("GoTo LvUpFacility", Object.FindObjectsOfType<FacilityComNew>().First(c => c.ConfigID == 1).gameObject);
        Engine.Run(0.5f);
        GameObject page = UIView.GetViews("Transport", "facility_child_view_1").Single().gameObject;
        // Tab1's locked line offers its unlock at facility 27's newCost in row Item0, while row
        // Item1 stays hidden.
        Commands.Click(Commands.PathOf(page.transform.Find("Tabs/Tab1")));
        Engine.Run(0.5f);
        BigInteger cost = BigInteger.Parse(GameConfigManager.instance.GetFacilityById(27).newCost);
        Assert.Contains("Item0/Button/Cost: " + Global.serializeNumber(cost), Play.Screen());
        Assert.True(page.transform.Find("Items/Item1").GetComponent<UIView>().IsHidden);

        // Money is raised by exactly the cost, so the buy is allowed.
        GameDataManager.instance.AddMoney(cost);
        Engine.Step();
        BigInteger money = GameDataManager.instance.GetMoney();
        Commands.Click(Commands.PathOf(page.transform.Find("Items/Item0/Button")));

        // The unlock clears facility 27's isLock and takes exactly its cost.
        Assert.False(GameDataManager.instance.GetFacilityById(27).isLock);
        Assert.Equal(money - cost, GameDataManager.instance.GetMoney());
    }
}
