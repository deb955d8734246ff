/*
 * Runs the last stretch of the progress bar. The bar starts at 90 percent and Update adds 20
 * points per second, so it reaches 100 after half a second. It then sets
 * GameManager.instance.isLoadDone and destroys this object. Start also picks the orientation and
 * logo from the screen size and language.
 */
using UnityEngine;
using Doozy.Engine.Progress;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Core.Utilities;

public class LoadDoneView : MonoBehaviour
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
    /// 进度百分比
    /// </summary>
    private float number;

    void Start()
    {
        //进度条值为90
        number = 90;
        progressor.SetValue(number / 100);
        // Integer division, so a 1920-pixel-high screen gives a 38-pixel drag threshold.
        EventSystem.current.pixelDragThreshold = Screen.height / 50;
        versionText.text = "v" + Application.version;

        setOption();
    }
    /// <summary>
    /// 设置竖屏或横屏
    /// </summary>
    protected void setOption()
    {
        // 根据屏幕对角线尺寸判断是否为平板
        double screenInches = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
        // The diagonal in inches is the pixel diagonal divided by dpi. For example, 1080x1920 at
        // 440 dpi gives about 2203 / 440, roughly 5 inches, so the phone branch runs. Tablets may
        // rotate between both landscape sides, while phones are locked to portrait.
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
    /// 每帧增加进度
    /// </summary>
    void Update()
    {
        number += Time.deltaTime * 20;
        progressor.SetValue(number / 100);
        if (number >= 100)
        {
            GameManager.instance.isLoadDone = true;
            Destroy(this.gameObject);
        }
    }
}
