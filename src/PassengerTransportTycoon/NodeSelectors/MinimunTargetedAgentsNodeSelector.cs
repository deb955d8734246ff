using PassengerTransportTycoon.Nodes;

namespace PassengerTransportTycoon.NodeSelectors
{
    /// <summary>
    /// 选择人数最少的下一个节点 (AgentManager 拷贝成 Virtual 选择器)
    /// </summary>
    public class MinimunTargetedAgentsNodeSelector : Node.NodeSelectorBase
    {
    }
}
