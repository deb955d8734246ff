// Popup_Option and the world-2 guide (GuideViewK, Indicator), as GameScene and GameScene02 hold them.
using Core.Utilities;
using Doozy.Engine.Nody;
using Doozy.Engine.UI;
using PassengerTransportTycoon;
using PassengerTransportTycoon.Objects;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds the guide's scene objects and the option popup, then later fills GuideManager's lookup
/// tables from the built world. Build makes the GuideK view under master and registers the
/// Popup_Option prefab with UIPopupManager. Targets must run after the world exists, because it
/// finds facilities, buildings and paths by name. It fills three tables: markers the camera pans
/// to, finger targets, and per-id camera targets. For world 1 it also hands off to Indicators to
/// add the counters.
/// </summary>
public static class GuideViews
{
    public static void Build(GameObject master, GraphController graph)
    {
        GuideK(master);
        UIPopupManager.RegisterPopup("Popup_Option", OptionPopup());
    }

    // The world-switch guide: finger and dialog as the tutorial's; a click moves on.
    static void GuideK(GameObject master)
    {
        // Passing visible as true skips View's InstantHide, so GuideK, FingerK and DialogK all
        // start shown rather than hidden.
        UIView view = View("GuideK", master, "Guide", "GuideK", true);
        GameObject go = view.gameObject;
        Add<Canvas>(go);
        GuideViewK guide = Add<GuideViewK>(go);
        // The Button sits on the view's own object, so a click on GuideK itself calls
        // GuideViewK.OnClick through a persistent listener.
        EventWiring.AddPersistentListener(Add<Button>(go).onClick, guide, "OnClick");
        guide.Finger = Ui("Finger", go);
        // The finger image is its own view, nested under Finger, with the name FingerK.
        View("Image", guide.Finger, "Guide", "FingerK", true);
        guide.Dialog = View("Dialog", go, "Guide", "DialogK", true).gameObject;
        guide.HeadImg = Image("Head", guide.Dialog);
        guide.NameText = Text("Name", guide.Dialog);
        guide.DesText = Text("Text", guide.Dialog);
        // A single blank sprite is the only head picture available to the dialog.
        guide.HeadSps = new[] { Sprite() };
    }

    // Popup_Option: a toggle each for sound (0) and music (1) with its on and off images, and close.
    static GameObject OptionPopup()
    {
        GameObject popup = UiPrefab("Popup_Option");
        UIPopup ui = Add<UIPopup>(popup);
        Popup_Option option = Add<Popup_Option>(popup);
        // The toggles write their On and Off images straight into Popup_Option's fields through
        // out parameters; the int tells sound (0) from music (1).
        option.soundToggle = Toggle("Sound", popup, option, 0, out option.soundOnImg, out option.soundOffImg);
        option.musicToggle = Toggle("Music", popup, option, 1, out option.musicOnImg, out option.musicOffImg);
        Button("Close", popup, option, "OnClose");
        return popup;
    }

    static UIToggle Toggle(string path, GameObject popup, Popup_Option option, int type, out Image on, out Image off)
    {
        GameObject go = Ui(path, popup);
        UIToggle toggle = Add<UIToggle>(go);
        // The type goes along as the persistent argument, so one pair of callbacks serves both
        // toggles and tells them apart by that number.
        EventWiring.AddPersistentListener(toggle.OnToggleOn.Event, option, "ToggleOnCallBack", type);
        EventWiring.AddPersistentListener(toggle.OnToggleOff.Event, option, "ToggleOffCallBack", type);
        on = Image("On", go);
        Text("On/Text", go, path + " on");
        off = Image("Off", go);
        Text("Off/Text", go, path + " off");
        // Only the On image is active when the toggle is built.
        off.gameObject.SetActive(false);
        return toggle;
    }

    // GuideManager's tables, once the world is built: the markers the camera pans to (guide steps
    // 11, 15, 21, 26, 102, 104; the seventh is the "can buy" marker, shown at step -1), the finger
    // targets of the guide steps, and the objects the camera messages name (facility ids; 101 rich
    // visitor, 102 VIP car; 200 + 10 * task target type + target id).
    public static void Targets(GameObject master, GuideManager guide)
    {
        var panTo = new System.Collections.Generic.List<CameraPanTo>();
        var fingers = new System.Collections.Generic.List<FingerToGo>();
        var normal = new System.Collections.Generic.List<CameraPanTo>();
        GameObject environment = GameObject.Find("Environment");
        // Without an Environment object only the normal table is filled, from the New components,
        // and the panTo and fingers arrays stay empty.
        if (environment != null)
        {
            // World 1: facilities and buildings by name.
            Transform management = master.transform.Find("MainMenu/BottomGroup/Management") ?? master.transform.Find("MainMenu/BottomGroup");
            (int step, string target)[] markers = { (11, "Facility_1"), (15, "Facility_0"), (21, "Building_0"), (26, "Building_1"), (102, null), (104, "Facility_2"), (-1, null) };
            foreach ((int step, string target) m in markers)
            {
                // A null target puts the marker in the UI, under Management or else BottomGroup. A
                // named target gives a world object; e.g. step 11 makes GuideMarker_11 under
                // Facility_1, placed 10 units above that facility's position.
                Transform parent = m.target != null ? environment.transform.Find(m.target) : management;
                GameObject marker = m.target != null ? Go("GuideMarker_" + m.step, parent) : Ui("GuideMarker_" + m.step, parent.gameObject);
                marker.transform.position = parent.position + (m.target != null ? new Vector3(0f, 10f, 0f) : Vector3.zero);
                panTo.Add(new CameraPanTo { id = m.step, go = marker });
            }
            (int step, string path)[] targets =
            {
                (11, "Facility_1"), (16, "Facility_0"), (22, "Building_0"), (27, "Building_1"), (33, "Facility_1"),
                (17, "LvUpPark/Park/Items/Item0/Button"), (19, "LvUpPark/Close"), (24, "LvUp Building/Panel/Close"),
                (29, "LvUp Building/Panel/Close"), (102, "MainMenu/BottomGroup/Management")
            };
            foreach ((int step, string path) t in targets)
            {
                // Each path is tried under Environment first, then under master; a path that
                // matches neither is skipped, so that step gets no finger target.
                Transform found = environment.transform.Find(t.path) ?? master.transform.Find(t.path);
                if (found != null)
                    fingers.Add(new FingerToGo { id = t.step, go = found.gameObject });
            }
            foreach (FacilityCom facility in Object.FindObjectsOfType<FacilityCom>())
                normal.Add(new CameraPanTo { id = facility.ConfigID, go = facility.gameObject });
            foreach (BuildingCom building in Object.FindObjectsOfType<BuildingCom>())
                normal.Add(new CameraPanTo { id = 210 + building.ConfigID, go = building.gameObject });
            Indicators(environment);
        }
        else
        {
            foreach (FacilityComNew facility in Object.FindObjectsOfType<FacilityComNew>())
                normal.Add(new CameraPanTo { id = facility.ConfigID, go = facility.gameObject });
            foreach (BuildingComNew building in Object.FindObjectsOfType<BuildingComNew>())
                normal.Add(new CameraPanTo { id = 210 + building.ConfigID, go = building.gameObject });
        }
        // GameObject.Find takes the full path; a world without that stop simply leaves its id out.
        foreach ((int id, string path) v in new[] { (101, "Environment/VipTuHao/Stop"), (102, "Environment/VipCarPath/Stop") })
        {
            GameObject found = GameObject.Find(v.path);
            if (found != null)
                normal.Add(new CameraPanTo { id = v.id, go = found });
        }
        // The new arrays replace whatever GuideManager held before.
        guide.CameraPanTo = panTo.ToArray();
        guide.FingerToGo = fingers.ToArray();
        guide.NormalCameraPanTo = normal.ToArray();
    }

    // World 1's counters over the car park (free spaces) and over each station's vehicle spawner
    // (time to the next vehicle).
    static void Indicators(GameObject environment)
    {
        // The car park's counter has no spawnPoint; only the station counters below get one.
        Indicator park = Add<Indicator>(Go("Facility_0/Indicator", environment));
        park.text = Add<TextMeshPro>(park.gameObject);
        foreach (InitialSpawnPoint spawner in environment.GetComponentsInChildren<InitialSpawnPoint>())
        {
            // Only spawners whose id Global.isStation accepts get a countdown; each one gets its
            // own Indicator child with a TextMeshPro.
            if (!Global.isStation(spawner.id))
                continue;
            Indicator next = Add<Indicator>(Go("Indicator", spawner.gameObject));
            next.text = Add<TextMeshPro>(next.gameObject);
            next.spawnPoint = spawner;
        }
    }
}
