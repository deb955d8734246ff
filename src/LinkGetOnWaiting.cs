/*
 * Waiting spot for passengers. Start points the notify link's target at this target and hands the
 * notify link to GetOnTarget's LinkGetOnDestroy. Each arriving AI polls every frame until the
 * window opens, then walks to GetOnTarget and is counted as ordered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelroNia;

public class LinkGetOnWaiting : LinkBase
{
    public TargetBase GetOnTarget;
    public TargetBase WaitingTarget;

    LinkGetOnNotify linkGetOnNotify;
    WaitForSeconds waitForSeconds = new WaitForSeconds(2.05f);

    void Start()
    {
        // WaitingTarget must carry a LinkGetOnNotify and GetOnTarget a LinkGetOnDestroy, or this
        // Start throws.
        linkGetOnNotify = WaitingTarget.gameObject.GetComponent<LinkGetOnNotify>();
        linkGetOnNotify.Target.LinkTarget = Target;
        GetOnTarget.gameObject.GetComponent<LinkGetOnDestroy>().linkGetOnNotify = linkGetOnNotify;
    }
    public override void Run(EZAILerp ai)
    {
        base.Run(ai);
        StartCoroutine(WaitingForGetOn(ai));
    }
    IEnumerator WaitingForGetOn(EZAILerp ai)
    {
        while (true)
        {
            // Every waiting AI has its own polling coroutine, and all of them see the same flag
            // until AddOrderCount closes it.
            if (linkGetOnNotify.IsReached)
            {
                Next(ai);
                yield break;
            }
            yield return null;
        }
    }
    public override void Next(EZAILerp ai)
    {
        base.Next(ai);
        // The state and target are set before moving so the AI heads for the boarding point.
        ai.CurTarget = GetOnTarget;
        ai.AIState = AIStateEnum.ToTarget;
        ai.MoveToPos(GetOnTarget.Position);
        Target.CallBackForGetOn(ai);
        linkGetOnNotify.AddOrderCount();
    }
}
