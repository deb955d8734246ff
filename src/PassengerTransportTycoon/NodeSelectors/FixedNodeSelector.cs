using PassengerTransportTycoon.Nodes;
using UnityEngine;

namespace PassengerTransportTycoon.NodeSelectors
{
    /// <summary>
    /// 按顺序选择下一个节点, 等待 timeToWait 秒 (AgentManager 拷贝成 Virtual 选择器)
    /// </summary>
    public class FixedNodeSelector : Node.NodeSelectorBase
    {
        [Min(0)]
        public float timeToWait;
    }
}
