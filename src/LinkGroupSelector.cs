/*
 * Picks the next waypoint group for an AI that reaches this waypoint. It chooses among the active
 * candidate groups listed by the parent's must-pass link and inserts the chosen group's type into
 * the AI's group list at the AI's current group index. Run is the entry point. It records and
 * stops the AI, chooses a group, and sets isReached so that Update counts DelayTime before calling
 * Next. The choice compares load per target when the must-pass link's parent has an area-average
 * component, and otherwise compares raw load and avoids full groups. If nothing qualifies, a
 * coroutine retries once per second. Next releases the AI through its target, optionally routing
 * it to the group's angry target first.
 */
using System;
using System.Collections;
using MelroNia;
using UnityEngine;
using Random = UnityEngine.Random;

// 用于从寻路组列表中，选择一个要去的

public class LinkGroupSelector : LinkBase
{
    [Tooltip("勾选：AI到达时自动调整朝向（Z+轴）")]
    public bool FormatRotation;

    [Tooltip("无路可去时，是否原地等待。勾选：原地等待；不勾选，去往生气点")]
    public bool WaitWhileNoToGo;

    /// <summary>
    /// Seconds accumulated since the AI was parked, scaled by TimeScale; reset to zero each time
    /// Next fires from Update.
    /// </summary>
    private float addTime;
    /// <summary>
    /// True while an AI is parked here with a destination already chosen; Update only counts delay
    /// while this is set.
    /// </summary>
    private bool  isReached;

    /// <summary>
    /// The AI last passed to Run or RunWithoutBase; Next and WaitingAngryAction act on this field
    /// rather than on their argument.
    /// </summary>
    [NonSerialized] public EZAILerp curAI;

    private LinkGroupMustPass linkGroupMustPass;
    private TargetGroupBase   selfGroup;

    /// <summary>
    /// Scratch result shared by both selection methods and reset to null at the start of each call.
    /// </summary>
    private TargetGroupBase minGroup;
    private bool            isAverage;
    private bool            hasLinkGetOnNotify;
    private bool            hasLinkSpawnAI;
    private bool            hasAngryTarget;

    private TargetBase             targetBase;
    private TargetGroupBase        targetGroupBase;
    private TargetQueueBase        targetQueue;
    private TargetPointBase        targetPoint;
    private WaitForSeconds         waitForSeconds = new WaitForSeconds(1);

    protected void Awake()
    {
        Target = GetComponent<TargetBase>();
        if (Target && !Target.LinkSelector)
        {
            Target.LinkSelector = this;
        }

        isQueue = GetComponent<TargetBase>() is TargetQueueBase;

        // The parent object is expected to carry both a TargetGroupBase and a LinkGroupMustPass;
        // average mode is detected one level higher, on the must-pass link's parent.
        selfGroup        = transform.parent.GetComponent<TargetGroupBase>();
        linkGroupMustPass = transform.parent.GetComponent<LinkGroupMustPass>();
        isAverage        = linkGroupMustPass.transform.parent.GetComponent<TargetAreaMinAverage>() != null;
        hasLinkGetOnNotify = transform.GetComponent<LinkGetOnNotify>() != null;
        hasLinkSpawnAI     = transform.GetComponent<LinkSpawnAI>() != null;
        hasAngryTarget     = selfGroup.AngryTarget != null;
        
        targetBase         = GetComponent<TargetBase>();
        targetGroupBase    = linkGroupMustPass.transform.GetComponent<TargetGroupBase>();
        targetQueue        = GetComponent<TargetQueueBase>();
        targetPoint        = GetComponent<TargetPointBase>();
    }

    private void Update()
    {
        // Waypoints that also carry a LinkGetOnNotify or LinkSpawnAI skip the timed release, so
        // Next has to be called from elsewhere, as LinkSpawnAI does through selector.Next.
        if (hasLinkGetOnNotify || hasLinkSpawnAI)
            return;

        if (isReached)
        {
            addTime += Time.deltaTime * TimeScale;
            // Example: with DelayTime 2 and TimeScale 1, Next fires on the first frame after more
            // than 2 seconds have accumulated, and the counter restarts at zero.
            if (addTime > DelayTime)
            {
                addTime = 0;
                Next(curAI);
            }
        }
    }

    public override void QueueNumChanged()
    {
        base.QueueNumChanged();
    }
    public override void Run(EZAILerp ai)
    {
        curAI = ai;

        base.Run(ai);


        // Set before the choice so that a successful pick lets Update start timing; cleared again
        // below when nothing can be chosen.
        isReached = true;

        TargetGroupBase nextGroup = isAverage ? GetNextTargetGroupAverage() : GetNextTargetGroupNormal();
        if (nextGroup)
        {
            // Inserting at curTargetGroupIndex pushes the entries from that index back by one, so
            // the chosen group sits ahead of them.
            curAI.TargetGroupList.Insert(curAI.curTargetGroupIndex, nextGroup.TargetType);
        }
        else
        {
            // 无路可去：原地等待，直到有组可去
            isReached = false;
            // Passing true makes the coroutine set isReached once a group appears, so the delay
            // only starts after a destination exists.
            StartCoroutine(WaitingForNextGroup(curAI, true));
        }
        // The AI stays held here until Next sets canMove back to true.
        curAI.canMove = false;
        
        if (FormatRotation)
        {
            ai.StopCarAnimation();
            // The rotation copy is deferred by one frame and matches the AI's facing to this
            // waypoint's transform.
            StartCoroutine(IFormatRotation());
        }
    }

    private IEnumerator IFormatRotation()
    {
        yield return null;
        curAI.transform.rotation = this.transform.rotation;
    }
    
    /// <summary>
    /// Makes the same group choice as Run but skips the base link step, the movement hold and the
    /// delay timer; on failure the coroutine only inserts the group and leaves isReached untouched.
    /// </summary>
    public void RunWithoutBase(EZAILerp ai)
    {
        curAI = ai;
        TargetGroupBase nextGroup = isAverage ? GetNextTargetGroupAverage() : GetNextTargetGroupNormal();
        if (nextGroup)
        {
            curAI.TargetGroupList.Insert(curAI.curTargetGroupIndex, nextGroup.TargetType);
        }
        else
        {
            StartCoroutine(WaitingForNextGroup(curAI, false));
        }
    }

    private IEnumerator WaitingForNextGroup(EZAILerp ai, bool isRun)
    {
        TargetGroupBase nextGroup;
        do
        {
            // Checks once per second and keeps looping for as long as no candidate group is
            // available.
            yield return waitForSeconds;
            nextGroup = isAverage ? GetNextTargetGroupAverage() : GetNextTargetGroupNormal();
        } while (!nextGroup);

        ai.TargetGroupList.Insert(ai.curTargetGroupIndex, nextGroup.TargetType);
        if (isRun)
        {
            isReached = true;
        }
    }

    public override void Next(EZAILerp ai)
    {
        curAI.canMove = true;
        base.Next(ai);

        isReached = false;

        // With an angry target and waiting disabled, WaitingAngryAction is handed to the target
        // callback, which in TargetPointBase and TargetQueueBase runs it instead of polling when
        // the AI cannot leave yet.
        if (hasAngryTarget && !WaitWhileNoToGo)
        {
            Target.CallBack(curAI, WaitingAngryAction);
            return;
        }
        
        Target.CallBack(curAI, null);
    }

    /// <summary>
    /// Inserts the group's angry target ahead of the AI's remaining groups and resets QueueIndex to
    /// 0 for queue groups. It then retries the callback with no fallback, so a second failure falls
    /// back to polling.
    /// </summary>
    public void WaitingAngryAction()
    {
        curAI.TargetGroupList.Insert(
            curAI.curTargetGroupIndex,
            selfGroup.AngryTarget.TargetType);

        if (Target.Group.IsQueue)
        {
            curAI.QueueIndex = 0;
        }
        
        Target.CallBack(curAI, null);
    }
    /// <summary>
    /// Among active groups that are areas or have at least one target, keeps the lowest value of AI
    /// count per target divided by weight. Example: A has 4 AIs over 2 targets with weight 1,
    /// scoring 2; B has 3 AIs over 1 target with weight 2, scoring 1.5, so B wins. Full groups are
    /// not excluded here.
    /// </summary>
    protected TargetGroupBase GetNextTargetGroupAverage()
    {
        minGroup = null;
        foreach (TargetGroupBase group in linkGroupMustPass.NextTargetGroupList)
        {
            if (group.gameObject.activeSelf && (group.IsArea || group.TargetList.Count > 0))
            {
                if (!minGroup)
                {
                    minGroup = group;
                }
                else
                {

                    // Equal unweighted per-target loads are broken by the higher weight alone;
                    // otherwise the weighted loads decide.
                    if (group.TotalAICount * 1f / group.TargetListCount ==
                        minGroup.TotalAICount * 1f / minGroup.TargetListCount)
                    {
                        if (group.Weight > minGroup.Weight)
                        {
                            minGroup = group;
                        }
                    }
                    else if (group.TotalAICount * 1f / group.TargetListCount /
                            group.Weight < minGroup.TotalAICount * 1f /
                            minGroup.TargetListCount / minGroup.Weight)
                    {
                        minGroup = group;
                    }
                }
            }
        }

        return minGroup;
    }

    /// <summary>
    /// Uses the same eligibility filter but compares raw AI count divided by weight. A current pick
    /// that is full, or that depends on a connected group whose must-pass phase is NotPass, is
    /// replaced by the next eligible group unconditionally. A full challenger never displaces a
    /// usable pick. Example: A has 2 AIs with weight 1, scoring 2; B has 3 AIs with weight 2,
    /// scoring 1.5, so B wins. When every eligible group is full, the last one in the list is
    /// returned rather than null.
    /// </summary>
    protected TargetGroupBase GetNextTargetGroupNormal()
    {
        minGroup = null;
        foreach (TargetGroupBase group in linkGroupMustPass.NextTargetGroupList)
        {
            if (group.gameObject.activeSelf && (group.IsArea || group.TargetList.Count > 0))
            {
                if (!minGroup)
                {
                    minGroup = group;
                }
                else
                {
                    if (minGroup.IsFull ||
                        (minGroup.IsDepenOnConnectFull && minGroup.linkGroupMustPass.MustPassPhase == MustPassPhaseEnum.NotPass))
                    {
                        minGroup = group;
                    }
                    else if (!group.IsFull)
                    {
                        if (group.TotalAICount == minGroup.TotalAICount)
                        {
                            if (group.Weight > minGroup.Weight)
                            {
                                minGroup = group;
                            }
                        }
                        else if (group.TotalAICount / group.Weight <
                                minGroup.TotalAICount / minGroup.Weight)
                        {
                            minGroup = group;
                        }
                    }
                }
            }
        }
        return minGroup;
    }
}
