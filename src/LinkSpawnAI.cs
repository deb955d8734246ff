/*
 * When an AI reaches this waypoint, each AIPoolBase on the object is restored and asked to create,
 * with DoAutoGoAway as the callback. Releasing the recorded AI goes through the sibling
 * LinkGroupSelector's Next when one exists, and otherwise through the target callback. With
 * AutoGoAway set, the callback releases the AI at once. If no AI has been recorded yet, it instead
 * tells the get-on notify point to move on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(AIPoolBase))]
public class LinkSpawnAI : LinkBase
{
    public bool AutoGoAway;


    /// <summary>
    /// Stays null until the first Run; while null, DoAutoGoAway takes the get-on notify branch
    /// instead.
    /// </summary>
    private              MelroNia.EZAILerp       curAI;
    [NonSerialized] public EZAIPoint_GetOnNotify AIPointGetOnNotify;
    private                LinkGroupSelector     selector;
    private                bool                  hasSelector;

    private void Awake()
    {
        base.Awake();
        poolList = GetComponents<AIPoolBase>().ToList();
        selector = GetComponent<LinkGroupSelector>(); 
        hasSelector = selector != null; 
    }

    public override void Run(MelroNia.EZAILerp ai)
    {
        base.Run(ai);

        curAI = ai;
        foreach (AIPoolBase pool in poolList)
        {
            pool.RestorePool();
            pool.Create(DoAutoGoAway);
        }
    }

    public override void Next(MelroNia.EZAILerp ai)
    {
        base.Next(ai);
        
        if (curAI)
        {
            if (!hasSelector)
            {
                Target.CallBack(curAI);
                return;
            }
            
            selector.Next(curAI);
        }
    }

    private List<AIPoolBase> poolList = new List<AIPoolBase>();

    /// <summary>
    /// Passed to every pool's Create call as its completion callback; it does nothing unless
    /// AutoGoAway is set.
    /// </summary>
    private void DoAutoGoAway()
    {
        if (AutoGoAway)
        {
            if (curAI)
            {
                if (!hasSelector)
                {
                    Next(curAI);
                    return;
                }
                
                selector.Next(curAI);
            }
            else
            {
                if (AIPointGetOnNotify)
                {
                    AIPointGetOnNotify.MoveToNext(0);
                }
            }
        }
    }
}
