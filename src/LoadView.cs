/*
 * Loads the game scene in the background while the progress bar climbs one percent per frame
 * toward Unity's reported load progress. Once the bar reaches 90 percent, the scene is allowed to
 * activate. Start also sends two NetworkUtil posts, with the ad config call passing its result to
 * initTopon. It sets orientation and logos the same way LoadDoneView does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Doozy.Engine.Progress;
using Core.Utilities;

public class LoadView : MonoBehaviour
{
    /// <summary>
    /// 进度条
    /// </summary>
    public Progressor progressor;
    /// <summary>
    /// 版本
    /// </summary>
    public Text versionText;

    public GameObject logo_en;
    public GameObject logo_cn;
    public GameObject logo_cn_ipad;
    public GameObject logo_en_ipad;

    /// <summary>
    /// 广点通对象
    /// </summary>
    private AndroidJavaObject mGDTRewardVideo;
    /// <summary>
    /// 当前百分比数
    /// </summary>
    int number;
    /// <summary>
    /// 需要达到的百分比数
    /// </summary>
    int targetNumber;

    void Start()
    {
        StartCoroutine(LoadAsyncScene());
        versionText.text = "v" + Application.version;

        NetworkUtil.Instance.PostAdConfig((isCheck) =>
        {
            initTopon(isCheck);
        });
        setOption();
        NetworkUtil.Instance.PostStart();
    }

    private void initTopon(bool isCheck)
    {
    }

    /// <summary>
    /// 设置竖屏或横屏
    /// </summary>
    private void setOption()
    {
        // 根据屏幕对角线尺寸判断是否为平板
        double screenInches = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
        // A diagonal of 7 inches or more gives landscape with the tablet logo; anything smaller
        // gives locked portrait.
        if (screenInches >= 7f)
        {
            Debug.Log("安卓平板");
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToPortrait = false;
            if (TextManager.instance.language == "cn")
            {
                logo_cn_ipad.SetActive(true);
            }
            else
            {
                logo_en_ipad.SetActive(true);
            }
        }
        else
        {
            Debug.Log("安卓手机");
            if (TextManager.instance.language == "cn")
            {
                logo_cn.SetActive(true);
            }
            else
            {
                logo_en.SetActive(true);
            }
            Screen.orientation = ScreenOrientation.Portrait;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToPortrait = false;
        }
    }

    /// <summary>
    /// 异步加载场景
    /// </summary>
    IEnumerator LoadAsyncScene()
    {
        GameConfigNew.CurSceneIndex = GameDataManager.instance.GetScene01ID();
        Debug.Log("curSceneID = " + GameConfigNew.CurSceneIndex);
        AsyncOperation asyncLoad;
        // Scene index 2 loads GameScene02, while 1 and any other value load GameScene.
        if (GameConfigNew.CurSceneIndex == 1)
        {
            asyncLoad = SceneManager.LoadSceneAsync("GameScene");
        }
        else if (GameConfigNew.CurSceneIndex == 2)
        {
            asyncLoad = SceneManager.LoadSceneAsync("GameScene02");
        }
        else
        {
            asyncLoad = SceneManager.LoadSceneAsync("GameScene");
        }
        // With activation held off, Unity stops reporting progress at 0.9, so the loop below ends
        // there and the scene waits until the last line allows it.
        asyncLoad.allowSceneActivation = false;
        while (asyncLoad.progress < 0.9f)
        {
            //进度条百分比，需要达到这个百分比数
            targetNumber = (int)((asyncLoad.progress * 100));
            // Progress is truncated to whole percent, so 0.456 gives 45, and number then steps up
            // one per frame to match it. Dividing by 100f hands the bar a fraction rather than an
            // integer 0.
            while (number < targetNumber)
            {
                //百分比+1
                number++;
                //进度条+1
                progressor.SetValue(number / 100f);
                yield return new WaitForSeconds(0f);
            }
            yield return null;
        }
        //进度条百分比为90
        targetNumber = 90;
        // Fills any gap below 90 before activation, since the loop above can exit with number
        // short of 90.
        while (number < targetNumber)
        {
            //百分比+1
            number++;
            //进度条+1
            progressor.SetValue(number / 100f);
            yield return new WaitForSeconds(0f);
        }
        asyncLoad.allowSceneActivation = true;
    }
}
