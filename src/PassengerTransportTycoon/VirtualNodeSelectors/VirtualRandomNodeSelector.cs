/*
 * Selector that picks an agent's next linked node at random, weighted by agent.GetWeight. Each
 * pick happens only after a random delay of up to maxTimeToWait seconds, and calls during the
 * delay return null. A maxTimeToWait of 0 picks on every call.
 */
using Core.Extensions;
using PassengerTransportTycoon.VirtualNodes;
using System.Collections.Generic;
using UnityEngine;

namespace PassengerTransportTycoon.VirtualNodeSelectors
{
    public class VirtualRandomNodeSelector : VirtualNode.VirtualNodeSelectorBase
    {
        [Min(0)]
        public float maxTimeToWait;

        protected float m_StartTime;

        public VirtualRandomNodeSelector(Entities.NodeEntity entity, bool enable) : base(entity, enable) { }

        public override VirtualNode GetNextNode(VirtualNode.VirtualAgentBase agent)
        {
            float time = Time.time;

            // m_StartTime of 0 means no delay is pending. The first call after the deadline clears
            // it and makes a pick.
            if (maxTimeToWait == 0 || (m_StartTime != 0 && m_StartTime < time))
            {
                m_StartTime = 0;

                List<VirtualNodeData> nodeData = GetLinkedNodeData();

                if (nodeData != null)
                {
                    float weightsTotal = 0;

                    // The weights are summed first, so WeightedSelection can scale its choice
                    // against the total.
                    for (int i = 0; i < nodeData.Count; i++)
                        weightsTotal += agent.GetWeight(nodeData[i]);

                    return nodeData.WeightedSelection(weightsTotal, (data) => { return agent.GetWeight(data); }).node;
                }
            }
            else if (m_StartTime == 0)
                m_StartTime = time + Random.Range(0, maxTimeToWait);

            return null;
        }
    }
}
