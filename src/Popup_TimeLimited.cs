/*
 * Shows the current time-limited task and lets the player claim its reward. Init has to run before
 * the first Update. It reads the task state from GameDataManager and the config by id, then fills
 * the time left, description, progress bar, reward icon and amount. The claim buttons are enabled
 * only once value reaches the target. Update calls updateUI every frame to refresh the timer and
 * progress, and closes the popup when time runs out with the task unmet. GetAward grants money or
 * diamonds times a multiplier, ends the task and hides the popup; the ad path grants triple.
 */
using Core.Utilities;
using Doozy.Engine.Progress;
using Doozy.Engine.UI;
using PassengerTransportTycoon;
using UnityEngine;
using UnityEngine.UI;

public class Popup_TimeLimited : MonoBehaviour,RewardAdCallBack
{
    public Text TimeText;
    public Text TaskText;
    public Progressor Progressor;
    public GameObject AwardGO;
    public UIButton GetAwardBtn;
    public UIButton AdAwardBtn;
    
    /// <summary>
    /// Children of AwardGO, looked up once in Awake: the money icon, the diamond icon, and the
    /// amount text.
    /// </summary>
    private Transform _moneyImage;
    private Transform _diamondImage;
    private Text _awardText;

    private TimeLimitedDomain _domain;
    private TimeLimitedTaskData _config;
    void Awake()
    {
        _moneyImage = AwardGO.transform.Find("Image1");
        _diamondImage = AwardGO.transform.Find("Image2");
        _awardText = AwardGO.transform.Find("Text").GetComponent<Text>();
    }
    
    void Start()
    {
        
    }
    void Update()
    {
        updateUI();
    }

    public void OnClose()
    {
        GetComponent<UIPopup>().Hide();
    }

    public void Init()
    {
        _domain = GameDataManager.instance.Domain.timeLimited;
        _config = GameConfigManager.instance.GetTimeLimitedTaskById(_domain.id);
        


        TimeText.text = Global.TimeFormatNoWord((long)_domain.timeLeft);
        // The config description is a format string that receives the target computed from the
        // task id and targetBase.
        TaskText.text = string.Format(_config.des, Global.GetTimeLimitedTargetValue(_domain.id, _config.targetBase));

        

        Progressor.SetMax(Global.GetTimeLimitedTargetValue(_domain.id, _config.targetBase));
        Progressor.SetValue(_domain.value);

        Debug.Log("_domain.value:" + _domain.value );
        
        // Both claim buttons stay disabled until progress meets the target.
        if (_domain.value < Global.GetTimeLimitedTargetValue(_domain.id, _config.targetBase))
        {
            GetAwardBtn.DisableButton();
            AdAwardBtn.DisableButton();
        }
        else
        {
            GetAwardBtn.EnableButton();
            AdAwardBtn.EnableButton();
        }

        // awardType 0 means money, shown in serialized number form; any other value shows the
        // diamond icon and a plain number.
        if (_config.awardType == 0)
        {
            _moneyImage.gameObject.SetActive(true);
            _diamondImage.gameObject.SetActive(false);
            _awardText.text = Global.serializeNumber(Global.GetTimeLimitedAward(_domain.id, _config.awardBase));
        }
        else
        {
            _moneyImage.gameObject.SetActive(false);
            _diamondImage.gameObject.SetActive(true);
            _awardText.text = Global.GetTimeLimitedAward(_domain.id, _config.awardBase).ToString();
        }
    }

    void updateUI()
    {
        TimeText.text = Global.TimeFormatNoWord((long)_domain.timeLeft);
        Progressor.SetValue( _domain.value);
        if (_domain.value < Global.GetTimeLimitedTargetValue(_domain.id, _config.targetBase))
        {
            GetAwardBtn.DisableButton();
            AdAwardBtn.DisableButton();
            // An unmet task whose timer has run out closes the popup.
            if (_domain.timeLeft <= 0)
            {
                GetComponent<UIPopup>().Hide();
            }
        }
        else
        {
            GetAwardBtn.EnableButton();
            // Once the target is met, the plain claim is always available, but the ad claim also
            // needs a loaded rewarded ad.
            if (AdManager.instance.isRewardLoaded)
            {
                AdAwardBtn.EnableButton();
            }

            else
            {
                AdAwardBtn.DisableButton();

            }
        }
    }

    public void GetAward(int mul=1)
    {
        if (_config.awardType == 0)
        {
            EffectsManager.instance.SpawnBoomAward(BoomAwardType.Money);
            GameDataManager.instance.AddMoney(Global.GetTimeLimitedAward(_domain.id, _config.awardBase) * mul, false, true);
        }
        else if (_config.awardType == 1)
        {
            EffectsManager.instance.SpawnBoomAward(BoomAwardType.Diamond);
            // The diamond award is cast to int before multiplying, so 10 diamonds with mul 3 gives
            // 30.
            GameDataManager.instance.AddDiamond((int)Global.GetTimeLimitedAward(_domain.id, _config.awardBase) * mul);
        }

        // The task ends after any award type, including values other than 0 and 1, which credit
        // nothing.
        GameDataManager.instance.EndTimeLimitedTask();
        GetComponent<UIPopup>().Hide();
    }

    public void WatchAd()
    {
        
        if (PassengerTransportTycoon.Config.DEBUG)
        {
            GetAward(3);
            return;
        }
        
        if (AdManager.instance.isRewardLoaded)
        {
            AdManager.instance.ShowRewardAd(this);
        }
    }

    public void WatchSuccess(int plf,string codeId)
    {
        GetAward(3);
        // Ad results from this popup are reported under id 201.
        NetworkUtil.Instance.PostAD(201, 1, 1, 0, plf,codeId);
        AdManager.SendUmengEvent("TimeLimited_WatchSuccess");
    }
    public void WatchFailed(int opt, int errorCode,int plf,string codeId)
    {
        Debug.Log("播放失败");
        NetworkUtil.Instance.PostAD(201, 1, opt, errorCode, plf,codeId);
    }
}
