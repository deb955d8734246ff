/*
 * Boarding window at a vehicle stop. Run opens the window and resets the counters. The vehicle
 * leaves about a second after LimitTime, or at once when LimitCount passengers board. Next frees
 * the target and moves the vehicle on, either directly or through a LinkGroupSelector. With no
 * vehicle it hands the remaining time to AIPointGetOnNotify.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelroNia;

public class LinkGetOnNotify : LinkBase
{
    [HideInInspector]
    public bool IsReached = false;
    public int LimitCount = 10;
    public float LimitTime = 5;
    public int CurCount;
    [HideInInspector]
    public int OrderCount;

    EZAILerp curAI;
    WaitForSeconds waitForSeconds = new WaitForSeconds(1f);
    float addTime = 0;//计时器
    [System.NonSerialized]
    public EZAIPoint_GetOnNotify AIPointGetOnNotify;
    LinkGroupSelector selector;
    bool hasSelector;
    protected new void Awake()
    {
        base.Awake();
        selector = GetComponent<LinkGroupSelector>();
        hasSelector = selector != null;
        // The target is forced empty from the start.
        Target.ForceEmpty = true;
    }
    public override void Run(EZAILerp ai)
    {
        // Run accepts a null AI; only the base actions are skipped.
        if (ai)
        {
            base.Run(ai);
        }
        IsReached = true;
        CurCount = 0;
        OrderCount = 0;
        curAI = ai;
    }

    private void Update()
    {
        if (IsReached)
        {
            addTime += Time.deltaTime;
            if (addTime >= LimitTime)
            {
                // DelayNext clears IsReached before its first yield, so only one coroutine starts
                // and addTime stops growing.
                StartCoroutine(DelayNext());
            }
        }
    }

    IEnumerator DelayNext()
    {
        IsReached = false;
        yield return waitForSeconds;
        Next(curAI);
    }

    /// <summary>
    /// Counts passengers sent toward boarding; reaching LimitCount closes the window so waiting
    /// links stop dispatching, while departure still waits for the boarding count.
    /// </summary>
    public void AddOrderCount()
    {
        OrderCount++;
        if (OrderCount >= LimitCount)
        {
            IsReached = false;
        }
    }
    public void AIGetOn()
    {
        CurCount++;
        // A full load departs at once, without the one-second delay.
        if (CurCount >= LimitCount)
        {
            Next(curAI);
        }
    }
    public override void Next(EZAILerp ai)
    {
        if(ai)
        {
            base.Next(ai);
        }

        IsReached = false;
        if (curAI)
        {
            Target.IsEmpty = true;
            Target.IsConnectFull = false;
            if (!hasSelector)
            {
                curAI.MoveToNextTarget(false);
            }
            else
            {
                // The selector receives the ai argument rather than curAI.
                selector.Next(ai);
            }
        }
        else if(AIPointGetOnNotify)
        {
            // Passes the unused time, for example 5 - 3.2 = 1.8 seconds.
            AIPointGetOnNotify.MoveToNext(LimitTime - addTime);
        }
        // Reset so the next Run starts a fresh window.
        addTime = 0f;
    }
}
