/*
 * Drives the top bar with the button that opens the scene-selection panel, and starts the guide
 * that points a finger at that button. Update shows the top view once no tutorial is running.
 * While the saved flag isGuidSceneNoOver1 is set and isGuidShowed is not, Update also polls
 * IsCanShowBtnChange. That method schedules ShowGuidScene with Invoke only after LoadK reports
 * isGetOffline. If the offline popup is still open, it sets needCheckOffline instead, and Update
 * schedules the guide once the popup closes.
 */
using Core.Utilities;
using DG.Tweening;
using PassengerTransportTycoon;
using Spine.Unity;
using System.Numerics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Canvas_BtnSceneUI : MonoBehaviour
{
    public static Canvas_BtnSceneUI Instance;
    public Doozy.Engine.UI.UIView topView;

    /// <summary>
    /// Set the first time the top view is shown after the tutorial ends; after that Update stops
    /// hiding or showing it.
    /// </summary>
    bool isShowed;

    public Button btnNewScene;

    /// <summary>
    /// Becomes true once IsCanShowBtnChange has acted with isGetOffline set, which stops Update
    /// from polling it again.
    /// </summary>
    [HideInInspector]
    bool canOpenSceneGuid;
    /// <summary>
    /// Set when the guide is due while LoadK.isShowOffline is true; Update then schedules the guide
    /// after that flag turns false.
    /// </summary>
    bool needCheckOffline;
    /// <summary>
    /// Keeps the direct path in IsCanShowBtnChange from scheduling ShowGuidScene more than once.
    /// </summary>
    bool callOver;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // A GameObject named UICamera must exist in the loaded scene for this lookup to succeed.
        GetComponent<Canvas>().worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();

        canOpenSceneGuid = false;
        needCheckOffline = false;
        callOver = false;

        // With isLoadDone true, the Update poll can pass. With isGetOffline reset to false,
        // IsCanShowBtnChange takes no action until that flag is set to true again.
        LoadK.Instance.isLoadDone = true;
        LoadK.Instance.isGetOffline = false;

        btnNewScene.onClick.AddListener(() => {
            Canvas_ChangeSceneUI2.InstanceK.ShowScenePanel();
        });
     }

    // Update is called once per frame
    void Update()
    {
        if (!isShowed)
        {
            // The top bar is hidden on every frame in which the tutorial still runs.
            if (PassengerTransportTycoon.Global.isGuideRuning(true))
            {
                topView.Hide();
            }
            else
            {
                topView.Show();
                isShowed = true;
            }
        }

        if(canOpenSceneGuid == false &&
            SingletonBase<GameDataManager>.instance.Domain.isGuidSceneNoOver1 == true &&
            LoadK.Instance.isLoadDone &&
            SingletonBase<GameDataManager>.instance.Domain.isGuidShowed == false)
        {
            IsCanShowBtnChange();
        }

        // Checked every frame; the flag is cleared as soon as the 0.5 s Invoke is queued, so the
        // guide is scheduled once.
        if (needCheckOffline && LoadK.Instance.isShowOffline == false)
        {
            Invoke("ShowGuidScene", 0.5f);
            needCheckOffline = false;
        }
    }

    void ShowGuidScene()
    {
        // Both branches do the same setup and differ only in the localization key passed to
        // ShowGuidK, which depends on whether GameScene is the loaded map.
        if (Canvas_ChangeSceneUI2.InstanceK.isFirstMap)
        {
            SingletonBase<GameDataManager>.instance.Domain.isGuidShowed = true;
            GuideViewK.InstanceK.FingerPointObj(btnNewScene.transform);
            GuideViewK.InstanceK.canShowSceneChange = true;
            GuideViewK.InstanceK.canMoveFinger = true;
            GuideViewK.InstanceK.ShowGuidK("text_200003");
        }
        else
        {
            SingletonBase<GameDataManager>.instance.Domain.isGuidShowed = true;
            GuideViewK.InstanceK.FingerPointObj(btnNewScene.transform);
            GuideViewK.InstanceK.canShowSceneChange = true;
            GuideViewK.InstanceK.canMoveFinger = true;
            GuideViewK.InstanceK.ShowGuidK("text_200005");
        }

    }

    public void IsCanShowBtnChange()
    {
        // The price is twice newCost of the facility at Config.LastFacilityID01; for example,
        // newCost "1500" gives 3000.
        BigInteger cost = BigInteger.Parse(SingletonBase<GameConfigManager>.instance.Config.FacilityConfig[Config.LastFacilityID01].newCost);
        cost *= 2;
        string str = PassengerTransportTycoon.Global.serializeNumber(cost);

        // Scene 1 path: the guide waits until IsScene01UnlockAllFacilities is true (that facility
        // is unlocked) and the player holds at least the doubled price.
        if (MultiSceneDataManager.Instance.IsScene01UnlockAllFacilities() && SingletonBase<GameDataManager>.instance.GetMoney() >= cost && 
            GameConfigNew.CurSceneIndex == 1 && LoadK.Instance.isGuidSceneNoOver1 == true)
        {
            // Canvas_ChangeSceneUI2.ShowScenePanel needs this flag before it points the guide at
            // the buy button in GameScene.
            LoadK.Instance.isEnoughShow = true;
            if (LoadK.Instance.isGetOffline == true)
            {
                if (!LoadK.Instance.isShowOffline)
                {
                    if (callOver == false)
                    {
                        callOver = true;
                        Invoke("ShowGuidScene", 3f);
                    }
                }
                else
                {
                    needCheckOffline = true;
                }

                canOpenSceneGuid = true;
            }
        }

        // Scene 2 path: there is no money or facility check, and the guide is scheduled after 0.5
        // s instead of 3 s.
        if (GameConfigNew.CurSceneIndex == 2 && LoadK.Instance.isGuidSceneNoOver1 == true)
        {
            if (LoadK.Instance.isGetOffline == true)
            {
                if (!LoadK.Instance.isShowOffline)
                {
                    if (callOver == false)
                    {
                        callOver = true;
                        Invoke("ShowGuidScene", 0.5f);
                    }
                }
                else
                {
                    needCheckOffline = true;
                }

                canOpenSceneGuid = true;
            }
        }
    }

    public void Show()
    {
        topView.Show();
    }

    public void Hide()
    {
        topView.Hide();
    }
}
