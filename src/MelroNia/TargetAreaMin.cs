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

            foreach (var group in TargetGroupList)
            {
                // Groups that have no targets, or that are inactive themselves, are never chosen.
                if (group.TargetList.Count <= 0 || !group.gameObject.activeSelf)
                    continue;

                // The first eligible group is taken. A current pick that is full, or whose
                // dependent link is full under NotPass, is replaced by the next eligible group
                // whatever its load; a full group never replaces a pick that is not.
                if (!minGroup)
                    minGroup = group;
                else if (minGroup.IsFull ||
                         minGroup.IsDepenOnConnectFull && minGroup.linkGroupMustPass.MustPassPhase ==
                         MustPassPhaseEnum.NotPass)
                    minGroup = group;
                else if (!group.IsFull)
                {
                    // On equal counts the heavier group wins. Otherwise count divided by weight
                    // decides, so 4 passengers at weight 2 (2.0) beats 3 passengers at weight 1
                    // (3.0).
                    if (group.TotalAICount == minGroup.TotalAICount)
                    {
                        if (group.Weight > minGroup.Weight)
                            minGroup = group;
                    }
                    else if (group.TotalAICount / group.Weight <
                             minGroup.TotalAICount / minGroup.Weight)
                    {
                        minGroup = group;
                    }
                }
            }

            if (!minGroup && hasAngryTarget)
                minGroup = AngryTarget;

            return minGroup;
        }
    }
}
