// Buying world 2 and switching worlds through the world panel, started through the example's builders.
using System.Numerics;
using Core.Data;
using Core.Utilities;
using PassengerTransportTycoon;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class SwitchTests
{
    /// <summary>
    /// Returns the data folder Play.StartPastGuide used, because the reset test starts again on
    /// that folder; the extra run lets the main menu come up before a test acts.
    /// </summary>
    static string StartPastGuide()
    {
        string data = Play.StartPastGuide();
        Engine.Run(1);
        return data;
    }

    static GameDataDomain Record(string fileName)
    {
        // Reads a world's record from the save store under InGameDataManager/, not from the
        // in-memory domain, so a test sees what was written; the reset test expects null here for
        // a deleted record.
        return (GameDataDomain)SaveLoadManager.Load(fileName, "InGameDataManager/");
    }

    static BigInteger Price
    {
        // The price of world 2 is twice the newCost of the facility with index
        // Config.LastFacilityID01, parsed as a BigInteger; a newCost of "500" gives a price of
        // 1000.
        get { return BigInteger.Parse(GameConfigManager.instance.Config.FacilityConfig[Config.LastFacilityID01].newCost) * 2; }
    }

    [Fact]
    public void WorldTwoShowsItsConditionAndCannotBeBoughtWhileTheLastFacilityIsLocked()
    {
        StartPastGuide();
        // Twice the price is added, so lack of money cannot be why the buy is refused; only the
        // locked last facility can be.
        GameDataManager.instance.AddMoney(Price * 2, false, false);
        BigInteger money = GameDataManager.instance.GetMoney();
        Play.OpenWorldPanel();

        string screen = Play.Screen();
        Assert.Contains("ItemNoBuy(Clone)/Condition: " + TextManager.instance.getString("text_200002"), screen);
        Assert.Contains("ItemNoBuy(Clone)/ConditionBuild: 建造" + MultiSceneDataManager.Instance.GetUnlockNeedBuild(2), screen);
        Assert.Contains("ItemNoBuy(Clone)/Buy/Cost: " + Global.serializeNumber(Price), screen);
        // Commands.Click answers a disabled button with text ending in "is disabled" instead of
        // clicking it; the run that follows confirms nothing changes later: same scene, same
        // money, no world-2 record.
        Assert.EndsWith("is disabled", Commands.Click("ItemNoBuy(Clone)/Buy"));
        Engine.Run(6);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(money, GameDataManager.instance.GetMoney());
        Assert.False(GameDataManager.instance.IsSceneDomainExist(2));
    }

    [Fact]
    public void BuyingWorldTwoAndSwitchingBackKeepEachWorldsMoneyAndLevelsAndShareDiamonds()
    {
        StartPastGuide();
        GameDataManager.instance.Domain.facilities[0].level_1 = 9;
        GameDataManager.instance.AddDiamond(7);
        // The expected money of world 1 after the buy counts on Play.BuyWorldTwo having added
        // 10^18 before paying the price; the range below allows up to 10,000,000 more for income
        // earned while the switch runs.
        BigInteger left = GameDataManager.instance.GetMoney() + BigInteger.Pow(10, 18) - Price;
        Play.BuyWorldTwo();

        // The price taken, world 1 saved as it was left; world 2 on its own new record.
        Assert.Equal("GameScene02", SceneManager.GetActiveScene().name);
        // Record 1 was saved on leaving, so it keeps the level 9 set above, and it stores SceneID
        // 2, the world being switched to.
        GameDataDomain first = Record("InGameData.settings");
        Assert.InRange(BigInteger.Parse(first.currency.money), left, left + 10000000);
        Assert.Equal(9, first.facilities[0].level_1);
        Assert.Equal(2, first.SceneID);
        Assert.True(GameDataManager.instance.IsSceneDomainExist(2));
        Assert.Equal(2, GameConfigNew.CurSceneIndex);
        // World 2 has its own record, with small money and its own facility levels, while the 7
        // diamonds carry over from world 1.
        Assert.True(GameDataManager.instance.GetMoney() < 1000000);
        Assert.NotEqual(9, GameDataManager.instance.Domain.facilities[0].level_1);
        Assert.Equal(7, GameDataManager.instance.GetDiamond());

        // Diamonds got in world 2, then back to world 1 through its card.
        GameDataManager.instance.AddDiamond(5);
        // World 2's money is read before the switch back, to compare with its saved record
        // afterwards.
        BigInteger secondMoney = GameDataManager.instance.GetMoney();
        Play.OpenWorldPanel();
        Assert.StartsWith("clicked", Commands.Click("ItemBuyed(Clone)/GoTo"));
        Engine.Run(8);

        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(1, GameConfigNew.CurSceneIndex);
        Assert.Equal(9, GameDataManager.instance.Domain.facilities[0].level_1);
        Assert.True(GameDataManager.instance.GetMoney() > BigInteger.Pow(10, 17));
        // 12 is the 7 diamonds got in world 1 plus the 5 got in world 2: diamonds are shared by
        // both worlds, not kept per record.
        Assert.Equal(12, GameDataManager.instance.GetDiamond());
        GameDataDomain second = Record("InGameData.settings2");
        Assert.Equal(1, second.SceneID);
        // The check is >= rather than == because world 2 may earn more between this read and the
        // save made when leaving it.
        Assert.True(BigInteger.Parse(second.currency.money) >= secondMoney);

        // World 1's panel shows world 2 bought, with its own money.
        Play.OpenWorldPanel();
        // World 2's owned card shows the money from world 2's own record, formatted by
        // serializeNumber, not world 1's money.
        Assert.Contains("ItemBuyed(Clone)/HaveMoney: " + Global.serializeNumber(BigInteger.Parse(second.currency.money)), Play.Screen());
    }

    [Fact]
    public void AWorldSavedWithoutAnOfflineTimeShowsNoOfflineIncomeAfterTheOtherWorldsWasShown()
    {
        Play.StartWorldTwo();
        Engine.Run(1);
        GameDataDomain first = Record("InGameData.settings");                  // world 1 left an hour ago
        // offLineSecond is set to an hour before now and saved, so world 1's card is expected to
        // show positive offline money.
        first.offLineSecond = Global.GetTimeStamp() - 3600;
        SaveLoadManager.Save(first, "InGameData.settings", "InGameDataManager/");
        Assert.True(MultiSceneDataManager.Instance.GetSceneUIData(1).OfflineMoney > 0);

        // World 2's record earns but holds no offline time.
        GameDataManager.instance.Domain.TotalMoneyPerS = GameDataManager.instance.GetTotalEarnTotalPerS();
        // TotalMoneyPerS is filled, so world 2 does earn, yet with offLineSecond 0 its card must
        // show exactly zero offline money.
        GameDataManager.instance.Domain.offLineSecond = 0;
        GameDataManager.instance.SaveData();
        Assert.Equal(BigInteger.Zero, MultiSceneDataManager.Instance.GetSceneUIData(2).OfflineMoney);
    }

    [Fact]
    public void WorldOnesPanelOpensWhenWorldTwoWasBoughtPastTheWorldGuide()
    {
        StartPastGuide();
        GameDataManager.instance.UnlockFacilityById(Config.LastFacilityID01);
        GameDataManager.instance.AddMoney(BigInteger.Pow(10, 18), false, false);
        // World 1's last facility is unlocked and 10^18 money added, so world 2 can be bought.
        Engine.Run(4);
        // Bought with the card's own button, the world guide left untapped; world 2, then back.
        Assert.StartsWith("clicked", Commands.Click("Canvas_BtnScene/BtnScene/btnNewScene"));
        // The panel is opened with the scene button and bought from its card, leaving the world
        // guide untapped on purpose.
        Engine.Step();
        Assert.StartsWith("clicked", Commands.Click("ItemNoBuy(Clone)/Buy"));
        Engine.Run(8);
        Play.OpenWorldPanel();
        Assert.StartsWith("clicked", Commands.Click("ItemBuyed(Clone)/GoTo"));
        Engine.Run(8);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);

        // The log is captured only while the panel opens a second time; any "Exception" written
        // during that open fails the test.
        var log = new System.IO.StringWriter();
        Engine.Log = log;
        Assert.StartsWith("clicked", Commands.Click("Canvas_BtnScene/BtnScene/btnNewScene"));
        Assert.DoesNotContain("Exception", log.ToString());
        string screen = Play.Screen();
        Assert.Contains("ItemBuyed(Clone)/GoTo", screen);
        // With world 2 already owned, the owned card must show and no world-guide dialog may
        // appear.
        Assert.DoesNotContain("GuideK/Dialog", screen);
    }

    [Fact]
    public void ResetDeletesBothRecordsAndTheNextStartIsAFreshGame()
    {
        string data = StartPastGuide();
        Play.BuyWorldTwo();
        Assert.True(GameDataManager.instance.IsSceneDomainExist(2));

        Assert.StartsWith("clicked", Commands.Click("Canvas_BtnScene/BtnScene/Worlds"));
        Assert.Contains("Canvas_ChangeScene/Root/Keyun/Offline/HaveMoney: ", Play.Screen());
        // Reset deletes record 2, so Record returns null, and rewrites record 1 with guideStepId
        // 0, the value of a new game.
        Assert.StartsWith("clicked", Commands.Click("Canvas_ChangeScene/Top/Reset"));
        Assert.Null(Record("InGameData.settings2"));
        Assert.Equal(0, Record("InGameData.settings").guideStepId);

        // The game goes on from the loading screen, saves and quits: still a fresh game.
        Engine.Run(12);
        // Even after running on from the loading screen and saving at quit, the restart must still
        // be a new game: step 0, no diamonds, the last facility locked, no world 2.
        Engine.Quit();
        Play.Start(data);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(0, GameDataManager.instance.Domain.guideStepId);
        Assert.Equal(0, GameDataManager.instance.GetDiamond());
        Assert.True(GameDataManager.instance.IsLockFacilityById(Config.LastFacilityID01));
        Assert.False(GameDataManager.instance.IsSceneDomainExist(2));
    }
}
