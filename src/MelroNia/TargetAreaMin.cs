/*
 * Picks the child group with the fewest passengers relative to its weight and hands out that
 * group's next target, falling back to the area's AngryTarget when no group qualifies.
 */
using UnityEngine;

namespace MelroNia
{
    [DefaultExecutionOrder(80)]
    public class TargetAreaMin : TargetAreaBase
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

        // 外接GetNextTarget 内部接GetNextGroup
        public override TargetGroupBase GetNextTargetGroup()
        {
            minGroup = null;

            foreach (var value in TargetGroupList)
            {
                // Groups that have no targets, or that are inactive themselves, are never chosen.
                if (value.TargetList.Count <= 0 || !value.gameObject.activeSelf)
                    continue;

                // The first eligible group is taken. A current pick that is full, or whose
                // dependent link is full under NotPass, is replaced by the next eligible group
                // whatever its load; a full group never replaces a pick that is not.
                if (!minGroup)
                    minGroup = value;
                else if (minGroup.IsFull ||
                         minGroup.IsDepenOnConnectFull && minGroup.linkGroupMustPass.MustPassPhase ==
                         MustPassPhaseEnum.NotPass)
                    minGroup = value;
                else if (!value.IsFull)
                {
                    // On equal counts the heavier group wins. Otherwise count divided by weight
                    // decides, so 4 passengers at weight 2 (2.0) beats 3 passengers at weight 1
                    // (3.0).
                    if (value.TotalAICount == minGroup.TotalAICount)
                    {
                        if (value.Weight > minGroup.Weight)
                            minGroup = value;
                    }
                    else if (value.TotalAICount / value.Weight <
                             minGroup.TotalAICount / minGroup.Weight)
                    {
                        minGroup = value;
                    }
                }
            }

            if (!minGroup && hasAngryTarget)
                minGroup = AngryTarget;

            return minGroup;
        }
    }
}
