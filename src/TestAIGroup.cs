/*
 * Collects the active children that carry EZAILerp or EZAIPoint_GetOnNotify, once in Awake. On the
 * search-path button it sends every collected AI to its next target and every point to its next
 * step with zero delay.
 */
using MelroNia;
using System.Collections.Generic;
using UnityEngine;

public class TestAIGroup : MonoBehaviour
{
    List<EZAILerp> aiList = new List<EZAILerp>();
    List<EZAIPoint_GetOnNotify> aiPointList = new List<EZAIPoint_GetOnNotify>();
    void Awake()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            var go = transform.GetChild(i).gameObject;
            // Children that are inactive at Awake are never added, even if they are enabled later.
            if (!go.activeInHierarchy)
                continue;

            if ( go.GetComponent<EZAILerp>())
                aiList.Add(go.GetComponent<EZAILerp>());

            if(go.GetComponent<EZAIPoint_GetOnNotify>())
            {
                aiPointList.Add(go.GetComponent<EZAIPoint_GetOnNotify>());
            }
        }
    }

    public void OnSearchPathBtnClicked()
    {
        foreach (var item in aiList)
        {
            item.MoveToNextTarget(false);
        }
        foreach (EZAIPoint_GetOnNotify aiPoint in this.aiPointList)
        {
            aiPoint.MoveToNext(0f);
        }
    }
}
