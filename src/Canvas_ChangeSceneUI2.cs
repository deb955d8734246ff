/*
 * Builds and runs the scene-selection panel, which persists across scene loads. ShowScenePanel
 * destroys the previous cards, then instantiates card prefabs under parentObj. The order depends
 * on whether GameScene is loaded and whether scene 2 has save data, and UpdateUI fills each card
 * by its component type. If the scene-switch guide is pending, ShowScenePanel points GuideViewK's
 * finger at a button on one of those cards. Because it picks the card by its index in objList, the
 * instantiation order matters. Btn_Buy_Click waits for LoadK, loads the target scene,
 * re-initializes the managers, hides this panel and sets LoadK.canContinue.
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

public class Canvas_ChangeSceneUI2 : MonoBehaviour
{
    public static Canvas_ChangeSceneUI2 InstanceK;

    public Text txtTitle;
    public Transform parentObj;
    public GameObject selObj;
    public GameObject noBuyObj;
    public GameObject buyedObj;
    public GameObject lockObj;
    public GameObject splitObj;
    /// <summary>
    /// True when GameDataManager already holds a domain for scene 2; recomputed on each
    /// ShowScenePanel.
    /// </summary>
    public bool isBuy;

    /// <summary>
    /// Recomputed in ShowScenePanel from the loaded scene name. Canvas_BtnSceneUI.ShowGuidScene
    /// reads it to choose its text key, so before the first panel opening it reads as true.
    /// </summary>
    public bool isFirstMap = true;
    [HideInInspector]
    public List<GameObject> objList = new List<GameObject>();
    public Sprite keyunPic;
    public Sprite xinShijiePic;
    public Sprite lockPic;

    public Button btnClose;

    public Doozy.Engine.UI.UIView topView3;
    public Doozy.Engine.UI.UIView downView3;
    public Doozy.Engine.UI.UIView bgView3;

    private void Awake()
    {
        InstanceK = this;
        // Because this object survives scene loads, the LoadSceneK coroutine started on it keeps
        // running across the scene change, and InstanceK stays valid in the new scene.
        DontDestroyOnLoad(this.gameObject);

        btnClose.onClick.AddListener(() => {
            Hide();
        });
    }

    public void Btn_Buy_Click(int sceneNum)
    {
        LoadK.Instance.ShowLoad();
        StartCoroutine(LoadSceneK(sceneNum));
    }

    IEnumerator LoadSceneK(int sceneNum)
    {
        while (LoadK.Instance.canLoadScene3 != true)
        {
            yield return null;
        }

        Debug.Log("开始加载场景");

        MultiSceneDataManager.Instance.InitSceneDomainDatas(sceneNum);

        AsyncOperation ao = null;
        if (sceneNum == 1)
        {
            ao = SceneManager.LoadSceneAsync("GameScene");
        }
        else
        {
            ao = SceneManager.LoadSceneAsync("GameScene0" + sceneNum);
        }
        while (ao.progress < 0.9f)
        {
            yield return null;
        }

        GameConfigNew.CurSceneIndex = sceneNum;

        SingletonBase<GameConfigManager>.instance.Init();
        SingletonBase<GameDataManager>.instance.Init();

        Debug.Log("加载场景over");
        // The panel is hidden only after both managers have re-initialized for the new scene.
        Hide();
        LoadK.Instance.canContinue = true;
    }

    void Update()
    {

    }

    public void ShowScenePanel()
    {
        // Looked up again on every opening, because each loaded scene brings its own UICamera
        // object.
        GetComponent<Canvas>().worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();

        Show();

        // Destroy takes effect at the end of the frame; clearing the list right away keeps old
        // cards out of the new layout.
        if (objList.Count > 0)
        {
            foreach (GameObject go in objList)
            {
                Destroy(go);
            }
        }
        objList.Clear();

        if (Application.loadedLevelName != "GameScene")
        {
            isFirstMap = false;
        }
        else
        {
            isFirstMap = true;
        }

        if (SingletonBase<GameDataManager>.instance.IsSceneDomainExist(2))
        {
            isBuy = true;
        }
        else
        {
            isBuy = false;
        }

        // Resulting objList order: in GameScene not bought, [sel, noBuy, lock, split]; in
        // GameScene bought, [sel, buyed, lock, split]; elsewhere, [buyed, sel, lock, split].
        if (isFirstMap)
        {
            GameObject selItem = Instantiate(selObj, parentObj);
            objList.Add(selItem);

            if (isBuy == false)
            {
                GameObject noBuyItem = Instantiate(noBuyObj, parentObj);
                objList.Add(noBuyItem);
            }
            else
            {
                GameObject buyedItem = Instantiate(buyedObj, parentObj);
                objList.Add(buyedItem);
            }
        }
        else
        {
            GameObject buyedItem = Instantiate(buyedObj, parentObj);
            objList.Add(buyedItem);

            GameObject selItem = Instantiate(selObj, parentObj);
            objList.Add(selItem);
        }

        GameObject lockItem = Instantiate(lockObj, parentObj);
        objList.Add(lockItem);

        GameObject splitItem = Instantiate(splitObj, parentObj);
        objList.Add(splitItem);

        // Cards are filled before the guide step below looks up their buttons.
        UpdateUI();

        if (isFirstMap)
        {
            // In GameScene the guide also needs isEnoughShow, which Canvas_BtnSceneUI sets once
            // the purchase conditions are met.
            if (LoadK.Instance.isGuidSceneNoOver1 && LoadK.Instance.isEnoughShow == true)
            {
                // Cleared first, so this guide step runs at most once per time the flag is set.
                LoadK.Instance.isGuidSceneNoOver1 = false;
                string mess = "";
                GuideViewK.InstanceK.canShowSceneChange = false;
                Transform target = null;
                // With scene index 1, objList[1] is the noBuy card when scene 2 is unbought;
                // otherwise objList[0] is checked for a buyed card's go button.
                if (GameConfigNew.CurSceneIndex == 1)
                {
                    if (objList[1].GetComponent<SceneItemNoBuyUI>() != null)
                    {
                        target = objList[1].GetComponent<SceneItemNoBuyUI>().btnBuy.transform;
                        mess = "text_200004";
                        GuideViewK.InstanceK.canBuyBtn = true;
                    }
                }
                else
                {
                    if (objList[0].GetComponent<SceneItemBuyedUI>() != null)
                    {
                        target = objList[0].GetComponent<SceneItemBuyedUI>().btnGoto.transform;
                        mess = "text_200006";
                        GuideViewK.InstanceK.canGotoBtn = true;
                    }
                }

                // World 2 already bought: no buy button to point at, the guide ends.
                if (target == null)
                {
                    // Hides the whole guide overlay instead of pointing the finger.
                    GuideViewK.InstanceK.HideGuidK();
                    return;
                }
                GuideViewK.InstanceK.canMoveFinger = true;
                GuideViewK.InstanceK.FingerPointObj(target.transform);
                GuideViewK.InstanceK.ShowGuidK(mess);
            }
        }
        else
        {
            // Outside GameScene only the pending flag is needed; here objList[0] is the bought
            // card for scene 1, whose go button is targeted when the index is not 1.
            if (LoadK.Instance.isGuidSceneNoOver1)
            {
                LoadK.Instance.isGuidSceneNoOver1 = false;
                string mess = "";
                GuideViewK.InstanceK.canShowSceneChange = false;
                Transform target =null;
                if (GameConfigNew.CurSceneIndex == 1)
                {
                    if (objList[1].GetComponent<SceneItemNoBuyUI>() != null)
                    {
                        target = objList[1].GetComponent<SceneItemNoBuyUI>().btnBuy.transform;
                        mess = "text_200004";
                        GuideViewK.InstanceK.canBuyBtn = true;
                    }
                }
                else
                {
                    if (objList[0].GetComponent<SceneItemBuyedUI>() != null)
                    {
                        target = objList[0].GetComponent<SceneItemBuyedUI>().btnGoto.transform;
                        mess = "text_200006";
                        GuideViewK.InstanceK.canGotoBtn = true;
                    }
                }

                GuideViewK.InstanceK.canMoveFinger = true;
                GuideViewK.InstanceK.FingerPointObj(target.transform);
                GuideViewK.InstanceK.ShowGuidK(mess);
            }
        }
    }

    /// <summary>
    /// Dispatches on the card's component; the split item has none of these components and keeps
    /// its prefab content.
    /// </summary>
    void UpdateUI()
    {
        foreach(GameObject item in objList)
        {
            if(item.GetComponent<SceneItemSelUI>())
            {
                DealSelItem(item);
            }
            else if (item.GetComponent<SceneItemNoBuyUI>())
            {
                DealNoBuyItem(item);
            }
            else if (item.GetComponent<SceneItemBuyedUI>())
            {
                DealBuyedItem(item);
            }
            else if (item.GetComponent<SceneItemLockUI>())
            {
                DealLockItem(item);
            }
        }
    }

    public void Show()
    {
        bgView3.Show();
        topView3.Show();
        downView3.Show();
    }

    /// <summary>
    /// Hides the same three views that Show opens; the cards stay until the next ShowScenePanel.
    /// </summary>
    public void Hide()
    {
        topView3.Hide();
        downView3.Hide();
        bgView3.Hide();
    }

    /// <summary>
    /// The lock card always gets the same fixed title and description.
    /// </summary>
    void DealLockItem(GameObject item)
    {
        SceneChangeData scd = default(SceneChangeData);
        scd.title = "奇幻大陆";
        scd.des = "探索未知新世界";

        item.GetComponent<SceneItemLockUI>().UpdateUI(scd);
    }

    /// <summary>
    /// Outside GameScene, the bought card describes scene 1 (gotoNum 1, keyunPic); in GameScene, it
    /// describes scene 2 (gotoNum 2, xinShijiePic).
    /// </summary>
    void DealBuyedItem(GameObject item)
    {
        SceneChangeData scd = default(SceneChangeData);
        if (isFirstMap == false)
        {
            scd.title = "云木村.客运中心";
            scd.des = "一种轻松、方便的假日旅游车型";
            scd.shouyiT = "收益";
            scd.shouyiVal = "X1";
            scd.picBuyed = keyunPic;
            scd.haveMoney = "123.45B";
            scd.getMoney = "789.32B";
            scd.lixain = "离线收益";
            scd.btnGoto = "前 往";
            scd.gotoNum = 1;
        }
        else
        {
            scd.title = "沙海镇.客运中心";
            scd.des = "环抱大自然荒野的魅力同舒适旅程结合在一起";
            scd.shouyiT = "收益";
            scd.shouyiVal = "X5";
            scd.picBuyed = xinShijiePic;
            scd.haveMoney = "123.45B";
            scd.getMoney = "789.32B";
            scd.lixain = "离线收益";
            scd.btnGoto = "前 往";
            scd.gotoNum = 2;
        }

        item.GetComponent<SceneItemBuyedUI>().UpdateUI(scd);
    }

    /// <summary>
    /// Texts, sprite and price string are fixed literals, not read from config.
    /// </summary>
    void DealNoBuyItem(GameObject item)
    {
        SceneChangeData scd = default(SceneChangeData);
        scd.title = "沙海镇.客运中心";
        scd.des = "环抱大自然荒野的魅力同舒适旅程结合在一起";
        scd.shouyiT = "收益";
        scd.shouyiVal = "X5";
        scd.pic = lockPic;
        scd.youAreHereBtn = "购  买";
        scd.jiesuoTiaoJian = "解锁条件：";
        scd.feichaun = "建造飞船";
        scd.buyCostVal = "999.129Quadint";

        item.GetComponent<SceneItemNoBuyUI>().UpdateUI(scd);
    }

    /// <summary>
    /// The selected card describes the map currently loaded: keyunPic in GameScene, xinShijiePic
    /// elsewhere.
    /// </summary>
    void DealSelItem(GameObject item)
    {
        SceneChangeData scd = default(SceneChangeData);

        if (isFirstMap)
        {
            scd.title = "云木村.客运中心";
            scd.des = "一种轻松、方便的假日旅游车型";
            scd.shouyiT = "收益";
            scd.shouyiVal = "X1";
            scd.youAreHereBtn = "你在这里";
            scd.pic = keyunPic;
        }
        else
        {
            scd.title = "沙海镇.客运中心";
            scd.des = "环抱大自然荒野的魅力同舒适旅程结合在一起";
            scd.shouyiT = "收益";
            scd.shouyiVal = "X5";
            scd.youAreHereBtn = "你在这里";
            scd.pic = xinShijiePic;
        }
        
        item.GetComponent<SceneItemSelUI>().UpdateUI(scd);
    }
}
