/*
 * Presents an offer popup for a VipType reward and reports the result through a Doozy Message.
 * Display resources are looked up by type from the Res array. That array is built into a
 * dictionary in Start, or in Init if Init runs first, keeping the first entry per type. Init sets
 * the title, icon, description, award image and amount. Claiming by rewarded ad, or by paying
 * Config.Ad_Cost_Diamond diamonds, calls GetAward, which hides the popup and sends a CustomMessage
 * with the type and amount; closing sends the same message with -1 as the amount.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Core.Utilities;
using Doozy.Engine;
using Doozy.Engine.UI;
using PassengerTransportTycoon;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Display data for one VipType; title and des are text keys passed to TextManager.
/// </summary>
[Serializable]
public class VipPopRes
{
    public VipType type;
    public Sprite icon;
    public string title;
    public string des;
    public Sprite award;
}
public class Popup_Vip : MonoBehaviour,RewardAdCallBack
{
    public Text TitleText;
    public Image IconImg;
    public Text DesText;
    public Image AwardTypeImg;
    public Text NumText;
    public UIButton WatchBtn;
    public UIButton DiamondBtn;

    private float timer;
    private VipType _curType;
    private BigInteger _awardNum;

    /// <summary>
    /// Payload sent by GetAward and OnClose; a Num of -1 marks a close without a reward.
    /// </summary>
    public class CustomMessage : Message
    {
        public VipType Type;
        public BigInteger Num;

        public CustomMessage(VipType type,BigInteger num)
        {
            Type = type;
            Num = num;
        }
    }



    public VipPopRes[] Res;

    private Dictionary<VipType, VipPopRes> _dic;

    public Text limitDesc;
    void Start()
    {
        _dic = new Dictionary<VipType, VipPopRes>();
        foreach (var pop in Res)
        {
            // Duplicate types in Res are skipped, so the first entry for a type wins.
            if (!_dic.ContainsKey(pop.type))
            {
                _dic.Add(pop.type,pop);
            }
        }

        limitDesc.text = PassengerTransportTycoon.Config.TIP;

    }


    public void Init(VipType type, BigInteger num)
    {
        _curType = type;
        _awardNum = num;
        // Builds the dictionary here when Init runs before Start, since _dic would otherwise still
        // be null.
        if (_dic == null)
        {
            _dic = new Dictionary<VipType, VipPopRes>();
            foreach (var pop in Res)
            {
                if (!_dic.ContainsKey(pop.type))
                {
                    _dic.Add(pop.type,pop);
                }
            }
        }
        // A type missing from Res throws KeyNotFoundException at this lookup.
        TitleText.text = TextManager.instance.getString(_dic[_curType].title);
        IconImg.sprite = _dic[_curType].icon;
        IconImg.SetNativeSize();
        DesText.text = TextManager.instance.getString(_dic[_curType].des);
        AwardTypeImg.sprite = _dic[_curType].award;
        AwardTypeImg.SetNativeSize();
        // CashSpeed shows a fixed localized text instead of a number.
        if (type ==VipType.CashSpeed)
        {
            NumText.text = TextManager.instance.getString("text_695");
        }
        else
        {
            NumText.text = Global.serializeNumber(_awardNum);
        }

    }

    public void OnClose()
    {
        GetComponent<UIPopup>().Hide();
        Message.Send(new CustomMessage(_curType,new BigInteger(-1)));
    }

    public void OnWatchAd()
    {
        
        if (PassengerTransportTycoon.Config.DEBUG)
        {
            GetAward();
            return;
        }
        
        if (AdManager.instance.isRewardLoaded)
        {
            AdManager.instance.ShowRewardAd(this);
        }
    }

    public void OnUseDiamond()
    {
        // The diamond path deducts the configured cost and reports a consumption, then grants the
        // same award as the ad path.
        if (GameDataManager.instance.Domain.currency.diamond >= PassengerTransportTycoon.Config.Ad_Cost_Diamond)
        {
           GameDataManager.instance.AddDiamond(-PassengerTransportTycoon.Config.Ad_Cost_Diamond);
           NetworkUtil.Instance.PostData(NetworkUtil.TYPE_CONSUMPTION, NetworkUtil.OPT_2);


           Debug.Log(11);
               GetAward();
        }
    }

    void Update()
    {
        if (AdManager.instance.isRewardLoaded)
        {
            WatchBtn.EnableButton();
        }
        else
        {
            WatchBtn.DisableButton();
            
        }
    }

    public void GetAward()
    {
        GetComponent<UIPopup>().Hide();
        Message.Send(new CustomMessage(_curType,_awardNum));
    }

    public void WatchSuccess(int plf ,string codeId)
    {
        GetAward();
        // The VipType value is used as the ad report id.
        NetworkUtil.Instance.PostAD((int)_curType, 1, 1, 0,plf,codeId);
    }
    public void WatchFailed(int opt, int errorCode ,int plf,string codeId)
    {
        NetworkUtil.Instance.PostAD((int)_curType, 1, opt, errorCode,plf,codeId);
    }
}
