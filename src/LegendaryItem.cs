/*
 * Shows one legendary upgrade: its title, icon, level bar, effect text and diamond price. It
 * levels the upgrade up either by paying diamonds or through a rewarded ad. `Init` must run first,
 * since it caches the config (`_data`) and saved state (`_domain`) used by everything else. Ad
 * results come back through the `RewardAdCallBack` methods, which level up and report the outcome.
 * `Update` and `updateUI` both keep the two buttons usable only below max level, with enough
 * diamonds or a loaded ad.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Utilities;
using Doozy.Engine.Progress;
using PassengerTransportTycoon;

public class LegendaryItem : MonoBehaviour, RewardAdCallBack
{
    public Text title;
    public Image Icon;
    public Text level;
    public Progressor progressor;
    public Text des;
    public Text diamondCost;
    public Button diamondBtn;
    public Button freeBtn;


    LegendaryData _data;
    LegendaryDomain _domain;

    public void Init(int id)
    {

        
        _data = GameConfigManager.instance.GetLegendaryDataById(id);
        _domain = GameDataManager.instance.GetLegendaryDomainById(id);
        title.text = TextManager.instance.getString(_data.title);
        Icon.sprite = Resources.Load<Sprite>("Sprites/LegendaryItem/" + id);
        // The progress bar's maximum is the max level, so `updateUI` can set its value straight
        // from the level.
        progressor.SetMax(_data.maxLv);
        updateUI();
    }

    /// <summary>
    /// Price grows linearly with level: with `costBase` 10, `costAdd` 5 and level 2, it costs 10 +
    /// 2·5 = 20. When diamonds are short, nothing happens.
    /// </summary>
    public void LvUpByCost()
    {
        int cost = _data.costBase + _domain.lv * _data.costAdd;
        if(GameDataManager.instance.Domain.currency.diamond >= cost)
        {
            GameDataManager.instance.AddDiamond(-cost);
            GameDataManager.instance.LvUpLegendaryById(_data.id);

            updateUI();
        }
    }

    public void LvUpByVedio()
    {
    
        // Debug builds grant the level immediately and skip the ad entirely.
        if (Config.DEBUG)
        {
            GameDataManager.instance.LvUpLegendaryById(_data.id);
            updateUI();
            return;
        }


        // When no ad is loaded, the call does nothing. The level-up itself happens later in
        // `WatchSuccess`, and only when the ad was shown via this object.
        if (AdManager.instance.isRewardLoaded)
            AdManager.instance.ShowRewardAd(this);
    }

    public void WatchFailed(int opt, int errorCode,int plf,string codeId)
	{
        
        Debug.Log("广告展示失败");
		// Reports the failure under id 100 plus the legendary id, with the ad network's option,
		// error code, platform and code id.
		NetworkUtil.Instance.PostAD(100 + _data.id, 1, opt, errorCode, plf, codeId);
	}

	public void WatchSuccess(int plf,string codeId)
    {
        GameDataManager.instance.LvUpLegendaryById(_data.id);
        updateUI();
		// Success is reported under the same 100-plus-id key as failures, with option 1 and error
		// code 0.
		NetworkUtil.Instance.PostAD(100 + _data.id, 1, 1, 0, plf, codeId);
		AdManager.SendUmengEvent("Legendary_WatchSuccess");
    }


    // Update is called once per frame
    void Update()
    {
        // Re-evaluates the buttons every frame, because the diamond balance and ad availability
        // can change while the item is on screen.
        if(_domain.lv >= _data.maxLv)
        {
            diamondBtn.interactable = false;
            freeBtn.interactable = false;
            return;
        }

        if(GameDataManager.instance.GetDiamond() < _data.costBase + _domain.lv * _data.costAdd)
        {
            diamondBtn.interactable = false;
        }
        else
        {
            diamondBtn.interactable = true;
        }

        if (AdManager.instance.isRewardLoaded)
        {
            freeBtn.interactable = true;
        }
        else
        {
            freeBtn.interactable = false;
        }
    }

    public void OnShow()
    {

        updateUI();
    }

    void updateUI()
    {
        level.text = _domain.lv.ToString();
        progressor.SetValue(_domain.lv);
        // Below max, the text previews the next level's value after a prefix string. With
        // `valueBase` 2 at level 3, that shows 2·4 = 8. At max, it shows the current value 2·3 = 6
        // without the prefix.
        if (_domain.lv < _data.maxLv)
        {
            des.text = TextManager.instance.getString("text_935") + string.Format(TextManager.instance.getString(_data.des), _data.valueBase * (_domain.lv + 1));
        }
        else
        {
            des.text = string.Format(TextManager.instance.getString(_data.des), _data.valueBase * _domain.lv);
        }

        diamondCost.text = (_data.costBase + _domain.lv * _data.costAdd).ToString();

        if (_domain.lv >= _data.maxLv)
        {
            diamondBtn.interactable = false;
            freeBtn.interactable = false;
            return;
        }

        if (GameDataManager.instance.GetDiamond() < _data.costBase + _domain.lv * _data.costAdd)
        {
            diamondBtn.interactable = false;
        }
        else
        {
            diamondBtn.interactable = true;
        }

        if (AdManager.instance.isRewardLoaded)
        {
            freeBtn.interactable = true;
        }
        else
        {
            freeBtn.interactable = false;
        }
    }
}
