/*
 * Receiving end of a transfer: LinkTransferStart calls SpawnAI, and after DelayTime this object
 * picks a destination group and creates a new AI from its pool with the incoming AI's skin. The
 * group choice uses the weighted per-target rule over the must-pass link's active groups and falls
 * back to the parent group's angry target. If neither is available, it retries every DelayTime.
 * IsSpawning stays true for the whole wait, so the start side will not pick this end meanwhile.
 */
using System.Collections;
using MelroNia;
using UnityEngine;

[RequireComponent(typeof(AIPoolBase))]
public class LinkTransferEnd : LinkBase
{
    [HideInInspector]
    public bool IsSpawning;
    
    private AIPoolBase        aiPool;
    private WaitForSeconds    spawnWaitForSeconds;
    private TargetEnum        linkTargetGroupEnum;
    private TargetBase        targetBase;
    private LinkGroupMustPass linkGroupMustPass;
    private TargetAreaBase    targetArea;
    private TargetGroupBase   minGroup;
    private TargetGroupBase   selfGroup;

    private bool isLinkArea;
    private bool hasAngryTarget;

    /// <summary>
    /// Created lazily on first use, so later changes to DelayTime are not picked up.
    /// </summary>
    private WaitForSeconds SpawnWaitForSeconds
    {
        get
        {
            if (spawnWaitForSeconds == null)
            {
                spawnWaitForSeconds = new WaitForSeconds(DelayTime);
            }

            return spawnWaitForSeconds;
        }
    }

    private void Awake()
    {
        base.Awake();
        aiPool            = GetComponent<AIPoolBase>();
        targetBase        = GetComponent<TargetBase>();
        linkGroupMustPass = transform.parent.GetComponent<LinkGroupMustPass>();
        isLinkArea        = linkGroupMustPass.NextTargetGroupList[0] is TargetAreaBase;
        if (isLinkArea)
        {
            targetArea = linkGroupMustPass.NextTargetGroupList[0] as TargetAreaBase;
        }

        selfGroup      = transform.parent.GetComponent<TargetGroupBase>();
        hasAngryTarget = selfGroup.AngryTarget != null;
    }

    public void SpawnAI(EZAILerp ai)
    {
        // Set before the coroutine starts, so a start-side check in the same frame already sees
        // this end as busy.
        IsSpawning = true;
        StartCoroutine(_SpawnAI(ai));
    }

    private IEnumerator _SpawnAI(EZAILerp ai)
    {
        yield return SpawnWaitForSeconds;

        GetNextTargetGroup();
        while (!minGroup)
        {
            yield return SpawnWaitForSeconds;
            GetNextTargetGroup();
        }

        EZAILerp newAI = aiPool.CreateOneWithTargetGroup(linkTargetGroupEnum, ai.SkinIndex);

        // A new AI that comes out Waiting is routed to the angry target first and passed through
        // the target callback.
        if (newAI.AIState == AIStateEnum.Waiting)
        {
            newAI.TargetGroupList.Insert(newAI.curTargetGroupIndex,
                                         selfGroup.AngryTarget.TargetType);

            Target.CallBack(newAI);
            
        }

        IsSpawning = false;

        // Only non-queue groups mark this waypoint empty once spawning ends.
        if (!targetBase.Group.IsQueue)
        {
            targetBase.IsEmpty = true;
        }
    }

    /// <summary>
    /// Example: A has 2 AIs over 4 targets with weight 1, scoring 0.5; B has 1 AI over 1 target
    /// with weight 4, scoring 0.25, so B wins. Equal unweighted loads go to the higher weight. Only
    /// activeSelf filters groups here.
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
                    if (group.TotalAICount * 1f / group.TargetListCount == minGroup.TotalAICount * 1f / minGroup.TargetListCount)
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
        
        if (!minGroup && hasAngryTarget)
        {
            minGroup = selfGroup.AngryTarget;
        }

        // When nothing is found, linkTargetGroupEnum keeps its previous value; _SpawnAI reads it
        // only after a non-null pick.
        if (minGroup)
        {
            linkTargetGroupEnum = minGroup.TargetType;
        }
    }
}
