/*
 * Adds to the base node-following agent a history of reached nodes, which lowers the weight of
 * nodes visited often or recently. It also drives an Animator "run" flag from whether the agent
 * moved in the current frame.
 */
using System.Collections.Generic;
using PassengerTransportTycoon.VirtualNodes;
using UnityEngine;

namespace PassengerTransportTycoon.VirtualAgents
{
    public class VirtualAgent : VirtualNode.VirtualAgentBase
    {
        public float nodeWeightScale = 1;
        public bool isAnimatorControlMove;
        protected List<VirtualNode> m_NodesReached = new List<VirtualNode>();
        Animator m_Animator;
        public VirtualAgent(Entities.GameObjectEntity entity) : base(entity)
        {
            m_Animator = entity.gameObject.GetComponent<Animator>();
        }
        public override float GetWeight(VirtualNodeData nodeData)
        {
            // The base weight is the override if it is nonzero, else node.weight. It is multiplied
            // by nodeWeightScale raised to the visit count, then by the distance from the end of
            // the history back to the last visit. With history [A,B,A,C], weight 1 and scale 0.5,
            // A gives 1*0.25*(4-2)=0.5. An unseen node has FindLastIndex -1, so it gives 1*1*5=5.
            return (nodeData.weightOverride != 0 ? nodeData.weightOverride : nodeData.node.weight) * Mathf.Pow(nodeWeightScale, m_NodesReached.FindAll((currentNode) =>
            {
                return currentNode == nodeData.node;
            }).Count) * (m_NodesReached.Count - m_NodesReached.FindLastIndex((currentNode) => { return currentNode == nodeData.node; }));
        }

        public bool GetIsMoving()
        {
            return m_Run;
        }

        public override void Update()
        {
            // Cleared before the base update so that only OnMove during this frame's move can set
            // it again.
            m_Run = false;
            base.Update();
            if (m_Animator != null && !isAnimatorControlMove)
            {
                m_Animator.SetBool("run", m_Run);
            }
        }

        float _timer = 0;
        protected override void OnMove()
        {
            if (!isAnimatorControlMove)
            {
                m_Run = true;
            }
        }

        protected override void HandleDestinationReached()
        {
            base.HandleDestinationReached();
            m_NodesReached.Add(currentNode);
            // Once the history passes 100 entries it is wiped, so visit counts restart from zero.
            if (m_NodesReached.Count > 100)
            {
                m_NodesReached.Clear();
            }
        }
    }
}
