/*
 * Offers the player money earned while away. Start sets the base award to half of
 * Global.GetOfflineMoney for the stored offline interval, then fills the amount, elapsed time, tip
 * and maximum offline time texts. The player can claim by spending 20 diamonds for double, or
 * through a rewarded ad for triple (granted directly when Config.DEBUG is set). Update keeps each
 * button enabled only while its condition holds. Disabling the popup clears
 * LoadK.Instance.isShowOffline.
 */
using System.Numerics;
using Core.Utilities;
using Doozy.Engine.UI;
using PassengerTransportTycoon;
using UnityEngine;
using UnityEngine.UI;

public class Popup_Offline : MonoBehaviour, RewardAdCallBack
{
    public Text offLineMoneyText;
    public Text desText;
    public Text maxOfflineTime;
    public UIButton AdGetButton;
    public UIButton DiamondButton;

    public Text limitDesc;

    private BigInteger _willAwardNum = new BigInteger(0);
    private int _diamondCost = 20;
    void Start()
    {
        // The base award is half the computed offline money, so 1000 yields 500; each claim path
        // multiplies this value.
        _willAwardNum = ((Global.GetOfflineMoney(GameDataManager.instance.OfflineInterval) / new BigInteger(2)));
        offLineMoneyText.text = Global.serializeNumber(_willAwardNum);

        desText.text = TextManager.instance.getString("text_660") + " <color=red>" + Global.TimeFormat(GameDataManager.instance.OfflineInterval) + "</color>";

        limitDesc.text = PassengerTransportTycoon.Config.TIP;
        // Extra offline hours are converted to seconds so they can be added to the configured
        // maximum; 2 hours gives 7200.
        var exTotalOfflineTime=GameDataManager.instance.GetTotalOfflineTime()*60*60;
        
        maxOfflineTime.text=TextManager.instance.getString("text_100034")+Global.TimeFormat((long)exTotalOfflineTime+PassengerTransportTycoon.Config.Offline_Award_MaxTime);
    }
    
    void Update()
    {
        if (AdManager.instance.isRewardLoaded)
        {
            AdGetButton.EnableButton();
        }
        else
        {
            AdGetButton.DisableButton();
            
        }

        if (GameDataManager.instance.Domain.currency.diamond >= _diamondCost)
        {
            DiamondButton.EnableButton();
        }
        else
        {
            DiamondButton.DisableButton();
        }
    }

    public void costDiamond()
    {
        // The balance is checked again at click time, because the button state is only refreshed
        // in Update.
        if (GameDataManager.instance.Domain.currency.diamond >= _diamondCost)
        {
            GameDataManager.instance.AddDiamond(-_diamondCost);
            NetworkUtil.Instance.PostData(NetworkUtil.TYPE_CONSUMPTION, NetworkUtil.OPT_1);
            getEarnMoney(2);
        }
    }
    public void WatchAd()
    {
      
        
        if (PassengerTransportTycoon.Config.DEBUG)
        {
            getEarnMoney(3);
            return;
        }
        
        if (AdManager.instance.isRewardLoaded)
        {
            AdManager.instance.ShowRewardAd(this);
        }
    }
    /// <summary>
    /// Spawns the money effect, credits _willAwardNum times mul, and hides the popup. For example,
    /// mul 3 on 500 credits 1500.
    /// </summary>
    public void getEarnMoney(int mul=1)
    {
        EffectsManager.instance.SpawnBoomAward(BoomAwardType.Money);
        GameDataManager.instance.AddMoney(_willAwardNum * mul, false, false);
        GetComponent<UIPopup>().Hide();
    }

    public void WatchSuccess(int plf, string codeId)
    {
        getEarnMoney(3);
        NetworkUtil.Instance.PostAD(4, 1, 1, 0, plf, codeId);
    }

    public void WatchFailed(int opt, int errorCode, int plf, string codeId)
    {
        Debug.Log("播放失败");
        NetworkUtil.Instance.PostAD(4, 1, opt, errorCode, plf, codeId);
    }

    private void OnDisable()
    {
        LoadK.Instance.isShowOffline = false;
    }
    
    
}
