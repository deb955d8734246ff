/*
 * A route node placed in the scene: where agents walk to, which nodes follow it and how many agents
 * it takes. AgentManager copies it into a VirtualNode at load and then destroys it; the selector
 * and agent components below only carry the values that are copied.
 */
using System.Collections.Generic;
using PassengerTransportTycoon.MeshCreator;
using UnityEngine;

namespace PassengerTransportTycoon.Nodes
{
    public class Node : MonoBehaviour
    {
        public AreaMeshCreator areaMesh;
        public float weight = 1f;
        [Min(0)] public int agentCount = 0;
        public bool breakLine;

        public List<Node> linkedNodes = new List<Node>();
        public float[] linkedNodeWeightOverrides;

        public bool mayReach = true;
        public bool inverseAgentForward;

        /// <summary>
        /// The id of the VirtualNode made from this node (set by AgentManager).
        /// </summary>
        public int VirtualNodeID { get; set; }

        /// <summary>
        /// 选择下一个节点的组件, 拷贝成 VirtualNodeSelectorBase
        /// </summary>
        public abstract class NodeSelectorBase : MonoBehaviour
        {
        }

        /// <summary>
        /// 预制体上的代理参数, 生成时拷贝到虚拟代理后禁用
        /// </summary>
        public abstract class AgentBase : MonoBehaviour
        {
            public float speed = 5f;
            public float turnSpeed = 90;
            public bool enablePitch;

            protected Node currentNode;
            protected Vector3 m_DestinationPoint;

            protected virtual void Start()
            {
            }

            public virtual void Initialize()
            {
            }

            protected virtual void FixedUpdate()
            {
            }

            public abstract float GetWeight(NodeData nodeData);

            protected abstract void OnMove();

            protected virtual void HandleDestinationReached()
            {
            }

            protected virtual void HandleLeft()
            {
            }
        }
    }
}
