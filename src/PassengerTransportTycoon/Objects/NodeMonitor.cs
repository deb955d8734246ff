/*
 * Lowers GameManager.CarJiaYouCount each time an agent reaches the watched node, balancing the
 * increment made when a spawner with id 201 creates a vehicle.
 */
using UnityEngine;
using Core.Utilities;

namespace PassengerTransportTycoon.Objects
{
    using Agents;
    using Nodes;
    using VirtualAgents;
    using VirtualNodes;
    using static VirtualNodes.VirtualNode;

    public class NodeMonitor : MonoBehaviour
    {
        public Node TargetNode;
        private VirtualNode m_TargetNode;


        // Start is called before the first frame updates
        void Start()
        {
            if (TargetNode != null)
            {
                // Handlers are attached only in Start, so without a TargetNode the monitor does
                // nothing.
                m_TargetNode = AgentManager.Instance.GetNodeById(TargetNode.VirtualNodeID).node;
                m_TargetNode.agentReached += OnReached;
                m_TargetNode.agentLeft += OnLeft;
            }
        }

        public void OnReached(VirtualAgentBase agent)
        {
            GameManager.instance.CarJiaYouCount--;
        }

        public void OnLeft(VirtualAgentBase agent)
        {
        }
    }
}
