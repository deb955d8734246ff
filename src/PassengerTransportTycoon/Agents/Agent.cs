/*
 * A path-following agent whose node choice is weighted by its own travel history, and whose "run"
 * animator flag shows whether it moved during the current physics step. Every node it reaches is
 * added to m_NodesReached. GetWeight reads that list to damp nodes visited often and to favour
 * nodes not visited for a while.
 */
namespace PassengerTransportTycoon.Agents {
    using System.Collections.Generic;
    using UnityEngine;
    using PassengerTransportTycoon.Nodes;

    public class Agent : Node.AgentBase
    {
        public bool isAnimatorControlMove = false;
        public float nodeWeightScale = 1f;
        /// <summary>
        /// Reached nodes in visit order, duplicates included. The whole list is cleared at once
        /// when it grows past 100 entries.
        /// </summary>
        protected List<Node> m_NodesReached = new List<Node>();
        private bool m_Run = false;
        private Animator m_Animator = null;
        private float _timer;

        protected override void Start()
        {
            base.Start();
            m_Animator = GetComponent<Animator>();
        }

        public override float GetWeight(NodeData nodeData)
        {

            // Weight = base weight (weightOverride unless it is 0) × nodeWeightScale^(times
            // visited) × (entries since the last visit). Take history [A,B,A,C], scale 0.5 and
            // base 10. A gives 10 × 0.25 × (4 − 2) = 5. An unvisited D gets FindLastIndex −1, so
            // it gives 10 × 1 × 5 = 50.
            float weight = (nodeData.weightOverride == 0 ? nodeData.node.weight : nodeData.weightOverride);  //节点自身的权重
            float nodeScale = Mathf.Pow(nodeWeightScale, m_NodesReached.FindAll((Node currentNode) =>
            {
                return currentNode == nodeData.node;
            }).Count); //实际被遍历的次数（当前被遍历到的次数）
            float reachedScale = (m_NodesReached.Count - m_NodesReached.FindLastIndex((Node currentNode) =>
            {
                return currentNode == nodeData.node;
            })); //离上次遍历的距离
            return weight * nodeScale * reachedScale;  //这个节点现在真正计算的权重

        }

        public bool GetIsMoving()
        {
            return m_Run;
        }

        protected override void FixedUpdate()
        {
            // Reset before the base step so the flag is true only if OnMove set it during this
            // step. When isAnimatorControlMove is set, the Animator is left alone.
            m_Run = false;
            
            base.FixedUpdate();
            
            if (m_Animator != null && !isAnimatorControlMove)
            {
                m_Animator.SetBool("run", m_Run);
            }
        }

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
            if(m_NodesReached.Count>100)
            {
                m_NodesReached.Clear();
            }
        }
    }
}
