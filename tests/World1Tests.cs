// Job 4: in world 1 passengers and vehicles move through the node graph and pay at the counters.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using Core.Utilities;
using Doozy.Engine;
using PassengerTransportTycoon;
using PassengerTransportTycoon.Entities;
using PassengerTransportTycoon.Objects;
using PassengerTransportTycoon.VirtualNodes;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class World1Tests
{
    // A first start of world 1 with the guide done.
    public World1Tests()
    {
        Play.Start(Play.NewDataFolder());
        GameDataManager.instance.Domain.guideStepId = -2;
    }

    // Many visitors: a full car park of the top level, fast flows, every machine of the buildings.
    static void Crowd()
    {
        FacilityDomain carPark = GameDataManager.instance.GetFacilityById(0);
        carPark.level_1 = 10;
        carPark.level_2 = 20;
        carPark.level_3 = 30;
        GameEventMessage.SendEvent("LvUpFacility_0");
        foreach (BuildDomain building in GameDataManager.instance.Domain.buildDomains)
        {
            building.childrenlevels.AddRange(new[] { 1, 1, 1, 1, 1 });
            GameEventMessage.SendEvent("LvUpBuilding_" + building.id);
        }
    }

    static Counter CounterOf(int facilityId)
    {
        FacilityCom facility = Object.FindObjectsOfType<FacilityCom>().First(f => f.ConfigID == facilityId);
        return facility.CounterList[0].GetComponent<Counter>();
    }

    static string MoneyShown()
    {
        return Play.Screen().Split('\n').First(line => line.Contains("TopView/Money: "));
    }

    [Fact]
    public void TheTopBarsMoneyGrowsFromTheCounters()
    {
        BigInteger money = GameDataManager.instance.GetMoney();
        string shown = MoneyShown();
        Commands.Do("wait 60", TextWriter.Null);
        Assert.True(GameDataManager.instance.GetMoney() > money);
        Assert.NotEqual(shown, MoneyShown());
    }

    [Fact]
    public void EachPassengerLeavingAnUnlockedShopsCounterPaysItsPrice()
    {
        Crowd();
        foreach (Counter other in Object.FindObjectsOfType<Counter>())
            other.earnMoney = 0;
        GameDataManager.instance.UnlockFacilityById(2);
        GameEventMessage.SendEvent("LvUpFacility_2");
        int paid = 0;
        CounterOf(2).m_pNode.agentLeft += agent => paid++;
        BigInteger money = GameDataManager.instance.GetMoney();

        Engine.Run(60);

        Assert.True(paid > 0);
        Assert.Equal(money + paid * Global.FacilityPrice(2), GameDataManager.instance.GetMoney());
    }

    [Fact]
    public void AStationsVehicleBoardsAtMostItsSeatsThenLeaves()
    {
        Crowd();
        var boarded = new List<int>();
        CounterOf(1).m_tNode.agentLeft += agent => boarded.Add(((TransportEntity)agent.entity).transport.curPassenger);

        Engine.Run(90);

        Assert.NotEmpty(boarded);
        Assert.All(boarded, count => Assert.InRange(count, 0, Global.FacilitySeat(1)));
        Assert.Contains(Global.FacilitySeat(1), boarded);
    }

    [Fact]
    public void ANodeWithoutSelectorRemovesTheAgentsReachingIt()
    {
        VirtualNode board = CounterOf(1).m_pNode.linkedNodes[0];
        var reached = new List<VirtualNode.VirtualAgentBase>();
        board.agentReached += agent => reached.Add(agent);

        Engine.Run(60);
        Engine.Step();

        Assert.NotEmpty(reached);
        Assert.All(reached, agent => Assert.Null(AgentManager.Instance.GetPassagerById(agent.entity.id)));
    }
}
