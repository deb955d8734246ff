/*
 * Picks the next target slot for an arriving character from this group's active child targets, and
 * can chain through the following groups listed on a LinkGroupMustPass component. GetNextTarget
 * first reads IsLinkFullAndMark, which both tests for room and marks one candidate target
 * IsConnectFull. GetEmptyOrMinTarget then prefers empty targets that carry that mark. Queue groups
 * pick by load relative to weight, other groups pick an empty slot, and the chosen slot is claimed
 * by clearing its IsEmpty flag. Awake builds the target list from active children, and AwakeManual
 * rebuilds it after children are toggled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelroNia
{
    public class TargetGroup : TargetGroupBase
    {
        /// <summary>
        /// Scratch list refilled on every IsLinkGroupFullAndMark call: queue targets plus targets
        /// that are neither full nor already marked.
        /// </summary>
        private List<TargetBase> notFullTargetList = new List<TargetBase>();
        private bool hasLinkTargetGroup; //是否有联动的TargetGroup 
        /// <summary>
        /// Running best candidate while scanning for the LinkGetOnNotify target with the largest
        /// linked AI count.
        /// </summary>
        private TargetBase curMaxTarget;
        /// <summary>
        /// Reused scratch lists that avoid allocating on every pick: empty targets, and the subset
        /// of them already marked IsConnectFull.
        /// </summary>
        private List<TargetBase> tmpTargetList = new List<TargetBase>();
        private List<TargetBase> tmpMustPassTargetList = new List<TargetBase>();

        public override int TotalAICount
        {
            get { return GetTotalAICount(); }
        }

        public override int TargetListCount
        {
            get { return GetTargetListCount(); }
        }

        /// <summary>
        /// This Awake hides the base one, so the explicit base.Awake call is what sets _transform
        /// before InitTargetList walks the children.
        /// </summary>
        private void Awake()
        {
            base.Awake();
            InitTargetList();
            linkGroupMustPass = GetComponent<LinkGroupMustPass>();
            hasLinkTargetGroup = linkGroupMustPass != null;
            if (hasLinkTargetGroup)
            {
                // DependOnNext is copied only when the component exists, so groups without one
                // keep the default false.
                DependOnNext = linkGroupMustPass.DependOnNext;
            }
        }

        public override void AwakeManual()
        {
            InitTargetList();
        }

        /// <summary>
        /// Returns null when nothing is free. In the linked input phase it also returns null when
        /// the linked groups report no room, and flags this group IsConnectFull instead.
        /// </summary>
        public override TargetBase GetNextTarget()
        {
            TargetBase minTarget = null;
            if (hasLinkTargetGroup && DependOnNext && linkGroupMustPass.MustPassPhase == MustPassPhaseEnum.InputPhase)
            {
                // Reading IsLinkFullAndMark has a side effect: it marks a candidate target, which
                // GetEmptyOrMinTarget then prefers.
                if (!IsLinkFullAndMark)
                {
                    minTarget = GetEmptyOrMinTarget();
                }
                else
                {
                    IsConnectFull = true;
                }
            }
            else
            {
                minTarget = GetEmptyOrMinTarget();
            }
            return minTarget;
        }
        
        public override TargetBase GetNextAngryTarget()
        {
            return GetEmptyOrMinAngryTarget();
        }

        /// <summary>
        /// Returns true only when there is no candidate left. In linked mode it asks each next
        /// group in turn, so marks may be set along the chain until the first group that still has
        /// room.
        /// </summary>
        protected override bool IsLinkGroupFullAndMark()
        {
            if (hasLinkTargetGroup && DependOnNext)
            {
                foreach (var item in linkGroupMustPass.NextTargetGroupList)
                {
                    if (!item.IsLinkFullAndMark)
                    {
                        return false;
                    }
                }
            }
            else
            {
                notFullTargetList.Clear();
                foreach (var item in TargetList)
                {
                    // Queue targets always count as candidates, so a group holding any queue
                    // target is never reported full here.
                    if (item.Group.IsQueue)
                    {
                        notFullTargetList.Add(item);
                        continue;
                    }
                    if (!item.IsFull && !item.IsConnectFull)
                    {
                        notFullTargetList.Add(item);
                    }
                }
                // With exactly one candidate, both that target and the whole group are flagged,
                // because no other choice remains.
                if (notFullTargetList.Count == 1)
                {
                    notFullTargetList[0].IsConnectFull = true;
                    IsConnectFull = true;
                    return false;
                }
                if (notFullTargetList.Count > 1)
                {
                    //获得通知 单独处理
                    if (notFullTargetList[0].LinkObject is LinkGetOnNotify)
                    {
                        curMaxTarget = null;
                        foreach (var item in notFullTargetList)
                        {
                            if (!curMaxTarget)
                            {
                                curMaxTarget = item;
                                continue;
                            }
                            // Keeps the candidate whose LinkTarget holds the most AI. On a tie the
                            // earlier one stays, because the comparison is strict.
                            if (item.LinkTarget.TotalAICount > curMaxTarget.LinkTarget.TotalAICount)
                            {
                                curMaxTarget = item;
                            }
                        }
                        curMaxTarget.IsConnectFull = true;
                    }
                    else
                    {
                        // Random.Range with int arguments excludes the upper bound, so every index
                        // from 0 to Count-1 can be drawn.
                        notFullTargetList[Random.Range(0, notFullTargetList.Count)].IsConnectFull = true;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An empty TargetList counts as full, since the loop finds nothing to refute it.
        /// </summary>
        protected override bool IsGroupFull()
        {
            if (hasLinkTargetGroup && DependOnNext)
            {
                foreach (var item in linkGroupMustPass.NextTargetGroupList)
                {
                    if (!item.IsFull)
                    {
                        return false;
                    }
                }
            }
            else
            {
                foreach (var item in TargetList)
                {
                    if (!item.IsFull)
                    {

                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Outside linked mode this reports only the group's own flag, which is set by the
        /// single-candidate case or by GetNextTarget.
        /// </summary>
        protected override bool IsDependConnectFull()
        {
            if (hasLinkTargetGroup && DependOnNext)
            {
                foreach (var item in linkGroupMustPass.NextTargetGroupList)
                {
                    if (!item.IsDepenOnConnectFull)
                    {
                        return false;
                    }
                }
            }
            else
            {
                return IsConnectFull;
            }
            return true;
        }

        private int GetTotalAICount()
        {
            int total = 0;

            foreach (var item in TargetList)
            {
                total += item.TotalAICount;
            }

            // Adds the next groups' load only when they depend on this one, whereas
            // GetTargetListCount adds their slot counts whenever the link component exists.
            if (hasLinkTargetGroup && linkGroupMustPass.DependOnNext)
            {
                foreach (var item in linkGroupMustPass.NextTargetGroupList)
                {
                    total += item.TotalAICount;
                }
            }


            return total;

        }

        private int GetTargetListCount()
        {
            int total = 0;

            total += TargetList.Count;

            if (hasLinkTargetGroup)
            {
                foreach (var item in linkGroupMustPass.NextTargetGroupList)
                {
                    total += item.TargetListCount;
                }
            }


            return total;
        }

        /// <summary>
        /// Only children active in the hierarchy are listed, so call AwakeManual after enabling or
        /// disabling slots.
        /// </summary>
        private void InitTargetList()
        {
            TargetList.Clear();
            for (int k = 0; k < _transform.childCount; k++)
            {
                if (_transform.GetChild(k).gameObject.activeInHierarchy)
                {
                    TargetList.Add(_transform.GetChild(k).GetComponent<TargetBase>());
                }
            }
        }

        protected virtual TargetBase GetEmptyOrMinTarget()
        {
            TargetBase minTarget = null;
            if (!IsQueue)
            {
                // A single target that is not empty falls through to the random branch below,
                // finds no empty slot, and yields null.
                if (TargetList.Count == 1 && TargetList[0].IsEmpty)
                {
                    minTarget = TargetList[0];
                }
                else if (TargetList.Count >= 10)
                {
                    foreach (var item in TargetList)
                    {
                        if (item.IsEmpty)
                        {
                            minTarget = item;
                        }
                    }
                }
                else
                {
                    tmpTargetList.Clear();
                    tmpMustPassTargetList.Clear();
                    foreach (var item in TargetList)
                    {
                        if (item.IsEmpty)
                        {
                            tmpTargetList.Add(item);
                            if (item.IsConnectFull)
                            {
                                tmpMustPassTargetList.Add(item);
                                continue;
                            }
                        }

                    }
                    // Targets marked IsConnectFull by IsLinkGroupFullAndMark take priority over
                    // other empty ones.
                    if (tmpMustPassTargetList.Count > 0)
                    {
                        minTarget = tmpMustPassTargetList[Random.Range(0, tmpMustPassTargetList.Count)];
                    }
                    else if (tmpTargetList.Count > 0)
                    {
                        minTarget = tmpTargetList[Random.Range(0, tmpTargetList.Count)];
                    }
                }


            }
            else
            {
                // A queue takes the first empty target outright. Otherwise it takes the lowest AI
                // count per weight: counts 4 and 3 with weights 2 and 1 give 2 and 3, so the first
                // target is chosen.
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

            // Clearing IsEmpty claims the slot so the next call does not hand it out again.
            // ForceEmpty targets stay available to everyone.
            if (minTarget)
            {
                minTarget.AddOrderCount();
                if (!minTarget.ForceEmpty)
                {
                    minTarget.IsEmpty = false;
                }
                
            }
            return minTarget;
        }

        protected virtual TargetBase GetEmptyOrMinAngryTarget()
        {
            return GetEmptyOrMinTarget();
        }

    }
}
