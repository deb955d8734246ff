/*
 * Pays EarnMoney through GameDataManager when an AI reaches or leaves the link point, as the two
 * flags allow. It then shows a MoneyBlast particle at Root, labelled with the amount AddMoney
 * returned.
 */
using Core.Utilities;
using UnityEngine;

public class ActionEffectsMoney : ActionBase
{
    public bool ShowReachMoney;
    public bool ShowLeaveMoney;
    [HideInInspector]
    public System.Numerics.BigInteger EarnMoney;
    // Start is called before the first frame update
    void Start()
    {
        Init();
    }
    protected override void Init()
    {
        base.Init();
        if (this.ShowReachMoney)
        {
            link.RunAction += ReachAction;
        }
        if (this.ShowLeaveMoney)
        {
            link.NextAction += LeaveAction;
        }
    }
    protected override void ReachAction()
    {
        // The label shows AddMoney's return value rather than EarnMoney itself.
        System.Numerics.BigInteger getMoney = GameDataManager.instance.AddMoney(this.EarnMoney,false,true);
        EffectsManager.instance.SpawnParticleEffect(Root, ParticleName.MoneyBlast, false, PassengerTransportTycoon.Global.serializeNumber(getMoney), false, "XXXX");
    }
    protected override void LeaveAction()
    {
        System.Numerics.BigInteger getMoney = GameDataManager.instance.AddMoney(this.EarnMoney,false,true);
        EffectsManager.instance.SpawnParticleEffect(Root, ParticleName.MoneyBlast, false, PassengerTransportTycoon.Global.serializeNumber(getMoney), false, "XXXX");
    }
}
