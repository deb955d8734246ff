// The management panel (facilities to unlock, propaganda and property tabs) and the building panel, as GameScene and GameScene02 hold them.
using System;
using Core.Utilities;
using Doozy.Engine.Nody;
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Build;

public static class UnlockViews
{
    public static void Build(GameObject master, GraphController graph)
    {
        // The panel the "GoTo Facility/Propaganda/Property" nodes show; ManagementView sits on its own
        // view, which its close button hides (a tab change keeps it shown). The tabs are views
        // in the panel; PropagandaView and PropertyView are added to theirs by BoostViews.
        UIView panel = View("ManagementPanel", master, "Transport", "ManagementPanel", true);
        UIView managementView = View("Management", master, "Transport", "Management", true);
        ManagementView management = Add<ManagementView>(managementView.gameObject);
        management.facilityToggle = Tab("FacilityTab", panel.gameObject, "GoTo Facility");
        management.propagandaToggle = Tab("PropagandaTab", panel.gameObject, "GoTo Propaganda");
        management.propertyToggle = Tab("PropertyTab", panel.gameObject, "GoTo Property");
        UIButton close = UIButton("Close", panel.gameObject, management, "HideTabs");
        close.OnClick.OnTrigger.GameEvents.Add("GoTo MainMenu");
        management.facilityView = View("Facility", panel.gameObject, "Transport", "Facility", true);
        management.propagandaView = View("Propaganda", panel.gameObject, "Transport", "Propaganda", true);
        management.propertyView = View("Property", panel.gameObject, "Transport", "Property", true);
        foreach (string node in new[] { "Facility", "Propaganda", "Property" })
            graph.AddNode(node, ("Transport", "ManagementPanel"), ("Transport", "Management"));

        FacilityView facility = Add<FacilityView>(management.facilityView.gameObject);
        facility.scroll = Add<ScrollRect>(Ui("Scroll View", facility.gameObject));
        facility.scrollContent = Ui("Viewport/Content", facility.scroll.gameObject);
        facility.itemPrefab = FacilityItem();
        EventWiring.AddPersistentListener(management.facilityView.ShowBehavior.OnStart.Event, facility, "OnScrollViewStart");
        EventWiring.AddPersistentListener(management.facilityView.HideBehavior.OnStart.Event, facility, "OnScrollViewStop");

        // The main menu's button that opens the panel.
        UIButton open = UIButton("MainMenu/BottomGroup/Management", master);
        open.OnClick.OnTrigger.GameEvents.Add("GoTo Facility");
        open.SetLabelText("Management");

        // The building panel: LvUpBuildItem finds the view five parents above its row.
        UIView buildingView = View("LvUp Building", master, "Transport", "LvUp Building", true);
        LvUpBuildingView building = Add<LvUpBuildingView>(buildingView.gameObject);
        GameObject info = Ui("Panel/Info", buildingView.gameObject);
        building.nameText = Text("Name", info);
        building.childNameText = Text("ChildName", info);
        building.desText = Text("Des", info);
        building.iconImage = Image("Icon", info);
        building.priceText = Text("Price/Text", info);
        Image("Price/priceImg", info);
        building.serviceText = Text("Service/Text", info);
        Image("Service/serviceImg", info);
        building.scroll = Add<ScrollRect>(Ui("Panel/Scroll View", buildingView.gameObject));
        building.scrollContent = Ui("Viewport/Content", building.scroll.gameObject);
        building.itemPrefab = BuildItem();
        building.buildNewPrefab = NewBuildItem();
        UIButton("Panel/Close", buildingView.gameObject).OnClick.OnTrigger.GameEvents.Add("GoTo MainMenu");
        EventWiring.AddPersistentListener(buildingView.ShowBehavior.OnStart.Event, building, "OnScrollViewStart");
        EventWiring.AddPersistentListener(buildingView.HideBehavior.OnStart.Event, building, "OnScrollViewStop");
        graph.AddNode("LvUpBuilding", ("Transport", "LvUp Building"));

        // The views start with the scene (their scripts' Start runs), then hide as a scene's hidden views.
        HideAfterStart(facility, panel, managementView, buildingView);

        UnlockLabels();
    }

    // A tab: the toggle ManagementView switches, and a click on it sends the tab's game event.
    static UIToggle Tab(string path, GameObject parent, string gameEvent)
    {
        UIButton button = UIButton(path, parent);
        button.OnClick.OnTrigger.GameEvents.Add(gameEvent);
        button.SetLabelText(gameEvent.Substring("GoTo ".Length));
        return Add<UIToggle>(button.gameObject);
    }

    static void HideAfterStart(FacilityView facility, params UIView[] views)
    {
        Action hide = null;
        hide = () =>
        {
            Engine.FrameUpdate -= hide;
            if (facility == null)
                return;
            // The rows are named by their facility's id, so that `click` reaches each.
            int row = 0;
            foreach (FacilityData data in GameConfigManager.instance.Config.FacilityConfig)
            {
                if (data.id <= 20 && row < facility.scrollContent.transform.childCount)
                    facility.scrollContent.transform.GetChild(row++).name = "Unlock_" + data.id;
            }
            foreach (UIView view in views)
                view.Hide(true);
        };
        Engine.FrameUpdate += hide;
    }

    // One facility card: buy button (with the cost), check mark, or locked label.
    static GameObject FacilityItem()
    {
        GameObject item = UiPrefab("NewFacilityItem");
        NewFacilityItem card = Add<NewFacilityItem>(item);
        card.iconImage = Image("Icon", item);
        card.titleText = Text("Title", item);
        card.desText = Text("Des", item);
        card.button = UIButton("Button", item);
        card.checkedImg = Off(Ui("Checked", item));
        Text("Checked/Text", item, "Owned");
        card.unclockLabel = Off(Ui("Locked", item));
        Text("Locked/Text", item, "Locked");
        return item;
    }

    // One machine row: level, service speed, queue, and the upgrade button (click, or hold to repeat).
    static GameObject BuildItem()
    {
        GameObject item = UiPrefab("LvUpBuildItem");
        LvUpBuildItem row = Add<LvUpBuildItem>(item);
        row.idText = Text("Id", item);
        row.lvText = Text("Lv", item);
        row.iconImage = Image("Icon", item);
        row.titleText = Text("Title", item);
        row.desText = Text("Des", item);
        row.serviceText = Text("Service", item);
        row.rankPro = Progressor("Queue", item);
        row.lvUpBtn = UIButton("LvUp", item, row, "OnClick");
        EventWiring.AddPersistentListener(row.lvUpBtn.OnPointerDown.OnTrigger.Event, row, "OnPointerDown");
        EventWiring.AddPersistentListener(row.lvUpBtn.OnPointerUp.OnTrigger.Event, row, "OnPointerUp");
        row.MaxLvText = Off(Ui("Max", item));
        Text("Max/Text", item, "Max");
        return item;
    }

    // The add-a-machine row.
    static GameObject NewBuildItem()
    {
        GameObject item = UiPrefab("NewBuildItem");
        NewBuildItem row = Add<NewBuildItem>(item);
        row.idText = Text("Id", item);
        row.iconImage = Image("Icon", item);
        row.titleText = Text("Title", item);
        row.desText = Text("Des", item);
        row.buildBtn = UIButton("Build", item, row, "OnBuildBtnClick");
        return item;
    }

    // The 3D labels over the facilities still to unlock: name and "ready to build", or which comes first.
    static void UnlockLabels()
    {
        FacilityData[] facilities = GameConfigManager.instance.Config.FacilityConfig;
        for (int i = 1; i < facilities.Length; i++)
        {
            GameObject label = Go("UnlockText3D_" + facilities[i].id);
            UnlockText3D text = Add<UnlockText3D>(label);
            text.ConfigID = facilities[i].id;
            text.Name = Add<TextMeshPro>(Go("Name", label));
            text.EnableText = Add<TextMeshPro>(Go("EnableText", label));
            text.UnEnableText = Add<TextMeshPro>(Go("UnEnableText", label));
        }
    }
}
