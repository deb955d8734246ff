// World 2's scene content (GameScene02), built in code: the target groups of every facility and
// building of config2 under a TargetGroupManager, the spawners, FacilityComNew/BuildingComNew on
// tappable objects, and the walker prefabs that AIPoolBase loads from Resources.
// Passengers: park (spawner, cars at the parking rows) -> ticket office -> security -> hall -> a shop,
// the washroom, or the waiting queue of a bus/train/plane/ship line -> exit or boarding.
using System.Collections.Generic;
using MelroNia;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;

public static class World2
{
    static readonly int[] BusIds = { 1, 27, 28, 29 };
    static readonly int[] TrainIds = { 4, 24, 25, 26 };
    static readonly int[] PlaneIds = { 13, 21, 22, 23 };
    static readonly int[] ShipIds = { 17, 30, 31, 32 };

    static Transform paths;
    static Transform facilities;
    static TargetGroup passengerExit;
    static TargetGroup angryExit;

    public static void Build()
    {
        RegisterWalkers();

        paths = new GameObject("Paths").AddComponent<TargetGroupManager>().transform;
        facilities = new GameObject("Facilities").transform;
        // Taps on the facilities, buildings and extras, told apart by their objects' names.
        new GameObject("Touch3DColliderCenter").AddComponent<Touch3DColliderCenter>();

        passengerExit = Group("PassengerExit1", "PassengerExit1", new Vector3(0, 0, 150), null);
        Exits(passengerExit, 6);
        angryExit = Group("HallAngry", "HallAngry", new Vector3(-20, 0, 150), null);
        Exits(angryExit, 6);

        // Destinations after security, each a group the selector there chooses by load.
        var destinations = new List<TargetGroupBase>();
        destinations.Add(Shop(2, "Hamburg", "汉堡店", -60));
        destinations.Add(Shop(3, "SuperMarket", "超市", -40));
        destinations.Add(Shop(5, "Desserts", "甜品店", -20));
        destinations.Add(Shop(7, "FastFood", "餐饮", 0));
        destinations.Add(Building(4, "WC", "WC", new Vector3(20, 0, 80), passengerExit));
        for (int k = 0; k < 4; k++)
        {
            destinations.Add(WalkerLine(BusIds[k], AIEnum.Bus, "Bus" + (k + 1), "BusWait" + (k + 1), "OnBus" + (k + 1), "BusExit1",
                "汽车站", new Vector3(60 + 20 * k, 0, 100)));
            destinations.Add(PathLine(TrainIds[k], "OnTrain" + (k + 1), "TrainWait" + (k + 1), "火车站", new Vector3(60 + 20 * k, 0, 200), false));
            destinations.Add(PathLine(PlaneIds[k], "OnAircraft" + (k + 1), "PaOnAircraft" + (k + 1), "机场", new Vector3(-60 - 20 * k, 0, 200), true));
            destinations.Add(WalkerLine(ShipIds[k], AIEnum.Ship, "ship" + (k + 1), k == 0 ? "PaOnShip" : "PaOnShip" + (k + 1), "OnShip" + (k + 1),
                "ShipExit" + (k + 1), "海洋", new Vector3(-60 - 20 * k, 0, 100)));
        }

        // The hall: a concourse of points; its selectors send passengers on to a destination.
        TargetGroup hall = Group("Hall", "Hall", new Vector3(0, 0, 60), null);
        hall.GetComponent<LinkGroupMustPass>().NextTargetGroupList.AddRange(destinations);
        for (int i = 0; i < 10; i++)
        {
            GameObject point = Child(hall.transform, "Point" + i, new Vector3(-18 + 4 * i, 0, 60));
            point.AddComponent<TargetPointBase>();
            point.AddComponent<LinkGroupSelector>().WaitWhileNoToGo = true;
        }
        // From the ticket office on to security (weighted; only once it has machines, it starts with
        // none) or straight to the hall.
        TargetGroup security = Building(1, "Security", "安检", new Vector3(0, 0, 40), hall);
        security.Weight = 5;
        TargetGroup ticket = Building(0, "Ticket", "售票", new Vector3(0, 0, 10), security);
        ticket.GetComponent<LinkGroupMustPass>().NextTargetGroupList.Add(hall);

        Park(ticket);
        // The office: Touch3DColliderCenter opens the management panel for a "+HAO" name.
        Child(facilities, "+HAO", new Vector3(-25, 0, 25)).AddComponent<BoxCollider>().size = new Vector3(10, 5, 8);
        AdViews.World2(paths);
        ExtraViews.Faces2(facilities);
        ExtraViews.FreeMoney2(paths);
    }

    // PathFinder/<AIEnum name><n>, as AIPoolBase registers them: 12 passengers, 10 cars, buses and ships.
    static void RegisterWalkers()
    {
        Walkers("Passenger", 12, 10);
        Walkers("Car", 10, 20);
        Walkers("Bus", 10, 20);
        Walkers("Ship", 10, 20);
    }

    static void Walkers(string kind, int count, float speed)
    {
        for (int i = 1; i <= count; i++)
        {
            GameObject prefab = Engine.Prefab(kind + i);
            prefab.AddComponent<Animator>();
            prefab.AddComponent<EZAILerp>().speed = speed;
            Engine.RegisterResource("PathFinder/" + kind + i, prefab);
        }
    }

    static GameObject Child(Transform parent, string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.position = position;
        return go;
    }

    // A group of targets; next: where its selectors send walkers (needs a LinkGroupMustPass).
    internal static TargetGroup Group(string name, string targetName, Vector3 position, TargetGroupBase next, Transform parent = null)
    {
        GameObject go = Child(parent ?? paths, name, position);
        LinkGroupMustPass mustPass = go.AddComponent<LinkGroupMustPass>();
        mustPass.DependOnNext = false;
        if (next)
        {
            mustPass.NextTargetGroupList.Add(next);
        }
        TargetGroup group = go.AddComponent<TargetGroup>();
        group.TargetName = targetName;
        return group;
    }

    internal static void Exits(TargetGroup group, int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject point = Child(group.transform, "Exit" + i, group.transform.position + new Vector3(3 * i, 0, 0));
            point.AddComponent<TargetPointBase>();
            point.AddComponent<LinkDestroy>().DelayTime = 0.1f;
        }
    }

    // A queue whose position is its entry; walkers line up toward +z and the front is served.
    static TargetQueueBase Queue(Transform group, string name, Vector3 position)
    {
        GameObject go = Child(group, name, position);
        TargetQueueBase queue = go.AddComponent<TargetQueueBase>();
        queue.QueueDirection = TargetDirectionEnum.ZP;
        queue.QueueInterval = 1;
        return queue;
    }

    static void Served(TargetQueueBase queue)
    {
        queue.gameObject.AddComponent<LinkGroupSelector>().WaitWhileNoToGo = true;
        queue.gameObject.AddComponent<ActionEffectsMoney>().ShowLeaveMoney = true;
    }

    static T Tappable<T>(string name, Vector3 position) where T : Component
    {
        GameObject go = Child(facilities, name, position);
        go.AddComponent<BoxCollider>().size = new Vector3(10, 5, 10);
        return go.AddComponent<T>();
    }

    // A shop: one queue per tier, shown up to the facility's current tier; customers pay on leaving.
    static TargetGroup Shop(int id, string targetName, string tapName, float x)
    {
        TargetGroup group = Group(targetName, targetName, new Vector3(x, 0, 80), passengerExit);
        group.AngryTarget = angryExit;
        FacilityComNew com = Tappable<FacilityComNew>(tapName + id, new Vector3(x, 0, 95));
        com.ConfigID = id;
        for (int i = 0; i < 5; i++)
        {
            TargetQueueBase queue = Queue(group.transform, "Queue" + i, new Vector3(x - 6 + 3 * i, 0, 70));
            Served(queue);
            com.TargetList.Add(queue);
        }
        return group;
    }

    // A building: one queue per machine, shown as machines are added.
    static TargetGroup Building(int id, string targetName, string tapName, Vector3 position, TargetGroupBase next)
    {
        TargetGroup group = Group(targetName, targetName, position, next);
        group.AngryTarget = angryExit;
        ConfigID configId = group.gameObject.AddComponent<ConfigID>();
        configId.BuildingType = BuildingEnum.Building;
        configId.ID = id;
        BuildingComNew com = Tappable<BuildingComNew>(tapName + id, position + new Vector3(0, 0, 15));
        com.ConfigID = id;
        com.LvUpShowList = new List<GameObject>();
        com.TargetList = new List<TargetBase>();
        com.HideList = new List<GameObject>();
        for (int i = 0; i < PassengerTransportTycoon.Config.Building_Machine_Max; i++)
        {
            TargetQueueBase queue = Queue(group.transform, "Queue" + i, position + new Vector3(-10 + 4 * i, 0, -10));
            Served(queue);
            queue.gameObject.AddComponent<ActionQueueAINum>().Index = i;
            com.TargetList.Add(queue);
            com.LvUpShowList.Add(Child(com.transform, "Machine" + i, queue.transform.position));
        }
        return group;
    }

    // Passengers queue at wait, and while the vehicle's boarding window at the stop is open they
    // walk to the door and board (paying on leaving the queue).
    static TargetQueueBase Boarding(string waitName, string doorName, TargetBase stop, Vector3 position)
    {
        TargetGroup door = Group(doorName, doorName, position + new Vector3(0, 0, 12), null);
        GameObject doorPoint = Child(door.transform, "Door", door.transform.position);
        TargetPointBase getOn = doorPoint.AddComponent<TargetPointBase>();
        doorPoint.AddComponent<LinkGetOnDestroy>();

        TargetGroup wait = Group(waitName, waitName, position, null);
        wait.AngryTarget = angryExit;
        TargetQueueBase queue = Queue(wait.transform, "Queue", position);
        LinkGetOnWaiting waiting = queue.gameObject.AddComponent<LinkGetOnWaiting>();
        waiting.GetOnTarget = getOn;
        waiting.WaitingTarget = stop;
        queue.gameObject.AddComponent<ActionEffectsMoney>().ShowLeaveMoney = true;
        return queue;
    }

    // A bus or ship line: vehicles from a pool drive to the stop, open the boarding window, leave.
    static TargetGroup WalkerLine(int id, AIEnum kind, string stopName, string waitName, string doorName, string exitName,
        string tapName, Vector3 position)
    {
        TargetGroup exit = paths.Find(exitName) ? paths.Find(exitName).GetComponent<TargetGroup>() : null;
        if (!exit)
        {
            exit = Group(exitName, exitName, position + new Vector3(0, 0, 60), null);
            Exits(exit, 4);
        }
        TargetGroup stopGroup = Group(stopName, stopName, position + new Vector3(0, 0, 20), exit);
        GameObject stop = Child(stopGroup.transform, "Stop", stopGroup.transform.position);
        stop.AddComponent<TargetPointBase>();
        stop.AddComponent<LinkGetOnNotify>();
        stop.AddComponent<LinkGroupSelector>().WaitWhileNoToGo = true;

        GameObject spawnerParent = Child(paths, stopName + "Spawner", position + new Vector3(0, 0, -20));
        AIPoolAuto spawner = Child(spawnerParent.transform, "Spawner", spawnerParent.transform.position).AddComponent<AIPoolAuto>();
        spawner.SpawnType = kind;
        spawner.ConfigID = id;
        spawner.SpawnCount = -1;
        spawner.TargetGroupNameList = new List<string> { stopName };

        FacilityComNew com = Tappable<FacilityComNew>(tapName + id, position + new Vector3(0, 0, 30));
        com.ConfigID = id;
        com.AIPoolAutoList.Add(spawner.gameObject);
        TargetQueueBase queue = Boarding(waitName, doorName, stop.GetComponent<TargetPointBase>(), position);
        com.TargetList.Add(queue);
        return queue.transform.parent.GetComponent<TargetGroup>();
    }

    // A train or plane line: the vehicle runs its path (EZAIPoint_GetOnNotify) to the notify point,
    // opens the boarding window there, runs on to its end and starts again from its origin.
    static TargetGroup PathLine(int id, string doorName, string waitName, string tapName, Vector3 position, bool isPlane)
    {
        Transform rail = Child(paths, "Rail" + id, position).transform;
        GameObject notify = Child(rail, "Notify", position + new Vector3(0, 0, 20));
        notify.AddComponent<TargetPointBase>();
        notify.AddComponent<LinkGetOnNotify>();
        GameObject end = Child(rail, "End", position + new Vector3(0, 0, 80));

        GameObject vehicle = Child(facilities, (isPlane ? "Plane" : "Train") + id, position + new Vector3(0, 0, -40));
        EZAIPoint_GetOnNotify point = vehicle.AddComponent<EZAIPoint_GetOnNotify>();
        point.ConfigID = id;
        point.Speed = 20;
        point.TargetNotifyList.Add(notify.transform);
        point.TargetDestroyList.Add(end.transform);
        point.IntervalText = Child(rail, "IntervalText", position).AddComponent<TextMeshPro>();
        if (isPlane)
        {
            // Skins by tier; from skin 4 on the plane is a rocket that lands with its animator.
            SkinManager skins = vehicle.AddComponent<SkinManager>();
            skins.ConfigID = id;
            skins.SkinInterval = 1;
            for (int i = 0; i < 5; i++)
            {
                GameObject skin = Child(vehicle.transform, "Skin" + i, vehicle.transform.position);
                if (i >= 4)
                {
                    skin.AddComponent<Animator>();
                    Child(skin.transform, "特效", skin.transform.position);
                }
            }
        }

        FacilityComNew com = Tappable<FacilityComNew>(tapName + id, position + new Vector3(0, 0, 30));
        com.ConfigID = id;
        com.AIPoolAutoList.Add(vehicle);
        TargetQueueBase queue = Boarding(waitName, doorName, notify.GetComponent<TargetPointBase>(), position);
        com.TargetList.Add(queue);
        return queue.transform.parent.GetComponent<TargetGroup>();
    }

    // The park: passengers walk in from the entrance; cars park in rows (one row per park level),
    // let their passengers out and drive off.
    static void Park(TargetGroup ticket)
    {
        FacilityComNew com = Tappable<FacilityComNew>("停车场", new Vector3(0, 0, -40));
        com.ConfigID = 0;

        GameObject entrance = Child(paths, "Entrance", new Vector3(0, 0, -10));
        AIPoolAuto passengers = Child(entrance.transform, "PassengerSpawner", entrance.transform.position).AddComponent<AIPoolAuto>();
        passengers.SpawnType = AIEnum.Passenger;
        passengers.SpawnCount = -1;
        passengers.TargetGroupNameList = new List<string> { "Ticket" };
        passengers.MonitorTargetGroupList.Add(ticket);
        com.AIPoolAutoList.Add(passengers.gameObject);

        TargetGroup carExit = Group("CarExit", "CarExit", new Vector3(40, 0, -60), null);
        Exits(carExit, 4);
        GameObject area = Child(paths, "CarParkMP", new Vector3(-40, 0, -40));
        TargetAreaMin park = area.AddComponent<TargetAreaMin>();
        park.TargetName = "CarParkMP";
        for (int row = 0; row < PassengerTransportTycoon.Config.Park_Max_Level1; row++)
        {
            // AIPoolBase reads the "停车" (parking) prefix of its parent to vary the passengers per car.
            TargetGroup rowGroup = Group("停车位" + row, "CarParkLV" + (row + 1) + "MP", new Vector3(-40, 0, -40 - 5 * row), carExit, area.transform);
            for (int i = 0; i < 5; i++)
            {
                GameObject spot = Child(rowGroup.transform, "Spot" + i, new Vector3(-50 + 3 * i, 0, -40 - 5 * row));
                spot.AddComponent<TargetPointBase>();
                AIPoolBase getOff = spot.AddComponent<AIPoolBase>();
                getOff.SpawnType = AIEnum.Passenger;
                getOff.SpawnCount = 1;
                getOff.SpawnTime = 0.5f;
                getOff.TargetGroupNameList = new List<string> { "Ticket" };
                spot.AddComponent<LinkSpawnAI>().AutoGoAway = true;
                spot.AddComponent<LinkGroupSelector>().WaitWhileNoToGo = true;
            }
            com.TargetGroupList.Add(rowGroup);
        }

        AIPoolAuto cars = Child(entrance.transform, "CarSpawner", new Vector3(-40, 0, -100)).AddComponent<AIPoolAuto>();
        cars.SpawnType = AIEnum.Car;
        cars.SpawnCount = -1;
        cars.TargetGroupNameList = new List<string> { "CarParkMP" };
        cars.MonitorTargetGroupList.Add(park);
        com.AIPoolAutoList.Add(cars.gameObject);
    }
}
