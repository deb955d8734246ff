// Job 1, 2 and 3: the start opens the saved world with the top bar; quitting saves; the next start
// continues.
using System.Numerics;
using Core.Utilities;
using PassengerTransportTycoon;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartOpensWorldOneWithTheGuide()
    {
        // Each start here gets a new data folder from Play.NewDataFolder, so no save left by
        // another test can be read.
        Play.Start(Play.NewDataFolder());
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        // The screen dump is taken only after the engine has run, so the guide node and the top
        // bar's money text are already built; the money line must match the manager's money
        // formatted by serializeNumber.
        Engine.Run(1);
        string screen = Play.Screen();
        Assert.Contains("node Guide", screen);
        Assert.Contains("TopView/Money: " + Global.serializeNumber(GameDataManager.instance.GetMoney()), screen);
        Assert.Contains("Guide/Dialog/Text: " + GameConfigManager.instance.GetGuideDataById(0).des, screen);
    }

    [Fact]
    public void QuitSavesAndTheNextStartContinues()
    {
        string data = Play.NewDataFolder();
        Play.Start(data);
        // guideStepId -2 marks the guide as done, so the second start is expected to land on the
        // main menu instead of the guide.
        GameDataManager.instance.Domain.guideStepId = -2;
        GameDataManager.instance.AddMoney(new BigInteger(123456));
        GameDataManager.instance.GetFacilityById(1).level_1 = 7;
        BigInteger money = GameDataManager.instance.GetMoney();
        // Quit has to come before the second Start on the same folder, because the second start
        // reads back what the quit saved: money, and facility 1 at level 7.
        Engine.Quit();

        Play.Start(data);
        Engine.Run(2);
        Assert.Equal(money, GameDataManager.instance.GetMoney());
        Assert.Equal(7, GameDataManager.instance.GetFacilityById(1).level_1);
        string screen = Play.Screen();
        Assert.Contains("node MainMenu", screen);
        Assert.Contains("TopView/Money: " + Global.serializeNumber(money), screen);
    }
}
