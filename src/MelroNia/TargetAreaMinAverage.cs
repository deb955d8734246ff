/*
 * Picks the child group whose passengers per target slot, divided by its weight, is lowest, then
 * returns that group's next target, with AngryTarget as the fallback.
 */
using UnityEngine;

namespace MelroNia
{
    [DefaultExecutionOrder(80)]
    public class TargetAreaMinAverage : TargetAreaBase
    {
        TargetGroupBase minGroup;

        public override TargetBase GetNextTarget()
        {
            return GetNextTargetGroup()?.GetNextTarget();
        }

        public override TargetBase GetNextAngryTarget()
        {
            return GetNextTarget();
        }

        /// <summary>
        /// 重写人数最少逻辑，使用人数与数量的平均值
        /// </summary>
        /// <returns></returns>
        public override TargetGroupBase GetNextTargetGroup()
        {
            minGroup = null;
            foreach (var group in TargetGroupList)
            {
                if (group.TargetList.Count <= 0 || !group.gameObject.activeSelf) continue;
                if (!minGroup)
                {
                    minGroup = group;
                }
                else if (group.TotalAICount * 1.0f / group.TargetListCount ==
                         minGroup.TotalAICount * 1.0f / minGroup.TargetListCount)
                {
                    // The tie test compares the raw averages without weight; on a tie the heavier
                    // group wins.
                    if (group.Weight > minGroup.Weight)
                        minGroup = group;
                }
                else if (group.TotalAICount * 1.0f / group.TargetListCount / group.Weight <
                         minGroup.TotalAICount * 1.0f / minGroup.TargetListCount / minGroup.Weight)
                {
                    // With 6 passengers over 3 slots at weight 1 the value is 2.0, and with 4 over
                    // 4 at weight 2 it is 0.5, so the second group is chosen. Full state is not
                    // consulted here.
                    minGroup = group;
                }
            }

            if (!minGroup && hasAngryTarget)
                minGroup = AngryTarget;
            return minGroup;
        }
    }
}
