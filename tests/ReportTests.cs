// Job 21: reporting to the server, against the report server's stand-in on a loopback port.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Core.Utilities;
using PassengerTransportTycoon;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Dispose runs after each test, so each test gets its own server process and log file.
/// </summary>
public class ReportTests : IDisposable
{
    readonly Process server;
    /// <summary>
    /// The server appends one line per request here, starting with the request path; Reports reads
    /// this file.
    /// </summary>
    readonly string log = Path.GetTempFileName();
    readonly string url;

    public ReportTests()
    {
        string dll = Path.Combine(AppContext.BaseDirectory, "ReportServer.dll");
        // Port 0 lets the system pick a free port; --scene 12 and --time1 55 match the
        // LastFacilityID01 and AdPossibility values that StartReportsAndReadsRemoteSettings
        // expects after the start.
        server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --port 0 --log \"{log}\" --scene 12 --time1 55")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false
        });
        // The server's first output line carries the address it bound, and the regex takes just
        // the URL from it.
        url = Regex.Match(server.StandardOutput.ReadLine() ?? "", @"http://127\.0\.0\.1:\d+").Value;
        // The rest of the output is drained so that a full redirected pipe cannot stall the server
        // process.
        server.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
    }

    public void Dispose()
    {
        // The server is killed before it is disposed, so no process outlives the test.
        server.Kill();
        server.Dispose();
    }

    string[] Reports(string path)
    {
        // Adding a space after the path keeps one path from matching a longer path that shares its
        // prefix.
        return File.ReadAllLines(log).Where(l => l.StartsWith(path + " ")).ToArray();
    }

    // Frames, giving the server time to answer, until a report on that path is recorded.
    void RunUntilReported(string path)
    {
        // At most 300 frames with a 5 ms sleep after each give the server's answer time to reach
        // the log.
        for (int frame = 0; frame < 300 && Reports(path).Length == 0; frame++)
        {
            Engine.Step();
            System.Threading.Thread.Sleep(5);
        }
    }

    [Fact]
    public void StartReportsAndReadsRemoteSettings()
    {
        Play.Start(Play.NewDataFolder(), url);
        RunUntilReported("/report/count/data");
        Engine.Run(2);
        // The start report is posted exactly once, even though remote settings are read during the
        // same start.
        Assert.Single(Reports("/report/count/start"));
        string money = GameDataManager.instance.Domain.currency.money;
        // The data report carries the saved money as a quoted string.
        Assert.Contains("\"money\":\"" + money + "\"", Reports("/report/count/data")[0]);
        Assert.Equal(12, Config.LastFacilityID01);
        Assert.Equal(55, Config.AdPossibility);
    }

    [Fact]
    public void ActiveDaysCountEachDayOnce()
    {
        string data = Play.NewDataFolder();
        Play.Start(data, url);                                                  // the first day: 1
        // The stored date is set to yesterday's day of the year, so the next start counts as a new
        // day.
        UnityEngine.PlayerPrefs.SetInt("activeDate_Time", DateTime.Today.AddDays(-1).DayOfYear);
        Play.Start(data, url);                                                  // the next day: 2
        Play.Start(data, url);                                                  // that day again
        // Earlier starts have already posted data reports, so the loop waits for one more beyond
        // this count.
        int sent = Reports("/report/count/data").Length;
        for (int frame = 0; frame < 300 && Reports("/report/count/data").Length == sent; frame++)
        {
            Engine.Step();
            System.Threading.Thread.Sleep(5);
        }
        // Three starts over two days count 2: the repeat start on the same day adds nothing.
        Assert.Contains("\"activeDate\":2,", Reports("/report/count/data").Last());
        Assert.Equal(2, UnityEngine.PlayerPrefs.GetInt("activeDate", 0));
    }

    [Fact]
    public void ClaimedDiamondTaskPostsDiamondReport()
    {
        Play.StartPastGuide(url);
        Engine.Run(2);
        while (Global.FacilitySeat(1) < 8)
            GameDataManager.instance.LvUpFacilityById(1, 1);             // more seats: task 3 (10 diamonds)
        Commands.Click("MainMenu/BottomGroup/Task");
        Engine.Run(1);
        string des = GameConfigManager.instance.GetTaskById(3).des;
        // The row is found by its description text rather than by its position in the list.
        UnityEngine.Object.FindObjectsOfType<TaskItem>().First(r => r.desText.text == des).button.ExecuteClick();
        RunUntilReported("/report/count/cost");
        Assert.Contains("\"type\":1,\"opt\":1", Assert.Single(Reports("/report/count/cost")));  // diamonds got
    }

    [Fact]
    public void InterstitialAtVendingMachineIsReported()
    {
        Play.StartPastGuide(url);
        Engine.Run(Config.Vending_Interval + 5);
        Config.AdPossibility = 100;                                          // always an ad after the pay
        Commands.TapObject("VendingMachine");
        RunUntilReported("/report/count/adv");
        Assert.Contains("\"loc\":1,\"type\":4", Assert.Single(Reports("/report/count/adv")));
    }

    [Fact]
    public void WithoutServerAtMostFiveStartRetries()
    {
        var output = new StringWriter();
        Play.Start(Play.NewDataFolder(), Play.NoServer, output);
        // All 600 frames run regardless, with short sleeps, so that every retry has time to fail.
        for (int frame = 0; frame < 600; frame++)
        {
            Engine.Step();
            System.Threading.Thread.Sleep(1);
        }
        // Nothing answers on NoServer's loopback port, so the start never succeeds.
        Assert.False(NetworkUtil.Instance.isStartSuccess);
        // LoadView's start report, then GameManager's five retries
        Assert.Equal(6, Regex.Matches(output.ToString(), "uid=").Count);
    }
}
