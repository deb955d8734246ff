// Free money, effects and the developer aids, as GameScene and GameScene02 hold them.
using System.Collections.Generic;
using Core.Utilities;
using Doozy.Engine.Nody;
using MelroNia;
using PassengerTransportTycoon;
using PassengerTransportTycoon.Agents;
using PassengerTransportTycoon.Nodes;
using PassengerTransportTycoon.NodeSelectors;
using PassengerTransportTycoon.Objects;
using UnityEngine;
using UnityEngine.StandIn;
using static Build;

public static class ExtraViews
{
    public static void Build(GameObject master, GraphController graph)
    {
    }

    // World 1's free money: the vending machine beside the hub, the courier van that stops by it
    // (a vehicle of no facility), and the ticket machines' models by level.
    public static void FreeMoney1(GameObject environment)
    {
        GameObject vending = Go("VendingMachine", environment);
        vending.transform.position = new Vector3(28f, 0f, 5f);
        Add<BoxCollider>(vending).size = new Vector3(3f, 4f, 3f);
        Add<VendingMachine>(vending).GetEffect = Off(Go("GetEffect", vending));

        GameObject route = Go("CourierRoute", environment);
        Node start = Point("Start", route, new Vector3(25f, 0f, -150f), true);
        Node stop = Point("Stop", route, new Vector3(25f, 0f, 20f), true);
        start.linkedNodes.Add(stop);
        stop.linkedNodes.Add(Point("Exit", route, new Vector3(25f, 0f, 80f), false));
        GameObject van = Engine.Prefab("Van");
        Add<BoxCollider>(van).size = new Vector3(3f, 3f, 6f);
        Add<Poolable>(van);
        Add<Agent>(van).speed = 15f;
        Off(Go("jinbi", van));
        InitialSpawnPoint spawner = Add<InitialSpawnPoint>(Go("Spawner", route));
        spawner.transform.position = start.transform.position;
        spawner.StartNode = start;
        spawner.id = 105;
        spawner.spawnMaxNum = 1;
        spawner.Prefabs = new[] { van };
        CourierCar courier = Add<CourierCar>(route);
        courier.spawnPoint = spawner;
        courier.StopNode = new[] { stop };

        foreach (BuildingCom building in environment.GetComponentsInChildren<BuildingCom>())
        {
            for (int m = 0; m < building.CounterList.Count; m++)
            {
                TicketMachine ticket = Add<TicketMachine>(building.CounterList[m]);
                ticket.ParentId = building.ConfigID;
                ticket.Index = m;
                for (int skin = 0; skin < Config.Building_Skin_Total; skin++)
                    Go("models/" + skin, ticket.gameObject);
            }
        }
    }

    static Node Point(string name, GameObject parent, Vector3 at, bool selector)
    {
        GameObject go = Go(name, parent);
        go.transform.position = at;
        Node node = Add<Node>(go);
        if (selector)
            Add<FixedNodeSelector>(go);
        return node;
    }

    // World 2's free money: a vending machine (tapped through Touch3DColliderCenter by its name) and
    // the express van from its pool, which waits at its stop with the money up until tapped.
    public static void FreeMoney2(Transform paths)
    {
        GameObject vending = Go("售货机");
        vending.transform.position = new Vector3(28f, 0f, 5f);
        Add<BoxCollider>(vending).size = new Vector3(3f, 4f, 3f);
        Add<GetFreeMoney>(vending).MoneyRoot = Go("Money", vending).transform;

        GameObject van = Engine.Prefab("Express1");
        Add<Animator>(van);
        Add<EZAILerp>(van).speed = 20f;
        Add<BoxCollider>(van).size = new Vector3(3f, 3f, 6f);
        GetFreeMoney express = Add<GetFreeMoney>(van);
        express.FreeMoneyType = FreeMoneyEnum.Express;
        express.MoneyRoot = Go("Money", van).transform;
        Engine.RegisterResource("PathFinder/Express1", van);

        TargetGroup exit = World2.Group("ExpressReverse1", "ExpressReverse1", new Vector3(40f, 0f, -120f), null);
        World2.Exits(exit, 2);
        TargetGroup stop = World2.Group("ExpressMP", "ExpressMP", new Vector3(20f, 0f, -20f), exit);
        GameObject point = Go("Stop", stop.gameObject);
        point.transform.position = stop.transform.position;
        Add<TargetPointBase>(point);
        LinkGroupSelector selector = Add<LinkGroupSelector>(point);
        selector.WaitWhileNoToGo = true;
        selector.DelayTime = 30f;
        Add<ActionFreeMoney>(point);

        AIPoolAuto pool = Add<AIPoolAuto>(Go("ExpressSpawner/Spawner", paths));
        pool.transform.position = new Vector3(20f, 0f, -120f);
        pool.SpawnType = AIEnum.Express;
        pool.SpawnCount = -1;
        pool.SpawnTime = 20f;
        pool.TargetGroupNameList = new List<string> { "ExpressMP" };
        pool.MonitorTargetGroupList.Add(stop);
    }
}
