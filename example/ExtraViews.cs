// Free money, effects and the developer aids, as GameScene and GameScene02 hold them.
using System.Collections.Generic;
using Core.Utilities;
using Doozy.Engine.Nody;
using Doozy.Engine.Progress;
using MelroNia;
using PassengerTransportTycoon;
using PassengerTransportTycoon.Nodes;
using PassengerTransportTycoon.Objects;
using UnityEngine;
using UnityEngine.StandIn;
using static Build;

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

        s_Progress = Engine.Prefab("CircleProgress");
        Add<RectTransform>(s_Progress);
        Add<Progressor>(s_Progress);
        CircleProgress circle = Add<CircleProgress>(s_Progress);
        circle.progressBg = Image("Bg", s_Progress).gameObject;
        circle.progressTarget = Image("Bg/Fill", s_Progress).gameObject;
        Engine.RegisterResource("Effects/CircleProgress", s_Progress);
    }

    // World 1: the angry nodes that ExpressionManager watches; a progress circle over each counter's
    // clerk; a dotted line with its mesh.
    public static void World1(Node[] angryNodes)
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
    public static void World2(Transform facilities)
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
}
