/*
 * Shows the double-earnings panel: a progressor tracks the remaining double-earn time in whole
 * intervals, a row of nodes marks the ads watched in the current cycle of three, and a button
 * either grants a one-time free boost or plays a rewarded ad. Start caches the double-earn domain
 * that every later step reads. Each grant goes through AdManager.AddDoubleEarn, and both this
 * progressor and the main menu's progressor are rebuilt alongside it.
 */
using System.Security.Cryptography;
using Core.Utilities;
using DG.Tweening;
using Doozy.Engine;
using Doozy.Engine.Progress;
using Doozy.Engine.UI;
using PassengerTransportTycoon;
using UnityEngine;
using UnityEngine.UI;

public class AdView : MonoBehaviour, RewardAdCallBack
{
    public Progressor progressor;

    public UIButton WatchBtn;
    public UIButton FreeBtn;
    public GameObject[] watchAdNodes;
    private DoubleEarnDomain _deDomain;
    public Text limitDesc;
    private int _isFirst;

    void Start()
    {
        _deDomain = GameDataManager.instance.Domain.doubleEarn;
        resetProgressor(true);
        limitDesc.text = Config.TIP;
    }

    public void OnShow()
    {
        // The PlayerPrefs flag stays 0 until the free boost is taken in WatchAd. Only while it is
        // 0 does task 18 show the free button instead of the watch button.
        _isFirst = PlayerPrefs.GetInt("_isFirstDoubleAd",0);
        Debug.Log("_isFirst:" + _isFirst);
        if (GameDataManager.instance.Domain.newTask.id != 0 && GameDataManager.instance.Domain.newTask.id == 18 &&
            _isFirst == 0)
        {
            FreeBtn.gameObject.SetActive(true);
            WatchBtn.gameObject.SetActive(false);
        } 
        else
        {
            FreeBtn.gameObject.SetActive(false);
            WatchBtn.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Rounds the time up to whole intervals so the bar has room for the current value. With an
    /// interval of 600, a time of 1500 leaves 300, giving 2 + 1 = 3 intervals and a max of 1800. A
    /// time of 1200 divides evenly and gives 1200.
    /// </summary>
    private void resetProgressor(bool isFirst = false)
    {
        float max = _deDomain.time % Config.Double_Earn_Interval > 0
            ? Mathf.Floor(_deDomain.time / Config.Double_Earn_Interval) + 1
            : Mathf.Floor(_deDomain.time / Config.Double_Earn_Interval);

        progressor.SetMax(max * Config.Double_Earn_Interval);
        progressor.SetValue(_deDomain.time);

        if (isFirst)
        {
            for (int i = 0; i < watchAdNodes.Length; i++)
            {
                watchAdNodes[i].SetActive(false);
            }
            // Lights (count - 1) % 3 + 1 nodes, so counts 1, 2 and 3 light one, two and three
            // nodes, and count 4 starts again at one. The array needs at least three entries.
            if (_deDomain.count > 0)
            {
                for (int i = 0; i <= (_deDomain.count - 1) % 3; i++)
                {
                    watchAdNodes[i].SetActive(true);
                }
            }
         
            // A full cycle stays lit for two seconds and is then cleared. With count 0 this branch
            // also runs, but the nodes are already off.
            if (_deDomain.count % 3 == 0)
            {
                for (int i = 0; i < watchAdNodes.Length; i++)
                {
                    int idx = i;
                    var sequence = DOTween.Sequence();
                    sequence.AppendInterval(2f);
                    sequence.AppendCallback(() =>
                    {
                        watchAdNodes[idx].SetActive(false);
                    });
                }                
            }
        }
        else
        {
            for (int i = 0; i < watchAdNodes.Length; i++)
            {
                watchAdNodes[i].SetActive(false);
            }

            if (_deDomain.count > 0)
            {
                for (int i = 0; i <= (_deDomain.count - 1) % 3; i++)
                {
                    watchAdNodes[i].SetActive(true);
                }

                if (_deDomain.count % 3 == 0)
                {
                    for (int i = 0; i < watchAdNodes.Length; i++)
                    {
                        int idx = i;
                        var sequence = DOTween.Sequence();
                        // Here SetDelay holds back the whole sequence, so a completed cycle clears
                        // after one second rather than two.
                        sequence.AppendCallback(() => { watchAdNodes[idx].SetActive(false); });
                        sequence.SetDelay(1f);
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (GetComponent<UIView>().IsHidden)
        {
            return;
        }

        // Once the time reaches zero, the bar is set to 0 a single time; the Value check skips the
        // call on later frames.
        if (_deDomain.time > 0)
        {
            progressor.SetValue(_deDomain.time);
        } 
        else if (progressor.Value != 0)
        {
            progressor.SetValue(0);
        }

        // The watch button follows ad availability every frame, so it cannot be pressed while no
        // rewarded ad is loaded.
        if (AdManager.instance.isRewardLoaded)
        {
            WatchBtn.EnableButton();
        }
        else
        {
            WatchBtn.DisableButton();
        }
    }

    public void WatchAd()
    {
        EffectsManager.instance.ShowUIStarEffect(WatchBtn.RectTransform);

        // The free path stores the flag, so it can be taken only once. It then returns to the
        // MainMenu graph node without showing an ad.
        if (GameDataManager.instance.Domain.newTask.id != 0 && GameDataManager.instance.Domain.newTask.id == 18 &&
            _isFirst == 0)
        {
            _isFirst = 1;
            PlayerPrefs.SetInt("_isFirstDoubleAd", 1);
            Debug.Log("save _isFirst:" + _isFirst);
            resetProgressor();

            AdManager.instance.AddDoubleEarn();
            
            var tView = UIView.GetViews("Transport", "MainMenu")[0]
                .GetComponent<MainMenuView>();
            tView.resetProgressor();
            Doozy.Engine.Nody.GraphController.Get("TransportGraphController").GoToNodeByName("MainMenu");
            return;
        }

        if (Config.DEBUG)
        {
            AdManager.instance.ShowRewardAd(this);
            return;
        }

        if (AdManager.instance.isRewardLoaded)
        {
            AdManager.instance.ShowRewardAd(this);
        }
    }

    /// <summary>
    /// AdManager calls this after a rewarded ad completes. The report sends location 5, type 1,
    /// option 1 and error code 0, and the failure report uses the same location and type.
    /// </summary>
    public void WatchSuccess(int plf, string codeId)
    {
        AdManager.instance.AddDoubleEarn();
        resetProgressor();
        
        NetworkUtil.Instance.PostAD(5, 1, 1, 0, plf, codeId);

        var tView = UIView.GetViews("Transport", "MainMenu")[0]
            .GetComponent<MainMenuView>();
        tView.resetProgressor();
    }

    public void WatchFailed(int opt, int errorCode, int plf, string codeId)
    {
        Debug.Log("广告展示失败");
        NetworkUtil.Instance.PostAD(5, 1, opt, errorCode, plf, codeId);
    }
}
