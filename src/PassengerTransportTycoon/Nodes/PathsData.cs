/*
 * Declares PathsData with a nested NodesType enum that has no members.
 */
namespace PassengerTransportTycoon.Nodes
{
    public class PathsData
    {
        public enum NodesType
        {
        }
    }
}
