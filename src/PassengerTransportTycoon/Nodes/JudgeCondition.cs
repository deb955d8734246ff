using System;

namespace PassengerTransportTycoon.Nodes
{
    /// <summary>
    /// PathManager: Conditions[i] belongs to JudgeNode.linkedNodes[i]
    /// </summary>
    [Serializable]
    public class JudgeCondition
    {
        public Node JudgeNode;
        public OneCondition[] Conditions;
    }

    /// <summary>
    /// The facilities that serve the agents going through one linked node.
    /// </summary>
    [Serializable]
    public class OneCondition
    {
        public int[] facilityIds;
    }
}
