/*
 * When an AI arrives, waits DelayTime seconds and then fires the base next action and the target's
 * callback to send the AI on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelroNia;

public class LinkAutoGo : LinkBase
{
    public override void Run(EZAILerp ai)
    {
        base.Run(ai);
        Next(ai);
    }
    public override void Next(EZAILerp ai)
    {
        StartCoroutine(OnTimeDown(ai));
    }

    IEnumerator OnTimeDown(EZAILerp ai)
    {
        // Built on each call, so the current DelayTime is used.
        yield return new WaitForSeconds(DelayTime);
        base.Next(ai);
        Target.CallBack(ai, null);
    }
}
