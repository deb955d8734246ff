/*
 * When an AI reaches the link point, shows the GetFreeMoney pickup carried by the group's current
 * AI and hands it the LinkGroupSelector. When the AI leaves, the same stored pickup is closed.
 */
using UnityEngine;

public class ActionFreeMoney : ActionBase
{
    private LinkGroupSelector selector;
    private GetFreeMoney freeMoney;
    // Start is called before the first frame update
    void Start()
    {
        Init();
        this.selector = this.GetComponent<LinkGroupSelector>();
        this.link.RunAction += this.ReachAction;
        this.link.NextAction += this.LeaveAction;
    }
    protected override void ReachAction()
    {
        this.freeMoney = this.selector.curAI.GetComponent<GetFreeMoney>();
        this.freeMoney.selector = this.selector;
        this.freeMoney.ShowMoney();
    }

    protected override void LeaveAction()
    {
        this.freeMoney.CloseMoney();
    }
}
