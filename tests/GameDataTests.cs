// The data layer: a new game from config, the save round trip, money, formulas, tasks.
using System;
using System.IO;
using System.Linq;
using System.Numerics;
using Core.Data;
using Core.Utilities;
using Newtonsoft.Json;
using PassengerTransportTycoon;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test, so every test starts from the constructor's freshly
/// initialised world 1 data rather than from state another test left behind.
/// </summary>
public class GameDataTests
{
    /// <summary>
    /// The GameDataManager singleton, read only after Init has run on it.
    /// </summary>
    GameDataManager data;
    /// <summary>
    /// An inactive object that carries the components the data layer reaches through static slots;
    /// PauseFreezesGameTimeUntilUnpaused adds its GameManager here too.
    /// </summary>
    GameObject holder;

    // A first start of world 1 in a fresh data folder, with the objects the data layer reaches.
    public GameDataTests()
    {
        Game.ResetStatics();
        // The Guid makes the folder under the temp path unique, so files written by one test are
        // not seen by another.
        Engine.Reset(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString()));
        holder = new GameObject("Managers");
        holder.SetActive(false);
        // Both singletons are assigned by hand; AddMoneyDoublesAndAddsLegendEarn reads
        // AdManager.instance.doubleSwitch through this slot.
        LoadK.Instance = holder.AddComponent<LoadK>();
        AdManager.instance = holder.AddComponent<AdManager>();
        // Set before both Init calls so that the config and the new game are built for world 1.
        GameConfigNew.CurSceneIndex = 1;
        GameConfigManager.instance.Init();
        data = GameDataManager.instance;
        // Init both builds the new game and writes a save: NewGameStartsFromConfig finds the save
        // file right away.
        data.Init();
    }

    [Fact]
    public void NewGameStartsFromConfig()
    {
        GameConfig config = GameConfigManager.instance.Config;
        GameDataDomain domain = data.Domain;
        // Ids run 0 to 20 in order, and only ids 0 and 1 start unlocked.
        Assert.Equal(Enumerable.Range(0, 21), domain.facilities.Select(f => f.id));
        Assert.Equal(new[] { 0, 1 }, domain.facilities.Where(f => !f.isLock).Select(f => f.id));
        Assert.All(domain.buildDomains, b => Assert.Equal(new System.Collections.Generic.List<int> { 1 }, b.childrenlevels));
        Assert.Equal(config.TaskConfig.Take(3).Select(t => t.id), domain.tasks.Select(t => t.id));
        Assert.Equal(1, domain.newTask.id);
        // 50000 is the starting balance that the AddMoney test's running total starts from.
        Assert.Equal(new BigInteger(50000), data.GetMoney());
        Assert.Equal("Bus station", config.FacilityConfig[1].name);
        Assert.NotNull(SaveLoadManager.Load("InGameData.settings", "InGameDataManager/"));
    }

    [Fact]
    public void SaveThenLoadKeepsEveryField()
    {
        GameDataDomain domain = data.Domain;
        // A 30-digit value is far beyond the range of long, so this checks that BigInteger
        // survives the save as a whole.
        domain.TotalMoneyPerS = BigInteger.Parse("123456789012345678901234567890");
        domain.buildDomains[0].childrenlevels.Add(7);
        domain.completedTaskIds.Add(2);
        domain.legends[1].watchVideoCount = 3;
        domain.timeLimited.timeLeft = 12.5f;
        domain.offLineSecond = 1700000000;
        data.AddMoney(-1234);
        data.SaveData();

        object loaded = SaveLoadManager.Load("InGameData.settings", "InGameDataManager/");
        Assert.IsType<GameDataDomain>(loaded);
        // Comparing the JSON of both objects checks every serialised field in one assert,
        // including the changes made above.
        Assert.Equal(JsonConvert.SerializeObject(domain), JsonConvert.SerializeObject(loaded));
    }

    [Fact]
    public void UnreadableSaveLoadsAsNull()
    {
        // Garbage is written over the save path; Load then returns null instead of throwing.
        string path = Path.Combine(Application.persistentDataPath, "InGameDataManager/", "InGameData.settings");
        File.WriteAllText(path, "{ not a save");
        Assert.Null(SaveLoadManager.Load("InGameData.settings", "InGameDataManager/"));
    }

    [Fact]
    public void AddMoneyDoublesAndAddsLegendEarn()
    {
        data.Domain.legends[1].isGet = true;    // type 2, earn 0.1
        // 1000 plus the 10 % legend earn is 1100; with doubleSwitch still off, the true flag does
        // not double.
        Assert.Equal(new BigInteger(1100), data.AddMoney(1000, true));
        Assert.Equal(new BigInteger(1000), data.AddMoney(1000, false, false));
        AdManager.instance.doubleSwitch = true;
        // With doubleSwitch on: 1000 doubled is 2000, plus 10 % of the original 1000 gives 2100,
        // so the bonus is not taken on the doubled sum.
        Assert.Equal(new BigInteger(2100), data.AddMoney(1000, true));
        Assert.Equal(new BigInteger(2000), data.AddMoney(1000, true, false));
        // A negative amount gets neither doubling nor the legend bonus.
        Assert.Equal(new BigInteger(-500), data.AddMoney(-500, true));
        // The running total is 55700.
        Assert.Equal(new BigInteger(50000 + 1100 + 1000 + 2100 + 2000 - 500), data.GetMoney());
    }

    [Fact]
    public void FacilityCostAndEarningFollowLevelAndTier()
    {
        Assert.Equal(new BigInteger(500), Global.FacilityLvUpCost(1));
        Assert.Equal(new BigInteger(100), Global.FacilityPrice(1));
        Assert.Equal(new BigInteger(40), Global.FacilityEarnPerS(1));   // 100 x 4 seats / 10 s
        data.LvUpLegendaryById(9);                                        // +20 % for the bus station
        data.LvUpLegendaryById(1);                                        // then +10 % for all
        // 100 × 1.2 × 1.1 = 132: the two bonuses multiply, whereas adding them would give 130.
        Assert.Equal(new BigInteger(132), Global.FacilityPrice(1));
        data.GetFacilityById(1).level_1 = 10;                             // second tier: +50 %
        // 342 × 1.1 = 376.2, and the result is rounded down to 376.
        Assert.Equal(new BigInteger(376), Global.FacilityPrice(1));      // 190 x 1.5 = 285, +20 %, +10 %
        Assert.True(Global.FacilityLvUpCost(1) > 500);
        data.GetFacilityById(1).level_1 = 100;                            // last tier: no more levels
        // -1 marks that there is no further level to buy.
        Assert.Equal(new BigInteger(-1), Global.FacilityLvUpCost(1));
    }

    [Fact]
    public void BuildingCostAndEarningFollowMachines()
    {
        Assert.Equal(new BigInteger(510), Global.BuildingPrice(0));
        Assert.Equal(new BigInteger(1800), Global.BuildingLvUpCost(0, 0));
        data.BuildNewBuildingById(0);
        Assert.True(Global.BuildingPrice(0) > 510);
        data.LvUpLegendaryById(5);                                        // machine upgrades -5 %
        // 1800 less 5 % is 1710, so the build at 222 left machine 0's upgrade cost unchanged.
        Assert.Equal(new BigInteger(1710), Global.BuildingLvUpCost(0, 0));
    }

    [Fact]
    public void TaskProgressAndCompletion()
    {
        TaskDomain first = data.Domain.tasks[0];
        data.GetFacilityById(1).level_1 = 10;
        data.UpdateTaskValue();
        // The first task's value follows the bus station's level, here 10.
        Assert.Equal(10, data.GetTaskId(first.id).value);

        data.CompletedTaskById(first.id);
        Assert.DoesNotContain(data.Domain.tasks, t => t.id == first.id);
        // The list stays at three entries: a completed task is dropped and another takes its
        // place.
        Assert.Equal(3, data.Domain.tasks.Length);
        Assert.Contains(first.id, data.Domain.completedTaskIds);
    }

    [Fact]
    public void NewTaskChainMovesOnWhenClaimed()
    {
        data.GetFacilityById(1).level_1 = 5;
        data.UpdateNewTaskValue();
        Assert.Equal(5, data.Domain.newTask.value);
        data.CompletedNewTask();
        // Claiming the chain's task moves it from id 1 to id 2.
        Assert.Equal(2, data.Domain.newTask.id);
        Assert.Contains(1, data.Domain.completedNewTaskIds);
    }

    [Fact]
    public void TimeLimitedTaskStartsAndEnds()
    {
        data.StartTimeLimitedTask();
        TimeLimitedDomain task = data.Domain.timeLimited;
        // The id is picked from 1 to 5, and timeLeft is taken from that id's config time.
        Assert.InRange(task.id, 1, 5);
        Assert.Equal(GameConfigManager.instance.GetTimeLimitedTaskById(task.id).time, task.timeLeft);
        data.UpdateTimeLimitedTaskValue(task.id, 1);
        Assert.Equal(1, task.value);
        data.EndTimeLimitedTask();
        // An id of 0 means no time-limited task is running.
        Assert.Equal(0, task.id);
    }

    [Fact]
    public void PauseFreezesGameTimeUntilUnpaused()
    {
        // GameManager is added to the holder and assigned to its slot by hand, as the constructor
        // does not create one.
        GameManager manager = holder.AddComponent<GameManager>();
        GameManager.instance = manager;
        manager.Pause();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(manager.Paused);
        manager.Pause();                                                  // a second Pause resumes
        Assert.Equal(1f, Time.timeScale);
        Assert.False(manager.Paused);
    }
}
