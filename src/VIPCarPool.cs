/*
 * Requests one VIP car from AIPoolAuto every IntervalTime seconds (5 in DEBUG, otherwise 45). It
 * does so only once a rewarded ad is loaded and no VIP car is showing. A ShouChuo popup message
 * pays out its Num when positive, releases the waiting car through ActionVIPCarWaitting and
 * restarts the timer.
 */
using Core.Utilities;
using Doozy.Engine;
using UnityEngine;

public class VIPCarPool : MonoBehaviour
{
    [HideInInspector]
    public ActionVIPCarWaitting vipCarWaitting;
    [HideInInspector]
    public AIPoolAuto VIPCarPoolAuto;
    [System.NonSerialized]
    public float IntervalTime = PassengerTransportTycoon.Config.DEBUG ? 5 : 45;
    private float addTime;
    private bool isShowing;

    private void Awake()
    {
        this.VIPCarPoolAuto = this.GetComponent<AIPoolAuto>();
    }

    void Update()
    {
        if(isShowing)
        {
            return;
        }
        else
        {
            addTime += Time.deltaTime;
            // If no ad is ready, the timer keeps growing, so the car is requested on the first
            // frame an ad is loaded.
            if (addTime > IntervalTime)
            {
                if(AdManager.instance.isRewardLoaded)
                {
                    addTime = 0;
                    isShowing = true;
                    CreateVIPCar();
                }
            }
        }
    }

    private void CreateVIPCar()
    {
        this.VIPCarPoolAuto.SpawnCount = 1;
    }

    void OnEnable()
    {
        Message.AddListener<Popup_Vip.CustomMessage>(OnMessage);
    }


    void OnDisable()
    {
        Message.RemoveListener<Popup_Vip.CustomMessage>(OnMessage);
    }

    void OnMessage(Popup_Vip.CustomMessage message)
    {
        if(message.Type == VipType.ShouChuo)
        {
            if(message.Num > 0)
            {
                EffectsManager.instance.SpawnBoomAward(BoomAwardType.Money);
                System.Numerics.BigInteger getMoney = GameDataManager.instance.AddMoney(message.Num,false,false);
                EffectsManager.instance.SpawnParticleEffect(this.transform, ParticleName.MoneyBlast, false, PassengerTransportTycoon.Global.serializeNumber(getMoney), false, "XXXX");
            }
            vipCarWaitting.TriggerLeave();
            // This is the only place isShowing is cleared, so spawning stays paused until a
            // ShouChuo message arrives.
            isShowing = false;
        }
    }
}
