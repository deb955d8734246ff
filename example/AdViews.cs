// Double earnings (AdView), the VIP offers (Popup_Vip) and Popup_Offline, as GameScene and GameScene02 hold them.
using Core.Utilities;
using Doozy.Engine.Nody;
using Doozy.Engine.UI;
using System.Collections.Generic;
using MelroNia;
using PassengerTransportTycoon.Agents;
using PassengerTransportTycoon.Nodes;
using PassengerTransportTycoon.NodeSelectors;
using PassengerTransportTycoon.Objects;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Build;
using static World1;

/// <summary>
/// Builds the ad and VIP parts of a scene in code. Build makes the double-earnings view and
/// registers two popups. World1 and World2 lay out each world's VIP routes, and World2 uses the
/// Pool, Waiting and Group helpers at the end for its spawners and waiting points.
/// </summary>
public static class AdViews
{
    public static void Build(GameObject master, GraphController graph)
    {
        // The double-earnings panel: the main menu's double button opens it, Close goes back.
        UIView view = View("Ad", master, "Transport", "Ad");
        GameObject go = view.gameObject;
        AdView ad = Add<AdView>(go);
        // OnShow is wired to the start of the show behaviour, so it runs each time the panel
        // opens, not only once.
        EventWiring.AddPersistentListener(view.ShowBehavior.OnStart.Event, ad, "OnShow");
        Text("Title", go, "Double earnings");
        ad.progressor = Progressor("Progressor", go);
        // Both buttons call the same WatchAd method; here they differ only in their label.
        ad.WatchBtn = UIButton("WatchBtn", go, ad, "WatchAd");
        ad.WatchBtn.TextLabel.text = "Watch an ad: x2 earnings";
        ad.FreeBtn = UIButton("FreeBtn", go, ad, "WatchAd");
        ad.FreeBtn.TextLabel.text = "Free: x2 earnings";
        // The three node objects start inactive, and AdView gets them in the order 1, 2, 3.
        ad.watchAdNodes = new[] { Off(Ui("Nodes/1", go)), Off(Ui("Nodes/2", go)), Off(Ui("Nodes/3", go)) };
        // Off hides the Limit container, so limitDesc lives under an inactive parent and shows
        // nothing until Limit is activated.
        ad.limitDesc = Text("LimitDesc", Off(Ui("Limit", go)));
        // Close sends a game event and has no target, so UIButton wires no method listener to it.
        UIButton("Close", go).OnClick.OnTrigger.GameEvents.Add("GoTo MainMenu");
        graph.AddNode("Ad", ("Transport", "Ad"));

        // The button must already exist in the scene: Transform.Find returns null for a missing
        // path, and the .gameObject access then throws.
        GameObject doubleButton = master.transform.Find("MainMenu/DoubleAdButton").gameObject;
        // Add reuses a UIButton already on the object instead of adding a second one.
        Add<UIButton>(doubleButton).OnClick.OnTrigger.GameEvents.Add("GoTo Ad");

        // Like the double button, these paths and their Text components must already exist; only
        // the label strings change.
        master.transform.Find("MainMenu/TuHaoGroup/Button/Text").GetComponent<Text>().text = "Rich visitor";
        master.transform.Find("MainMenu/VipCarGroup/Button/Text").GetComponent<Text>().text = "VIP car";

        // Each popup is built once as a prefab (Popup adds UIPopup) and registered by name, so
        // these name strings are how it is found later.
        UIPopupManager.RegisterPopup("Popup_Vip", VipPopup());
        UIPopupManager.RegisterPopup("Popup_Offline", OfflinePopup());
    }

    /// <summary>
    /// Builds the VIP offer prefab: texts and images for Popup_Vip, its watch and diamond buttons,
    /// and one Res entry per VipType.
    /// </summary>
    static GameObject VipPopup()
    {
        GameObject root = Popup("Popup_Vip");
        Popup_Vip popup = Add<Popup_Vip>(root);
        popup.TitleText = Text("Title", root);
        popup.IconImg = Image("Icon", root);
        popup.DesText = Text("Des", root);
        popup.AwardTypeImg = Image("AwardType", root);
        popup.NumText = Text("Num", root);
        popup.WatchBtn = UIButton("WatchBtn", root, popup, "OnWatchAd");
        popup.WatchBtn.TextLabel.text = "Watch an ad";
        popup.DiamondBtn = UIButton("DiamondBtn", root, popup, "OnUseDiamond");
        // The label is built from the config value when the popup is built; a cost of 30 would
        // read "30 diamonds".
        popup.DiamondBtn.TextLabel.text = PassengerTransportTycoon.Config.Ad_Cost_Diamond + " diamonds";
        // Close is a plain Button, so OnClose is wired to onClick rather than to a UIButton
        // trigger.
        Button("Close", root, popup, "OnClose");
        popup.limitDesc = Text("LimitDesc", Off(Ui("Limit", root)));
        // Four entries, one for each VipType used here; the two strings of each entry are passed
        // on as title and des.
        popup.Res = new[]
        {
            Res(VipType.Bus, "text_414001", "text_414002"),
            Res(VipType.CashSpeed, "text_414003", "text_414004"),
            Res(VipType.TuHao, "text_414005", "text_414006"),
            Res(VipType.Car, "text_414007", "text_414008"),
        };
        return root;
    }

    /// <summary>
    /// Each call makes two fresh blank 64×64 sprites, one for icon and one for award, because
    /// Sprite creates a new texture every time; the four entries therefore hold eight distinct
    /// sprites.
    /// </summary>
    static VipPopRes Res(VipType type, string title, string des)
    {
        return new VipPopRes { type = type, icon = Sprite(), title = title, des = des, award = Sprite() };
    }

    /// <summary>
    /// Builds the offline-earnings prefab: three texts, a claim button and two paid options, each
    /// wired to a method of Popup_Offline.
    /// </summary>
    static GameObject OfflinePopup()
    {
        GameObject root = Popup("Popup_Offline");
        Popup_Offline popup = Add<Popup_Offline>(root);
        popup.desText = Text("Des", root);
        popup.offLineMoneyText = Text("Money", root);
        popup.maxOfflineTime = Text("MaxTime", root);
        UIButton claim = UIButton("Claim", root);
        claim.TextLabel.text = "Claim";
        // Claim is wired with an extra argument, so getEarnMoney receives 1; the ad and diamond
        // buttons call their methods with no argument.
        EventWiring.AddPersistentListener(claim.OnClick.OnTrigger.Event, popup, "getEarnMoney", 1);
        popup.AdGetButton = UIButton("AdGetButton", root, popup, "WatchAd");
        popup.AdGetButton.TextLabel.text = "Watch an ad: x3";
        popup.DiamondButton = UIButton("DiamondButton", root, popup, "costDiamond");
        // This label is fixed text and, unlike the VIP popup's diamond label, does not read the
        // config.
        popup.DiamondButton.TextLabel.text = "x2 for 20 diamonds";
        popup.limitDesc = Text("LimitDesc", Off(Ui("Limit", root)));
        return root;
    }

    // World 1's rich visitor and VIP car under "Environment": each comes along its nodes to a stop,
    // waits there for the offer on the main menu, then leaves by its end node.
    public static void World1(GameObject environment)
    {
        // Go reuses an existing VipTuHao child of environment, and Add reuses its component, so a
        // second run builds onto the same objects.
        GameObject tuhaoRoute = Go("VipTuHao", environment);
        VipTuHao tuhao = Add<VipTuHao>(tuhaoRoute);
        // The route keeps x at 100 while z goes -60, -20, 20. End uses Selector.None and gets no
        // linked node, so the route stops there.
        tuhao.startNode = Point("Start", tuhaoRoute, new Vector3(100f, 0f, -60f), Selector.Fixed);
        tuhao.stopNode = Point("Stop", tuhaoRoute, new Vector3(100f, 0f, -20f), Selector.Fixed);
        tuhao.endNode = Point("End", tuhaoRoute, new Vector3(100f, 0f, 20f), Selector.None);
        tuhao.startNode.linkedNodes.Add(tuhao.stopNode);
        tuhao.stopNode.linkedNodes.Add(tuhao.endNode);
        // The collider and Agent are added to the prefab asset, so every copy made from it has
        // both.
        tuhao.VipTuHaoPrefab = Engine.Prefab("VipTuHaoMan");
        Add<BoxCollider>(tuhao.VipTuHaoPrefab);
        Add<Agent>(tuhao.VipTuHaoPrefab);
        tuhao.Plane = Off(Go("Plane", tuhaoRoute));
        // The plane's controller is built with entries for the "ComeOn" and "Go" triggers. FeiJi
        // is a separate child object with an Animator of its own.
        Add<Animator>(tuhao.Plane).runtimeAnimatorController = new AnimatorStates().When("ComeOn", true, "降落", 3f).When("Go", true, "起飞");
        Add<Animator>("FeiJi", tuhao.Plane);
        tuhao.Effect = Go("Effect", tuhaoRoute);
        // The air effect is a child of the plane, so it is hidden whenever the plane is.
        tuhao.AirEffext = Go("AirEffect", tuhao.Plane);

        GameObject carRoute = Go("VipCarPath", environment);
        VipCarPath car = Add<VipCarPath>(carRoute);
        // The car runs on x 80 from z -200 to its stop at z -70, then moves 20 units sideways to
        // the exit at x 100.
        car.startNode = Point("Start", carRoute, new Vector3(80f, 0f, -200f), Selector.Fixed);
        car.stopNode = Point("Stop", carRoute, new Vector3(80f, 0f, -70f), Selector.Fixed);
        // The car's exit node lives under a separate End object, which VipCarPath keeps as endGo.
        car.endGo = Go("End", carRoute);
        car.startNode.linkedNodes.Add(car.stopNode);
        car.stopNode.linkedNodes.Add(Point("Exit", car.endGo, new Vector3(100f, 0f, -70f), Selector.None));
        car.VipCarPrefab = Engine.Prefab("Car_vip");
        // The prefab gets a 4 by 3 by 6 collider, and its Agent moves at speed 15.
        Add<BoxCollider>(car.VipCarPrefab).size = new Vector3(4f, 3f, 6f);
        Add<Agent>(car.VipCarPrefab).speed = 15f;
        Go("BasicZoneYellow", car.VipCarPrefab);

        // The ad bus (AdManager.ADBusSpawner): none until the offer is taken, then one bus that
        // stops and lets its visitors out, who walk into the station.
        GameObject busRoute = Go("ADBus", environment);
        // The bus runs along x -100 from z -200 to its stop at z -30, then on to an exit at z 20.
        Node busStart = Point("Start", busRoute, new Vector3(-100f, 0f, -200f), Selector.Fixed);
        Node busStop = Point("Stop", busRoute, new Vector3(-100f, 0f, -30f), Selector.Fixed);
        busStart.linkedNodes.Add(busStop);
        busStop.linkedNodes.Add(Point("Exit", busRoute, new Vector3(-100f, 0f, 20f), Selector.None));
        // The visitors are copies of the first prefab of the spawn point with id 101. That point
        // must exist under environment, or Array.Find returns null and the .Prefabs access throws.
        GameObject passenger = System.Array.Find(environment.GetComponentsInChildren<InitialSpawnPoint>(), s => s.id == 101).Prefabs[0];
        GameObject bus = Engine.Prefab("ADBusCar");
        Add<BoxCollider>(bus);
        Add<Poolable>(bus);
        TransportAgent busAgent = Add<TransportAgent>(bus);
        busAgent.maxSpeed = 20f;
        busAgent.stopTime = 10f;
        // Each bus carries its own GetOff spawn point. isSpawning is false, so it does not spawn
        // by itself, and its only prefab is the visitor found above.
        InitialSpawnPoint getOff = Add<InitialSpawnPoint>(Go("GetOff", bus));
        getOff.id = -1;
        getOff.isSpawning = false;
        getOff.isIgnoreInterval = true;
        getOff.Prefabs = new[] { passenger };
        InitialSpawnPoint spawner = Add<InitialSpawnPoint>(Go("Spawner", busRoute));
        // The spawner sits on the start node and uses the one stop node both for getting on and
        // getting off. Hub/Entry_0 must exist with a Node, or GetComponent is called on null and
        // throws.
        spawner.transform.position = busStart.transform.position;
        spawner.StartNode = busStart;
        spawner.id = 104;
        spawner.spawnMaxNum = 0;
        spawner.Prefabs = new[] { bus };
        spawner.GetOnTransportNode = busStop;
        spawner.GetOffTransportNode = busStop;
        spawner.GetOffPassengerNode = environment.transform.Find("Hub/Entry_0").GetComponent<Node>();
        // An AdManager must already be in the scene; otherwise FindObjectOfType returns null and
        // this assignment throws.
        Object.FindObjectOfType<AdManager>().ADBusSpawner = spawner;
    }

    // World 2's VIP car and rich visitor: a pool sends one to its waiting point, where it waits for
    // the offer on the main menu, then walks on to an exit.
    public static void World2(Transform paths)
    {
        // The car, visitor and bus prefabs are each registered under a "PathFinder/" name and
        // moved by EZAILerp, at speeds 20, 10 and 20.
        GameObject car = Engine.Prefab("VipCar1");
        Add<Animator>(car);
        Add<EZAILerp>(car).speed = 20f;
        Add<VIPCarNew>(car).CarEffect = Off(Go("CarEffect", car));
        Engine.RegisterResource("PathFinder/VipCar1", car);
        // The pool starts at z -100 and targets the group named VipCarWait, which Waiting creates
        // below.
        AIPoolAuto carPool = Pool(paths, "VipCarSpawner", AIEnum.VipCar, "VipCarWait", new Vector3(120f, 0f, -100f));
        VIPCarPool vipCarPool = Add<VIPCarPool>(carPool.gameObject);
        // The car waits at (120, 0, -40), and Waiting puts the exit group VipCarMP1 40 units
        // further along z, at (120, 0, 0).
        GameObject carWait = Waiting(paths, "VipCarWait", "VipCarMP1", new Vector3(120f, 0f, -40f));
        ActionVIPCarWaitting carWaitting = Add<ActionVIPCarWaitting>(carWait);
        carWaitting.vipCarPool = vipCarPool;
        // The touch collider is a child of the waiting point with zero local offset, so it stands
        // wherever the point does.
        carWaitting.TouchCollider = Go("VIP车", carWait);
        Add<BoxCollider>(carWaitting.TouchCollider);

        GameObject man = Engine.Prefab("PassengerVip1");
        Add<Animator>(man);
        Add<EZAILerp>(man).speed = 10f;
        Engine.RegisterResource("PathFinder/PassengerVip1", man);
        GameObject tuhaoGo = Go("VIPTuhao", paths);
        VIPTuhaoNew tuhao = Add<VIPTuhaoNew>(tuhaoGo);
        // The visitor comes from z -40 to its wait point at (140, 0, 0), then leaves by
        // PassengerVipMPEixt at z 40.
        tuhao.TuHaoPoolAuto = Pool(paths, "PassengerVipSpawner", AIEnum.PassengerVip, "PassengerVipMP", new Vector3(140f, 0f, -40f));
        tuhao.Helicopter = Go("Helicopter", tuhaoGo);
        Add<Animator>(tuhao.Helicopter).runtimeAnimatorController = new AnimatorStates().When("ComeOn", true, "降落", 3f).When("Go", true, "起飞");
        Add<Animator>("fj", tuhao.Helicopter);
        tuhao.FanEffect01 = Go("Fan01", tuhao.Helicopter);
        tuhao.FanEffect02 = Go("Fan02", tuhao.Helicopter);
        tuhao.MagicEffect = Go("MagicEffect", tuhaoGo);
        GameObject manWait = Waiting(paths, "PassengerVipMP", "PassengerVipMPEixt", new Vector3(140f, 0f, 0f));
        ActionTuhaoWaitting manWaitting = Add<ActionTuhaoWaitting>(manWait);
        // The waiting action gets the VIPTuhaoNew object directly, not through a pool.
        manWaitting.VipTuhaoNew = tuhao;
        manWaitting.TouchCollider = Go("VIP土豪", manWait);
        Add<BoxCollider>(manWaitting.TouchCollider);

        // The VIP bus: sent by the bus offer, it stops at its waiting point, where the offer's
        // visitors get off (AIGetDownTarget) and walk to the ticket office, then it drives on.
        GameObject bus = Engine.Prefab("BusVip1");
        Add<Animator>(bus);
        Add<EZAILerp>(bus).speed = 20f;
        Engine.RegisterResource("PathFinder/BusVip1", bus);
        AIPoolAuto busPool = Pool(paths, "BusVipSpawner", AIEnum.BusVip, "BusVipWait", new Vector3(160f, 0f, -100f));
        VIPBusPool vipBusPool = Add<VIPBusPool>(busPool.gameObject);
        // Passing false leaves this point without a selector here. One is added below, after
        // AIPoolBase and LinkSpawnAI, so it follows them in component order.
        GameObject busWait = Waiting(paths, "BusVipWait", "BusVipMP1", new Vector3(160f, 0f, -20f), false);
        // The bus's waiting point also becomes a pool, spawning Passenger walkers (SpawnTime 0.3)
        // toward the Ticket group.
        vipBusPool.AIGetDownTarget = Add<AIPoolBase>(busWait);
        vipBusPool.AIGetDownTarget.SpawnType = AIEnum.Passenger;
        vipBusPool.AIGetDownTarget.SpawnTime = 0.3f;
        vipBusPool.AIGetDownTarget.TargetGroupNameList = new List<string> { "Ticket" };
        Add<LinkSpawnAI>(busWait).AutoGoAway = true;
        Add<LinkGroupSelector>(busWait).WaitWhileNoToGo = true;
    }

    // A pool that sends one walker to the group when its SpawnCount is set.
    static AIPoolAuto Pool(Transform paths, string name, AIEnum kind, string group, Vector3 at)
    {
        // Go splits the path, so this makes or reuses an object named after the pool with a
        // Spawner child, e.g. "VipCarSpawner/Spawner". The position is set on the child.
        GameObject go = Go(name + "/Spawner", paths);
        go.transform.position = at;
        AIPoolAuto pool = Add<AIPoolAuto>(go);
        pool.SpawnType = kind;
        // SpawnCount starts at zero, so a new pool holds no pending walker.
        pool.SpawnCount = 0;
        pool.TargetGroupNameList = new List<string> { group };
        return pool;
    }

    // A group with one waiting point whose selector sends the walker on to the exit group's points.
    static GameObject Waiting(Transform paths, string name, string exitName, Vector3 at, bool selector = true)
    {
        // The exit group is built first because the waiting group needs it as its next group. It
        // stands 40 units further along z: waiting at (120, 0, -40) puts the exit at (120, 0, 0).
        TargetGroup exit = Group(paths, exitName, at + new Vector3(0f, 0f, 40f), null);
        GameObject exitPoint = Go("Exit", exit.gameObject);
        exitPoint.transform.position = exit.transform.position;
        Add<TargetPointBase>(exitPoint);
        // The exit point carries a LinkDestroy with a 0.1 delay.
        Add<LinkDestroy>(exitPoint).DelayTime = 0.1f;

        TargetGroup group = Group(paths, name, at, exit);
        GameObject point = Go("Wait", group.gameObject);
        point.transform.position = at;
        Add<TargetPointBase>(point);
        if (selector)
            Add<LinkGroupSelector>(point).WaitWhileNoToGo = true;
        // The caller gets the waiting point, not its group, and adds its own components to it.
        return point;
    }

    /// <summary>
    /// Makes a named TargetGroup with a LinkGroupMustPass; next, when given, is listed as the group
    /// that follows it.
    /// </summary>
    static TargetGroup Group(Transform paths, string name, Vector3 at, TargetGroupBase next)
    {
        GameObject go = Go(name, paths);
        go.transform.position = at;
        LinkGroupMustPass mustPass = Add<LinkGroupMustPass>(go);
        mustPass.DependOnNext = false;
        // Unity's object test skips a null or destroyed group. Waiting passes null for exit
        // groups, so their next list stays empty.
        if (next)
            mustPass.NextTargetGroupList.Add(next);
        TargetGroup group = Add<TargetGroup>(go);
        // TargetName repeats the object name, so the same string names both the object and the
        // group that pools target.
        group.TargetName = name;
        return group;
    }
}
