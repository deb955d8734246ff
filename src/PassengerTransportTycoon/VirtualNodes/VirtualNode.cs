/*
 * Builds a graph of navigation nodes for agents to move along. Each node points through
 * linkedNodes to the nodes after it, and through m_TerminalNode to the breakLine node that ends
 * its chain. Init must run on a node to set its terminal and selector before agents or selectors
 * query it. Each node keeps the agents heading to it, sorted nearest first by its Update, and each
 * terminal keeps every agent on its chain, so agentCount limits can be checked per node and per
 * chain. Agents move toward their current node and ask its selector for the next one; they wait
 * when none is offered and are removed where a node has no selector.
 */
using System.Collections.Generic;
using Core.Utilities;
using PassengerTransportTycoon.Entities;
using PassengerTransportTycoon.MeshCreator;
using UnityEngine;

namespace PassengerTransportTycoon.VirtualNodes
{
    public class VirtualNode
    {
        [HideInInspector] public AreaMeshCreator areaMesh;
        public float weight = 1f;
        public Vector3 position;
        /// <summary>
        /// Capacity limit; 0 means unlimited in both the per-node and the per-chain checks.
        /// </summary>
        [Min(0)] public int agentCount = 0;
        public bool breakLine;

        /// <summary>
        /// Weight overrides matched to linkedNodes by index; missing or negative entries fall back
        /// to the linked node's own weight.
        /// </summary>
        public float[] linkedNodeWeightOverrides;
        public List<VirtualNode> linkedNodes = new List<VirtualNode>();

        public bool mayReach = true;
        public bool activeInHierarchy = true;
        public bool active = true;
        public bool inverseAgentForward;
        public VirtualNodeSelectorBase virtualNodeSelectorBase;
        public string name = "";
        /// <summary>
        /// Agents currently heading to this node, kept sorted nearest first by Update, so index 0
        /// leads the queue.
        /// </summary>
        protected List<VirtualAgentBase> m_CurrentTargetedAgents = new List<VirtualAgentBase>();

        public GameObject parentGo;
        /// <summary>
        /// Filled only on terminal nodes: every agent whose current node lies on this terminal's
        /// chain.
        /// </summary>
        protected List<VirtualAgentBase> m_TargetedAgents = new List<VirtualAgentBase>();
        protected VirtualNode m_TerminalNode;

        protected VirtualNodeSelectorBase m_NodeSelector;
        NodeEntity m_Entity;

        public VirtualNode(NodeEntity entity, Vector3 pos, GameObject parent)
        {
            position = pos;
            m_Entity = entity;
            parentGo = parent;
        }

        public event System.Action<VirtualNode.VirtualAgentBase> agentReached;
        public event System.Action<VirtualNode.VirtualAgentBase> agentLeft;


        public VirtualNode GetNextNode(VirtualAgentBase agent)
        {
            // Returns null until Init has copied the selector.
            return m_NodeSelector != null ? m_NodeSelector.GetNextNode(agent) : null;
        }

        public Vector3 GetRandomPointInNodeArea()
        {
            // Without an area mesh, every agent aims at the exact node position.
            return areaMesh != null ? areaMesh.GetRandomPointInside() : position;
        }

        public int GetAgentsCount()
        {
            return m_CurrentTargetedAgents.Count;
        }
        public int GetTerminalAgentsCount()
        {
            // Counts agents on this node's whole chain, so Init must have set m_TerminalNode.
            return m_TerminalNode.m_TargetedAgents.Count;
        }
        public VirtualAgentBase GetFirstAgent()
        {
            // Nearest agent as of the last sort; the list must not be empty.
            return m_CurrentTargetedAgents[0];
        }

        protected virtual bool MayReach()
        {
            // Only a breakLine node with a selector is limited. It is reachable if any active
            // linked terminal is unlimited, or if the free places on linked terminals exceed the
            // agents already on this chain. For example, two linked terminals with agentCount 3
            // holding 1 and 2 agents give 2+1=3 free places; with 2 agents on this chain, 1 place
            // remains and the node is reachable. Otherwise the mayReach flag decides.
            if (breakLine && m_NodeSelector != null)
            {
                //统计导航点可接收数量
                int limit = 0;
                // Returns null while the selector is disabled, which leaves limit at 0.
                var linkedNodes = m_NodeSelector.GetLinkedNodes();
                if (linkedNodes != null)
                {
                    foreach (var node in linkedNodes)
                    {
                        if (node.m_TerminalNode.activeInHierarchy)
                        {
                            if (node.m_TerminalNode.agentCount == 0)
                            {
                                return true;
                            }
                            else //链表上的导航点有空余可能接收人
                            {
                                limit += node.m_TerminalNode.agentCount - node.m_TerminalNode.m_TargetedAgents.Count;
                            }
                        }
                    }
                    limit -= this.m_TargetedAgents.Count;
                }
                return limit > 0 || mayReach;
            }
            return true;
        }

        /// <summary>
        ///初始化导航点
        /// </summary>
        public void Init()
        {
            m_TerminalNode = this;
            int loops = 0;
            // Follows first links until it meets a breakLine node, a dead end, or a link back to
            // this node. The 1000-step cap stops a loop that never returns here and logs the node
            // it stopped on.
            while ((!m_TerminalNode.breakLine) && (m_TerminalNode.linkedNodes.Count > 0 && m_TerminalNode.linkedNodes[0] != this))
            {

                m_TerminalNode = m_TerminalNode.linkedNodes[0];
                loops++;
                if (loops > 1000)
                {
                    UnityEngine.Debug.LogError("循环了1000次还是没找到中断点,name:" + m_TerminalNode.name);
                    break;
                }

            }
            // GetNextNode and MayReach use this copy, while the agent's own null check reads
            // virtualNodeSelectorBase.
            m_NodeSelector = virtualNodeSelectorBase;
        }

        public virtual void Update()
        {
            // Inactive nodes keep their last order.
            if (activeInHierarchy == false)
            {
                return;
            }
            if (m_CurrentTargetedAgents.Count > 0)
            {
                foreach (var agent in m_CurrentTargetedAgents)
                {
                    agent.CalculateDistance();
                }

                // Sorted ascending by remaining distance, so each agent's predecessor in the list
                // is the agent ahead of it.
                m_CurrentTargetedAgents.Sort((agentA, agentB) =>
                {
                    return agentA.distanceToCurrentNode.CompareTo(agentB.distanceToCurrentNode);
                });
            }
        }

        public abstract class VirtualAgentBase
        {
            public Entities.GameObjectEntity entity;
            public VirtualNode currentNode;
            public float distanceToCurrentNode { get; protected set; }
            public bool isShowedExpression { get; set; } = false;

            public float turnSpeed = 90;
            public bool enablePitch;
            protected Vector3 m_DestinationPoint;
            protected Vector3 m_InitPosition;
            protected bool m_handledDestinationReached = false;
            protected bool m_Run;
            public bool isMarkUpdate;
            protected Bounds m_bounds;
            protected Transform m_transform;
            protected Vector3 m_position;
            protected bool m_isInView;
            protected int m_SlowFrameCoefficient;
            protected float m_deltaTime;
            protected float m_startTimeMark;
            public float speed = 5f;


            public VirtualAgentBase(Entities.GameObjectEntity entity)
            {
                this.entity = entity;
            }

            /// <summary>
            /// 获取权重
            /// </summary>
            public abstract float GetWeight(VirtualNodeData nodeData);

            public virtual void Remove()
            {
                // Leaves both the chain list and the node list before the object is returned to
                // the pool.
                currentNode.m_TerminalNode.m_TargetedAgents.Remove(this);
                currentNode.m_CurrentTargetedAgents.Remove(this);
                AgentManager.Instance.RemoveEntityById(entity.id);
                Core.Utilities.Poolable.TryPool(entity.gameObject);
            }

            /// <summary>
            /// 初始化
            /// </summary>
            public virtual void Initialize()
            {
                // Requires a Collider; the bounds are a copy whose center Update moves along with
                // the agent.
                m_bounds = entity.gameObject.GetComponent<Collider>().bounds;
                m_transform = entity.gameObject.transform;
                m_position = m_transform.position;
                m_SlowFrameCoefficient = 1;
                // Moving to the current node itself starts the path at the agent's own position.
                MoveToNode(currentNode);
            }

            public virtual void MoveToNode(VirtualNode nextNode)
            {
                // For a new node, the path starts at the previous node's position rather than
                // where the agent stands.
                m_InitPosition = nextNode != currentNode ? currentNode.position : m_position;
                currentNode = nextNode;
                m_handledDestinationReached = false;
                m_DestinationPoint = currentNode.GetRandomPointInNodeArea();
                // The destination keeps the node's height, so an area mesh only scatters agents
                // horizontally.
                m_DestinationPoint.y = currentNode.position.y;

                // Guards against duplicate entries when the agent re-targets the same node.
                if (!currentNode.m_CurrentTargetedAgents.Contains(this))
                {
                    currentNode.m_CurrentTargetedAgents.Add(this);
                }
                CalculateDistance();
            }

            public void CalculateDistance()
            {
                Vector3 pathVector = currentNode.position - m_InitPosition;
                // Remaining distance is the path length minus the agent's progress projected onto
                // the path. For a path from (0,0,0) to (10,0,0), an agent at (4,3,0) gives 10-4=6,
                // and one at (12,0,0) gives -2, which counts as arrived.
                float deltaDistance = pathVector.magnitude - Vector3.Project(m_position - m_InitPosition, pathVector.normalized).magnitude;
                distanceToCurrentNode = Maths.RoundToDecimal(deltaDistance, 2);
            }

            public float CalculateAngle()
            {
                Vector3 pathVector = currentNode.position - m_InitPosition;
                // Angle between the straight line to the node and the path direction.
                return Vector3.Angle(currentNode.position - m_position, pathVector);
            }

            public virtual void Update()
            {
                isMarkUpdate = false;
                m_position = m_transform.position;
                m_bounds.center = m_position; m_isInView = EffectsManager.instance.IsInView(m_position, 0.2f, 0.2f);
                // m_startTimeMark is 0 after each processed frame, so the first frame after that
                // records the time and skipped frames can be made up later.
                if (m_startTimeMark == 0)
                {
                    m_startTimeMark = Time.time;
                    m_deltaTime = 0;
                }

                // Off-screen agents run only every fourth frame. The coefficient goes from 1 to 4
                // over three skipped frames, then the fourth frame is processed and m_deltaTime
                // spans all of them.
                if (!m_isInView && m_SlowFrameCoefficient < 4)
                {
                    m_SlowFrameCoefficient++;
                    return;
                }
                else
                {
                    m_SlowFrameCoefficient = 1;
                }

                // Time since the first skipped frame plus this frame's step; for an on-screen
                // agent this is just Time.deltaTime.
                m_deltaTime = (Time.time - m_startTimeMark) + Time.deltaTime;

                // A departure deferred at a breakLine node is retried first; realMoveToNext
                // returns false once the agent has moved on.
                if (isMoveNext)
                {
                    if (realMoveToNext())
                    {
                        return;
                    }
                    else
                    {
                        isMoveNext = false;
                    }
                }
                int index = currentNode.m_CurrentTargetedAgents.IndexOf(this);//取得自己在当前点的索引
                if (index > 0)
                {
                    // Stops for this frame when its bounds, grown by this frame's step, touch the
                    // bounds of the agent just ahead.
                    if (ShouldWait(currentNode.m_CurrentTargetedAgents[index - 1], speed * m_deltaTime))
                    {
                        m_startTimeMark = 0;
                        return;
                    }
                }
                if (speed != 0)
                {
                    preFrameDistance = speed * m_deltaTime;
                }
                else
                {
                    // A stopped agent still counts as arrived when within 0.1 of its destination.
                    preFrameDistance = 0.1f;
                }
                if (distanceToCurrentNode <= 0 || (m_DestinationPoint - m_position).magnitude <= preFrameDistance)
                {
                    // The reached handler runs once per node, even if the agent stays there for
                    // several frames.
                    if (!m_handledDestinationReached)
                    {
                        HandleDestinationReached();
                    }
                    if (currentNode.virtualNodeSelectorBase != null)
                    {
                        // The front agent at a busy breakLine node that did not move this frame
                        // waits one frame before leaving.
                        if (currentNode.breakLine && index == 0 && currentNode.m_CurrentTargetedAgents.Count > 1 && !m_Run)
                        {
                            isMoveNext = true;
                            return;
                        }
                        if (realMoveToNext())
                        {
                            return;
                        }
                    }
                    else
                    {
                        // A node without a selector ends the route, so the agent is removed.
                        Remove();
                        m_startTimeMark = 0;
                        return;
                    }
                }
                // Clamping to the remaining distance keeps the step from overshooting the node.
                m_transform.Translate(Vector3.ClampMagnitude((m_DestinationPoint - m_position).normalized * speed * m_deltaTime, Mathf.Abs(distanceToCurrentNode)), Space.World);
                // Turns to face along the path direction, not from the agent's current position.
                Turn(m_DestinationPoint - m_InitPosition, m_deltaTime);
                OnMove();
                m_startTimeMark = 0;
            }
            private float preFrameDistance;
            bool isMoveNext;

            /// <summary>
            /// Returns false when the agent has moved to a next node. Returns true when no next
            /// node is available, in which case the agent stays and keeps turning.
            /// </summary>
            private bool realMoveToNext()
            {
                VirtualNode nextNode = currentNode.GetNextNode(this); //根据当前导航点选择下一个导航点
                if (nextNode != null)
                {
                    HandleLeft();
                    // Chain membership changes only when the next node belongs to another
                    // terminal.
                    if (currentNode.m_TerminalNode != nextNode.m_TerminalNode) //中断点改变
                    {
                        currentNode.m_TerminalNode.m_TargetedAgents.Remove(this);
                        nextNode.m_TerminalNode.m_TargetedAgents.Add(this);
                    }
                    currentNode.m_CurrentTargetedAgents.Remove(this);
                    MoveToNode(nextNode);
                    return false;
                }
                else
                {
                    Turn(currentNode.position - m_InitPosition, m_deltaTime);
                    m_startTimeMark = 0;
                    return true;
                }
            }

            protected abstract void OnMove();

            protected virtual void Turn(Vector3 direction, float deltaTime)
            {
                // RotateTowards limits the turn to turnSpeed degrees per second: at 90 with a step
                // of 0.5, the agent turns at most 45 degrees.
                Vector3 turnForward = currentNode.inverseAgentForward ? -direction : direction;
                m_transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(m_transform.forward, turnForward,
                turnSpeed * deltaTime * Mathf.Deg2Rad, 0.0f));
            }

            protected virtual void HandleDestinationReached()
            {
                m_handledDestinationReached = true;
                if (currentNode.agentReached != null)
                {
                    currentNode.agentReached(this);
                }
            }
            protected virtual void HandleLeft()
            {
                if (currentNode.agentLeft != null)
                {
                    currentNode.agentLeft(this);
                }
            }

            protected bool ShouldWait(VirtualAgentBase agent, float nextLen)
            {
                // No agent at this node waits while the node's front agent is running.
                if (currentNode.m_CurrentTargetedAgents[0].m_Run)
                {
                    return false;
                }
                Bounds checkBounds = m_bounds;
                checkBounds.Expand(nextLen);
                Bounds checkBounds2 = agent.m_bounds;
                checkBounds2.Expand(nextLen);
                return checkBounds.Intersects(checkBounds2);
            }
        }

        public abstract class VirtualMinimunTargetedAgentsNodeSelectorBase : VirtualNodeSelectorBase
        {
            public VirtualMinimunTargetedAgentsNodeSelectorBase(NodeEntity entity, bool enable) : base(entity, enable)
            {
            }

            /// <summary>
            /// Picks the linked node whose chain holds the fewest agents, skipping inactive
            /// terminals. On a tie the earlier linked node is kept because the comparison is
            /// strict. Returns null when no linked node qualifies.
            /// </summary>
            public override VirtualNode GetNextNode(VirtualAgentBase agent)
            {
                VirtualNode minimunTargetedAgentsNode = null;
                var linkedNodeData = GetLinkedNodeData();
                if (linkedNodeData != null)
                {
                    for (int i = 0; i < linkedNodeData.Count; i++)
                    {
                        if (linkedNodeData[i].node.m_TerminalNode.activeInHierarchy)
                        {
                            if (minimunTargetedAgentsNode == null || minimunTargetedAgentsNode.m_TerminalNode.m_TargetedAgents.Count > linkedNodeData[i].node.m_TerminalNode.m_TargetedAgents.Count) //如果当前点没有人，或者连接点有比当前点人数少的点
                            {
                                minimunTargetedAgentsNode = linkedNodeData[i].node;
                            }
                        }
                    }
                }
                return minimunTargetedAgentsNode;
            }
        }

        /// <summary>
        /// 探点选择下一个节点
        /// </summary>
        public abstract class VirtualNodeSelectorBase
        {
            public NodeEntity entity;
            /// <summary>
            /// Disabling a selector makes GetLinkedNodeData return null, so agents at its node get
            /// no next node and wait.
            /// </summary>
            public bool enabled
            {
                get
                {
                    return m_enabled;
                }
                set
                {
                    if (m_enabled != value)
                    {
                        m_enabled = value;
                    }
                }
            }
            public bool m_enabled;

            public VirtualNodeSelectorBase(NodeEntity entity, bool enable)
            {
                this.entity = entity;
                enabled = enable;
            }

            public virtual List<VirtualNode> GetLinkedNodes()
            {
                var linkedNodeData = GetLinkedNodeData(null);
                if (linkedNodeData != null)
                {
                    List<VirtualNode> linkedNodes = new List<VirtualNode>();
                    linkedNodeData.ForEach((nodeData) =>
                    {
                        linkedNodes.Add(nodeData.node);
                    });
                    return linkedNodes;
                }
                return null;
            }

            /// <summary>
            /// Only from a breakLine node are linked chains checked for full terminals and against
            /// the mayReach predicate. Every node then keeps a link only if the linked node is its
            /// own terminal, is unlimited, or is below its own limit.
            /// </summary>
            protected virtual List<VirtualNodeData> GetLinkedNodeData(System.Predicate<VirtualNode> mayReach)
            {
                if (!enabled)
                {
                    return null;
                }
                VirtualNode node = entity.node;
                List<VirtualNodeData> linkedNodeData = new List<VirtualNodeData>();
                for (int i = 0; i < node.linkedNodes.Count; i++)
                {
                    VirtualNode currentNode = node.linkedNodes[i];
                    if (currentNode != null && currentNode.activeInHierarchy)
                    {
                        if (node.breakLine)
                        {
                            // A null terminal means Init has not run on that node.
                            if (currentNode.m_TerminalNode == null)
                            {
                                UnityEngine.Debug.Log("点损坏:" + currentNode.name);
                                continue;
                            }
                            if (currentNode.m_TerminalNode.agentCount != 0 && currentNode.m_TerminalNode.m_TargetedAgents.Count >= currentNode.m_TerminalNode.agentCount) //链表结束点有人数限制，并且中断点无法再允许得下更多的人
                            {
                                continue;
                            }
                            if (mayReach != null && !mayReach(currentNode))
                            {
                                continue;
                            }
                        }
                        if (currentNode == currentNode.m_TerminalNode || currentNode.agentCount == 0 || currentNode.m_CurrentTargetedAgents.Count < currentNode.agentCount)
                        {
                            // A missing override passes 0, which GetWeight treats as no override.
                            linkedNodeData.Add(new VirtualNodeData(currentNode, node.linkedNodeWeightOverrides != null && i < node.linkedNodeWeightOverrides.Length ? node.linkedNodeWeightOverrides[i] : 0));
                        }
                    }
                }
                // An empty result becomes null, which callers treat as having no next node.
                return linkedNodeData.Count > 0 ? linkedNodeData : null;
            }

            protected List<VirtualNodeData> GetLinkedNodeData()
            {
                // Drops linked nodes whose terminal's MayReach refuses them.
                return GetLinkedNodeData((currentNode) =>
                {
                    return currentNode.m_TerminalNode.MayReach();
                });
            }

            /// <summary>
            /// 获取下一个节点
            /// </summary>
            public abstract VirtualNode GetNextNode(VirtualAgentBase agent);
        }
    }

    public class VirtualNodeData
    {
        public VirtualNode node;
        public float weightOverride;

        public VirtualNodeData(VirtualNode node, float weightOverride)
        {
            this.node = node;
            // Negative overrides are ignored, leaving 0 so the node's own weight applies.
            if (weightOverride >= 0)
            {
                this.weightOverride = weightOverride;
            }
        }
    }
}
