// Facility and park upgrade panels (LvUpFacilityView, LvUpParkChildView) and Popup_Info, as GameScene and GameScene02 hold them.
using Doozy.Engine.Nody;
using Doozy.Engine.Progress;
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds the facility and park upgrade panels, their row and page prefabs, and the Popup_Info
/// popup.
/// </summary>
public static class UpgradeViews
{
    public static void Build(GameObject master, GraphController graph)
    {
        // The facility panel: LvUpFacilityView listens while the panel is hidden; its pages go under "panel".
        GameObject facility = Ui("LvUpFacility", master);
        // LvUpFacilityView sits on a plain object above the view, so it stays active while the
        // "panel" view under it is hidden.
        LvUpFacilityView pages = Add<LvUpFacilityView>(facility);
        GameObject panel = View("panel", facility, "Transport", "LvUp Facility").gameObject;
        UIButton("Pre", panel, pages, "prePage");
        UIButton("Next", panel, pages, "nextPage");
        // There are two page prefabs. The one without tabs gets empty tab arrays, and the tabbed
        // one gets four tabs.
        pages.childViewPrefab = FacilityPage("LvUpFacilityChild", false);
        pages.childView = FacilityPage("LvUpFacilityChildTabs", true);
        // The node's category and name repeat the View call for "panel", LvUp Facility. The node
        // itself is named LvUpFacility without the space.
        graph.AddNode("LvUpFacility", ("Transport", "LvUp Facility"));

        // The park panel: showing it shows the park's page and its three rows.
        UIView parkPanel = View("LvUpPark", master, "Transport", "LvUp Park");
        // The Close object returned here is not kept for the park panel.
        Close(parkPanel.gameObject);
        UIView parkView = View("Park", parkPanel.gameObject, "Transport", "park_child_view");
        LvUpParkChildView park = Add<LvUpParkChildView>(parkView.gameObject);
        // Each park value makes its icon object and returns only the number text. For example,
        // ParkCount gives Values/ParkCount/tingcheweiimg and Values/ParkCount/num.
        park.parkCountText = Value("Values/ParkCount", parkView.gameObject, "tingcheweiimg");
        park.parkedText = Text("Values/Parked/num", parkView.gameObject);
        park.carCountText = Value("Values/CarCount", parkView.gameObject, "cherukouimg");
        park.personCountlText = Value("Values/PersonCount", parkView.gameObject, "renliuliangimg");
        // The array length and the loop bound are both 3. Row i is a view named park_child_item_i,
        // so i=2 gives Items/Item2 and park_child_item_2.
        park.lvUpItems = new ParkLvUpItem[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject row = View("Items/Item" + i, parkView.gameObject, "Transport", "park_child_item_" + i).gameObject;
            ParkLvUpItem item = Add<ParkLvUpItem>(row);
            item.button = CostButton(row);
            item.MaxLvText = Off(Text("Max", row, "Max").gameObject);
            park.lvUpItems[i] = item;
        }
        // OnShow and ShowItems both listen to the same show start and are registered in that
        // order. OnHide listens to the hide start.
        EventWiring.AddPersistentListener(parkPanel.ShowBehavior.OnStart.Event, park, "OnShow");
        EventWiring.AddPersistentListener(parkPanel.ShowBehavior.OnStart.Event, park, "ShowItems");
        EventWiring.AddPersistentListener(parkPanel.HideBehavior.OnStart.Event, park, "OnHide");
        graph.AddNode("Park", ("Transport", "LvUp Park"));

        UIPopupManager.RegisterPopup("Popup_Info", InfoPopup());
    }

    // A facility's page: title, icon, level bar, the four values, the three upgrade rows; with tabs,
    // the four lines of a world-2 traffic group.
    static GameObject FacilityPage(string name, bool tabs)
    {
        GameObject page = Engine.Prefab(name);
        // Only the category is set on the page's view here.
        Add<UIView>(page).ViewCategory = "Transport";
        LvUpFacilityChildView view = Add<LvUpFacilityChildView>(page);
        view.closeBtn = Close(page);
        view.titleText = Text("Title", page);
        view.iconImage = Image("Icon", page);
        view.nameText = Text("Name", page);
        view.desText = Text("Des", page);
        view.addText = Text("Add/Text", page);
        // ShowInfoPop is wired on every page. Popup_Info is registered at the end of Build.
        UIButton("Info", page, view, "ShowInfoPop");
        view.lvPro = Progressor("Level", page);
        view.minLvText = Text("Level/Min", page);
        view.maxLvText = Text("Level/Max", page);
        Ui("Level/Bar", page);
        view.particle = Add<ParticleSystem>(Ui("Level/Bar/Particle", page));
        // Only the value rows are kept. Their title, num and Image children are reached through
        // these objects.
        view.valueGo1 = ValueRow("Values/Price", page);
        view.valueGo2 = ValueRow("Values/Seat", page);
        view.valueGo3 = ValueRow("Values/Queue", page);
        view.valueGo4 = ValueRow("Values/Interval", page);
        view.lvUpItems = new FacilityLvUpItem[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject row = Ui("Items/Item" + i, page);
            Add<UIView>(row).ViewCategory = "Transport";
            FacilityLvUpItem item = Add<FacilityLvUpItem>(row);
            item.iconImage = Image("Icon", row);
            item.iconImage2 = Image("Icon2", row);
            item.titleText = Text("Title", row);
            item.desText = Text("Des", row);
            // The lock text starts hidden with a default caption. GetComponent is taken on the
            // object that Off returns.
            item.lockDesc = Off(Text("Lock", row, "Unlock the line before").gameObject).GetComponent<Text>();
            item.button = CostButton(row);
            item.MaxLvText = Off(Text("Max", row, "Max").gameObject);
            view.lvUpItems[i] = item;
        }
        // Both arrays are sized by the flag. When tabs is false they are empty, so the loop below
        // makes no tabs.
        view.tabImgs = new Image[tabs ? 4 : 0];
        view.tabTexts = new Text[tabs ? 4 : 0];
        for (int i = 0; i < view.tabImgs.Length; i++)
        {
            Button tab = Button("Tabs/Tab" + i, page);
            // Each tab passes its own index, so Tab2 calls SwitchTab with 2.
            EventWiring.AddPersistentListener(tab.onClick, view, "SwitchTab", i);
            view.tabImgs[i] = Add<Image>(tab.gameObject);
            // The tab's caption is the first Text found on the tab or its children, or null if
            // there is none.
            view.tabTexts[i] = tab.GetComponentInChildren<Text>();
        }
        view.defaultImg = Sprite();
        view.selectImg = Sprite();
        return page;
    }

    // A value of the page: its title, number and icon.
    static GameObject ValueRow(string path, GameObject page)
    {
        // The row's children are not returned. Callers reach them through the row.
        GameObject row = Ui(path, page);
        Text("title", row);
        Text("num", row);
        Ui("Image", row);
        return row;
    }

    // A park value: its number beside its icon.
    static Text Value(string path, GameObject page, string icon)
    {
        Ui(path + "/" + icon, page);
        return Text(path + "/num", page);
    }

    // A row's button: the caption first (the rows write it), then the price as the label.
    static UIButton CostButton(GameObject row)
    {
        // The caption "Text" is made before "Cost", and only Cost becomes TextLabel. A label set
        // through the button therefore writes the price, not the caption.
        UIButton button = Add<UIButton>(Ui("Button", row));
        Text("Text", button.gameObject);
        button.TextLabel = Text("Cost", button.gameObject);
        return button;
    }

    // Back to the main menu.
    static GameObject Close(GameObject parent)
    {
        // The close button sends "GoTo MainMenu". Its object is returned so FacilityPage can keep
        // it as closeBtn.
        UIButton close = UIButton("Close", parent);
        close.OnClick.OnTrigger.GameEvents.Add("GoTo MainMenu");
        return close.gameObject;
    }

    // Popup_Info: the facility's name and one row per tier (unlock level, icon, bonus).
    static GameObject InfoPopup()
    {
        GameObject popup = Engine.Prefab("Popup_Info");
        // The UIPopup component is kept so that the close button below can call its Hide.
        UIPopup ui = Add<UIPopup>(popup);
        Add<RectTransform>(popup);
        Popup_Info info = Add<Popup_Info>(popup);
        info.TitleText = Text("Title", popup);
        info.Container = Ui("Container", popup).transform;
        UIButton("Close", popup, ui, "Hide");
        // The item row is built as a separate prefab, not under the popup. Popup_Info gets it as
        // Info_item_prefab, together with Container as the parent.
        GameObject row = UiPrefab("Info_item");
        Text("title", row);
        Image("Icon_bg/Icon", row);
        Text("add/add_text", row);
        info.Info_item_prefab = row;
        return popup;
    }
}
