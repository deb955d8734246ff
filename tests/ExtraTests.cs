// Job 22: angry faces where a queue turns passengers away, and skins by tier.
using System;
using System.Linq;
using Core.Utilities;
using Doozy.Engine;
using MelroNia;
using PassengerTransportTycoon.Objects;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class ExtraTests
{
    // The angry effect now following a walker, with the face it shows.
    static string FaceShown()
    {
        GameObject effect = Engine.AllGameObjects.FirstOrDefault(go => go.name == "PE_Angry" && go.activeInHierarchy && go.transform.parent != null);
        return effect != null ? effect.GetComponent<Renderer>().material.mainTexture.name : null;
    }

    [Fact]
    public void APassengerTurnedAwayByAFullTicketOfficeWalksOffWithTheTicketOfficesAngryFace()
    {
        Play.Start(Play.NewDataFolder());
        GameDataManager.instance.Domain.guideStepId = -2;
        FacilityDomain carPark = GameDataManager.instance.GetFacilityById(0);
        carPark.level_2 = 20;
        carPark.level_3 = 30;
        GameEventMessage.SendEvent("LvUpFacility_0");
        BuildingCom ticket = UnityEngine.Object.FindObjectsOfType<BuildingCom>().First(b => b.ConfigID == 0);
        foreach (Counter counter in UnityEngine.Object.FindObjectsOfType<Counter>().Where(c => c.baseCom == ticket))
            counter.billTime = 10000;

        Assert.True(Play.RunUntil(() => FaceShown() != null, 240));
        Assert.Equal("售票生气", FaceShown());
    }

    // A first start (world 1), the switch to world 2 as the game saves it, a second start in it;
    // then a facility unlocked as the management panel does it.
    static void StartWorldTwo(int unlock)
    {
        Play.StartWorldTwo();
        GameDataManager.instance.UnlockFacilityById(unlock);
        GameEventMessage.SendEvent("LvUpFacility_" + unlock);
        Engine.Run(1);
    }

    [Fact]
    public void AWalkerTurnedAwayByAFullShopQueueGetsTheShopsAngryFace()
    {
        StartWorldTwo(7);
        TargetQueueBase queue = (TargetQueueBase)EZPath.Instance.GetTargetGroup(TargetEnum.FastFood).TargetList[0];
        queue.LinkSelector.DelayTime = 10000;
        Assert.True(Play.RunUntil(() => queue.OrderCount > 0, 300));   // a walker on its way
        queue.LimitCount = queue.AIQueue.Count;                  // finds the queue full

        Assert.True(Play.RunUntil(() => FaceShown() != null, 60));
        Assert.Equal("简餐店生气", FaceShown());
    }

    [Fact]
    public void APlanesSkinFollowsItsFacilitysTierSwitchedOnlyWhileItStands()
    {
        StartWorldTwo(13);
        EZAIPoint_GetOnNotify plane = UnityEngine.Object.FindObjectsOfType<EZAIPoint_GetOnNotify>().First(p => p.ConfigID == 13);
        SkinManager skins = plane.GetComponent<SkinManager>();
        plane.IntervalTime = 60;   // from its next trip on it stands a while between trips
        Func<int, bool> shown = i => plane.transform.Find("Skin" + i).gameObject.activeSelf;
        Assert.True(Play.RunUntil(() => plane.isMoving, 120));
        Assert.True(shown(0));

        GameDataManager.instance.GetFacilityById(13).level_1 = 10;   // the second tier
        while (plane.isMoving)
        {
            Assert.True(shown(0) && !shown(1));
            Engine.Step();
        }
        Assert.Equal(1, skins.movingSkinIndex);
        Assert.True(Play.RunUntil(() => shown(1), 2));
        Assert.False(shown(0));
        Assert.False(plane.isMoving);
    }
}
