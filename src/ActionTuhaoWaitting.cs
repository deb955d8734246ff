/*
 * Holds a rich-visitor AI at the link point until the player responds. On arrival it sets the
 * selector's DelayTime to 99999, stops the AI's run animation, enables a touch collider and shows
 * the TuHao UI group. TriggerLeave, called from VIPTuhaoNew, sets DelayTime back to 0. On leaving,
 * the run animation resumes and Helicopter_GoAway is called one second later.
 */
using DG.Tweening;
using Doozy.Engine;
using Doozy.Engine.UI;
using UnityEngine;

public class ActionTuhaoWaitting : ActionBase
{
    public VIPTuhaoNew VipTuhaoNew;
    public GameObject TouchCollider;
    private Animator tuhaoAnimator;
    private LinkGroupSelector selector;
    void Start()
    {
        Init();
        link.RunAction += ReachAction;
        link.NextAction += LeaveAction;
        // Registers itself so VIPTuhaoNew can call TriggerLeave.
        VipTuhaoNew.ActionTuhaoWaitting = this;
        selector = this.GetComponent<LinkGroupSelector>();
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
        this.tuhaoAnimator = this.GetComponent<LinkGroupSelector>().curAI.GetComponent<Animator>();
        this.tuhaoAnimator.SetBool("run", false);
        ShowUI();
    }
    protected override void LeaveAction()
    {
        this.tuhaoAnimator.SetBool("run", true);
        Invoke("LeaveDelay", 1);
    }
    private void LeaveDelay()
    {
        VipTuhaoNew.Helicopter_GoAway();
    }

    private void ShowUI()
    {
        UIView uiView = UIView.GetViews("Transport", "MainMenu")[0];
        uiView.GetComponent<MainMenuView>().TuHaoGroup.Show(false);
    }

    void OnEnable()
    {
        Message.AddListener<GameEventMessage>("ShowVIPTuhaoUI", OnMessage);
    }


    void OnDisable()
    {
        Message.RemoveListener<GameEventMessage>("ShowVIPTuhaoUI", OnMessage);
    }

    /// <summary>
    /// A ShowVIPTuhaoUI event opens the TuHao popup through MainMenuView and hides the touch
    /// collider.
    /// </summary>
    void OnMessage(GameEventMessage message)
    {
        UIView uiView = UIView.GetViews("Transport", "MainMenu")[0];
        uiView.GetComponent<MainMenuView>().OnTuHaoButton();
        this.TouchCollider.SetActive(false);
    }
}
