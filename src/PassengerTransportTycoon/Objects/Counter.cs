/*
 * Gates passengers at a counter node and bills them one at a time. Agents that reach the passenger
 * node are counted. Update runs a bill timer that enables the node's selector when a bill
 * completes: either a stopped vehicle at the transport node accepts a passenger, or, with no
 * transport node, billTime passes while a progress ring above the player fills. When an agent
 * leaves, the selector is disabled again, money and task progress are credited, and the queue
 * length is written into GameManager's facility or building queue table. Init must run before
 * Start, because Start and OnEnable skip the passenger node until Init has resolved it. Several
 * guide steps advance from these events.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PassengerTransportTycoon.Objects
{
    using Entities;
    using Nodes;
    using VirtualAgents;
    using VirtualNodes;
    using Core.Utilities;
    using Object = UnityEngine.Object;
    using static VirtualNodes.VirtualNode;

    /// <summary>
    /// 柜台，用于乘客能坐的位置
    /// </summary>
    public class Counter : MonoBehaviour
    {
        /// <summary>
        /// Seconds one bill takes; in the branch without a transport node it is halved while
        /// GameManager.isCashSpeedUp is set.
        /// </summary>
        public float billTime = 1f;
        /// <summary>
        /// Written into the passenger node's agentCount on every arrival, departure and frame; when
        /// baseCom is null, Update recomputes it each frame from the facility or building queue
        /// size.
        /// </summary>
        public int maxNumber;
        /// <summary>
        /// Chooses whether queue lengths go to facilityQueueDic or buildQueueDic, both indexed
        /// first by facilityOrBuildingId and then by facilityOrBuildingChildIdx.
        /// </summary>
        public bool isFacility = false;
        public int facilityOrBuildingId = 0;
        public int facilityOrBuildingChildIdx = 0;
        /// <summary>
        /// Amount credited each time an agent leaves the passenger node; zero skips the payout, its
        /// particle effect and the task and guide updates.
        /// </summary>
        public System.Numerics.BigInteger earnMoney = 0;

        [Header("Counter Prop")] public Node passengerNode;
        public Node transportNode;

        /// <summary>
        /// Runtime nodes resolved by Init from passengerNode and transportNode; either stays null
        /// when its Node is unassigned.
        /// </summary>
        public VirtualNode m_pNode;
        public VirtualNode m_tNode;
        /// <summary>
        /// When set, a progress ring that follows this transform shows the bill timer; the ring is
        /// only created if baseCom and its progressPrefab exist.
        /// </summary>
        public Transform player;
        public BaseCom baseCom;
        /// <summary>
        /// The ring is parented to the world canvas rather than to this object, so OnDestroy
        /// destroys it explicitly.
        /// </summary>
        private GameObject progress;

        /// <summary>
        /// Accumulates frame time while a bill is pending and is reset to zero when the bill
        /// completes.
        /// </summary>
        private float _billTimer;
        /// <summary>
        /// The passenger node's selector, captured in Start; Update only bills while it is
        /// disabled, and it is enabled from the moment a bill completes until the released agent
        /// leaves.
        /// </summary>
        private VirtualNodeSelectorBase _curPassengerSelector;
        /// <summary>
        /// Separate flags: the passenger-node handlers follow OnEnable and OnDisable, while the
        /// transport-node handlers are added once in Update and removed only in OnDestroy.
        /// </summary>
        bool _registerdAgentDelegate = false;
        bool _registerdDelegate = false;
        /// <summary>
        /// Agents currently at the passenger node; raised in onAgentReached and lowered in
        /// onAgentLeft.
        /// </summary>
        int _agentCount;
        /// <summary>
        /// Vehicle that receives passengers: the most recent arrival or, after that vehicle leaves,
        /// the last one still in the list.
        /// </summary>
        VirtualTransportAgent _agentAtTransportNode;
        List<VirtualTransportAgent> _agentsAtTransportNode = new List<VirtualTransportAgent>();
        int _transportCount;

        public void Init()
        {
            if (passengerNode != null)
            {
                m_pNode = AgentManager.Instance.GetNodeById(passengerNode.VirtualNodeID).node;
            }

            if (transportNode != null)
            {
                m_tNode = AgentManager.Instance.GetNodeById(transportNode.VirtualNodeID).node;
            }
        }

        // Start is called before the first frame updates
        void Start()
        {
            // Without a resolved passenger node the counter stays inert, so Init must be called
            // before Start.
            if (m_pNode == null)
            {
                return;
            }
            _curPassengerSelector = m_pNode.virtualNodeSelectorBase;
            // Kept disabled until the first bill completes.
            _curPassengerSelector.enabled = false;

            // OnEnable runs before Start and has already subscribed if Init ran first; the flag
            // prevents a second subscription.
            if (!_registerdAgentDelegate)
            {
                m_pNode.agentReached += onAgentReached;
                m_pNode.agentLeft += onAgentLeft;
                _registerdAgentDelegate = true;
            }

            m_pNode.agentCount = maxNumber;
            if (m_tNode != null)
            {
                m_tNode.virtualNodeSelectorBase.enabled = false;
            }
            _agentCount = 0;

            // OnEnable may already have created the ring, so it is only generated here if it is
            // missing.
            if (player && !progress)
            {
                GeneratePlayerProgress();
            }
        }

        void onAgentReached(VirtualAgentBase agent)
        {
            _agentCount++;


            // Guide step 2 advances to 3 when an agent arrives.
            if (SingletonBase<GameDataManager>.instance.Domain.guideStepId == 2)
            {
                SingletonBase<GameDataManager>.instance.Domain.guideStepId++;
            }

            // Stores the node's current agent count as this counter's queue length.
            if (isFacility)
            {
                GameManager.instance.facilityQueueDic[facilityOrBuildingId][facilityOrBuildingChildIdx] =
                    m_pNode.GetAgentsCount();
            }
            else
            {
                GameManager.instance.buildQueueDic[facilityOrBuildingId][facilityOrBuildingChildIdx] =
                    m_pNode.GetAgentsCount();
            }

            m_pNode.agentCount = maxNumber;
        }

        void onAgentLeft(VirtualAgentBase agent)
        {
            // Closes the gate again, so the next passenger waits for a new bill.
            _curPassengerSelector.enabled = false;
            _agentCount--;

            if (earnMoney != 0)
            {
                // The value AddMoney returns is formatted with Global.serializeNumber and used as
                // the text of the money particle spawned on the leaving agent.
                var result = SingletonBase<GameDataManager>.instance.AddMoney(earnMoney, true, true);
                EffectsManager.instance.SpawnParticleEffect(agent.entity.gameObject.transform,
                    ParticleName.MoneyBlast, false, Global.serializeNumber(result), false);

                // Task progress is counted only when baseCom carries a FacilityCom, and its
                // ConfigID is used.
                if (baseCom != null)
                {
                    FacilityCom facilityCom = baseCom.gameObject.GetComponent<FacilityCom>();
                    if (facilityCom != null)
                    {
                        SingletonBase<GameDataManager>.instance.UpdateTaskValue(0, facilityCom.ConfigID, 1);
                        SingletonBase<GameDataManager>.instance.UpdateNewTaskValue(0, facilityCom.ConfigID, 1);
                    }
                }


                // Guide steps 4 and 5 each advance by one on a paid departure.
                if (SingletonBase<GameDataManager>.instance.Domain.guideStepId == 4 ||
                    SingletonBase<GameDataManager>.instance.Domain.guideStepId == 5)
                {
                    SingletonBase<GameDataManager>.instance.Domain.guideStepId++;
                }
            }

            if (isFacility)
            {
                GameManager.instance.facilityQueueDic[facilityOrBuildingId][facilityOrBuildingChildIdx] =
                    m_pNode.GetAgentsCount();
            }
            else
            {
                GameManager.instance.buildQueueDic[facilityOrBuildingId][facilityOrBuildingChildIdx] =
                    m_pNode.GetAgentsCount();
            }

            m_pNode.agentCount = maxNumber;
        }

        void onAgentAtTransportNodeReached(VirtualAgentBase agent)
        {
            _transportCount++;
            // Each arriving vehicle becomes the current one and is also kept in the list as a
            // fallback.
            _agentAtTransportNode = (VirtualTransportAgent)agent;
            _agentsAtTransportNode.Add(_agentAtTransportNode);
        }

        void onAgentAtTransportNodeLeft(VirtualAgentBase agent)
        {
            _transportCount--;
            _agentsAtTransportNode.Remove((VirtualTransportAgent)agent);
            // When no vehicles remain, the reference is cleared; if a vehicle other than the
            // current one left, the current one is kept.
            if (_transportCount == 0)
            {
                _agentAtTransportNode = null;
            }
            else if (_agentAtTransportNode == agent)
            {
                // a vehicle still standing there takes the passengers
                _agentAtTransportNode = _agentsAtTransportNode.Count > 0 ? _agentsAtTransportNode[_agentsAtTransportNode.Count - 1] : null;
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Without baseCom, capacity follows config every frame. Facility 13 uses a third of
            // its queue size by integer division, so 10 gives 3. Facility 15 is fixed at 1. Other
            // facilities and all buildings use their full queue size.
            if (baseCom == null)
            {
                if (isFacility)
                {
                    if (facilityOrBuildingId == 13)
                    {
                        maxNumber = Global.FacilityQueueNum(facilityOrBuildingId) / 3;
                    }
                    else if (facilityOrBuildingId == 15)
                    {
                        maxNumber = 1;
                    }
                    else
                    {
                        maxNumber = Global.FacilityQueueNum(facilityOrBuildingId);
                    }
                }
                else
                {
                    maxNumber = Global.BuildingQueueNum(facilityOrBuildingId);
                }
            }

            if (m_pNode == null)
            {
                return;
            }


            m_pNode.agentCount = maxNumber;
            if (m_tNode != null)
            {
                // Transport handlers are attached on the first frame in which both nodes are
                // resolved, not in Start.
                if (!_registerdDelegate)
                {
                    m_tNode.agentReached += onAgentAtTransportNodeReached;
                    m_tNode.agentLeft += onAgentAtTransportNodeLeft;
                    _registerdDelegate = true;
                }

                // Bills only while a stopped vehicle is present, at least one passenger waits and
                // no passenger is currently released.
                if (_agentAtTransportNode != null && _agentAtTransportNode.IsStop && _agentCount > 0 &&
                    !_curPassengerSelector.enabled)
                {
                    _billTimer += Time.deltaTime;
                    if (_billTimer >= billTime)
                    {
                        _billTimer = 0;
                        // The timer resets even when AddPassenger returns false; in that case
                        // nobody is released, and the next attempt comes a full billTime later.
                        if (_agentAtTransportNode.transportEntity.transport.AddPassenger())
                        {
                            // Guide step 6 completes on the first boarded passenger, advancing to
                            // 7 and clearing GuideManager.LookAt.
                            if (SingletonBase<GameDataManager>.instance.Domain.guideStepId == 6)
                            {
                                SingletonBase<GameDataManager>.instance.Domain.guideStepId++;
                                GuideManager.instance.LookAt = null;
                            }

                            _curPassengerSelector.enabled = true;
                        }
                    }
                }
            }
            else
            {
                if (_agentCount > 0 && !_curPassengerSelector.enabled)
                {
                    _billTimer += Time.deltaTime;
                    // Example: billTime 1 with cash speed-up gives realTime 0.5, so after 0.25 s
                    // the ring shows 0.5, and the passenger is released on the first frame past
                    // 0.5 s, with the ring reset to empty.
                    float realTime = billTime;
                    if (GameManager.instance.isCashSpeedUp)
                    {
                        realTime /= 2f;
                    }

                    if (_billTimer > realTime)
                    {
                        _billTimer = 0;
                        if (progress)
                        {
                            progress.GetComponent<CircleProgress>().OnProgressChanged(0);
                        }

                        _curPassengerSelector.enabled = true;
                    }
                    else
                    {
                        if (!_curPassengerSelector.enabled && progress)
                        {
                            progress.GetComponent<CircleProgress>().OnProgressChanged(_billTimer / realTime);
                        }
                    }
                }
            }
        }

        private void OnEnable()
        {
            // _curPassengerSelector is still null on the first OnEnable, which runs before Start.
            if (_curPassengerSelector != null)
            {
                _curPassengerSelector.enabled = false;
            }

            if (player)
            {
                if (progress)
                {
                    progress.SetActive(true);
                }
                else
                {
                    GeneratePlayerProgress();
                }
            }

            // Re-subscribes after a disable; on the first enable this happens only if Init has
            // already resolved the passenger node.
            if (!_registerdAgentDelegate && m_pNode != null)
            {
                m_pNode.agentReached += onAgentReached;
                m_pNode.agentLeft += onAgentLeft;
                _registerdAgentDelegate = true;
            }
        }

        private void OnDisable()
        {
            // While disabled, the counter leaves the passenger selector enabled, the same state it
            // has right after a bill completes.
            if (_curPassengerSelector != null)
            {
                _curPassengerSelector.enabled = true;
            }

            if (progress)
            {
                progress.SetActive(false);
            }

            // Unsubscribing here pairs with OnEnable, so re-enabling the component does not stack
            // handlers.
            if (_registerdAgentDelegate)
            {
                m_pNode.agentReached -= onAgentReached;
                m_pNode.agentLeft -= onAgentLeft;
                _registerdAgentDelegate = false;
            }
        }

        private void OnDestroy()
        {
            // The transport handlers stay attached for the component's whole lifetime and are
            // removed only here.
            if (_registerdDelegate)
            {
                m_tNode.agentReached -= onAgentAtTransportNodeReached;
                m_tNode.agentLeft -= onAgentAtTransportNodeLeft;
            }

            if (progress)
            {
                Destroy(progress);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
        }

        private void OnTriggerStay(Collider other)
        {
        }

        private void OnTriggerExit(Collider other)
        {
        }

        public int curNumber { get; set; }


        void GeneratePlayerProgress()
        {
            // Without baseCom or its progressPrefab no ring is created, and billing runs without
            // visible progress.
            if (baseCom && baseCom.progressPrefab)
            {
                progress = Instantiate(baseCom.progressPrefab);
                progress.GetComponent<CircleProgress>().SetProgressData(player, baseCom.GameWorldCanvas);
                // Passing false for worldPositionStays keeps the prefab's local layout under the
                // canvas.
                progress.transform.SetParent(baseCom.GameWorldCanvas, false);
            }
        }
    }
}
