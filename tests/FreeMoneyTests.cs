// Job 19: free money. World 1's vending machine and courier van, world 2's vending machine and
// express van (GetFreeMoney), tapped as a player taps them. The taps mostly run with the game's
// time stopped, so no other income lands meanwhile.
using System;
using System.Linq;
using MelroNia;
using BigInteger = System.Numerics.BigInteger;
using Core.Utilities;
using PassengerTransportTycoon;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class FreeMoneyTests
{
    // The money a tap on the named object brings.
    static BigInteger Tap(string name, bool stopTime = true)
    {
        BigInteger before = GameDataManager.instance.GetMoney();
        Time.timeScale = stopTime ? 0f : 1f;
        Assert.StartsWith("tapped", Commands.TapObject(name));
        Time.timeScale = 1f;
        return GameDataManager.instance.GetMoney() - before;
    }

    [Fact]
    public void ReadyVendingMachinePaysAndWaitsItsIntervalAgain()
    {
        Play.StartPastGuide();
        GameObject ready = Commands.Find("VendingMachine/GetEffect");
        Engine.Run(Config.Vending_Interval - 5);
        Assert.False(ready.activeSelf);
        Assert.Equal(BigInteger.Zero, Tap("VendingMachine"));

        Assert.True(Play.RunUntil(() => ready.activeSelf, 10));
        Assert.True(Tap("VendingMachine") >= Global.GetOfflineMoney(14));
        Engine.Step();
        Assert.False(ready.activeSelf);
        Engine.Run(Config.Vending_Interval - 5);
        Assert.Equal(BigInteger.Zero, Tap("VendingMachine"));
    }

    [Fact]
    public void CourierVanAtItsStopPaysOnceThenDrivesOn()
    {
        Play.StartPastGuide();
        Assert.True(Play.RunUntil(() => Commands.Find("Courier_0")?.transform.Find("jinbi").gameObject.activeSelf == true, 60));
        GameObject van = Commands.Find("Courier_0");
        Vector3 stop = van.transform.position;

        Assert.True(Tap("Courier_0") >= Global.GetOfflineMoney(5));
        Assert.Equal(BigInteger.Zero, Tap("Courier_0"));
        Assert.True(Play.RunUntil(() => !van.transform.Find("jinbi").gameObject.activeSelf, 5));
        Assert.NotEqual(stop, van.transform.position);
    }

    // A vending machine taken out of the scene pays no more: a tap on the one left pays once.
    [Fact]
    public void ARemovedVendingMachinePaysNoMore()
    {
        Play.StartPastGuide();
        GameObject first = Commands.Find("VendingMachine");
        Assert.True(Play.RunUntil(() => first.transform.Find("GetEffect").gameObject.activeSelf, Config.Vending_Interval + 1));
        GameObject second = UnityEngine.Object.Instantiate(first, first.transform.parent);
        second.name = "VendingMachine2";
        second.transform.position = first.transform.position + new Vector3(-10f, 0f, 0f);
        UnityEngine.Object.Destroy(first);
        Engine.Step();
        Assert.True(Play.RunUntil(() => second.transform.Find("GetEffect").gameObject.activeSelf, Config.Vending_Interval + 1));

        Assert.InRange(Tap("VendingMachine2"), Global.GetOfflineMoney(14), Global.GetOfflineMoney(22));
    }

    // A ticket machine past the last skin's level shows the last skin.
    [Fact]
    public void ATicketMachinePastTheLastSkinsLevelShowsTheLastSkin()
    {
        string data = Play.NewDataFolder();
        Play.Start(data);
        GameDataManager.instance.GetBuildingDomainById(0).childrenlevels[0] = 12 * Config.Building_Skin_Total;
        Engine.Quit();
        Play.Start(data);
        Engine.Step();

        Transform models = Commands.Find("Environment/Building_0/Machine_0/models").transform;
        Assert.True(models.Find((Config.Building_Skin_Total - 1).ToString()).gameObject.activeSelf);
    }

    // World 2 as the game saves it after the switch, then a start.
    [Fact]
    public void WorldTwosVendingMachineAndExpressVanPayWhenTheirMoneyIsUp()
    {
        Play.StartWorldTwo();

        GameObject vendingMoney = Commands.Find("售货机/Money");
        Assert.Equal(BigInteger.Zero, Tap("售货机"));
        Assert.True(Play.RunUntil(() => vendingMoney.activeSelf, Config.Vending_Interval + 1));
        Assert.True(Tap("售货机") >= Global.GetOfflineMoney(22));
        Assert.False(vendingMoney.activeSelf);
        Assert.Equal(BigInteger.Zero, Tap("售货机"));

        EZAILerp van = null;
        Assert.True(Play.RunUntil(() => (van = UnityEngine.Object.FindObjectsOfType<EZAILerp>().FirstOrDefault(ai => ai.name.StartsWith("Express"))) != null
            && van.transform.Find("Money").gameObject.activeSelf, 60));
        // With time running: the van leaves the frame after the tap.
        Assert.True(Tap(van.name, false) >= Global.GetOfflineMoney(5));
        Assert.False(van.transform.Find("Money").gameObject.activeSelf);
        Assert.True(Play.RunUntil(() => van.canMove, 1));
        Assert.Equal(BigInteger.Zero, Tap(van.name));
    }
}
