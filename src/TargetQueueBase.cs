/*
 * Queue waypoint: arriving AIs are enqueued up to LimitCount, each walking to a precomputed slot,
 * and only the AI at index 0 runs the link object and selector. TotalAICount adds reserved places
 * (OrderCount) to queued AIs, IsFull compares that total to LimitCount, and LimitCount also serves
 * as Weight. When the head leaves, it is dequeued, and NotifyAIQueueCallBack asks every remaining
 * AI to step forward. AIs arriving at a full queue are sent to the group's angry target or polled
 * until they can move on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MelroNia;
using UnityEngine;

// 队列组中，每个路点的对象
public class TargetQueueBase : TargetBase
{
    /// <summary>
    /// Number of slot positions generated; a QueueIndex must stay below it.
    /// </summary>
    public int      MaxQueuePosCount = 11;
    public int      LimitCount       = 5;
    /// <summary>
    /// Places reserved by AIs not yet processed; raised by AddOrderCount and lowered each time an
    /// AI arrives in the ToTarget state.
    /// </summary>
    [HideInInspector] public int OrderCount;
    
    [HideInInspector] public Queue<EZAILerp> AIQueue = new Queue<EZAILerp>();

    public TargetDirectionEnum QueueDirection;

    public float QueueInterval = 2;
    /// <summary>
    /// Filled once in Awake; index 0 is the head's slot.
    /// </summary>
    protected     List<Vector3>            AIQueuePosList = new List<Vector3>();
    [HideInInspector] public LinkGetOnNotify LinkGetOn;

    private WaitForSeconds waitForSecondsQueue = new WaitForSeconds(2);
    private WaitForSeconds waitForAngryTarget  = new WaitForSeconds(1);
    private WaitForSeconds waitForSeconds      = new WaitForSeconds(1);
    private Vector3        direction = Vector3.zero;

    public override float Weight
    {
        get { return LimitCount; }
    }

    [HideInInspector]
    public override bool IsFull
    {
        get { return TotalAICount >= LimitCount; }
    }

    public override int TotalAICount
    {
        get { return AIQueue.Count + OrderCount; }
    }

    protected bool HasEmptyQueueSeat
    {
        // Counts only AIs already queued, whereas IsFull also counts reservations.
        get { return AIQueue.Count < LimitCount; }
    }

    protected void Awake()
    {
        base.Awake();

        InitAIQueuePosList();
        
        LinkGetOnWaiting linkGetOnWaiting = GetComponent<LinkGetOnWaiting>();
        if (linkGetOnWaiting)
        {
            // Taken from the waiting target named by a LinkGetOnWaiting on this object, when
            // present.
            LinkGetOn = linkGetOnWaiting.WaitingTarget.GetComponent<LinkGetOnNotify>();
        }
    }


    public override Vector3 GetQueuePosByIndex(int index)
    {
        return AIQueuePosList[index];
    }

    public override void AddOrderCount ()
    {
        OrderCount++;
    }

    public override void SubOrderCount()
    {
        OrderCount--;
    }

    private IEnumerator NotifyAIQueueCallBackDelay()
    {
        yield return null;
        NotifyAIQueueCallBack();
    }
    
    protected override void Init()
    {
    }

    public override void OnReached(EZAILerp ai)
    {
        // First arrival at the waypoint: the AI takes the next free seat and walks to its slot, or
        // diverts to the angry target when no seat is free.
        if (ai.AIState == AIStateEnum.ToTarget)
        {
            ai.SetUpDawnMoving(true);
            if (HasEmptyQueueSeat)
            {
                // The index equals the number of AIs ahead of it, so the first AI gets 0.
                ai.QueueIndex = AIQueue.Count;
                AIQueue.Enqueue(ai);
                LinkSelector?.QueueNumChanged();
                
                ai.MoveToPos(GetQueuePosByIndex(ai.QueueIndex));
                ai.AIState = AIStateEnum.ToRealPos;
            }
            else
            {
                if(Group.AngryTarget)
                {
                    ai.AngryTargetGroupList.Clear();
                    ai.AngryTargetGroupList.Add(Group.AngryTarget.TargetType);
                }
                
                ai.MoveToAngryTarget();
                // After MoveToAngryTarget, ToTarget means a route was found and the angry reaction
                // plays, while Waiting starts a once-per-second retry.
                if (ai.AIState == AIStateEnum.ToTarget)
                {
                    AngryFace(ai);
                }
                else if (ai.AIState == AIStateEnum.Waiting)
                {
                    StartCoroutine(WaitForAngryTarget(ai));
                }
            }

            // Releases one reservation for every AI handled in this branch, whether it was seated
            // or turned away.
            SubOrderCount();
        }
        else if (ai.AIState == AIStateEnum.ToRealPos)
        {
            ai.SetUpDawnMoving(false);
            ai.AIState = AIStateEnum.Waiting;

            if (ai.QueueIndex == 0)
            {
                LinkObject?.Run(ai);
                LinkSelector?.Run(ai);
            }
        }
        else if (ai.AIState == AIStateEnum.ToNextPos)
        {
            ai.SetUpDawnMoving(false);
            ai.AIState = AIStateEnum.Waiting;

            if (ai.QueueIndex == 0)
            {
                LinkObject?.Run(ai);
                LinkSelector?.Run(ai);
            }
        }
    }

    /// <summary>
    /// After a 2-second wait, does what the slot-arrival branches do.
    /// </summary>
    private IEnumerator LinkRunDelay(EZAILerp ai)
    {
        yield return waitForSecondsQueue;
        
        ai.AIState = AIStateEnum.Waiting;

        if (ai.QueueIndex == 0)
        {
            LinkObject?.Run(ai);
            LinkSelector?.Run(ai);
        }
    }
    
    
    private IEnumerator WaitForAngryTarget(EZAILerp ai)
    {
        do
        {
            yield return waitForAngryTarget;
            ai.MoveToNextTarget(false);
        } while (ai.AIState != AIStateEnum.ToTarget);
    }
    
    public override void AngryFace(EZAILerp ai)
    {
        AngryAction?.Invoke(ai);
    }

    /// <summary>
    /// Sets every queued AI to ToNextPos and calls CallBack for each. A Queue changed during
    /// foreach throws, so the catch logs the exception and schedules a fresh pass one frame later.
    /// </summary>
    protected override void NotifyAIQueueCallBack()
    {
        try
        {
            foreach (EZAILerp ai in AIQueue)
            {
                ai.AIState = AIStateEnum.ToNextPos;
                CallBack(ai);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
            StartCoroutine(NotifyAIQueueCallBackDelay());
        }
    }

    /// <summary>
    /// The head tries to leave: on success it is dequeued and the rest are notified; if it must
    /// wait, the waiting action runs or a once-per-second poll takes over. Other AIs move toward
    /// the slot at QueueIndex - 1, and their index drops by one when MoveToPos returns false.
    /// </summary>
    public override void CallBack(EZAILerp ai, Action waitingAction = null)
    {
        if (ai.QueueIndex == 0)
        {
            ai.MoveToNextTarget(false);
            if (ai.AIState == AIStateEnum.ToTarget)
            {
                ai.SetUpDawnMoving(true);
                AIQueue.Dequeue();
                LinkSelector?.QueueNumChanged();
                
                NotifyAIQueueCallBack();
            }
            else if (ai.AIState == AIStateEnum.Waiting)
            {
                ai.SetUpDawnMoving(false);
                if (waitingAction == null)
                {
                    StartCoroutine(WaitingForEmptyTarget(ai));
                }
                else
                {
                    waitingAction();
                }
            }
        }
        else
        {
            try
            {
                if (!ai.MoveToPos(AIQueuePosList[ai.QueueIndex - 1]))
                {
                    ai.QueueIndex--;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        // Whatever branch ran, an empty queue clears the occupied and connect-full flags.
        if (AIQueue.Count == 0)
        {
            IsEmpty       = true;
            IsConnectFull = false;
        }
    }

    /// <summary>
    /// Removes the head without moving it, then notifies the remaining AIs.
    /// </summary>
    public void ManualCallBackToTarget()
    {
        AIQueue.Dequeue();
        LinkSelector?.QueueNumChanged();
        NotifyAIQueueCallBack();
    }

    /// <summary>
    /// Like CallBack, but the head is destroyed instead of routed; for other AIs an exception is
    /// logged and rethrown rather than swallowed.
    /// </summary>
    public override void CallBackForDestroyFirstAI(EZAILerp ai)
    {
        if (ai.QueueIndex == 0)
        {
            ai.DestroySelf();
            AIQueue.Dequeue();
            LinkSelector?.QueueNumChanged();
            NotifyAIQueueCallBack();
        }
        else
        {
            try
            {
                if (!ai.MoveToPos(AIQueuePosList[ai.QueueIndex - 1]))
                {
                    ai.QueueIndex--;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
                throw;
            }
        }

        if (AIQueue.Count == 0)
        {
            IsEmpty       = true;
            IsConnectFull = false;
        }
    }

    /// <summary>
    /// Removes the head without moving or destroying it, then notifies the rest.
    /// </summary>
    public override void CallBackForGetOn(EZAILerp ai)
    {
        AIQueue.Dequeue();
        LinkSelector?.QueueNumChanged();
        NotifyAIQueueCallBack();
    }

    /// <summary>
    /// Polls once per second until the head can move on, then dequeues it and notifies the rest.
    /// </summary>
    private IEnumerator WaitingForEmptyTarget(EZAILerp ai)
    {
        do
        {
            yield return waitForSeconds;
            ai.MoveToNextTarget(false);
        } while (ai.AIState != AIStateEnum.ToTarget);

        ai.SetUpDawnMoving(true);
        AIQueue.Dequeue();
        LinkSelector?.QueueNumChanged();
        NotifyAIQueueCallBack();
    }

    private void InitAIQueuePosList()
    {
        AIQueuePosList.Add(Position);
        // For a QueueDirection outside the four handled cases, the direction stays zero and every
        // slot coincides with Position.
        direction = Vector3.zero;

        switch (QueueDirection)
        {
            case TargetDirectionEnum.XP:
                direction = new Vector3(1, 0, 0);
                break;
            case TargetDirectionEnum.XN:
                direction = new Vector3(-1, 0, 0);
                break;
            case TargetDirectionEnum.ZP:
                direction = new Vector3(0, 0, 1);
                break;
            case TargetDirectionEnum.ZN:
                direction = new Vector3(0, 0, -1);
                break;
        }

        // Each slot is QueueInterval beyond the previous one along the direction; example: 11
        // slots, interval 2 and ZP give offsets 0, 2, ..., 20 on z.
        for (int i = 1; i < MaxQueuePosCount; i++)
        {
            AIQueuePosList.Add(AIQueuePosList[i - 1] + direction * QueueInterval);
        }

        // After the reversal, index 0 is the point farthest along QueueDirection, and the last
        // index is Position itself.
        AIQueuePosList.Reverse();
    }

    /// <summary>
    /// The editor line runs QueueInterval times MaxQueuePosCount, one interval longer than the
    /// generated slots span; it overwrites the same direction field as the slot builder.
    /// </summary>
    private void OnDrawGizmos()
    {
        switch (QueueDirection)
        {
            case TargetDirectionEnum.XP:
                direction = new Vector3(1, 0, 0);
                break;
            case TargetDirectionEnum.XN:
                direction = new Vector3(-1, 0, 0);
                break;
            case TargetDirectionEnum.ZP:
                direction = new Vector3(0, 0, 1);
                break;
            case TargetDirectionEnum.ZN:
                direction = new Vector3(0, 0, -1);
                break;
        }

        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(transform.position, transform.position + direction * QueueInterval * MaxQueuePosCount);
    }
}
