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

    // The texts `screen` shows.
    public static string Screen()
    {
        var output = new StringWriter();
        Commands.Screen(output);
        return output.ToString();
    }
}
