/*
 * Tells PoolAuto that an AI reached its target each time the LinkGetOnNotify here raises
 * RunAction. Init is not called, so Root and ConfigID stay unset.
 */
using Core.Utilities;
using UnityEngine;

public class ActionPoolAutoTimeDown : ActionBase
{
    public AIPoolAuto PoolAuto;
    void Start()
    {
        this.link = this.GetComponent<LinkGetOnNotify>();
        this.link.RunAction += ReachAction;
    }

    protected override void ReachAction()
    {
        PoolAuto.AIAchiveTarget();
    }

    protected override void LeaveAction(){}
}
