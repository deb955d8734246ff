// The world panel: buying world 2 and switching worlds, as GameScene and GameScene02 hold them
// (the button to the panel, the older tabbed panel with the reset button), and the panel of
// world cards that LoadScene holds (kept across scenes: Canvas_ChangeSceneUI2.Awake).
using Doozy.Engine.Nody;
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Static builder of the world UI. Build fills the world-switch panels and LoadScene fills the
/// world-card panel. Both methods create objects through the helpers imported from Build and assign
/// the references that each panel script reads.
/// </summary>
public static class SwitchViews
{
    public static void Build(GameObject master, GraphController graph)
    {
        // The (GameObject)null cast picks the Ui overload that takes a GameObject parent, so the
        // button canvas is made with a null parent.
        GameObject btnCanvas = Ui("Canvas_BtnScene", (GameObject)null);
        Add<Canvas>(btnCanvas);
        Canvas_BtnSceneUI btnScene = Add<Canvas_BtnSceneUI>(btnCanvas);
        btnScene.topView = View("BtnScene", btnCanvas, "Scene", "BtnScene");
        // The path starts with the view's name, so btnNewScene is placed inside the BtnScene view
        // rather than beside it.
        btnScene.btnNewScene = Button("BtnScene/btnNewScene", btnCanvas);

        // The tabbed panel: world 1's and world 2's cards, and the reset button.
        GameObject canvas = Ui("Canvas_ChangeScene", (GameObject)null);
        Add<Canvas>(canvas);
        // The trailing true is passed for Root, Top, Toggles and both world cards, while the
        // BtnScene view above leaves it out.
        UIView rootView = View("Root", canvas, "Scene", "Root", true);
        // World numbers pair with scene names: card 1 goes with GameScene and card 2 with
        // GameScene02. Both cards are placed under the root view's object.
        UIView keyunView = WorldItem("Keyun", rootView.gameObject, 1, "GameScene");
        UIView newWorldView = WorldItem("NewWorld", rootView.gameObject, 2, "GameScene02");
        UIView topView = View("Top", canvas, "Scene", "Top", true);
        UIView toggleView = View("Toggles", canvas, "Scene", "Toggles", true);
        Canvas_ChangeSceneUI panel = Add<Canvas_ChangeSceneUI>(canvas);
        panel.rootView = rootView;
        panel.keyunView = keyunView;
        panel.newWorldView = newWorldView;
        panel.topView = topView;
        panel.toggleView = toggleView;
        // Close and Reset are both made under the top view's object, not directly under the
        // canvas.
        panel.btnClose = Button("Close", topView.gameObject);
        panel.btnRest = Button("Reset", topView.gameObject);
        // Each toggle gets a new object of its own under the toggles view. By name, togky goes
        // with the Keyun card and togNew with the NewWorld card.
        panel.togky = Add<Toggle>(Ui("Keyun", toggleView.gameObject));
        panel.togNew = Add<Toggle>(Ui("NewWorld", toggleView.gameObject));
        // This call passes the finished panel and the name of its Show method, so it has to come
        // after the panel component is added.
        Button("BtnScene/Worlds", btnCanvas, panel, "Show");
    }

    // One world's card of the tabbed panel (shown at the start so its Start runs before the panel hides it).
    static UIView WorldItem(string name, GameObject parent, int sceneNum, string sceneName)
    {
        // The object name and the view name in category Scene are the same, for example Keyun for
        // world 1.
        UIView view = View(name, parent, "Scene", name, true);
        GameObject go = view.gameObject;
        itemSceneUI item = Add<itemSceneUI>(go);
        item.sceneNum = sceneNum;
        item.sceneName = sceneName;
        // The card's parts are named by path within the card, for example Offline/HaveMoney under
        // the Offline object made here.
        item.offlineObj = Ui("Offline", go);
        item.txtHaveMoney = Add<TextMeshProUGUI>("Offline/HaveMoney", go);
        item.txtOfflineGet = Add<TextMeshProUGUI>("Offline/OfflineGet", go);
        item.tiaojianObj = Ui("Condition", go);
        item.txtTiaojianTitle = Add<TextMeshProUGUI>("Condition/Title", go);
        item.txtTiaojianFeiChuan = Add<TextMeshProUGUI>("Condition/Build", go);
        item.btnBuy = Button("Buy", go);
        // The Image is added on the same Buy path that the button uses.
        Image("Buy", go);
        item.txtMoneyPay = Add<TextMeshProUGUI>("Buy/Cost", go);
        item.btnGoTo = Button("GoTo", go);
        item.grayMat = new Material((Shader)null);
        return view;
    }

    // LoadScene's panel of world cards: the card prefabs it instantiates under Down/Content.
    public static void LoadScene(Camera uiCamera)
    {
        GameObject canvas = Ui("Canvas_ChangeScene2", (GameObject)null);
        Add<Canvas>(canvas).worldCamera = uiCamera;
        Canvas_ChangeSceneUI2 panel = Add<Canvas_ChangeSceneUI2>(canvas);
        panel.bgView3 = View("Bg", canvas, "Scene2", "Bg");
        panel.topView3 = View("Top", canvas, "Scene2", "Top");
        panel.txtTitle = Text("Top/Title", canvas, "Worlds");
        panel.btnClose = Button("Top/Close", canvas);
        panel.downView3 = View("Down", canvas, "Scene2", "Down");
        // The cards are instantiated under Down/Content, so parentObj is that inner transform and
        // not the Down view itself.
        panel.parentObj = Ui("Down/Content", canvas).transform;
        panel.keyunPic = Sprite();
        panel.xinShijiePic = Sprite();
        panel.lockPic = Sprite();
        // Items fills the static prefab fields, so it has to run before they are copied into the
        // panel. Until then all five are null.
        Items();
        panel.selObj = s_Sel;
        panel.noBuyObj = s_NoBuy;
        panel.buyedObj = s_Buyed;
        panel.lockObj = s_Lock;
        panel.splitObj = s_Split;
    }

    /// <summary>
    /// Items and LoadScene share these fields. Each call of Items replaces all five, and a panel
    /// keeps the prefabs it was given when it was built.
    /// </summary>
    static GameObject s_Sel, s_NoBuy, s_Buyed, s_Lock, s_Split;

    static void Items()
    {
        s_Sel = UiPrefab("ItemSel");
        SceneItemSelUI sel = Add<SceneItemSelUI>(s_Sel);
        sel.title = Text("Title", s_Sel);
        sel.des = Text("Des", s_Sel);
        sel.shouyiT = Text("Income", s_Sel);
        sel.shouyiVal = Text("IncomeVal", s_Sel);
        sel.youAreHere = Text("YouAreHere", s_Sel);
        sel.pic = Image("Pic", s_Sel);

        s_NoBuy = UiPrefab("ItemNoBuy");
        SceneItemNoBuyUI noBuy = Add<SceneItemNoBuyUI>(s_NoBuy);
        noBuy.title = Text("Title", s_NoBuy);
        noBuy.des = Text("Des", s_NoBuy);
        noBuy.shouyiT = Text("Income", s_NoBuy);
        noBuy.shouyiVal = Text("IncomeVal", s_NoBuy);
        noBuy.jieshuoTiaojian = Text("Condition", s_NoBuy);
        noBuy.feichaun = Text("ConditionBuild", s_NoBuy);
        noBuy.btnBuy = Button("Buy", s_NoBuy);
        // The search runs before Buy/Cost is added below, so the Cost text cannot be the one
        // found. It returns null if the button has no Text on it or its children.
        noBuy.buyBtnName = noBuy.btnBuy.GetComponentInChildren<Text>();
        noBuy.imgBtn = Image("Buy", s_NoBuy);
        noBuy.costVal = Text("Buy/Cost", s_NoBuy);
        noBuy.grayMat = new Material((Shader)null);

        s_Buyed = UiPrefab("ItemBuyed");
        SceneItemBuyedUI buyed = Add<SceneItemBuyedUI>(s_Buyed);
        buyed.pic = Image("Pic", s_Buyed);
        buyed.title = Text("Title", s_Buyed);
        buyed.des = Text("Des", s_Buyed);
        buyed.shouyiT = Text("Income", s_Buyed);
        buyed.shouyiVal = Text("IncomeVal", s_Buyed);
        buyed.haveMoney = Text("HaveMoney", s_Buyed);
        buyed.getMoney = Text("OfflineMoney", s_Buyed);
        buyed.btnGoto = Button("GoTo", s_Buyed);
        // The search runs right after the GoTo button is made. No other Text is added under GoTo
        // in this method.
        buyed.btnGotoName = buyed.btnGoto.GetComponentInChildren<Text>();

        s_Lock = UiPrefab("ItemLock");
        // The variable is called locked because lock is a C# keyword.
        SceneItemLockUI locked = Add<SceneItemLockUI>(s_Lock);
        locked.title = Text("Title", s_Lock);
        locked.des = Text("Des", s_Lock);

        // ItemSplit gets no script and no children here, so the panel receives it as a bare
        // object.
        s_Split = UiPrefab("ItemSplit");
    }
}
