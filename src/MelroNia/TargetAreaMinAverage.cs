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
            foreach (var value in TargetGroupList)
            {
                if (value.TargetList.Count <= 0 || !value.gameObject.activeSelf) continue;
                if (!minGroup)
                {
                    minGroup = value;
                }
                else if (value.TotalAICount * 1.0f / value.TargetListCount ==
                         minGroup.TotalAICount * 1.0f / minGroup.TargetListCount)
                {
                    // The tie test compares the raw averages without weight; on a tie the heavier
                    // group wins.
                    if (value.Weight > minGroup.Weight)
                        minGroup = value;
                }
                else if (value.TotalAICount * 1.0f / value.TargetListCount / value.Weight <
                         minGroup.TotalAICount * 1.0f / minGroup.TargetListCount / minGroup.Weight)
                {
                    // With 6 passengers over 3 slots at weight 1 the value is 2.0, and with 4 over
                    // 4 at weight 2 it is 0.5, so the second group is chosen. Full state is not
                    // consulted here.
                    minGroup = value;
                }
            }

            if (!minGroup && hasAngryTarget)
                minGroup = AngryTarget;
            return minGroup;
        }
    }
}
