/*
 * Base for every waypoint an AI walker can head to. It caches its world position and owning group
 * on Awake, then claims its link object on Start before running the subclass Init. On a building
 * upgrade it pushes new earnings, queue limit and service timings into the components on the same
 * object. Subclasses supply the weight, load, arrival and callback behaviour.
 */
using System;
using PassengerTransportTycoon;
using UnityEngine;

namespace MelroNia
{
    public abstract class TargetBase : MonoBehaviour
    {
        /// <summary>
        /// 本体的坐标，使用后只读
        /// </summary>
        [HideInInspector]
        public Vector3 Position;

        /// <summary>
        /// 警告：仅用于接客点这种，不可能同时被两个AI占用的情况；不能用于普通行人路点
        /// 使目标进入时不设为忙碌而是空闲
        /// </summary>
        [NonSerialized]
        [Tooltip("仅用于接客点这种，不可能同时被两个AI占用的情况；不能用于普通行人路点")]
        public bool ForceEmpty;

        /// <summary>
        /// 为空时，EmptyTarget才可用，且仅用于更新忙碌状态
        /// </summary>
        [NonSerialized]
        public bool IsConnectFull;

        [HideInInspector]
        public bool IsBinded;

        public abstract float Weight { get; }
        public abstract int TotalAICount { get; }
        protected abstract void Init();
        public abstract void OnReached(EZAILerp ai);
        public abstract void CallBack(EZAILerp ai, Action waitingAction = null);
        public abstract void CallBackForDestroyFirstAI(EZAILerp ai);

        [HideInInspector]
        public virtual bool IsFull { get; }

        [HideInInspector]
        public LinkBase LinkObject;

        [HideInInspector]
        public LinkBase LinkSelector;

        [HideInInspector]
        public TargetBase LinkTarget;

        [NonSerialized]
        public bool IsEmpty = true;

        [NonSerialized]
        public TargetGroupBase Group;

        [HideInInspector]
        public Action<EZAILerp> AngryAction;


        protected void Awake()
        {
            // Read once, so moving the object later does not update Position.
            Position = transform.position;
            // Assumes the target sits directly under an object carrying its group.
            Group = transform.parent.GetComponent<TargetGroupBase>();
        }

        void Start()
        {
            // Fills the link's Target only when nothing has claimed it yet, so the first target to
            // start keeps the link.
            if (LinkObject && !LinkObject.Target)
                LinkObject.Target = this;
            Init();
        }

        public virtual void AddOrderCount()
        {
        }

        public virtual void SubOrderCount()
        {
        }

        public virtual Vector3 GetQueuePosByIndex(int index)
        {
            return Vector3.zero;
        }

        public virtual void AngryFace(EZAILerp ai)
        {
        }

        public virtual void CallBackForGetOn(EZAILerp ai)
        {
        }

        protected virtual void NotifyAIQueueCallBack()
        {
        }

        public void LvUpBuilding(int id, int level)
        {
            var actionEffectsMoney = GetComponent<ActionEffectsMoney>();
            if (actionEffectsMoney)
            {
                actionEffectsMoney.EarnMoney = Global.BuildingPrice(id);
            }

            var buildingQueueBase = GetComponent<TargetQueueBase>();
            if (buildingQueueBase)
            {
                // Building id 4 always gets a queue limit of 1; other ids take the level's queue
                // size.
                buildingQueueBase.LimitCount = id == 4 ? 1 : Global.BuildingQueueNum(level);
            }

            if (LinkObject)
            {
                // Service speed per level becomes a per-service delay: a speed of 30 gives 60/30 =
                // 2. The same value goes to the selector and to ActionProgress below.
                LinkObject.DelayTime = 60f / Global.BuildingServiceSpeed(level);
            }

            if (LinkSelector)
            {
                LinkSelector.DelayTime = 60f / Global.BuildingServiceSpeed(level);
            }

            var actionProgress = GetComponent<ActionProgress>();
            if (actionProgress)
            {
                actionProgress.ProgressTime = 60f / Global.BuildingServiceSpeed(level);
            }
        }
    }
}
