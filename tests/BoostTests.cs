// Jobs 11 and 12: propaganda campaigns, legendary upgrades (diamonds or ad) and legend milestones.
using System;
using System.Numerics;
using Core.Utilities;
using Doozy.Engine;
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Each test starts from a new data folder through Play, drives the game by events, clicks and
/// engine time, and then checks GameDataManager.
/// </summary>
public class BoostTests
{
    // Runs frames until the ad SDK stand-in has a rewarded ad loaded.
    static void WaitForAd()
    {
        // The loop gives up after 600 frames, and the assertion then fails the test instead of
        // letting a later ad click do nothing.
        for (int frame = 0; frame < 600 && !AdManager.instance.isRewardLoaded; frame++)
            Engine.Step();
        Assert.True(AdManager.instance.isRewardLoaded);
    }

    [Fact]
    public void CampaignTakesItsCostRaisesTheFlowsForItsDurationThenEnds()
    {
        Play.Start(Play.NewDataFolder());
        GameDataManager data = GameDataManager.instance;
        // This sum is large enough to pay the campaign's cost.
        data.AddMoney(new BigInteger(100000000));
        float cars = PassengerTransportTycoon.Global.CarPerMinute();
        float persons = PassengerTransportTycoon.Global.PersonPerMinute();
        PropagandaData campaign = GameConfigManager.instance.Config.PropagandaConfig[0];

        GameEventMessage.SendEvent("GoTo Propaganda", Commands.Find("MasterCanvas/MainMenu"));
        Assert.Contains("Propaganda/Title: " + campaign.name, Play.Screen());
        // The cost is earnings per second times the campaign's newCost string, so 50 per second
        // and "300" give 15000.
        BigInteger cost = data.GetFacilityEarnTotalPerS() * BigInteger.Parse(campaign.newCost);
        BigInteger money = data.GetMoney();
        Assert.StartsWith("clicked", Commands.Click("Propaganda/Buy"));
        Assert.Equal(money - cost, data.GetMoney());
        Assert.Equal(campaign.id, data.Domain.propaganda.id);
        // Both flows rise by the factor 1 + add, so an add of 0.5 makes 10 cars a minute into 15;
        // they are compared to three decimal places.
        Assert.Equal(cars * (1 + campaign.add), data.GetRealCarFlow(), 3);
        Assert.Equal(persons * (1 + campaign.add), data.GetRealPersonFlow(), 3);

        Engine.Run(2);
        string screen = Play.Screen();
        Assert.Contains("Propaganda/Running/Text", screen);
        Assert.DoesNotContain("Propaganda/Buy", screen);
        Assert.True(PropagandaView.isWorking);

        Engine.Run(campaign.duration, 0.5f);
        Assert.Equal(0f, data.Domain.propaganda.timeLeft);
        Assert.Equal(cars, data.GetRealCarFlow(), 3);
        Assert.Equal(persons, data.GetRealPersonFlow(), 3);
        screen = Play.Screen();
        Assert.Contains("Propaganda/Buy", screen);
        Assert.DoesNotContain("Propaganda/Running/Text", screen);
    }

    [Fact]
    public void LegendaryLevelByDiamondsOrByAd()
    {
        Play.Start(Play.NewDataFolder());
        GameDataManager data = GameDataManager.instance;
        // The 45 diamonds pay item 2 at 20 and item 1 at 20, leaving 5, which is too few for item
        // 1's next level at 30.
        data.AddDiamond(45);
        GameEventMessage.SendEvent("GoTo Legendary");
        Engine.Step();
        LegendaryItem[] items = Commands.Find("MasterCanvas/Legendary/Scroll/Content").GetComponentsInChildren<LegendaryItem>();
        string first = "MasterCanvas/Legendary/Scroll/Content/LegendaryItem(Clone)/";

        // The second row (PATH#2) alone: item 2 costs 20 at level 0.
        Commands.Click(first + "Diamond#2");
        // The "#2" path picks the second LegendaryItem row, so only item 2 rises and the diamonds
        // go from 45 to 25.
        Assert.Equal(1, data.GetLegendaryDomainById(2).lv);
        Assert.Equal(0, data.GetLegendaryDomainById(1).lv);
        Assert.Equal(25, data.GetDiamond());

        // Item 1 costs 20 at level 0, then 30: the first buy takes 20, the second finds too few.
        Commands.Click(first + "Diamond");
        Assert.Equal(5, data.GetDiamond());
        Assert.Equal(1, data.GetLegendaryDomainById(1).lv);
        // Calling LvUpByCost directly with 5 diamonds changes nothing, so the item refuses the
        // level by itself and not only through the disabled button.
        items[0].LvUpByCost();
        Assert.Equal(5, data.GetDiamond());
        Assert.Equal(1, data.GetLegendaryDomainById(1).lv);
        // One step updates the button, after which Commands reports it disabled.
        Engine.Step();
        Assert.Equal("click: " + first + "Diamond is disabled", Commands.Click(first + "Diamond"));

        // By ad: the level rises only once the ad has paid its reward.
        WaitForAd();
        // The click itself doesn't raise the level; it rises after the three seconds the ad runs,
        // and no diamonds go.
        Commands.Click(first + "Free");
        Assert.Equal(1, data.GetLegendaryDomainById(1).lv);
        Engine.Run(3);
        Assert.Equal(2, data.GetLegendaryDomainById(1).lv);
        Assert.Equal(5, data.GetDiamond());
        Assert.Contains(first + "Level: 2", Play.Screen());
    }

    [Fact]
    public void LegendIsGotAfterItsAdsAndRaisesTheTotals()
    {
        Play.Start(Play.NewDataFolder());
        GameDataManager data = GameDataManager.instance;
        LegendDomain offline = data.Domain.legends[0];
        LegendDomain earn = data.Domain.legends[3];
        // The earnings legend starts one ad short of its total, so a single ad later completes it.
        earn.watchVideoCount = earn.totalCount - 1;
        GameEventMessage.SendEvent("GoTo MainMenu");
        Commands.Click("MasterCanvas/MainMenu/BottomGroup/Legend");
        Engine.Step();
        Assert.Contains("Popup_Legend(Clone)/Scroll/Content/Legend1/Progressor/Text: 0/" + offline.totalCount, Play.Screen());

        // Each pass waits for an ad, watches it and runs three seconds, until the offline legend
        // has all totalCount ads.
        for (int ad = 0; ad < offline.totalCount; ad++)
        {
            Assert.False(offline.isGet);
            WaitForAd();
            Commands.Click("Popup_Legend(Clone)/Scroll/Content/Legend1/Video");
            Engine.Run(3);
        }
        Assert.True(offline.isGet);
        // Getting a legend adds its earn to the matching total only: the offline time gains
        // offline.earn and the total earn stays 0.
        Assert.Equal(offline.earn, data.GetTotalOfflineTime());
        Assert.Equal(0f, data.GetTotalEarn());

        // The last ad of the earnings legend also shows its VIP scenery.
        WaitForAd();
        Commands.Click("Popup_Legend(Clone)/Scroll/Content/Legend4/Video");
        Engine.Run(3);
        Assert.True(earn.isGet);
        Assert.Equal(earn.earn, data.GetTotalEarn());
        Assert.True(Commands.Find("VipBuild/VipAd").activeSelf);
        Assert.Contains("Popup_Legend(Clone)/Scroll/Content/Legend1/Enough/Text", Play.Screen());
    }
}
