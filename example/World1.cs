// World 1 ("GameScene"): the station's node graph, its spawners, counters and vehicles.
// Under "Environment": cars pay at the car park's barrier (facility 0's counter) and park, and
// their visitors get out. All pass the ticket office, the security check and the ticket gate (the
// buildings, a queue and counter per machine), then the hub sends them to a facility: a shop's
// queue and counter, or a station's queue where its vehicles stop, unload and board. Arriving
// travellers mostly walk to a parked car, which then leaves.
// Locked facilities hide their route (FacilityCom.BuildShowObjects), parking rows follow the car
// park's level (LvUpList) and unused machines are hidden (BuildingCom).
using System.Collections.Generic;
using Core.Utilities;
using PassengerTransportTycoon;
using PassengerTransportTycoon.Agents;
using PassengerTransportTycoon.MeshCreator;
using PassengerTransportTycoon.Nodes;
using PassengerTransportTycoon.NodeSelectors;
using PassengerTransportTycoon.Objects;
using UnityEngine;
using UnityEngine.StandIn;
using static Build;

public static class World1
{
    const int SpacesPerRow = 5;   // Global.ParkCout: five spaces a car park level

    static GameObject s_Passenger, s_Car, s_Vehicle;
    static GameObject s_Environment;
    static Node s_Out;
    static List<Node> s_AngryNodes;

    public static void Build()
    {
        Prefabs();
        Add<AgentManager>(Go("AgentManager"));
        s_Environment = Go("Environment");
        s_AngryNodes = new List<Node>();

        // The buildings in walking order; the last one leads to the hub.
        GameObject hubRoute = Go("Hub", s_Environment);
        Node hub = Point("Hub", hubRoute, new Vector3(0f, 0f, 10f), Selector.Random);
        Add<AreaMeshCreator>(Go("Area", hub.gameObject)).size = new Vector3(6f, 0f, 6f);
        Node arrivals = Point("Arrivals", hubRoute, new Vector3(20f, 0f, 10f), Selector.Random);
        s_Out = Point("Out", hubRoute, new Vector3(40f, 0f, 10f), Selector.None);
        Link(arrivals, s_Out);
        BuildData[] buildings = GameConfigManager.instance.Config.BuidingConfig;
        Node[] entries = new Node[buildings.Length + 1];
        entries[buildings.Length] = hub;
        for (int b = 0; b < buildings.Length; b++)
            entries[b] = Point("Entry_" + b, hubRoute, new Vector3(-20f + 20f * b, 0f, -20f), Selector.Random);
        for (int b = 0; b < buildings.Length; b++)
            Building(buildings[b].id, new Vector3(-20f + 20f * b, 0f, -10f), entries[b], entries[b + 1]);

        // The car park: cars come down the road, pay at the barrier and park in a row of the car
        // park's level; their visitors get out one by one (the guide's one visitor too).
        GameObject carPark = Facility(0, new Vector3(-60f, 0f, -40f));
        GameObject carRoute = Go("Route", carPark);
        Node carEntrance = Point("CarEntrance", carRoute, new Vector3(-60f, 0f, -200f), Selector.Fixed);
        Spawner(carEntrance, 103, s_Car);
        Node barrier = Point("Barrier", carRoute, new Vector3(-60f, 0f, -70f), Selector.Minimum);
        Link(carEntrance, barrier);
        CounterOf(carPark, barrier, null);
        Node carExit = Point("CarExit", carRoute, new Vector3(-80f, 0f, -70f), Selector.None);
        carPark.GetComponent<FacilityCom>().LvModels.Add(Go("Model", carPark));
        for (int row = 0; row < Config.Park_Max_Level1; row++)
        {
            GameObject rowGo = Go("Row_" + row, carPark);
            carPark.GetComponent<FacilityCom>().LvUpList.Add(rowGo);
            for (int s = 0; s < SpacesPerRow; s++)
            {
                Vector3 at = new Vector3(-70f + 5f * s, 0f, -60f + 4f * row);
                Node stop = Point("Stop_" + s, rowGo, at, Selector.Fixed);
                stop.agentCount = 1;
                Node pickUp = Point("PickUp_" + s, rowGo, at + new Vector3(2f, 0f, 0f), Selector.None);
                pickUp.weight = 10f;
                Link(barrier, stop);
                Link(stop, carExit);
                Link(arrivals, pickUp);
                GameObject space = Go("Space_" + s, rowGo);
                space.transform.position = at + new Vector3(2f, 0f, 0f);
                InitialSpawnPoint passengersOut = Add<InitialSpawnPoint>(space);
                passengersOut.id = 101;
                passengersOut.spawnMaxNum = 0;
                passengersOut.Prefabs = new[] { s_Passenger };
                ParkingSpace parkingSpace = Add<ParkingSpace>(space);
                parkingSpace.onNode = pickUp;
                parkingSpace.stopNode = stop;
                parkingSpace.offNode = entries[0];
            }
        }

        // The garage: once the car park has more than 30 spaces, cars drive in there too; Garage lets
        // their visitors out and later sends the cars back out.
        GameObject garageGo = Go("Garage", carPark);
        Garage garage = Add<Garage>(garageGo);
        garage.ComingNode = Point("Coming", garageGo, new Vector3(-90f, 0f, -65f), Selector.Fixed);
        garage.InNode = Point("In", garageGo, new Vector3(-90f, 0f, -55f), Selector.None);
        Link(barrier, garage.ComingNode);
        Link(garage.ComingNode, garage.InNode);
        garage.personOutSp = Spawner(entries[0], 101, s_Passenger);
        garage.personOutSp.spawnMaxNum = 0;
        Node garageOut = Point("Out", garageGo, new Vector3(-90f, 0f, -60f), Selector.Fixed);
        Link(garageOut, carExit);
        garage.carOutSP = Spawner(garageOut, 105, s_Car);
        garage.carOutSP.spawnMaxNum = 0;

        // The facilities of the config, in rows north of the hub; bus passengers choose between
        // the two bus stations at a junction that PathManager weights.
        Node busJunction = Point("BusJunction", hubRoute, new Vector3(0f, 0f, 20f), Selector.Random);
        busJunction.linkedNodeWeightOverrides = new float[2];
        Link(hub, busJunction);
        FacilityData[] facilities = GameConfigManager.instance.Config.FacilityConfig;
        for (int i = 1; i < facilities.Length; i++)
        {
            int id = facilities[i].id;
            Vector3 at = new Vector3(-60f + 30f * ((i - 1) % 5), 0f, 40f + 30f * ((i - 1) / 5));
            GameObject facility = Facility(id, at);
            GameObject route = Go("Route", facility);
            facility.GetComponent<FacilityCom>().BuildShowObjects.Add(route);
            Node queue = Point("Queue", route, at + new Vector3(-5f, 0f, 0f), Selector.Fixed);
            Node door = Door(Global.isBus(id) ? busJunction : hub, GameConfigNew.FaciAngryFaceDic[id], route, at + new Vector3(-10f, 0f, -5f));
            Link(door, queue);
            if (Global.isStation(id))
            {
                Node start = Point("VehicleStart", route, at + new Vector3(5f, 0f, -10f), Selector.Fixed);
                Node stop = Point("Stop", route, at + new Vector3(5f, 0f, 0f), Selector.Fixed);
                Link(start, stop);
                Link(stop, Point("VehicleExit", route, at + new Vector3(5f, 0f, 10f), Selector.None));
                InitialSpawnPoint vehicles = Spawner(start, id, s_Vehicle);
                vehicles.GetOnTransportNode = stop;
                vehicles.GetOffTransportNode = stop;
                vehicles.GetOffPassengerNode = arrivals;
                Link(queue, Point("Board", route, at + new Vector3(4f, 0f, 0f), Selector.None));
                CounterOf(facility, queue, stop);
            }
            else
            {
                Link(queue, Point("Exit", route, at + new Vector3(-5f, 0f, 8f), Selector.None));
                CounterOf(facility, queue, null);
            }
            if (id == 15)
            {
                // The gas station's fuel trucks (spawner 201, counted by GameManager); NodeMonitor
                // counts them off where they leave.
                Node fuelIn = Point("FuelIn", route, at + new Vector3(10f, 0f, -10f), Selector.Fixed);
                Node pump = Point("Pump", route, at + new Vector3(10f, 0f, 0f), Selector.Fixed);
                Node fuelOut = Point("FuelOut", route, at + new Vector3(10f, 0f, 10f), Selector.None);
                Link(fuelIn, pump);
                Link(pump, fuelOut);
                Spawner(fuelIn, 201, s_Car);
                Add<NodeMonitor>(Go("FuelMonitor", facility)).TargetNode = fuelOut;
            }
        }

        // The office beside the buildings: a tap on it opens the management panel (OfficeCom).
        GameObject office = Go("Office", s_Environment);
        office.transform.position = new Vector3(-25f, 0f, 10f);
        Add<BoxCollider>(office).size = new Vector3(10f, 5f, 8f);
        Add<OfficeCom>(office);

        PathManager paths = Add<PathManager>(Go("PathManager"));
        paths.judgeConditions = new[]
        {
            new JudgeCondition
            {
                JudgeNode = busJunction,
                Conditions = new[] { new OneCondition { facilityIds = new[] { 1 } }, new OneCondition { facilityIds = new[] { 6 } } }
            }
        };
        AdViews.World1(s_Environment);
        ExtraViews.Faces1(s_AngryNodes.ToArray());
        ExtraViews.FreeMoney1(s_Environment);
    }

    // A building: a queue and counter per machine slot, from its entry to the next building's.
    static void Building(int id, Vector3 at, Node entry, Node next)
    {
        GameObject building = Go("Building_" + id, s_Environment);
        building.transform.position = at;
        Add<BoxCollider>(building).size = new Vector3(16f, 5f, 8f);
        BuildingCom com = Add<BuildingCom>(building);
        com.ConfigID = id;
        com.CounterList = new List<GameObject>();
        Node door = Door(entry, GameConfigNew.BuildAngryFaceDic[id], building, at + new Vector3(0f, 0f, -5f));
        for (int m = 0; m < Config.Building_Machine_Max; m++)
        {
            GameObject machine = Go("Machine_" + m, building);
            Node queue = Point("Queue", machine, at + new Vector3(-7.5f + 3f * m, 0f, 0f), Selector.Fixed);
            Link(door, queue);
            Link(queue, next);
            Counter counter = Add<Counter>(Go("Counter", machine));
            counter.passengerNode = queue;
            counter.baseCom = com;
            com.CounterList.Add(machine);
        }
    }

    // A facility's object: its component (tapped through its collider) and its lists.
    static GameObject Facility(int id, Vector3 at)
    {
        GameObject go = Go("Facility_" + id, s_Environment);
        go.transform.position = at;
        Add<BoxCollider>(go).size = new Vector3(20f, 5f, 20f);
        FacilityCom com = Add<FacilityCom>(go);
        com.ConfigID = id;
        com.LvUpList = new List<GameObject>();
        com.LvModels = new List<GameObject>();
        com.CounterList = new List<GameObject>();
        com.BuildShowObjects = new List<GameObject>();
        com.BuildHideObjects = new List<GameObject>();
        return go;
    }

    // The counter serving a queue (beside the route, so it stays findable while the route is hidden).
    static void CounterOf(GameObject facility, Node queue, Node transport)
    {
        Counter counter = Add<Counter>(Go("Counter", facility));
        counter.passengerNode = queue;
        counter.transportNode = transport;
        counter.baseCom = facility.GetComponent<FacilityCom>();
        facility.GetComponent<FacilityCom>().CounterList.Add(counter.gameObject);
    }

    // The way in to queues: a door that sends passengers on to a queue with room, else to an angry
    // node (weight 0, so only then) named for the face that ExpressionManager shows; they walk out.
    static Node Door(Node from, string face, GameObject parent, Vector3 at)
    {
        if (System.Array.IndexOf(AngryPicName.nameArr, face) < 0)
            return from;
        Node door = Point("Door", parent, at, Selector.Random);
        Link(from, door);
        Node angry = Point("Angry_" + face, parent, at + new Vector3(0f, 0f, -4f), Selector.Random);
        angry.weight = 0f;
        Link(door, angry);
        Link(angry, s_Out);
        s_AngryNodes.Add(angry);
        return door;
    }

    internal enum Selector { None, Fixed, Random, Minimum }

    // A node; without a selector, agents that reach it are removed.
    internal static Node Point(string name, GameObject parent, Vector3 at, Selector selector)
    {
        GameObject go = Go(name, parent);
        go.transform.position = at;
        Node node = Add<Node>(go);
        if (selector == Selector.Fixed)
            Add<FixedNodeSelector>(go);
        else if (selector == Selector.Random)
            Add<RandomNodeSelector>(go);
        else if (selector == Selector.Minimum)
            Add<MinimunTargetedAgentsNodeSelector>(go);
        return node;
    }

    static void Link(Node from, Node to)
    {
        from.linkedNodes.Add(to);
    }

    // A spawner whose agents start at a node.
    static InitialSpawnPoint Spawner(Node node, int id, GameObject prefab)
    {
        GameObject go = new GameObject("Spawner");
        go.transform.SetParent(node.transform.parent, false);
        go.transform.position = node.transform.position;
        InitialSpawnPoint spawner = go.AddComponent<InitialSpawnPoint>();
        spawner.StartNode = node;
        spawner.id = id;
        spawner.Prefabs = new[] { prefab };
        return spawner;
    }

    // The passenger, the car and the station vehicle (with the spawner its passengers get off by).
    static void Prefabs()
    {
        s_Passenger = Agent<Agent>("Passenger");
        Add<Animator>(s_Passenger);
        s_Car = Agent<Agent>("Car");
        s_Car.GetComponent<Agent>().speed = 15f;
        s_Vehicle = Agent<TransportAgent>("Vehicle");
        s_Vehicle.GetComponent<TransportAgent>().maxSpeed = 20f;
        InitialSpawnPoint getOff = Add<InitialSpawnPoint>(Go("GetOff", s_Vehicle));
        getOff.id = -1;
        getOff.isSpawning = false;
        getOff.Prefabs = new[] { s_Passenger };
    }

    static GameObject Agent<T>(string name) where T : Agent
    {
        GameObject go = Engine.Prefab(name);
        Add<BoxCollider>(go);
        Add<Poolable>(go);
        Add<T>(go);
        return go;
    }
}
