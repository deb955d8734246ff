// Popup_Option and the world-2 guide (GuideViewK, Indicator), as GameScene and GameScene02 hold them.
using Doozy.Engine.Nody;
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Build;

public static class GuideViews
{
    public static void Build(GameObject master, GraphController graph)
    {
        GuideK(master);
    }

    // The world-switch guide: finger and dialog as the tutorial's; a click moves on.
    static void GuideK(GameObject master)
    {
        UIView view = View("GuideK", master, "Guide", "GuideK", true);
        GameObject go = view.gameObject;
        Add<Canvas>(go);
        GuideViewK guide = Add<GuideViewK>(go);
        EventWiring.AddPersistentListener(Add<Button>(go).onClick, guide, "OnClick");
        guide.Finger = Ui("Finger", go);
        View("Image", guide.Finger, "Guide", "FingerK", true);
        guide.Dialog = View("Dialog", go, "Guide", "DialogK", true).gameObject;
        guide.HeadImg = Image("Head", guide.Dialog);
        guide.NameText = Text("Name", guide.Dialog);
        guide.DesText = Text("Text", guide.Dialog);
        guide.HeadSps = new[] { Sprite() };
    }
}
