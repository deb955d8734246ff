// Starts the game through the example's scene builders, as the program joins it, in a fresh data
// folder, with the report server setting on a closed loopback port.
using System;
using System.IO;
using Core.Utilities;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

public static class Play
{
    public const string NoServer = "http://127.0.0.1:9";

    public static string NewDataFolder()
    {
        return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
    }

    // A start that runs until the saved world's scene is up and its loading screen is done.
    public static void Start(string data, string reportServer = NoServer, TextWriter log = null)
    {
        Engine.Log = log ?? TextWriter.Null;
        Game.Start(data, reportServer);
        for (int frame = 0; frame < 2000 && !(GameManager.instance != null && GameManager.instance.isLoadDone); frame++)
            Engine.Step();
        if (GameManager.instance == null || !GameManager.instance.isLoadDone)
            throw new TimeoutException("the world did not load: " + SceneManager.GetActiveScene().name);
    }

    // A game past the tutorial: the first start, the guide marked done, quit, the next start.
    public static string StartPastGuide(string reportServer = NoServer, Action beforeRestart = null)
    {
        string data = NewDataFolder();
        Start(data, reportServer);
        GameDataManager.instance.Domain.guideStepId = -2;
        Engine.Quit();
        beforeRestart?.Invoke();
        Start(data, reportServer);
        return data;
    }

    // A first start (world 1), the switch to world 2 as the game saves it, the next start in world 2.
    public static string StartWorldTwo()
    {
        string data = NewDataFolder();
        Start(data);
        MultiSceneDataManager.Instance.InitSceneDomainDatas(2);
        Start(data);
        return data;
    }

    // Frames until done, for at most that many seconds; whether it is done.
    public static bool RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 1f / 30f)
            Engine.Step();
        return done();
    }

    // Opens the world panel (the button Canvas_BtnSceneUI wires); a tap on the world guide's
    // overlay when it covers the panel.
    public static void OpenWorldPanel()
    {
        Commands.Click("Canvas_BtnScene/BtnScene/btnNewScene");
        Engine.Step();
        Commands.Click("MasterCanvas/GuideK");
        Engine.Step();
    }

    // Buys world 2 as a player does: world 1's last facility unlocked, the price in hand, the buy
    // button of the world panel (the world guide points there first); runs until GameScene02 is up.
    public static void BuyWorldTwo()
    {
        GameDataManager.instance.UnlockFacilityById(PassengerTransportTycoon.Config.LastFacilityID01);
        GameDataManager.instance.AddMoney(System.Numerics.BigInteger.Pow(10, 18), false, false);
        Engine.Run(4);
        OpenWorldPanel();
        Commands.Click("ItemNoBuy(Clone)/Buy");
        Engine.Run(8);
    }

    // The texts `screen` shows.
    public static string Screen()
    {
        var output = new StringWriter();
        Commands.Screen(output);
        return output.ToString();
    }
}
