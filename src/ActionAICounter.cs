/*
 * Keeps two global counters on GameManager in step with AI traffic at a link point. The link's
 * RunAction raises the chosen counter and its NextAction lowers it. Each handler is hooked only
 * when its flag is set.
 */
using Core.Utilities;
using MelroNia;

public class ActionAICounter : ActionBase
{
    public AICounterEnum AICounterType;
    public bool CountReach;
    public bool CountLeave;
    // Start is called before the first frame update
    void Start()
    {
        // Init must run first, because it fills link from the LinkBase on this object.
        Init();
        if (this.CountReach)
        {
            link.RunAction += ReachAction;
        }
        if (this.CountLeave)
        {
            link.NextAction += LeaveAction;
        }
    }

    protected override void ReachAction()
    {
        switch (AICounterType)
        {
            case AICounterEnum.CarPark:
                GameManager.instance.CarParkCount++;
                break;
            case AICounterEnum.JiaYou:
                GameManager.instance.CarJiaYouCount++;
                break;
        }
    }
    protected override void LeaveAction()
    {
        switch (AICounterType)
        {
            case AICounterEnum.CarPark:
                GameManager.instance.CarParkCount--;
                break;
            case AICounterEnum.JiaYou:
                GameManager.instance.CarJiaYouCount--;
                break;
        }
    }
}
