/*
 * Mirrors the length of this object's AI queue into GameManager.buildQueueDic, keyed by the
 * building ConfigID and this slot's Index. The copy is made each time the LinkGroupSelector
 * reports a queue change.
 */
using Core.Utilities;
using UnityEngine;

public class ActionQueueAINum : ActionBase
{
    public int Index;
    private TargetQueueBase queue;
    void Start()
    {
        Init();
        link = this.GetComponent<LinkGroupSelector>();
        queue = this.GetComponent<TargetQueueBase>();
        link.QueueNumChangeAction += this.QueueNumChange;
    }

    protected override void QueueNumChange()
    {
        GameManager.instance.buildQueueDic[this.ConfigID][this.Index] = queue.AIQueue.Count;
    }
    protected override void ReachAction() { }
    protected override void LeaveAction() { }
}
