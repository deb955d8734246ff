/*
 * Opens the management panel on a requested tab in response to graph events. OnMessage accepts
 * only the Facility, Propaganda and Property "GoTo" events that carry a non-null Source. It hides
 * every tab and the panel, then shows the panel and the matching tab with its toggle on.
 */
using UnityEngine;
using Doozy.Engine;
using Doozy.Engine.Nody;
using Doozy.Engine.UI;

public class ManagementView : MonoBehaviour
{
    [SerializeField]
    public UIToggle facilityToggle;

    [SerializeField]
    public UIToggle propagandaToggle;

    [SerializeField]
    public UIToggle propertyToggle;

    [SerializeField]
    public UIView facilityView;

    [SerializeField]
    public UIView propagandaView;

    [SerializeField]
    public UIView propertyView;

    // Start is called before the first frame update
    void Start()
    {

    }

    private void OnEnable()
    {
        Message.AddListener<GameEventMessage>(OnMessage);
    }

    private void OnDisable()
    {
        Message.RemoveListener<GameEventMessage>(OnMessage);
    }

    private void OnMessage(GameEventMessage message)
    {
        if (message == null)
            return;
        // Events sent without a source object are ignored, so only senders that pass a GameObject,
        // such as the main menu's Facility and Propaganda shortcuts, open this panel.
        if (message.Source == null)
            return;
        if (message.EventName != "GoTo Facility" && message.EventName != "GoTo Propaganda" && message.EventName != "GoTo Property")
            return;

        HideTabs();
        // HideTabs also hides the panel; a tab opens inside it.
        GetComponent<UIView>().Show(false);
        switch (message.EventName)
        {
            case "GoTo Facility":
                // The tab's OnShow runs before its view is shown, and its toggle is switched on to
                // match.
                facilityView.GetComponent<FacilityView>().OnShow();
                facilityView.Show(false);
                facilityToggle.ToggleOn();
                break;

            case "GoTo Propaganda":
                propagandaView.GetComponent<PropagandaView>().OnShow();
                propagandaView.Show(false);
                propagandaToggle.ToggleOn();
                break;

            case "GoTo Property":
                propertyView.GetComponent<PropertyView>().OnShow();
                propertyView.Show(false);
                propertyToggle.ToggleOn();
                break;
        }
    }

    /// <summary>
    /// Turns every tab view and toggle off and hides the panel, leaving no tab selected until one
    /// is shown again.
    /// </summary>
    public void HideTabs()
    {
        facilityView.Hide(false);
        propagandaView.Hide(false);
        propertyView.Hide(false);
        facilityToggle.ToggleOff();
        propagandaToggle.ToggleOff();
        propertyToggle.ToggleOff();
        GetComponent<UIView>().Hide(false);
    }
}
