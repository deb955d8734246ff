// Job 20: a drag pans the camera, the wheel and a pinch zoom it within Config's sizes, a tap on a
// facility opens its panel; typed as the example's commands and touches through InputController.
using Core.Camera;
using Core.Utilities;
using Doozy.Engine;
using PassengerTransportTycoon;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class InputTests
{
    static CameraRig StartWorld()
    {
        Play.Start(Play.NewDataFolder());
        GameDataManager.instance.Domain.guideStepId = -2;
        return Object.FindObjectOfType<CameraRig>();
    }

    static Vector3 FloorPoint(CameraRig rig, Vector3 screen)
    {
        Ray ray = rig.cachedCamera.ScreenPointToRay(screen);
        Assert.True(rig.floorPlane.Raycast(ray, out float dist));
        return ray.GetPoint(dist);
    }

    [Fact]
    public void DragMovesTheRigByTheDraggedFloorDistance()
    {
        CameraRig rig = StartWorld();
        Vector3 from = new Vector3(500f, 900f, 0f), to = new Vector3(300f, 1300f, 0f);
        Vector3 floorMoved = FloorPoint(rig, to) - FloorPoint(rig, from);
        Vector3 look = rig.lookPosition;

        Commands.Do("drag 500 900 300 1300", System.IO.TextWriter.Null);

        // The ground follows the pointer: the rig moves the other way by the floor distance.
        Assert.True(Vector3.Distance(look - floorMoved, rig.lookPosition) < 0.01f);
        Assert.True(floorMoved.magnitude > 10f);
    }

    // As after an unlock's pan, which the guide manager counts as done once the rig faces its target.
    [Fact]
    public void ADragTakesOverFromAPanStillUnderWay()
    {
        CameraRig rig = StartWorld();
        rig.SmoothTo(new Vector3(100f, 0f, 100f), 0.5f);
        Engine.Step();

        Commands.Do("drag 500 900 300 1300", System.IO.TextWriter.Null);
        Vector3 look = rig.lookPosition;
        Engine.Run(1f);

        Assert.Equal(look, rig.lookPosition);
    }

    [Fact]
    public void WheelZoomStaysWithinTheCameraSizesAndWaitsForTheGuide()
    {
        CameraRig rig = StartWorld();
        Camera camera = rig.cachedCamera;

        Commands.Do("zoom 1", System.IO.TextWriter.Null);
        Assert.True(camera.orthographicSize < Config.Normal_Camera_Size);
        Commands.Do("zoom 100", System.IO.TextWriter.Null);
        Assert.Equal(Config.Min_Camera_Size, camera.orthographicSize);
        Commands.Do("zoom -100", System.IO.TextWriter.Null);
        Assert.Equal(Config.Max_Camera_Size, camera.orthographicSize);
        Assert.Equal(camera.orthographicSize, rig.UICamera.orthographicSize);

        GameDataManager.instance.Domain.guideStepId = 0;
        Commands.Do("zoom 1", System.IO.TextWriter.Null);
        Assert.Equal(Config.Max_Camera_Size, camera.orthographicSize);
    }

    [Fact]
    public void PinchZoomStaysWithinTheCameraSizes()
    {
        CameraRig rig = StartWorld();
        Touch Finger(int id, float x, TouchPhase phase)
        {
            return new Touch { fingerId = id, position = new Vector2(x, 900f), phase = phase };
        }

        // The fingers spread from 100 to 800 pixels apart: the size would drop to an eighth.
        InputFeed.SetTouches(Finger(0, 500f, TouchPhase.Began), Finger(1, 600f, TouchPhase.Began));
        Engine.Step();
        InputFeed.SetTouches(Finger(0, 150f, TouchPhase.Moved), Finger(1, 950f, TouchPhase.Moved));
        Engine.Step();
        InputFeed.SetTouches();
        Engine.Step();

        Assert.Equal(Config.Min_Camera_Size, rig.cachedCamera.orthographicSize);
    }

    [Fact]
    public void TapOnAFacilityOpensItsUpgradePanel()
    {
        CameraRig rig = StartWorld();
        GameEventMessage sent = null;
        Message.AddListener<GameEventMessage>(m => sent = sent ?? m);
        GameObject facility = Commands.Find("Environment/Facility_1");
        rig.PanTo(facility.transform.position);                          // it lies off the starting view

        Assert.StartsWith("tapped", Commands.TapObject("Environment/Facility_1"));

        Assert.Equal("GoTo LvUpFacility", sent.EventName);
        Assert.Same(facility, sent.Source);
    }

    [Fact]
    public void TapOnTheOfficeOpensTheManagementPanel()
    {
        StartWorld();

        Assert.StartsWith("tapped", Commands.TapObject("Environment/Office"));

        Assert.Contains("node Facility", Play.Screen());
    }

    // World 2 tells its tappable objects apart by name (Touch3DColliderCenter); the panel a tap opens
    // takes the next click.
    [Fact]
    public void TapOnAWorldTwoStationOrTheOfficeOpensItsPanel()
    {
        Play.StartWorldTwo();
        GameEventMessage sent = null;
        Message.AddListener<GameEventMessage>(m => sent = sent ?? m);

        // The station lies beyond the top right corner of the starting view.
        Commands.Do("drag 1000 1700 40 230", System.IO.TextWriter.Null);
        Assert.StartsWith("tapped Facilities/汽车站1 at 540 960", Commands.TapObject("Facilities/汽车站1"));

        Assert.Equal("GoTo LvUpFacility", sent.EventName);
        Assert.Same(Commands.Find("Facilities/汽车站1"), sent.Source);
        Assert.Contains("node LvUpFacility", Play.Screen());
        Assert.StartsWith("clicked", Commands.Click("Items/Item0/Button"));
        Assert.Equal(2, GameDataManager.instance.GetFacilityById(1).level_1);

        Commands.Click("LvUpFacilityChildTabs(Clone)/Close");
        Commands.Do("drag 40 230 1000 1700", System.IO.TextWriter.Null);
        Assert.StartsWith("tapped", Commands.TapObject("Facilities/+HAO"));
        Assert.Contains("node Facility", Play.Screen());
    }

    // With a second office in the scene, a tap on one opens the panel once, for the office tapped.
    [Fact]
    public void TapOnOneOfTwoOfficesOpensThePanelForThatOne()
    {
        StartWorld();
        GameObject office = Commands.Find("Environment/Office");
        GameObject other = Object.Instantiate(office, office.transform.parent);
        other.name = "Office2";
        other.transform.position = office.transform.position + new Vector3(-30f, 0f, 0f);
        Engine.Step();
        var sent = new System.Collections.Generic.List<GameObject>();
        Message.AddListener<GameEventMessage>(m => { if (m.EventName == "GoTo Facility") sent.Add(m.Source); });

        Assert.StartsWith("tapped", Commands.TapObject("Environment/Office"));

        Assert.Equal(new[] { office }, sent);
    }
}
