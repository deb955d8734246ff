/*
 * A tappable money pickup that pays out when the event "GetFreeMoney_" plus its configID arrives,
 * but only while the money is showing. A Vending pickup is shown by its own timer once
 * Vending_Interval seconds have passed since the last award. An Express pickup ignores the timer
 * and is shown and closed from outside, for example by ActionFreeMoney. Each payout updates task
 * counters, adds money and shows a MoneyBlast labelled with the amount.
 */
using Core.Utilities;
using MelroNia;
using DG.Tweening;
using Doozy.Engine;
using Doozy.Engine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[DefaultExecutionOrder(110)]
public class GetFreeMoney : MonoBehaviour
{
    public FreeMoneyEnum FreeMoneyType;
    public Transform MoneyRoot;
    private bool isMoneyShowing;
    [HideInInspector]
    public int configID;
    private float _timer;
    [NonSerialized]
    public LinkGroupSelector selector;
    private void Awake()
    {
        this.CloseMoney();
        // Takes the next value of a global counter, capped at 65535. For example, a counter of
        // 70000 still gives 65535, so such pickups share one event name.
        this.configID = Math.Min(GameManagerNew.Instance.FreeMoneyID++,65535);
    }

    public void ShowMoney()
    {
        this.isMoneyShowing = true;
        MoneyRoot.gameObject.SetActive(true);
    }

    public void CloseMoney()
    {
        this.isMoneyShowing = false;
        MoneyRoot.gameObject.SetActive(false);
    }

    private void Update()
    {
        if(this.FreeMoneyType == FreeMoneyEnum.Express)
        {
            return;
        }

        _timer += Time.deltaTime;
        // The timer grows until a Vending payout resets it to 0. Until then the pickup is closed
        // every frame, and afterwards it stays shown.
        if(_timer > PassengerTransportTycoon.Config.Vending_Interval)
        {
            this.ShowMoney();
        }
        else
        {
            this.CloseMoney();
        }
    }

    private void UpdateSelf()
    {
        if(!this.isMoneyShowing)
        {
            return;
        }
        switch (this.FreeMoneyType)
        {
            case FreeMoneyEnum.Vending:
                GetAward_Vending();
                break;
            case FreeMoneyEnum.Express:
                GetAward_Express();
                break;
        }
    }

    private void GetAward_Vending()
    {
        this._timer = 0.0f;
        this.CloseMoney();
        // Uses a random int from 22 to 34, because Range excludes its upper bound.
        // GetLegendaryEarnTotal with key 101 then scales the amount.
        System.Numerics.BigInteger addMoney = PassengerTransportTycoon.Global.GetOfflineMoney(UnityEngine.Random.Range(22, 35));
        // 更新 任务 指标数据
        GameDataManager.instance.UpdateTaskValue(2, 0, 2, 1);
        GameDataManager.instance.UpdateNewTaskValue(2, 0, 2, 1);
        GameDataManager.instance.UpdateTimeLimitedTaskValue(4, 1);
        addMoney = PassengerTransportTycoon.Global.GetLegendaryEarnTotal(addMoney, 101);
        System.Numerics.BigInteger getMoney = GameDataManager.instance.AddMoney(addMoney,false,false);
        EffectsManager.instance.SpawnParticleEffect(this.MoneyRoot, ParticleName.MoneyBlast, false, PassengerTransportTycoon.Global.serializeNumber(getMoney), false, "XXXX");
    }

    private void GetAward_Express()
    {
        this.CloseMoney();
        // Like Vending, but with a random 5 to 7 and key 102. The MoneyBlast spawns at this object
        // rather than at MoneyRoot.
        System.Numerics.BigInteger addMoney = PassengerTransportTycoon.Global.GetOfflineMoney(UnityEngine.Random.Range(5, 8));
        // 更新 任务 指标数据
        GameDataManager.instance.UpdateNewTaskValue(2, 1, 2, 1);
        GameDataManager.instance.UpdateTimeLimitedTaskValue(5, 1);
        addMoney = PassengerTransportTycoon.Global.GetLegendaryEarnTotal(addMoney, 102);
        System.Numerics.BigInteger getMoney = GameDataManager.instance.AddMoney(addMoney,false,true);
        EffectsManager.instance.SpawnParticleEffect(this.gameObject.transform, ParticleName.MoneyBlast, false, PassengerTransportTycoon.Global.serializeNumber(getMoney), false, "XXXX");
        // The current delay is captured before DelayTime is set to 0. After one frame the
        // coroutine puts the old value back.
        StartCoroutine(ResetSelectorDelayTime(selector.DelayTime));
        selector.DelayTime = 0f;
    }

    private IEnumerator ResetSelectorDelayTime(float delayTime)
    {
        yield return null;
        selector.DelayTime = delayTime;
    }

    void OnEnable()
    {
        Message.AddListener<GameEventMessage>("GetFreeMoney_" + this.configID, OnMessage);
    }


    void OnDisable()
    {
        Message.RemoveListener<GameEventMessage>("GetFreeMoney_" + this.configID, OnMessage);
    }

    void OnMessage(GameEventMessage message)
    {
        UnityEngine.Debug.Log("GetFreeMoney: 按钮点击");
        this.UpdateSelf();
    }
}
