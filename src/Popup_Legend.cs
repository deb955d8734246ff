/*
 * Drives a legend popup where each row tracks rewarded-video views toward a target count.
 * RefreshList reads GameDataManager.instance.Domain.legends and, for every entry in itemList, sets
 * progress, labels and income text. Once watchVideoCount reaches totalCount, it swaps the row's
 * video button for a completed image. OnAdClick records the row and requests a rewarded ad with
 * this object as the callback; WatchSuccess then increments that row's count, saves, reports and
 * refreshes, while WatchFailed only reports. The UI lists are indexed in parallel with legends, so
 * each must be at least as long as itemList.
 */
using System;
using System.Collections.Generic;
using Core.Utilities;
using Doozy.Engine;
using Doozy.Engine.Progress;
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

public class Popup_Legend : MonoBehaviour,RewardAdCallBack
{
    public List<Progressor> itemList;
    public List<UIButton> videoButtonList;
    public List<Image> enoughButtonList;
    public List<Text> labelList;
    public List<Text> incomeList;
    
    public Text totalEarnTxt;

    public Text totalOfflineTxt;

    public ScrollRect scroll;
    // Start is called before the first frame update
    void Start()
    {
        RefreshList();
        totalEarnTxt.text =String.Format(TextManager.instance.getString("text_100023"),GameDataManager.instance.GetTotalEarn());
        SetTotalOffline();
        scroll.content.localPosition = Vector2.zero;
    }

    
    #region 按钮事件

    void SetTotalOffline()
    {
        // Dividing by 60 twice turns the configured maximum from seconds into hours; for example,
        // 7200 becomes 2.
        var maxHour = PassengerTransportTycoon.Config.Offline_Award_MaxTime / 60 / 60;
        
        // When extra offline hours exist they are appended to the base as "base+extra", so 2 and 3
        // format as "2+3".
        if (GameDataManager.instance.GetTotalOfflineTime() > 0)
            totalOfflineTxt.text = String.Format(TextManager.instance.getString("text_100012"),maxHour + "+" +GameDataManager.instance.GetTotalOfflineTime());
        else
        {
            totalOfflineTxt.text = String.Format(TextManager.instance.getString("text_100012"),maxHour);

        }
    }
    
    
    void RefreshList()
    {
        for (var i=0;i<itemList.Count;i++)
        {
            var dm=GameDataManager.instance.Domain.legends[i];
            // The fraction of the target already watched; 3 of 5 gives 0.6, which is shown on the
            // progressor and as "3/5".
            var progress = (float)dm.watchVideoCount / (float) dm.totalCount;
            if (progress >= 1)
            {
                 hideVideoButton(i);
                 // A completed entry of type 2 sends UnlockVip on every refresh for as long as it
                 // stays complete.
                 if (dm.type == 2)
                 {
                   GameEventMessage.SendEvent("UnlockVip");
                 }
            }
            else
            {
                showVideoButton(i); 
                            
            }
            labelList[i].text =  String.Format(TextManager.instance.getString("text_100016"),dm.totalCount);
            itemList[i].SetValue(progress); 
            itemList[i].transform.Find("Text").GetComponent<Text>().text=dm.watchVideoCount+"/"+dm.totalCount;
            // Type 1 uses one localized income template, and every other type uses another.
            if (dm.type == 1)
            {
                incomeList[i].text =  String.Format(TextManager.instance.getString("text_100015"),dm.earn);

            }
            else
            {
                incomeList[i].text =   String.Format(TextManager.instance.getString("text_100026"),dm.earn);
            }
        }
    }

    void hideVideoButton(int index)
    {
        
        videoButtonList[index].gameObject.SetActive(false);
        enoughButtonList[index].gameObject.SetActive(true);
        //update 策划一旦达成目标解锁就给了我就行
        GameDataManager.instance.Domain.legends[index].isGet =true;
        // Saving here happens on each refresh of a completed row, not only the first time it
        // completes.
        GameDataManager.instance.SaveData(false);
    }
    void showVideoButton(int index)
    {
        
        videoButtonList[index ].gameObject.SetActive(true);
        enoughButtonList[index ].gameObject.SetActive(false);
    }
    
    public void OnClose()
    {
        GetComponent<UIPopup>().Hide();
    }

    private int _curIndex;
    public void OnAdClick(int index)
    {
        // Stored so the later success or failure callback knows which row the ad belonged to.
        _curIndex = index;
        AdManager.instance.ShowRewardAd(this);
        
    }
    
    #endregion

    public void WatchSuccess(int plf ,string codeId)
    {
        GameDataManager.instance.Domain.legends[_curIndex].watchVideoCount += 1;
        GameDataManager.instance.SaveData(false);
        // The ad report id is 301 plus the row index, so row 2 reports 303.
        NetworkUtil.Instance.PostAD(301 + _curIndex, 1, 1, 0, plf ,codeId);
        RefreshList();
    }
    public void WatchFailed(int opt, int errorCode ,int plf,string codeId)
    {
        NetworkUtil.Instance.PostAD(301+_curIndex, 1, opt, errorCode, plf, codeId);
    }

    private float _updateTimer;

    void Update()
    {
        // Limits the button and text refresh to about once per second instead of every frame.
        _updateTimer += Time.deltaTime;
        if (_updateTimer >= 1.0f)
        {
            _updateTimer = 0;
            if (AdManager.instance.isRewardLoaded)
            {
                for (int i = 0; i < videoButtonList.Count; i++)
                {
                    videoButtonList[i].EnableButton();
                }
            }
            else
            {
                for (int i = 0; i < videoButtonList.Count; i++)
                {
                    videoButtonList[i].DisableButton();
                }
            }
            totalEarnTxt.text =String.Format(TextManager.instance.getString("text_100023"),GameDataManager.instance.GetTotalEarn());
            SetTotalOffline();
        }
    }
}
