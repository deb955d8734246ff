// Jobs 13, 14 and 15: double earnings by a rewarded ad, the VIP offers, the offline income popup.
using System;
using System.IO;
using System.Numerics;
using AnyThinkAds.Api;
using Core.Utilities;
using Doozy.Engine.UI;
using PassengerTransportTycoon;
using PassengerTransportTycoon.Objects;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Every test starts the game through Play, acts through Commands clicks and Engine time, and reads
/// the results from GameDataManager's domain, money and diamonds.
/// </summary>
public class AdTests
{
    /// <summary>
    /// The hook goes to Play.StartPastGuide with Play.NoServer, and the tests use it to set an ad
    /// flag or rewrite the save before the game starts again. One more second of engine time passes
    /// before Play's data string is returned.
    /// </summary>
    static string StartPastGuide(Action beforeRestart = null)
    {
        string data = Play.StartPastGuide(Play.NoServer, beforeRestart);
        Engine.Run(1);
        return data;
    }

    // The app in the background for that long (the save's offline time moved back), then back.
    static void AwayFor(long seconds)
    {
        // offLineSecond changes between the pause and the resume, so the resume sees a gap of the
        // given seconds. The step afterwards gives the game a frame to act on it, and the tests
        // then find the offline popup.
        Engine.Pause(true);
        GameDataManager.instance.Domain.offLineSecond -= seconds;
        Engine.Pause(false);
        Engine.Step();
    }

    static void Click(string path)
    {
        // A disabled or missing target gives a reply that doesn't start with "clicked", so this
        // fails the test; where a refused click is expected, the tests call Commands.Click
        // directly.
        Assert.StartsWith("clicked", Commands.Click(path));
    }

    static DoubleEarnDomain DoubleEarn { get { return GameDataManager.instance.Domain.doubleEarn; } }

    [Fact]
    public void DoubleEarningsAdSetsTheTimerAndPaysDoubleUntilItRunsOut()
    {
        StartPastGuide();
        Click("MasterCanvas/MainMenu/DoubleAdButton");
        Assert.Contains("node Ad", Play.Screen());
        Click("MasterCanvas/Ad/WatchBtn");
        // Half a second lets the reward arrive, and the timer counts down by up to that half
        // second, hence the range from Interval - 0.5 to Interval.
        Engine.Run(0.5f);
        Assert.Equal(1, DoubleEarn.count);
        Assert.InRange(DoubleEarn.time, Config.Double_Earn_Interval - 0.5f, Config.Double_Earn_Interval);
        Assert.Contains("TopView/Double/Text: x2", Play.Screen());

        BigInteger money = GameDataManager.instance.GetMoney();
        // While double earnings run, adding 1000 raises the money by 2000.
        GameDataManager.instance.AddMoney(new BigInteger(1000), true, false);
        Assert.Equal(money + 2000, GameDataManager.instance.GetMoney());

        // With 0.2 seconds left, the next half second runs the timer out, doubleSwitch turns off
        // and an added 1000 is again 1000.
        DoubleEarn.time = 0.2f;
        Engine.Run(0.5f);
        Assert.False(AdManager.instance.doubleSwitch);
        money = GameDataManager.instance.GetMoney();
        GameDataManager.instance.AddMoney(new BigInteger(1000), true, false);
        Assert.Equal(money + 1000, GameDataManager.instance.GetMoney());
    }

    [Fact]
    public void EveryThirdGrantStacksAndAddsSixtyDiamonds()
    {
        StartPastGuide();
        Click("MasterCanvas/MainMenu/DoubleAdButton");
        int diamonds = GameDataManager.instance.Domain.currency.diamond;
        // The diamonds are unchanged before each of the three grants, and only the third adds 60.
        for (int grant = 1; grant <= 3; grant++)
        {
            Assert.Equal(diamonds, GameDataManager.instance.Domain.currency.diamond);
            Click("MasterCanvas/Ad/WatchBtn");
            Engine.Run(0.5f);
            Assert.Equal(grant, DoubleEarn.count);
        }
        Assert.Equal(diamonds + 60, GameDataManager.instance.Domain.currency.diamond);
        // The three timers add up: three intervals, less about 1.5 seconds run meanwhile, exceed
        // twice the interval.
        Assert.True(DoubleEarn.time > 2 * Config.Double_Earn_Interval);
    }

    [Fact]
    public void AFailedAdPaysNothing()
    {
        // The SDK's load fails: the watch button stays disabled, a click gives nothing.
        StartPastGuide(() => ATRewardedVideo.FailNextLoad = true);
        Assert.False(AdManager.instance.isRewardLoaded);
        Click("MasterCanvas/MainMenu/DoubleAdButton");
        // The button is disabled here, so the reply goes unchecked.
        Commands.Click("MasterCanvas/Ad/WatchBtn");
        Engine.Run(0.5f);
        Assert.Equal(0, DoubleEarn.count);

        // Once loaded, the native side reports an error ("3") before the reward comes.
        Engine.Run(Config.Ad_ReLoad_Interval);
        Assert.True(AdManager.instance.isRewardLoaded);
        Click("MasterCanvas/Ad/WatchBtn");
        AdManager.instance.NativeToUnity("3");
        Engine.Step(0.25f);
        Engine.Run(0.5f);
        Assert.Equal(0, DoubleEarn.count);
        Assert.Equal(0f, DoubleEarn.time);
    }

    [Fact]
    public void AnAdThatFailsToPlayEndsAsAFailureAndTurnsTheSoundBackOn()
    {
        StartPastGuide();
        Click("MasterCanvas/MainMenu/DoubleAdButton");
        ATRewardedVideo.FailNextShow = true;
        Click("MasterCanvas/Ad/WatchBtn");
        // The sound goes off as soon as the ad starts and comes back at 1 once the failed show is
        // reported within the next half second.
        Assert.Equal(0f, AudioListener.volume);
        Engine.Run(0.5f);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(0, DoubleEarn.count);
    }

    static BigInteger OfflineAward()
    {
        // Claim pays half of Global.GetOfflineMoney for the measured interval, the ad three times
        // that and the diamonds twice that. For example, 1000 from GetOfflineMoney gives 500, 1500
        // and 1000.
        return Global.GetOfflineMoney(GameDataManager.instance.OfflineInterval) / 2;
    }

    [Fact]
    public void OfflinePopupAfterALongPausePaysOnceOrThreeTimesAfterAnAd()
    {
        StartPastGuide();
        AwayFor(Config.Offline_Award_Interval - 60); // too short
        Assert.Null(Commands.Find("MasterCanvas/Popup_Offline(Clone)"));

        AwayFor(3600);
        // Only the last gap counts, because the earlier gap under Offline_Award_Interval isn't
        // added; the one second of slack covers time passing.
        Assert.InRange(GameDataManager.instance.OfflineInterval, 3600, 3601);
        BigInteger award = OfflineAward();
        Assert.Contains("Popup_Offline(Clone)/Money: " + Global.serializeNumber(award), Play.Screen());
        BigInteger money = GameDataManager.instance.GetMoney();
        Click("MasterCanvas/Popup_Offline(Clone)/Claim");
        Assert.Equal(money + award, GameDataManager.instance.GetMoney());
        // One step lets the claimed popup go away.
        Engine.Step();
        Assert.Null(Commands.Find("MasterCanvas/Popup_Offline(Clone)"));

        AwayFor(3600);
        money = GameDataManager.instance.GetMoney();
        Click("MasterCanvas/Popup_Offline(Clone)/AdGetButton");
        Engine.Run(0.5f);
        BigInteger paid = GameDataManager.instance.GetMoney() - money;
        // With an award of 500 the accepted range is 1500 to 1505.
        Assert.InRange(paid, award * 3, award * 3 + award / 100); // the world earns meanwhile
    }

    [Fact]
    public void OfflinePopupAtStartPaysTwiceForItsDiamondsAndNotWithoutThem()
    {
        // A save whose offline time lies back two hours.
        StartPastGuide(() =>
        {
            // The hook finds the saved offLineSecond through StampIn and rewrites it to the
            // current time stamp less 7200 seconds, before the game reads the save.
            string save = Path.Combine(Application.persistentDataPath, "InGameDataManager", "InGameData.settings");
            string text = File.ReadAllText(save);
            long stamp = Global.GetTimeStamp();
            File.WriteAllText(save, text.Replace("\"offLineSecond\":" + StampIn(text), "\"offLineSecond\":" + (stamp - 7200)));
        });
        // The two hours are expected to be cut to Offline_Award_MaxTime.
        Assert.Equal(Config.Offline_Award_MaxTime, GameDataManager.instance.OfflineInterval);
        BigInteger award = OfflineAward();

        GameDataManager.instance.Domain.currency.diamond = 19;
        // A step between setting the diamonds and clicking lets the game run one frame with the
        // new count.
        Engine.Step();
        BigInteger money = GameDataManager.instance.GetMoney();
        // With 19 diamonds the click is refused, and neither money nor diamonds change.
        Commands.Click("MasterCanvas/Popup_Offline(Clone)/DiamondButton");
        Assert.Equal(money, GameDataManager.instance.GetMoney());
        Assert.Equal(19, GameDataManager.instance.Domain.currency.diamond);

        GameDataManager.instance.Domain.currency.diamond = 100;
        Engine.Step();
        money = GameDataManager.instance.GetMoney();
        Click("MasterCanvas/Popup_Offline(Clone)/DiamondButton");
        Assert.Equal(money + award * 2, GameDataManager.instance.GetMoney());
        // The diamonds going from 100 to 80 show that this option costs 20 and pays twice the
        // award.
        Assert.Equal(80, GameDataManager.instance.Domain.currency.diamond);
    }

    [Fact]
    public void WorldTwoBoughtAfterTimeAwayFromWorldOneOpensWithoutOfflinePopup()
    {
        StartPastGuide();
        AwayFor(3600);
        // Claiming first clears world 1's popup, so the check after the switch sees only what
        // world 2 opens.
        Click("MasterCanvas/Popup_Offline(Clone)/Claim");
        Engine.Step();

        Play.BuyWorldTwo();
        Assert.Equal("GameScene02", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Null(Commands.Find("MasterCanvas/Popup_Offline(Clone)"));
    }

    static string StampIn(string save)
    {
        // The value runs from just after the "offLineSecond": key to the next comma or closing
        // brace, so "offLineSecond":12345, gives 12345.
        int start = save.IndexOf("\"offLineSecond\":") + "\"offLineSecond\":".Length;
        int end = save.IndexOfAny(new[] { ',', '}' }, start);
        return save.Substring(start, end - start);
    }

    [Fact]
    public void VipOfferByDiamondsTakesTheirCostAndPays()
    {
        StartPastGuide();
        // After Ad_UI_Pop_Interval plus one second the ad group is expected on screen.
        Engine.Run(Config.Ad_UI_Pop_Interval + 1);
        MainMenuView menu = UIView.GetViews("Transport", "MainMenu")[0].GetComponent<MainMenuView>();
        Assert.True(menu.AdGroup.IsVisible);
        // Whether the offer shows its CashSpeed child decides whether the purchase must turn cash
        // speed-up on.
        bool cashSpeed = menu.AdGroup.transform.Find("Button - Ad/CashSpeed").gameObject.activeSelf;
        Click("MasterCanvas/MainMenu/AdGroup/Button - Ad");

        // With one diamond short of Ad_Cost_Diamond, nothing is taken and the group stays.
        GameDataManager.instance.Domain.currency.diamond = Config.Ad_Cost_Diamond - 1;
        Click("MasterCanvas/Popup_Vip(Clone)/DiamondBtn");
        Assert.Equal(Config.Ad_Cost_Diamond - 1, GameDataManager.instance.Domain.currency.diamond);
        Assert.True(menu.AdGroup.IsVisible);

        GameDataManager.instance.Domain.currency.diamond = 100;
        Click("MasterCanvas/Popup_Vip(Clone)/DiamondBtn");
        Assert.Equal(100 - Config.Ad_Cost_Diamond, GameDataManager.instance.Domain.currency.diamond);
        Assert.False(menu.AdGroup.IsVisible);
        Assert.Equal(cashSpeed, GameManager.instance.isCashSpeedUp);
        if (cashSpeed)
            Assert.True(menu.TopGroup.transform.Find("cashSpeedTimer").gameObject.activeSelf);
    }

    [Fact]
    public void VipCarAndRichVisitorOfWorldOnePayThroughTheirOffers()
    {
        StartPastGuide();
        GameDataManager.instance.Domain.currency.diamond = 100;
        // 200 seconds are run with 100 diamonds, after which both VIP groups are expected in world
        // 1.
        Engine.Run(200);
        MainMenuView menu = UIView.GetViews("Transport", "MainMenu")[0].GetComponent<MainMenuView>();
        Assert.True(menu.VipCarGroup.IsVisible);
        Assert.True(menu.TuHaoGroup.IsVisible);
        VipCarPath car = UnityEngine.Object.FindObjectOfType<VipCarPath>();
        Assert.False(car.endGo.activeSelf);

        // The menu offers the car as VipType.Car; VipCarPath listens for VipType.Vip.
        Click("MasterCanvas/MainMenu/VipCarGroup/Button");
        Engine.Step();
        Assert.Contains("Popup_Vip(Clone)/Title: " + TextManager.instance.getString("text_414007"), Play.Screen());
        BigInteger money = GameDataManager.instance.GetMoney();
        Click("MasterCanvas/Popup_Vip(Clone)/DiamondBtn");
        BigInteger paid = GameDataManager.instance.GetMoney() - money;
        // The payout is only bounded, between GetOfflineMoney of 240 and of 720 seconds, not
        // matched exactly.
        Assert.InRange(paid, Global.GetOfflineMoney(240), Global.GetOfflineMoney(720));
        Assert.True(car.endGo.activeSelf);

        Engine.Step();
        Click("MasterCanvas/MainMenu/TuHaoGroup/Button");
        Engine.Step();
        money = GameDataManager.instance.GetMoney();
        Click("MasterCanvas/Popup_Vip(Clone)/WatchBtn");
        Engine.Run(0.5f);
        paid = GameDataManager.instance.GetMoney() - money;
        Assert.InRange(paid, Global.GetOfflineMoney(240), Global.GetOfflineMoney(721));
        // Only Ad_Cost_Diamond left the 100 diamonds: the car was paid with diamonds and the
        // visitor by the ad.
        Assert.Equal(100 - Config.Ad_Cost_Diamond, GameDataManager.instance.Domain.currency.diamond);
    }

    // World 2 past its guide, run until the VIP car and the rich visitor wait at their points.
    static void StartWorldTwoUntilTheVipsWait()
    {
        string data = Play.StartWorldTwo();
        // guideStepId is set to -2 in world 2, then the game quits and starts again from the same
        // data, and the scene is checked to be world 2 still.
        GameDataManager.instance.Domain.guideStepId = -2;
        Engine.Quit();
        Play.Start(data);
        Assert.Equal("GameScene02", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        GameDataManager.instance.Domain.currency.diamond = 100;
        Engine.Run(70);
    }

    [Fact]
    public void VipCarAndRichVisitorOfWorldTwoPayThroughTheirOffers()
    {
        StartWorldTwoUntilTheVipsWait();
        MainMenuView menu = UIView.GetViews("Transport", "MainMenu")[0].GetComponent<MainMenuView>();
        Assert.True(menu.VipCarGroup.IsVisible);
        Assert.True(menu.TuHaoGroup.IsVisible);

        // The menu offers the car as VipType.Car; VIPCarPool listens for VipType.ShouChuo.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<VIPCarNew>());
        Click("MasterCanvas/MainMenu/VipCarGroup/Button");
        Engine.Step();
        BigInteger money = GameDataManager.instance.GetMoney();
        Click("MasterCanvas/Popup_Vip(Clone)/DiamondBtn");
        BigInteger paid = GameDataManager.instance.GetMoney() - money;
        Assert.InRange(paid, Global.GetOfflineMoney(240), Global.GetOfflineMoney(720));
        // Five seconds after payment the single VIPCarNew is gone.
        Engine.Run(5);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<VIPCarNew>());

        Click("MasterCanvas/MainMenu/TuHaoGroup/Button");
        Engine.Step();
        money = GameDataManager.instance.GetMoney();
        Click("MasterCanvas/Popup_Vip(Clone)/WatchBtn");
        Engine.Run(0.5f);
        paid = GameDataManager.instance.GetMoney() - money;
        Assert.InRange(paid, Global.GetOfflineMoney(240), Global.GetOfflineMoney(721));
    }

    [Fact]
    public void TapsOnTheWaitingVipCarAndRichVisitorOfWorldTwoOpenTheirOffers()
    {
        StartWorldTwoUntilTheVipsWait();
        // The same swipe, from x 1000 to 100 at height 900, is made twice before the taps.
        Commands.Do("drag 1000 900 100 900", TextWriter.Null);
        Commands.Do("drag 1000 900 100 900", TextWriter.Null);
        Assert.StartsWith("tapped", Commands.TapObject("VipCarWait/Wait"));
        Assert.Contains("Popup_Vip(Clone)/Title: " + TextManager.instance.getString("text_414007"), Play.Screen());
        Click("MasterCanvas/Popup_Vip(Clone)/Close");
        Engine.Run(1);

        Assert.StartsWith("tapped", Commands.TapObject("PassengerVipMP/Wait"));
        Assert.Contains("Popup_Vip(Clone)/Title: " + TextManager.instance.getString("text_414005"), Play.Screen());
    }

    [Fact]
    public void AdBusOfWorldOneBringsOneBusWhoseVisitorsGetOut()
    {
        StartPastGuide();
        InitialSpawnPoint spawner = AdManager.instance.ADBusSpawner;
        Assert.Equal(0, spawner.spawnMaxNum);
        // The bus offer is opened straight from UIPopupManager with VipType.Bus and 5, not from a
        // menu button.
        UIPopupManager.ShowPopup("Popup_Vip", true).GetComponent<Popup_Vip>().Init(VipType.Bus, 5);
        Engine.Step();
        Click("MasterCanvas/Popup_Vip(Clone)/WatchBtn");
        Engine.Run(3);
        // The spawner's spawnMaxNum is still 0 after the ad, so the bus is checked through its own
        // clone instead.
        Assert.Equal(0, spawner.spawnMaxNum);

        GameObject bus = GameObject.Find("ADBusCar(Clone)");
        // The visitors get out at the bus's child spawn point. After 15 seconds it is spawning
        // with none left to spawn, and the bus is switched off.
        InitialSpawnPoint getOff = bus.GetComponentInChildren<InitialSpawnPoint>();
        Engine.Run(15);
        Assert.True(getOff.isSpawning);
        Assert.Equal(0, getOff.spawnMaxNum);
        Assert.False(bus.activeSelf);
    }
}
