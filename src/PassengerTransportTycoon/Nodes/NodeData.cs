namespace PassengerTransportTycoon.Nodes
{
    /// <summary>
    /// A linked node and its weight override (0 = the node's own weight).
    /// </summary>
    public class NodeData
    {
        public Node node;
        public float weightOverride;
    }
}
