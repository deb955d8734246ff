// Propaganda, property statistics, legendary upgrades and Popup_Legend, as GameScene and GameScene02 hold them.
using System;
using Doozy.Engine.Nody;
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds the propaganda and property tabs, the legendary view, its popup and the legend scenery.
/// Build needs a ManagementView already under master.
/// </summary>
public static class BoostViews
{
    /// <summary>
    /// The number of legend rows built into Popup_Legend, and so the length of each of its five
    /// lists.
    /// </summary>
    public const int LegendCount = 4;

    /// <summary>
    /// The prefabs are built once and kept across Build calls. s_PopupLegend is set last.
    /// </summary>
    static GameObject s_LegendaryItem;
    static GameObject s_FacilityInfoItem;
    static GameObject s_PopupLegend;

    public static void Build(GameObject master, GraphController graph)
    {
        // Prefabs must run first, because Property, Legendary and the popup registration below
        // read the three fields it sets.
        Prefabs();

        // The propaganda and property tabs of the management panel (UnlockViews).
        ManagementView management = Find<ManagementView>(master.transform);
        UIView propaganda = management.propagandaView, property = management.propertyView;
        Propaganda(propaganda.gameObject);
        Property(property.gameObject);
        // Legendary is built visible, not instantly hidden, and is hidden a frame later together
        // with the two tabs.
        UIView legendary = Legendary(master);
        graph.AddNode("Legendary", ("Transport", "Legendary"));

        // The main menu's way into the legendary upgrades.
        GoToButton("MainMenu/BottomGroup/Legendary", master, "GoTo Legendary");

        UIPopupManager.RegisterPopup("Popup_Legend", s_PopupLegend);

        // The scenery of the legend milestones.
        GameObject vip = Go("VipBuild");
        VipBuild build = Add<VipBuild>(vip);
        build.door = Go("Door", vip);
        // The door starts active, while VipDoor, VipAd and VipSeat start inactive.
        build.vipDoor = Off(Go("VipDoor", vip));
        build.vipAd = Off(Go("VipAd", vip));
        build.vipSeat = Off(Go("VipSeat", vip));
        build.totalSeats = new System.Collections.Generic.List<GameObject> { Go("Seats/Seat1", vip), Go("Seats/Seat2", vip) };

        // The scene loads these views active (their Start runs in the first frame), then Doozy hides them.
        HideAfterStart(propaganda, property, legendary);
    }

    /// <summary>
    /// Adds PropagandaView to the existing tab object and wires three campaign toggles, the texts,
    /// the timer bar and the buy button.
    /// </summary>
    static void Propaganda(GameObject go)
    {
        PropagandaView propaganda = Add<PropagandaView>(go);
        for (int i = 0; i < 3; i++)
        {
            Toggle toggle = Add<Toggle>(Ui("Campaign" + (i + 1), go));
            // Each toggle passes its zero-based index, so Campaign2 calls OnToggle(1); the call
            // fires on every value change, both on and off.
            EventWiring.AddPersistentListener(toggle.onValueChanged, propaganda, "OnToggle", i);
        }
        propaganda.titleText = Text("Title", go);
        propaganda.addText = Text("Add", go);
        propaganda.durationText = Text("Duration", go);
        propaganda.timeBarPro = Progressor("TimeBar", go);
        propaganda.button = UIButton("Buy", go, propaganda, "StartPropaganda");
        // The Running badge starts inactive; its label below is still set while the parent is off.
        propaganda.runnigText = Off(Ui("Running", go));
        Text("Running/Text", go, "Running");
        propaganda.timeLeftText = Text("TimeLeft", go);
    }

    static void Property(GameObject go)
    {
        PropertyView property = Add<PropertyView>(go);
        property.earnText = Text("Earn", go);
        property.passengerText = Text("Passenger", go);
        property.capacityText = Text("Capacity", go);
        property.queueText = Text("Queue", go);
        property.scrollViewContent = Ui("Scroll/Content", go);
        // The row prefab comes from Prefabs, so this would be null if Prefabs had not run first.
        property.itemPrefab = s_FacilityInfoItem;
    }

    static UIView Legendary(GameObject master)
    {
        // visible is true, so View skips InstantHide and leaves the hiding to HideAfterStart.
        UIView view = View("Legendary", master, "Transport", "Legendary", true);
        GameObject go = view.gameObject;
        LegendaryView legendary = Add<LegendaryView>(go);
        legendary.itemPrefab = s_LegendaryItem;
        legendary.scroll = Add<ScrollRect>(Ui("Scroll", go));
        // Ui gives Content a RectTransform, so GetComponent finds one to serve as the scroll
        // content.
        legendary.scroll.content = Ui("Scroll/Content", go).GetComponent<RectTransform>();
        // OnScrollViewStart runs as the view starts to show, and OnScrollViewStop as it starts to
        // hide.
        EventWiring.AddPersistentListener(view.ShowBehavior.OnStart.Event, legendary, "OnScrollViewStart");
        EventWiring.AddPersistentListener(view.HideBehavior.OnStart.Event, legendary, "OnScrollViewStop");
        GoToButton("Close", go, "GoTo MainMenu");
        return view;
    }

    static void Prefabs()
    {
        // Later calls return here. s_PopupLegend is the last field set, so a non-null value means
        // all three prefabs exist.
        if (s_PopupLegend != null)
            return;

        s_LegendaryItem = UiPrefab("LegendaryItem");
        LegendaryItem item = Add<LegendaryItem>(s_LegendaryItem);
        item.title = Text("Title", s_LegendaryItem);
        item.Icon = Image("Icon", s_LegendaryItem);
        item.level = Text("Level", s_LegendaryItem);
        item.progressor = Progressor("Progressor", s_LegendaryItem);
        item.des = Text("Des", s_LegendaryItem);
        // Button already makes a child named Text, so Text("Diamond/Text") reuses that object and
        // its component rather than making a second one.
        item.diamondBtn = Button("Diamond", s_LegendaryItem, item, "LvUpByCost");
        item.diamondCost = Text("Diamond/Text", s_LegendaryItem);
        item.freeBtn = Button("Free", s_LegendaryItem, item, "LvUpByVedio");
        Text("Free/Text", s_LegendaryItem, "Free");

        s_FacilityInfoItem = UiPrefab("FacilityInfoItem");
        FacilityInfoItem info = Add<FacilityInfoItem>(s_FacilityInfoItem);
        info.levelText = Text("Level", s_FacilityInfoItem);
        info.iconImage = Image("Icon", s_FacilityInfoItem);
        info.nameText = Text("Name", s_FacilityInfoItem);
        info.priceText = Text("Price", s_FacilityInfoItem);
        info.earnText = Text("Earn", s_FacilityInfoItem);
        info.seatPerMText = Text("SeatPerM", s_FacilityInfoItem);
        info.lowestGO = Ui("Lowest", s_FacilityInfoItem);
        Text("Lowest/Text", s_FacilityInfoItem, "Lowest");
        info.bestGO = Ui("Best", s_FacilityInfoItem);
        Text("Best/Text", s_FacilityInfoItem, "Best");

        s_PopupLegend = Popup("Popup_Legend");
        Popup_Legend popup = Add<Popup_Legend>(s_PopupLegend);
        popup.scroll = Add<ScrollRect>(Ui("Scroll", s_PopupLegend));
        popup.scroll.content = Ui("Scroll/Content", s_PopupLegend).GetComponent<RectTransform>();
        popup.itemList = new System.Collections.Generic.List<Doozy.Engine.Progress.Progressor>();
        popup.videoButtonList = new System.Collections.Generic.List<UIButton>();
        popup.enoughButtonList = new System.Collections.Generic.List<Image>();
        popup.labelList = new System.Collections.Generic.List<Text>();
        popup.incomeList = new System.Collections.Generic.List<Text>();
        // Row i is Legend(i+1) and adds one entry to each list at index i, so the lists stay in
        // step. Its Video button passes i: Legend3 calls OnAdClick(2).
        for (int i = 0; i < LegendCount; i++)
        {
            GameObject legend = Ui("Legend" + (i + 1), popup.scroll.content.gameObject);
            popup.itemList.Add(Progressor("Progressor", legend));
            Text("Progressor/Text", legend);
            UIButton video = UIButton("Video", legend);
            EventWiring.AddPersistentListener(video.OnClick.OnTrigger.Event, popup, "OnAdClick", i);
            popup.videoButtonList.Add(video);
            popup.enoughButtonList.Add(Image("Enough", legend));
            Text("Enough/Text", legend, "Done");
            popup.labelList.Add(Text("Label", legend));
            popup.incomeList.Add(Text("Income", legend));
        }
        popup.totalEarnTxt = Text("TotalEarn", s_PopupLegend);
        popup.totalOfflineTxt = Text("TotalOffline", s_PopupLegend);
        Button("Close", s_PopupLegend, popup, "OnClose");
    }

    // A button whose click sends a game event.
    static UIButton GoToButton(string path, GameObject parent, string gameEvent)
    {
        UIButton button = UIButton(path, parent);
        button.OnClick.OnTrigger.GameEvents.Add(gameEvent);
        return button;
    }

    /// <summary>
    /// Runs once, on the next frame update. The handler removes itself first, which is why hide is
    /// declared before the lambda that refers to it.
    /// </summary>
    static void HideAfterStart(params UIView[] views)
    {
        Action hide = null;
        hide = () =>
        {
            Engine.FrameUpdate -= hide;
            foreach (UIView view in views)
            {
                // Unity's null test also skips a view destroyed before that frame.
                if (view != null)
                    view.Hide(true);
            }
        };
        Engine.FrameUpdate += hide;
    }

    /// <summary>
    /// Pre-order depth-first search of parent's descendants, not parent itself. Each child is
    /// checked, then its subtree, before the next sibling; returns null if nothing matches.
    /// </summary>
    static T Find<T>(Transform parent) where T : Component
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            T found = child.GetComponent<T>();
            if (found == null)
                found = Find<T>(child);
            if (found != null)
                return found;
        }
        return null;
    }
}
