/*
 * Holds an arriving AI for DelayTime seconds, then marks the target empty and asks it to destroy
 * that AI.
 */
using UnityEngine;
using MelroNia;

public class LinkDestroy : LinkBase
{
    float addTime = 0;
    EZAILerp curAI;

    bool isReached;
    public override void Run(EZAILerp ai)
    {
        base.Run(ai);
        isReached = true;
        // Only one AI is tracked; a second arrival before the timer fires replaces it without
        // restarting the timer.
        curAI = ai;
    }

    private void Update()
    {
        if (isReached)
        {
            addTime += Time.deltaTime;
            if (addTime >= DelayTime)
            {
                addTime = 0;
                isReached = false;
                Target.IsEmpty = true;
                Target.CallBackForDestroyFirstAI(curAI);
            }
        }

    }

}
