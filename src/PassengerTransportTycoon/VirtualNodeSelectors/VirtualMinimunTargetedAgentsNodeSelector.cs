/*
 * Concrete selector that adds nothing to its base class; it only passes the entity and enable flag
 * to the base constructor.
 */
using PassengerTransportTycoon.VirtualNodes;
using Entity = PassengerTransportTycoon.Entities.NodeEntity;

namespace PassengerTransportTycoon.VirtualNodeSelectors
{
    public class VirtualMinimunTargetedAgentsNodeSelector : VirtualNode.VirtualMinimunTargetedAgentsNodeSelectorBase
    {
        public VirtualMinimunTargetedAgentsNodeSelector(Entity entity, bool enable) : base(entity, enable) { }
    }
}
