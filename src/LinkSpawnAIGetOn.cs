/*
 * Frees this waypoint when an AI arrives and removes that AI through the pool one frame later. It
 * also calls Next on the LinkSpawnAI of GetOnTarget, which releases the AI recorded there. Start
 * points this target's LinkTarget at GetOnTarget.
 */
using System.Collections;
using MelroNia;
using UnityEngine;

public class LinkSpawnAIGetOn : LinkBase
{
    public TargetBase GetOnTarget;

    private void Start()
    {
        Target.LinkTarget = GetOnTarget;
    }

    public override void Run(EZAILerp ai)
    {
        base.Run(ai);
        
        Target.IsEmpty = true;
        StartCoroutine(DestroyDelay(ai));

        GetOnTarget.GetComponent<LinkSpawnAI>().Next(ai);
    }

    private IEnumerator DestroyDelay(EZAILerp ai)
    {
        // The destroy is deferred one frame, so the AI still exists for the rest of Run, including
        // the Next call.
        yield return null;
        EZSingletonMono<EZPool>.Instance.Destory(ai.gameObject);
    }
}
