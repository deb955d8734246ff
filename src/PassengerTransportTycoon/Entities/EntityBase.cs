/*
 * Entity records keyed by an integer id: plain entities, entities wrapping a GameObject and a
 * virtual agent, passengers and transports. Each subclass constructor creates its own agent and
 * model object and passes itself to them.
 */
using UnityEngine;
using PassengerTransportTycoon.Nodes;
using PassengerTransportTycoon.VirtualAgents;
using PassengerTransportTycoon.VirtualNodes;
using PassengerTransportTycoon.Objects;

namespace PassengerTransportTycoon.Entities
{
public class EntityBase
{
    public int id;

    public EntityBase(int id)
    {
        this.id = id;
    }
}

public class GameObjectEntity : EntityBase
{
    public GameObject gameObject;
    /// <summary>
    /// This constructor leaves it null; the subclass constructors assign it.
    /// </summary>
    public VirtualAgent agent;

    public GameObjectEntity(int id, GameObject go) : base(id)
    {
        gameObject = go;
    }
}

public class PassagerEntity : GameObjectEntity
{
    public Passenger passenger;
    
    public PassagerEntity(int id, GameObject go, PassengerProp prop) : base(id, go)
    {
        // A passenger always gets a plain VirtualAgent.
        agent = new VirtualAgent(this);
        passenger = new Passenger(go, prop);
    }
    
}

public class TransportEntity : GameObjectEntity
{
    public Transport transport;
    public TransportEntity(int id, GameObject go, int parentId, InitialSpawnPoint spawner, bool isCar)
        : base(id, go)
    {
        // A GameObject with a TransportAgent component gets a VirtualTransportAgent; any other
        // transport gets a plain VirtualAgent.
        if(go.GetComponent<PassengerTransportTycoon.Agents.TransportAgent>() == null)
        {
            agent = new VirtualAgent(this);
        }
        else
        {
            agent = new VirtualTransportAgent(this);
        }

        transport = new Transport(this, parentId, spawner, isCar);
    }
}
}
