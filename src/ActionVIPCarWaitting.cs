/*
 * Holds a VIP car at the link point until the player responds. On arrival it sets the selector's
 * DelayTime to 99999, enables a touch collider, turns on the car's effect and shows the VIP car UI
 * group. VIPCarPool calls TriggerLeave to set DelayTime back to 0. When the car leaves, its effect
 * is turned off.
 */
using DG.Tweening;
using Doozy.Engine;
using Doozy.Engine.UI;
using UnityEngine;

public class ActionVIPCarWaitting : ActionBase
{
    public VIPCarPool vipCarPool;
    public GameObject TouchCollider;
    private VIPCarNew vipCarNew;
    private LinkGroupSelector selector;
    void Start()
    {
        Init();
        link.RunAction += ReachAction;
        link.NextAction += LeaveAction;
        selector = this.GetComponent<LinkGroupSelector>();
        // Lets VIPCarPool reach TriggerLeave.
        this.vipCarPool.vipCarWaitting = this;
        this.TouchCollider.SetActive(false);
    }

    public void TriggerLeave()
    {
        selector.DelayTime = 0;
    }
    protected override void ReachAction()
    {
        this.selector.DelayTime = 99999;
        this.TouchCollider.SetActive(true);
        this.vipCarNew = this.GetComponent<LinkGroupSelector>().curAI.GetComponent<VIPCarNew>();
        this.vipCarNew.CarEffect.SetActive(true);
        ShowUI();
    }
    protected override void LeaveAction()
    {
        this.vipCarNew.CarEffect.SetActive(false);
    }

    private void ShowUI()
    {
        UIView uiView = UIView.GetViews("Transport", "MainMenu")[0];
        uiView.GetComponent<MainMenuView>().VipCarGroup.Show(false);
    }

    void OnEnable()
    {
        Message.AddListener<GameEventMessage>("ShowVIPCarUI", OnMessage);
    }


    void OnDisable()
    {
        Message.RemoveListener<GameEventMessage>("ShowVIPCarUI", OnMessage);
    }

    /// <summary>
    /// A ShowVIPCarUI event opens the VIP car popup through MainMenuView and hides the touch
    /// collider.
    /// </summary>
    void OnMessage(GameEventMessage message)
    {
        UIView uiView = UIView.GetViews("Transport", "MainMenu")[0];
        uiView.GetComponent<MainMenuView>().OnVipCarButton();
        this.TouchCollider.SetActive(false);
    }
}
