/*
 * Runs the helicopter that brings a rich visitor. Every IntervalTime seconds (5 in DEBUG,
 * otherwise 55), once a rewarded ad is loaded, the helicopter is shown with its fans on and
 * TuHaoPoolAuto.SpawnCount is set to 1. Update waits for the copter animator to enter the state
 * named "降落", then stops the fans and starts the landing-pad effect. When ActionTuhaoWaitting lets
 * the visitor go, Helicopter_GoAway opens the door. Two seconds later the copter lifts off, and
 * ten seconds after that ResetHelicopter hides it and restores its start pose so the timer runs
 * again.
 */
using Core.Utilities;
using DG.Tweening;
using Doozy.Engine;
using Doozy.Engine.UI;
using System;
using UnityEngine;

public class VIPTuhaoNew : MonoBehaviour
{
    [Tooltip("直升机模型")]
    public GameObject Helicopter;
    [Tooltip("直升机风扇动画")]
    public GameObject FanEffect01;
    [Tooltip("直升机风扇动画")]
    public GameObject FanEffect02;
    [Tooltip("降落台粒子特效")]
    public GameObject MagicEffect;
    public AIPoolAuto TuHaoPoolAuto;
    [HideInInspector]
    public ActionTuhaoWaitting ActionTuhaoWaitting;
    /// <summary>
    /// Not serialized, so a value set in the Inspector cannot override it.
    /// </summary>
    [System.NonSerialized]
    public float IntervalTime = PassengerTransportTycoon.Config.DEBUG ? 5 : 55;
    /// <summary>
    /// Start pose the copter is restored to on each reset.
    /// </summary>
    private Vector3 copterPos = new Vector3(1200.00f, 90.00f, 0f);
    private Vector3 copterRot = new Vector3(0f, 180f, -20f);
    private Animator copterAnimator;
    private Animator feijiAnimator;
    private float addTime;
    private bool isFlying;
    private bool isDown;

    void Start()
    {
        this.Helicopter_Init();
    }
    void Update()
    {
        if (!isFlying)
        {
            // The timer runs only while no helicopter is out, and only ResetHelicopter clears
            // isFlying.
            addTime += Time.deltaTime;
            if (addTime > IntervalTime)
            {
                if (AdManager.instance.isRewardLoaded)
                {
                    addTime = 0;
                    isFlying = true;
                    Helicopter_ComeOn();
                }             
            }
        }
        else
        {
            if (isDown == false)
            {
                // isDown makes the landing run only once per flight, even though the animator
                // stays in that state across frames.
                if (copterAnimator.GetCurrentAnimatorStateInfo(0).IsName("降落"))
                {
                    isDown = true;
                    Helicopter_Down();
                }
            }
        }

    }
    private void CreateTuhao()
    {
        this.TuHaoPoolAuto.SpawnCount = 1;
    }
    private void ResetHelicopter()
    {
        isFlying = false;
        isDown = false;

        this.Helicopter.SetActive(false);
        SetFanActive(false);

        // Both animators' bools are cleared so the next ComeOn starts from a clean state.
        copterAnimator.SetBool("ComeOn", false);
        copterAnimator.SetBool("Go", false);
        feijiAnimator.SetBool("Go", false);
        feijiAnimator.SetBool("Down", false);

        this.Helicopter.transform.localPosition = copterPos;
        this.Helicopter.transform.localRotation = Quaternion.Euler(copterRot);

    }
    private void Helicopter_Init()
    {
        this.MagicEffect.SetActive(false);

        copterAnimator = this.Helicopter.GetComponent<Animator>();
        // Expects a child named fj with its own Animator, which drives the Down and Go door
        // states.
        feijiAnimator = this.Helicopter.transform.Find("fj").GetComponent<Animator>();

        ResetHelicopter();
    }
    private void Helicopter_ComeOn()
    {
        this.Helicopter.SetActive(true);
        copterAnimator.SetBool("ComeOn", true);
        SetFanActive(true);

        CreateTuhao();
    }
    private void Helicopter_Down()
    {
        copterAnimator.SetBool("ComeOn", false);
        feijiAnimator.SetBool("Down", true);
        this.MagicEffect.SetActive(true);

        SetFanActive(false);
    }
    public void Helicopter_GoAway()
    {
        feijiAnimator.SetBool("Go", true);//开门飞走
        // Invoke calls methods by name, so renaming these methods stops the delays from firing,
        // without an error at compile time.
        Invoke("Helicopter_GoAway_Delay", 2f);
    }
    private void Helicopter_GoAway_Delay()
    {
        feijiAnimator.SetBool("Down", false);
        this.MagicEffect.SetActive(false);

        copterAnimator.SetBool("Go", true);
        SetFanActive(true);     

        Invoke("Helicopter_Disapear", 10);
    }

    private void Helicopter_Disapear()
    {
        ResetHelicopter();
    }


    private void SetFanActive(bool isShow)
    {
        this.FanEffect01.SetActive(isShow);
        this.FanEffect02.SetActive(isShow);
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
        if (message.Type == VipType.TuHao)
        {
            if (message.Num > 0)
            {
                EffectsManager.instance.SpawnBoomAward(BoomAwardType.Money);
                System.Numerics.BigInteger getMoney = GameDataManager.instance.AddMoney(message.Num, false, false);
                EffectsManager.instance.SpawnParticleEffect(transform, ParticleName.MoneyBlast, false, PassengerTransportTycoon.Global.serializeNumber(getMoney), false, "XXXX");
            }
            // The visitor is released even when Num is 0.
            this.ActionTuhaoWaitting.TriggerLeave();
        }
    }
}
