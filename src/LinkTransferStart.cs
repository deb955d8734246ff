/*
 * Sending end of a transfer: an arriving AI frees this waypoint, and a destination group is chosen
 * among the must-pass link's active groups by lowest AI count per target. That group's next target
 * must carry a LinkTransferEnd that is not already spawning; that end is told to spawn a
 * replacement, and the arriving AI is destroyed through the target callback. When no target or
 * only a busy end is available, a coroutine retries each second.
 */
using System.Collections;
using MelroNia;
using UnityEngine;

public class LinkTransferStart : LinkBase
{
    private LinkGroupMustPass linkGroupMustPass;
    private TargetGroupBase   minGroup;
    private bool              isLinkArea;
    private TargetAreaBase    targetArea;
    private LinkTransferEnd   curTransferEnd;
    private TargetBase        endTarget;
    private WaitForSeconds waitForSeconds = new WaitForSeconds(1);
    private void Start()
    {
        linkGroupMustPass = transform.parent.GetComponent<LinkGroupMustPass>();
        isLinkArea        = linkGroupMustPass.NextTargetGroupList[0] is TargetAreaBase;
        if (isLinkArea)
        {
            targetArea = linkGroupMustPass.NextTargetGroupList[0] as TargetAreaBase;
        }
    }

    public override void Run(EZAILerp ai)
    {
        base.Run(ai);

        Target.IsEmpty = true;
        
        GetNextTargetGroup();

        // GetNextTarget on the chosen group supplies the end; its object is expected to carry
        // LinkTransferEnd.
        endTarget = minGroup ? minGroup.GetNextTarget() : null;
        if (endTarget)
        {
            curTransferEnd = endTarget.GetComponent<LinkTransferEnd>();
            // A busy end is not queued on; this AI waits and asks again later instead.
            if (!curTransferEnd.IsSpawning)
            {
                curTransferEnd.SpawnAI(ai);
                Target.CallBackForDestroyFirstAI(ai);
            }
            else
            {
                StartCoroutine(WaitingForEmptyTarget(ai));
            }
        }
        else
        {
            StartCoroutine(WaitingForEmptyTarget(ai));
        }


    }
    
    private IEnumerator WaitingForEmptyTarget(EZAILerp ai)
    {
        do
        {
            yield return waitForSeconds;
            // Once a group has been found, it is kept, and later rounds only ask that same group
            // for another target.
            if (!minGroup)
            {
                GetNextTargetGroup();
            }
            endTarget = minGroup ? minGroup.GetNextTarget() : null;
        } while (!endTarget || endTarget.GetComponent<LinkTransferEnd>().IsSpawning);

        curTransferEnd = endTarget.GetComponent<LinkTransferEnd>();
        curTransferEnd.SpawnAI(ai);

        Target.CallBackForDestroyFirstAI(ai);
    }
    
    /// <summary>
    /// Weight plays no part here, and ties keep the earlier group. Example: A has 3 AIs over 2
    /// targets (1.5) and B has 2 over 2 (1.0), so B wins.
    /// </summary>
    protected void GetNextTargetGroup()
    {
        minGroup = null;
        foreach (TargetGroupBase group in linkGroupMustPass.NextTargetGroupList)
        {
            if (group.gameObject.activeSelf)
            {
                if (!minGroup)
                {
                    minGroup = group;
                }
                else
                {
                    if (group.TotalAICount * 1f / group.TargetListCount < minGroup.TotalAICount * 1f / minGroup.TargetListCount)
                    {
                        minGroup = group;
                    }
                }
            }
        }
    }
}
