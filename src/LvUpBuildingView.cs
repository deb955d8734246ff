/*
 * Fills the building upgrade panel from Doozy game events. On "GoTo LvUpBuilding" it takes the
 * config ID from the sender's building component. That component is BaseCom in scene 1 and
 * BuildingComNew in scene 2. If the sender has neither, it reuses the last shown ID. UpdateUI then
 * writes the texts, icon, price and service, and syncs one item row per entry of the building's
 * childrenlevels, plus one add-a-machine row. Start must run before any message arrives, because
 * items and the icon transforms are created there.
 */
using DG.Tweening;
using Core.Utilities;
using Doozy.Engine;
using PassengerTransportTycoon;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LvUpBuildingView : MonoBehaviour
{
    public Text nameText;
    public Text childNameText;
    public Text desText;
    public Text priceText;
    public Text serviceText;

    public Image iconImage;

    public ScrollRect scroll;
    public GameObject scrollContent;
    public GameObject itemPrefab;
    public GameObject buildNewPrefab;
    /// <summary>
    /// ID of the building last shown; "Update Building UI" redraws it, and it is the fallback when
    /// the event source has no building component.
    /// </summary>
    private int _id;
    /// <summary>
    /// Item rows keyed by child index; keys always run from 0 to Count-1 because rows are added in
    /// index order and trimmed from the highest index down.
    /// </summary>
    private Dictionary<int, LvUpBuildItem> items;
    /// <summary>
    /// The single add-a-machine row, or null when none is shown.
    /// </summary>
    private NewBuildItem newBuildItem;

    private RectTransform priceImgTransform, serviceImgTransform;

    // Start is called before the first frame update
    void Start()
    {
        _id = 0;
        items = new Dictionary<int, LvUpBuildItem>();
        // The price and service icons are found as siblings named "priceImg" and "serviceImg"
        // under each text's parent; ShowPropertyEffect plays its effect on them.
        priceImgTransform = priceText.transform.parent.Find("priceImg").GetComponent<RectTransform>();
        serviceImgTransform = serviceText.transform.parent.Find("serviceImg").GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
        Message.AddListener<GameEventMessage>(OnMessage);
    }

    private void OnDisable()
    {
        Message.RemoveListener<GameEventMessage>(OnMessage);
    }

    /// <summary>
    /// Only subscribed while the object is enabled, so events sent while the panel is inactive are
    /// not seen.
    /// </summary>
    void OnMessage(GameEventMessage message)
    {
        switch (message.EventName)
        {
            case "GoTo LvUpBuilding":
                if (GameConfigNew.CurSceneIndex == 1)
                {
                    BaseCom ce = message.Source.GetComponent<BaseCom>();
                    // -111 is never used, since both branches below overwrite it.
                    int curId = -111;
                    if (ce)
                    {
                        curId = ce.ConfigID;
                    }
                    else
                    {
                        curId = _id;
                    }
                    // Price and service are written here for the resolved ID, and UpdateUI writes
                    // them again for the same ID.
                    priceText.text = Global.serializeNumber(Global.BuildingPrice(curId));
                    serviceText.text = GameDataManager.instance.GetBuildingTotalService(curId).ToString();
                    if (ce)
                    {
                        UpdateUI(ce.ConfigID);
                    }
                    else
                    {
                        UpdateUI(_id);
                    }
                }
                else if (GameConfigNew.CurSceneIndex == 2)
                {
                    BuildingComNew ce = message.Source.GetComponent<BuildingComNew>();
                    int curId = -111;
                    if (ce)
                    {
                        curId = ce.ConfigID;
                    }
                    else
                    {
                        curId = _id;
                    }
                    priceText.text = Global.serializeNumber(Global.BuildingPrice(curId));
                    serviceText.text = GameDataManager.instance.GetBuildingTotalService(curId).ToString();
                    if (ce)
                    {
                        UpdateUI(ce.ConfigID);
                    }
                    else
                    {
                        UpdateUI(_id);
                    }
                }

                break;

            // Redraws the current building, for example after its data changed.
            case "Update Building UI":

                UpdateUI(_id);

                break;
        }
    }
    private void UpdateUI(int id)
    {
        _id = id;
        BuildData buildData = GameConfigManager.instance.GetBuildData(_id);
        nameText.text = buildData.name;
        childNameText.text = buildData.childName;
        desText.text = buildData.des;

        // Loads the icon from Resources at Sprites/BuildIcon/<id>/0.
        iconImage.sprite = Resources.Load<Sprite>("Sprites/BuildIcon/" + id + "/0");
        priceText.text = Global.serializeNumber(Global.BuildingPrice(_id));
        serviceText.text = GameDataManager.instance.GetBuildingTotalService(_id).ToString();

        //================= update child objects
        BuildDomain curBuild = GameDataManager.instance.GetBuildingDomainById(_id);

        // Example: with 5 rows and 3 children, i goes 4 then 3, destroying rows 4 and 3 and
        // leaving rows 0 to 2.
        if (curBuild.childrenlevels.Count < items.Count)
        {
            for (int i = items.Count - 1; i > curBuild.childrenlevels.Count - 1; i--)
            {
                Destroy(items[i].gameObject);
                items.Remove(i);
            }
        }


        // Existing rows are re-initialised with the new building ID, so switching building reuses
        // row objects instead of recreating them.
        for (int i = 0; i < curBuild.childrenlevels.Count; i++)
        {
            if (!items.ContainsKey(i))
            {
                LvUpBuildItem item = Instantiate(itemPrefab, scrollContent.transform).GetComponent<LvUpBuildItem>();
                item.Init(_id, i);
                items.Add(i, item);
            }
            else
            {
                items[i].Init(_id, i);
            }
        }

        // The add row is kept only while the building has fewer children than
        // Config.Building_Machine_Max; once it reaches the cap, the row is destroyed.
        if (curBuild.childrenlevels.Count < Config.Building_Machine_Max)
        {
            if (!newBuildItem)
            {
                GameObject newLvUpBuildItem = Instantiate(buildNewPrefab, scrollContent.transform);
                newBuildItem = newLvUpBuildItem.GetComponent<NewBuildItem>();
                newBuildItem.Init(_id);
            }
            else
            {
                newBuildItem.Init(_id);
            }
        }
        else
        {
            if (newBuildItem)
            {
                Destroy(newBuildItem.gameObject);
                newBuildItem = null;
            }
        }

        //================= update child objects  end!
    }

    public void OnScrollViewStart()
    {
        // 1 is the top of the vertical range, so each open starts scrolled to the top.
        scroll.verticalNormalizedPosition = 1;
        scroll.enabled = true;

        // GetComponentsInChildren without arguments returns only active LegendaryItems under this
        // view.
        LegendaryItem[] legendaryItems = GetComponentsInChildren<LegendaryItem>();
        foreach (LegendaryItem item in legendaryItems)
        {
            item.OnShow();
        }
    }

    public void OnScrollViewStop()
    {
        // Resets to the top and disables scrolling until the next OnScrollViewStart.
        scroll.verticalNormalizedPosition = 1;
        scroll.enabled = false;
    }

    public void ShowPropertyEffect()
    {
        EffectsManager.instance.ShowUICirlceEffect(priceImgTransform);
        EffectsManager.instance.ShowUICirlceEffect(serviceImgTransform);
    }

}
