using PassengerTransportTycoon.Nodes;
using UnityEngine;

namespace PassengerTransportTycoon.NodeSelectors
{
    /// <summary>
    /// 按权重随机选择下一个节点, 最多等待 maxTimeToWait 秒 (AgentManager 拷贝成 Virtual 选择器)
    /// </summary>
    public class RandomNodeSelector : Node.NodeSelectorBase
    {
        [Min(0)]
        public float maxTimeToWait;
    }
}
