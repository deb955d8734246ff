/*
 * Boarding point: counts the AI on the paired notify link, frees the target and destroys the AI.
 */
using UnityEngine;
using MelroNia;

public class LinkGetOnDestroy : LinkBase
{
    [HideInInspector]
    public LinkGetOnNotify linkGetOnNotify;
    public override void Run(EZAILerp ai)
    {
        base.Run(ai);
        linkGetOnNotify.AIGetOn();
        Target.IsEmpty = true;
        ai.DestroySelf();
    }
}
