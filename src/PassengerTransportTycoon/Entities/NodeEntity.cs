/*
 * An entity record for a route node; its constructor creates the VirtualNode from this entity, a
 * world position and a parent GameObject.
 */
using UnityEngine;
using PassengerTransportTycoon.Nodes;
using PassengerTransportTycoon.VirtualAgents;
using PassengerTransportTycoon.VirtualNodes;
using PassengerTransportTycoon.Objects;

namespace PassengerTransportTycoon.Entities
{
public class NodeEntity : EntityBase
{
    public Transform parent; //父节点对象
    public VirtualNode node;

    public NodeEntity( int id, Vector3 pos, GameObject parent) : base(id)
    {
        node = new VirtualNode(this, pos,parent);
    }
}
}
