/*
 * Base for a group of target slots: it holds the configuration shared by all groups and exposes
 * fullness checks that concrete groups supply. Awake resolves TargetName to a TargetEnum through
 * the EZPath singleton and keeps Weight above zero. Start then works out whether the group is a
 * queue and whether its parent is an area. The execution order attribute makes this type's Awake
 * and Start run after scripts with a lower order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelroNia
{

    [DefaultExecutionOrder(70)]
    public abstract class TargetGroupBase : MonoBehaviour
    {
        [HideInInspector]
        public TargetEnum TargetType = TargetEnum.None;
        [HideInInspector]
        public bool IsQueue = false;
        [HideInInspector]
        public bool IsArea = false;
        [HideInInspector]
        public bool IsParentArea;
        public float Weight = 1;

        /// <summary>
        /// Not serialized, so it starts false every run and is set only by the link and mark logic
        /// at runtime.
        /// </summary>
        [NonSerialized]
        public bool IsConnectFull = false;

        protected bool DependOnNext;//是否连接进下个TargetGroup

        public string TargetName;

        [HideInInspector]
        public List<TargetBase> TargetList = new List<TargetBase>();

        public TargetGroupBase AngryTarget;//凶神

        public LinkGroupMustPass linkGroupMustPass;

        protected Transform _transform;

        /// <summary>
        /// AI总数
        /// </summary>
        public abstract int TotalAICount { get; }
        public abstract int TargetListCount { get; }

        [HideInInspector]
        public TargetAreaBase Area;

        public abstract void AwakeManual();

        public abstract TargetBase GetNextTarget();

        public abstract TargetBase GetNextAngryTarget();

        protected abstract bool IsLinkGroupFullAndMark();

        protected abstract bool IsGroupFull();

        protected abstract bool IsDependConnectFull();

        public bool IsFull
        {
            get { return IsGroupFull(); }
        }

        public bool IsLinkFullAndMark
        {
            get { return IsLinkGroupFullAndMark(); }
        }

        public bool IsDepenOnConnectFull
        {
            get { return IsDependConnectFull(); }
        }

        protected void Awake()
        {
            _transform = transform;

            //赋值之后的TargetName
            TargetEnum enumValue = EZSingletonMono<EZPath>.Instance.StringToTargetEnum(TargetName);
            // A name that maps to None leaves any TargetType already assigned unchanged.
            if (enumValue != TargetEnum.None)
            {
                TargetType = enumValue;
            }

            // A zero weight is replaced by a tiny positive value, so any division by it stays
            // finite.
            if (Weight == 0)
            {
                Weight = 0.00001f;
            }

        }

        private void Start()
        {
            if (IsArea)
            {
                return;
            }
            // The queue flag follows the type of the first listed target. If the list is still
            // empty, the first child is used, which assumes the group has at least one child.
            if (TargetList.Count > 0)
            {
                IsQueue = TargetList[0] is TargetQueueBase;
            }
            else
            {
                IsQueue = transform.GetChild(0).GetComponent<TargetBase>() is TargetQueueBase;
            }

            // Area is null unless the direct parent has a TargetAreaBase.
            Area = _transform.parent.GetComponent<TargetAreaBase>();
            IsParentArea = Area != null;
        }
    }
}
