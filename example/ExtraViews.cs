// Free money, effects and the developer aids, as GameScene and GameScene02 hold them.
using System.Collections.Generic;
using Core.Utilities;
using Doozy.Engine.Nody;
using Doozy.Engine.Progress;
using MelroNia;
using PassengerTransportTycoon;
using PassengerTransportTycoon.Agents;
using PassengerTransportTycoon.Nodes;
using PassengerTransportTycoon.NodeSelectors;
using PassengerTransportTycoon.Objects;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using static Build;
using static World1;

public static class ExtraViews
{
    public static void Build(GameObject master, GraphController graph)
    {
        Faces();
    }

    static GameObject s_Progress;

    // Angry faces (AngryManager loads a texture a face, blank here), the shader clock and the
    // progress circle that counters (world 1) and ActionProgress (world 2) put over the world.
    static void Faces()
    {
        Add<AngryManager>(Go("AngryManager"));
        Add<TCP2_ShaderUpdateUnityTime>(Go("ShaderTime"));
        foreach (string face in AngryPicName.nameArr)
            Engine.RegisterResource("Expression/" + face, new Texture2D(64, 64) { name = face });

        s_Progress = UiPrefab("CircleProgress");
        Add<Progressor>(s_Progress);
        CircleProgress circle = Add<CircleProgress>(s_Progress);
        circle.progressBg = Image("Bg", s_Progress).gameObject;
        circle.progressTarget = Image("Bg/Fill", s_Progress).gameObject;
        Engine.RegisterResource("Effects/CircleProgress", s_Progress);
    }

    // World 1: the angry nodes that ExpressionManager watches; a progress circle over each counter's
    // clerk; a dotted line with its mesh and a blank box (DottedLine and BoxBlank act in the editor only).
    public static void Faces1(Node[] angryNodes)
    {
        Add<ExpressionManager>(Go("ExpressionManager")).angryNodesList = angryNodes;
        RectTransform canvas = GameObject.Find("GameWorldCanvas").GetComponent<RectTransform>();
        foreach (Counter counter in Object.FindObjectsOfType<Counter>())
        {
            counter.player = Go("Clerk", counter.gameObject).transform;
            counter.baseCom.progressPrefab = s_Progress;
            counter.baseCom.GameWorldCanvas = canvas;
        }
        GameObject line = Go("DottedLine", GameObject.Find("Environment"));
        Add<DottedLine>(line);
        Add<MeshRenderer>(Go("Mesh", line)).sharedMaterial = new Material((Shader)null);
        Add<BoxBlank>(Go("BoxBlank", GameObject.Find("Environment")));
    }

    // World 2: each shop's, line's and building's queue shows the angry face of its facility or
    // building (ActionAngry, from the ConfigID on its group) and a progress circle while it serves
    // (ActionProgress, on queues served by a selector). Lines of a kind share the kind's face.
    public static void Faces2(Transform facilities)
    {
        foreach (FacilityComNew com in facilities.GetComponentsInChildren<FacilityComNew>())
        {
            int id = com.ConfigID;
            int face = Global.isBus(id) ? 1 : Global.isTrain(id) ? 4 : Global.isPlane(id) ? 13 : Global.isShip(id) ? 17 : id;
            if (!GameConfigNew.FaciAngryFaceDic.TryGetValue(face, out string name) || name == "angry")
                continue;
            foreach (TargetBase target in com.TargetList)
            {
                ConfigID group = Add<ConfigID>(target.transform.parent.gameObject);
                group.BuildingType = BuildingEnum.facility;
                group.ID = face;
                Queue(target);
            }
        }
        foreach (BuildingComNew com in facilities.GetComponentsInChildren<BuildingComNew>())
        {
            foreach (TargetBase target in com.TargetList)
                Queue(target);
        }
    }

    static void Queue(TargetBase target)
    {
        Add<ActionAngry>(target.gameObject);
        if (target.GetComponent<LinkGroupSelector>() != null)
            Add<ActionProgress>(target.gameObject);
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
        Node start = Point("Start", route, new Vector3(25f, 0f, -150f), Selector.Fixed);
        Node stop = Point("Stop", route, new Vector3(25f, 0f, 20f), Selector.Fixed);
        start.linkedNodes.Add(stop);
        stop.linkedNodes.Add(Point("Exit", route, new Vector3(25f, 0f, 80f), Selector.None));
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

    // The developer aids, once the world is built: Space gives diamonds (TestTaskCoinDiamond), taps
    // are logged (Test), the ticket office's level-ups are logged (TestBuildingLvUpBtnTouched); world
    // 1's vehicles mirror their speed (DebugEntity); world 2 has a button that moves the open lines'
    // trains and planes on (TestAIGroup) and one that renumbers the exits of PassengerExit1
    // (KingChangeName).
    public static void Aids(GameObject master)
    {
        GameObject aids = Go("DeveloperAids");
        TestTaskCoinDiamond coinDiamond = Add<TestTaskCoinDiamond>(Go("TestTaskCoinDiamond", aids));
        coinDiamond.isCoin = false;
        Add<Test>(Go("Test", aids));
        GameObject lvUp = Go("TestBuildingLvUpBtnTouched", aids);
        Add<ConfigID>(lvUp).BuildingType = BuildingEnum.Building;
        Add<TestBuildingLvUpBtnTouched>(lvUp);

        if (SceneManager.GetActiveScene().name != "GameScene02")
        {
            foreach (InitialSpawnPoint spawner in Object.FindObjectsOfType<InitialSpawnPoint>())
            {
                foreach (GameObject prefab in spawner.Prefabs)
                {
                    if (prefab.GetComponent<TransportAgent>() != null)
                        Add<DebugEntity>(prefab);
                }
            }
            return;
        }
        // The group holds the trains and planes of the lines open at the start (a locked line's
        // vehicle is hidden before it starts).
        TestAIGroup aiGroup = Add<TestAIGroup>(Go("TestAIGroup"));
        foreach (FacilityComNew facility in Object.FindObjectsOfType<FacilityComNew>())
        {
            foreach (GameObject vehicle in facility.AIPoolAutoList)
            {
                if (vehicle.GetComponent<EZAIPoint_GetOnNotify>() != null && !GameDataManager.instance.IsLockFacilityById(facility.ConfigID))
                    vehicle.transform.SetParent(aiGroup.transform, true);
            }
        }
        Button("SearchPathBtn", master, aiGroup, "OnSearchPathBtnClicked");
        Transform exits = GameObject.Find("PassengerExit1").transform;
        KingChangeName changeName = Add<KingChangeName>(exits.gameObject);
        changeName.nameNew = "Exit";
        changeName.namesArr = new GameObject[exits.childCount];
        for (int i = 0; i < exits.childCount; i++)
            changeName.namesArr[i] = exits.GetChild(i).gameObject;
        Button("KingChangeName", master, changeName, "Change");
    }

    // Characters typed into an input field with a TextMeshPro validator: the field hands each one to
    // the validator, which edits the text and the caret ('\0' turns the character away).
    public static string Type(string validator, string typed)
    {
        TMP_InputValidator check = validator == "phone" ? new TMP_PhoneNumberValidator() : (TMP_InputValidator)new TMP_DigitValidator();
        string text = "";
        int caret = 0;
        foreach (char ch in typed)
            check.Validate(ref text, ref caret, ch);
        return text;
    }
}
