/*
 * Single-slot waypoint: it counts one AI when occupied, always weighs 1 and is full whenever it is
 * not empty. On reach it runs the link object, then the group selector, then OnReachedAction.
 * CallBack tries to move the AI on; on success it clears the slot and connection flags. Otherwise
 * it either runs the supplied waiting action or polls each second until the AI can leave.
 */
using System;
using System.Collections;
using MelroNia;
using UnityEngine;

public class TargetPointBase : TargetBase
{
    public Action<EZAILerp> OnReachedAction;

    public override int TotalAICount
    {
        get { return IsEmpty ? 0 : 1; }
    }

    public override float Weight
    {
        get { return 1; }
    }


    [HideInInspector]
    public override bool IsFull
    {
        get { return !IsEmpty; }
    }

    protected override void Init()
    {
    }

    public override void OnReached(EZAILerp ai)
    {
        LinkObject?.Run(ai);
        LinkSelector?.Run(ai);

        OnReachedAction?.Invoke(ai);
    }

    private WaitForSeconds waitForSeconds = new WaitForSeconds(1);
    
    public override void CallBack(EZAILerp ai, Action waitingAction = null)
    {
        IsBinded = false;
        // The resulting AIState tells whether a next target was available: ToTarget means the AI
        // can go.
        ai.MoveToNextTarget(false);
        if (ai.AIState == AIStateEnum.ToTarget)
        {
            ai.SetUpDawnMoving(true);

            IsEmpty        = true;
            IsConnectFull  = false;
            Group.IsConnectFull = false;
        }
        else
        {
            if (waitingAction == null)
            {
                ai.SetUpDawnMoving(false);
                StartCoroutine(WaitingForEmptyTarget(ai));
            }

            else
            {
                // The waiting action replaces polling entirely, so the slot flags stay set until
                // that action calls back again.
                waitingAction();
            }
        }
    }

    /// <summary>
    /// Frees the slot and destroys the AI without trying to move it.
    /// </summary>
    public override void CallBackForDestroyFirstAI(EZAILerp ai)
    {
        IsEmpty        = true;
        IsConnectFull  = false;
        Group.IsConnectFull = false;
        IsBinded = false;
        ai.DestroySelf();
    }

    /// <summary>
    /// Frees the slot only and leaves the AI itself untouched.
    /// </summary>
    public override void CallBackForGetOn(EZAILerp ai)
    {
        IsEmpty        = true;
        IsConnectFull  = false;
        Group.IsConnectFull = false;
        IsBinded = false;
    }
    
    private IEnumerator WaitingForEmptyTarget(EZAILerp ai)
    {
        do
        {
            yield return waitForSeconds;
            ai.MoveToNextTarget(false);
        } while (ai.AIState != AIStateEnum.ToTarget);

        ai.SetUpDawnMoving(true);
        IsEmpty       = true;
        IsConnectFull = false;
        Group.IsConnectFull = false;
    }
}
