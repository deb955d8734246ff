/*
 * Selector that steps through a node's linked nodes using one cursor shared by every agent. When
 * timeToWait is above zero, each step waits that many seconds from the call that started the wait.
 * Calls during the wait return null.
 */
using Core.Extensions;
using PassengerTransportTycoon.VirtualNodes;
using System.Collections.Generic;
using UnityEngine;

namespace PassengerTransportTycoon.VirtualNodeSelectors
{
    public class VirtualFixedNodeSelector : VirtualNode.VirtualNodeSelectorBase
    {
        [Min(0)]
        public float timeToWait;

        protected float m_StartTime;
        protected int m_NodeIndex;

        public VirtualFixedNodeSelector(Entities.NodeEntity entity, bool enable) : base(entity, enable) { }

        public override VirtualNode GetNextNode(VirtualNode.VirtualAgentBase agent)
        {
            float time = Time.time;

            // m_StartTime of 0 means no wait is running. The first call starts the wait and
            // returns null; the first call after the deadline clears it and advances the cursor.
            if (timeToWait == 0 || (m_StartTime != 0 && m_StartTime < time))
            {
                m_StartTime = 0;

                List<VirtualNodeData> nodeData = GetLinkedNodeData();

                // Returns null when there are no linked nodes or when Next does not produce an
                // index.
                if (nodeData != null && nodeData.Next(ref m_NodeIndex, true))
                    return nodeData[m_NodeIndex].node;
            }
            else if (m_StartTime == 0)
                m_StartTime = time + timeToWait;

            return null;
        }
    }
}
