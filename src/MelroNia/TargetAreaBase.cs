/*
 * Groups the active child target groups under one area, so the area reports their summed passenger
 * and slot counts and counts as full only when every child is full. Awake, or AwakeManual for a
 * later rebuild, collects the children and can register each one in the path manager's group
 * dictionary. Subclasses then choose among the collected groups in GetNextTargetGroup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelroNia
{
    [DefaultExecutionOrder(80)]
    public abstract class TargetAreaBase : TargetGroupBase
    {
        public bool CheckChildName;
        public bool hasAngryTarget;

        /// <summary>
        /// Rebuilt by InitTargetGroupList, this holds only the children that were active at that
        /// moment, in hierarchy order.
        /// </summary>
        protected List<TargetGroupBase> TargetGroupList = new List<TargetGroupBase>();

        public abstract TargetGroupBase GetNextTargetGroup();

        /// <summary>
        /// Recomputed on every read by summing the children, so it stays current without any
        /// caching.
        /// </summary>
        public override int TotalAICount => GetTotalAICount();

        public override int TargetListCount => GetTargetListCount();

        protected void Awake()
        {
            base.Awake();
            IsArea = true;
            InitTargetGroupList();
            // Cached once here; AwakeManual does not refresh it.
            hasAngryTarget = AngryTarget != null;
        }

        public override void AwakeManual()
        {
            InitTargetGroupList();
        }

        private void InitTargetGroupList()
        {
            // Cleared first so that a repeated rebuild does not add the same groups twice.
            TargetGroupList.Clear();
            var activeChild = 0;
            for (var i = 0; i < _transform.childCount; i++)
            {
                if (_transform.GetChild(i).gameObject.activeInHierarchy)
                    activeChild++;
            }

            for (var i = 0; i < _transform.childCount; i++)
            {
                if (!_transform.GetChild(i).gameObject.activeInHierarchy)
                    continue;

                var targetGroup = _transform.GetChild(i).GetComponent<TargetGroupBase>();
                // Each child is initialised before it is added, so a child area builds its own
                // list first and the sums recurse down the tree.
                targetGroup.AwakeManual();
                TargetGroupList.Add(targetGroup);

                if (CheckChildName)
                {
                    // Registered under the child's TargetType, only when CheckChildName is set; a
                    // rebuild registers it again in the same place.
                    EZSingletonMono<EZPath>.Instance.TargetGroupMgr.TargetGroupDic[targetGroup.TargetType] =
                        targetGroup;
                }
            }
        }

        private int GetTotalAICount()
        {
            var cnt = 0;
            foreach (var targetGroup in TargetGroupList)
                cnt += targetGroup.TotalAICount;
            return cnt;
        }

        private int GetTargetListCount()
        {
            var cnt = 0;
            foreach (var targetGroup in TargetGroupList)
                cnt += targetGroup.TargetListCount;
            return cnt;
        }

        protected override bool IsLinkGroupFullAndMark()
        {
            // With no children, this check and the two below return true.
            foreach (var targetGroup in TargetGroupList)
            {
                if (!targetGroup.IsLinkFullAndMark)
                    return false;
            }

            return true;
        }

        protected override bool IsDependConnectFull()
        {
            foreach (var targetGroup in TargetGroupList)
            {
                if (!targetGroup.IsDepenOnConnectFull)
                    return false;
            }

            return true;
        }

        protected override bool IsGroupFull()
        {
            foreach (var targetGroup in TargetGroupList)
            {
                if (!targetGroup.IsFull)
                    return false;
            }

            return true;
        }
    }
}
