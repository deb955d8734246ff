/*
 * Scene-switching panel with two toggle tabs, keyunView and newWorldView, each carrying an
 * itemSceneUI card. When a tab is selected and its card is for a scene other than the loaded one,
 * the card is filled from MultiSceneDataManager: saved money and offline earnings if a save
 * exists. Otherwise, on the new-world tab, it shows the unlock price and a buy button that is
 * enabled only when the player can afford it. Btn_Buy_Click shows LoadK's loading view and runs
 * LoadSceneK. LoadSceneK waits for LoadK, caches save data, loads the game scene, switches
 * CurSceneIndex, re-initializes the managers and sets LoadK.canContinue.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Utilities;
using DG.Tweening;
using PassengerTransportTycoon;
using Spine.Unity;
using System.Numerics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MelroNia;

public class Canvas_ChangeSceneUI : MonoBehaviour
{
    public static Canvas_ChangeSceneUI Instance;

    public Button btnClose;
    public Button btnRest;

    public Toggle togky;
    public Toggle togNew;
    public Doozy.Engine.UI.UIView keyunView;
    public Doozy.Engine.UI.UIView newWorldView;

    public Doozy.Engine.UI.UIView rootView;
    public Doozy.Engine.UI.UIView topView;
    public Doozy.Engine.UI.UIView toggleView;

    // Use this for initialization
    void Start()
    {
        // Assigned in Start rather than Awake, so Instance stays null for other scripts until this
        // object's Start has run.
        Instance = this;

        GetComponent<Canvas>().worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        btnClose.onClick.AddListener(() => {
            Hide();
        });

        btnRest.onClick.AddListener(Btn_Rest_Click);

        togky.onValueChanged.AddListener(Btn_KYToggle_Click);
        togNew.onValueChanged.AddListener(Btn_NewToggle_Click);

        // All five views start hidden; Show opens them.
        HideTabs();

        // Each card's sceneName and sceneNum decide which save data its tab reads and when its
        // conditions are hidden.
        ky = keyunView.GetComponent<itemSceneUI>();
        newWorld = newWorldView.GetComponent<itemSceneUI>();
    }

    itemSceneUI ky;
    itemSceneUI newWorld;

    private void Btn_NewToggle_Click(bool isOn)
    {
        if (isOn)
        {
            newWorldView.Show();
            keyunView.Hide();

            // When the card's scene is the one already loaded, no save data is read; only the
            // unlock conditions are hidden.
            if (Application.loadedLevelName != newWorld.sceneName)
            {
                // A null result means MultiSceneDataManager found no save for that scene, so the
                // world is treated as not yet bought.
                SceneUIData sd = MultiSceneDataManager.Instance.GetSceneUIData(newWorld.sceneNum);
                if (sd != null)
                {
                    newWorld.SetHaveMoney(sd.OwnMoneyText, sd.OfflineMoneyText);
                    newWorld.ShowOrHideTiaoJianObj(false);
                }
                else
                {
                    newWorld.ShowOrHideTiaoJianObj(true);

                    // Same price rule as Canvas_BtnSceneUI: twice newCost of facility
                    // Config.LastFacilityID01.
                    BigInteger cost = BigInteger.Parse(SingletonBase<GameConfigManager>.instance.Config.FacilityConfig[Config.LastFacilityID01].newCost);
                    cost *= 2;
                    string str = PassengerTransportTycoon.Global.serializeNumber(cost);
                    newWorld.SetMoneyPay(str);

                    // The button is enabled only when both the money and the facility requirement
                    // are met.
                    if (SingletonBase<GameDataManager>.instance.GetMoney() >= cost && MultiSceneDataManager.Instance.IsScene01UnlockAllFacilities())
                    {
                        newWorld.SetBuyButtonEnable(true);
                    }
                    else
                    {
                        newWorld.SetBuyButtonEnable(false);
                    }
                }
            }
            else
            {
                newWorld.ShowOrHideTiaoJianObj(false);
            }
        }
       
    }

    private void Btn_KYToggle_Click(bool isOn)
    {
        if (isOn)
        {
            keyunView.Show();
            newWorldView.Hide();

            if(Application.loadedLevelName != ky.sceneName)
            {
                // Unlike the new-world tab, a null result here leaves the card unchanged.
                SceneUIData sd = MultiSceneDataManager.Instance.GetSceneUIData(ky.sceneNum);
                if(sd != null)
                {
                    ky.SetHaveMoney(sd.OwnMoneyText.ToString(), sd.OfflineMoneyText);
                    ky.ShowOrHideTiaoJianObj(false);
                }
            }
            else
            {
                ky.ShowOrHideTiaoJianObj(false);
            }

        }
    }

    private void Btn_Rest_Click()
    {
        // All records are deleted and scene index 1 is forced before both managers re-initialize,
        // so they rebuild from empty data before LoadScene starts.
        SingletonBase<GameDataManager>.instance.DeleteAllRecord();
        GameConfigNew.CurSceneIndex = 1;
        SingletonBase<GameConfigManager>.instance.Init();
        SingletonBase<GameDataManager>.instance.Init();
        SceneManager.LoadScene("LoadScene");
    }

    public void Btn_Buy_Click(int sceneNum)
    {
        Debug.Log("  你将要切换到的场景是： " + sceneNum);
        LoadK.Instance.ShowLoad();
        StartCoroutine(LoadSceneK(sceneNum));
    }

    IEnumerator LoadSceneK(int sceneNum)
    {
        // Polls once per frame until LoadK allows the load to start.
        while (LoadK.Instance.canLoadScene3 != true)
        {
            yield return null;
        }

        Debug.Log("开始加载场景");

        // Clears object pools, tells GameDataManager about the switch and caches the other scene's
        // save before the new scene loads.
        MultiSceneDataManager.Instance.InitSceneDomainDatas(sceneNum);

        AsyncOperation ao=null;
        // Scene 1 loads "GameScene"; any other number n loads "GameScene0" + n, for example 2
        // gives "GameScene02".
        if(sceneNum == 1)
        {
            ao = SceneManager.LoadSceneAsync("GameScene");
        }
        else
        {
            ao = SceneManager.LoadSceneAsync("GameScene0" + sceneNum);
        }
        // Waits until the async load reports at least 0.9 progress.
        while(ao.progress < 0.9f )
        {
            yield return null;
        }

        // The index is switched before both Init calls, so they read the new scene's config and
        // data.
        GameConfigNew.CurSceneIndex = sceneNum;

        SingletonBase<GameConfigManager>.instance.Init();
        SingletonBase<GameDataManager>.instance.Init();

        Debug.Log("加载场景over");
        LoadK.Instance.canContinue = true;
    }

    public void Show()
    {
        gameObject.SetActive(true);

        rootView.Show();
        topView.Show();
        toggleView.Show();

        // When both handlers fire, the ky handler runs last, leaving keyunView shown and
        // newWorldView hidden.
        togNew.isOn = true;
        togky.isOn = true;
    }

    public void Hide()
    {
        // Only the views are hidden; the GameObject stays active.
        HideTabs();
    }

    public void HideTabs()
    {
        keyunView.Hide();
        newWorldView.Hide();
        rootView.Hide();
        topView.Hide();
        toggleView.Hide();
    }
}
