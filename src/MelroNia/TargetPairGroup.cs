/*
 * Group for paired slots. Outside queue mode it hands out a target only when that target's linked
 * partner is already occupied and not yet bound. It then binds the partner so that no second
 * target is paired with it. Queue mode uses the same load-per-weight pick as TargetGroup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelroNia
{
    public class TargetPairGroup : TargetGroup {
        List<TargetBase> pairTargetList = new List<TargetBase>();
        /// <summary>
        /// Kept as a field and reset to null at the start of each call.
        /// </summary>
        TargetBase minTarget = null;

        protected override TargetBase GetEmptyOrMinTarget()
        {

            minTarget = null;
            if (!IsQueue)
            {
                pairTargetList.Clear();
                foreach (var item in TargetList)
                {
                    // A target qualifies when its partner is occupied but still unpaired. The
                    // choice among qualifying targets is random.
                    if (!item.LinkTarget.IsEmpty && !item.LinkTarget.IsBinded)
                    {
                        pairTargetList.Add(item);
                    }
                }
                if (pairTargetList.Count > 0)
                {
                    minTarget = pairTargetList[Random.Range(0, pairTargetList.Count)];
                    // Binding the partner takes it out of the candidate set on later calls.
                    minTarget.LinkTarget.IsBinded = true;
                }
            }
            else
            {
                foreach (var item in TargetList)
                {
                    if (item.IsEmpty)
                    {
                        minTarget = item;
                        break;
                    }
                    if (!minTarget)
                    {
                        minTarget = item;
                    }
                    else
                    {
                        if (item.TotalAICount / item.Weight < minTarget.TotalAICount / minTarget.Weight)
                        {
                            minTarget = item;
                        }
                    }
                }

            }
            if (minTarget)
            {
                minTarget.AddOrderCount();
                if (!minTarget.ForceEmpty)
                {
                    minTarget.IsEmpty = false;
                }
            }
            else
            {
                Debug.Log("===");
            }

            return minTarget;
        } 
    }
}
