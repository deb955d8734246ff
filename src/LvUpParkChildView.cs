/*
 * Shows the car park's stats, taken from facility 0: its capacity, cars and people per minute, and
 * the live count of parked cars. Start binds to facility 0, records its three levels and fills the
 * stats. Each visible frame, Update redraws those stats only after a level changes, but rewrites
 * the parked count every frame. The Show*Effect methods pulse the icon beside each stat.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Utilities;
using PassengerTransportTycoon;
using Doozy.Engine;
using Doozy.Engine.UI;

public class LvUpParkChildView : MonoBehaviour
{
    public Text parkCountText;
    public Text parkedText;
    public Text carCountText;
    public Text personCountlText;
    public ParkLvUpItem[] lvUpItems;

    private float _timer;
    private FacilityDomain _data;
    private int _unUpdateLv1;
    private int _unUpdateLv2;
    private int _unUpdateLv3;

    RectTransform parkCountTransform;
    RectTransform carCountTransform;
    RectTransform personCountTransform;

    void Start()
    {
        // Facility 0 is the car park, and this view never binds to another one.
        _data = GameDataManager.instance.GetFacilityById(0);
        _unUpdateLv1 = _data.level_1;
        _unUpdateLv2 = _data.level_2;
        _unUpdateLv3 = _data.level_3;

        // The icons are found by fixed child names under each text's parent, so those children
        // must exist.
        parkCountTransform = parkCountText.transform.parent.Find("tingcheweiimg").GetComponent<RectTransform>();
        carCountTransform = carCountText.transform.parent.Find("cherukouimg").GetComponent<RectTransform>();
        personCountTransform = personCountlText.transform.parent.Find("renliuliangimg").GetComponent<RectTransform>();

        UpdateUI();
    }

    void Update()
    {
        // A hidden view also stops updating the parked count.
        if (GetComponent<UIView>().IsHidden == true)
        {
            return;
        }

        if (_unUpdateLv1 != _data.level_1 || _unUpdateLv2 != _data.level_2 || _unUpdateLv3 != _data.level_3)
        {
            UpdateUI();
            _unUpdateLv1 = _data.level_1;
            _unUpdateLv2 = _data.level_2;
            _unUpdateLv3 = _data.level_3;
        }

        parkedText.text = GameManager.instance.CarParkCount.ToString();
    }

    private void UpdateUI()
    {
        parkCountText.text = Global.ParkCout().ToString();
        carCountText.text = Global.CarPerMinute() + SingletonBase<TextManager>.instance.getString("text_665");
        personCountlText.text = Global.PersonPerMinute() + SingletonBase<TextManager>.instance.getString("text_665");
    }

    public void OnShow()
    {
        GetComponent<UIView>().ViewName = "park_child_view";
        GetComponent<UIView>().Show();
    }

    public void OnHide()
    {
        GetComponent<UIView>().Hide();
        HideItems();
    }

    public void ShowItems()
    {
        for (int i = 0; i < lvUpItems.Length; i++)
        {
            // Each item is given its index as the argument to OnShow.
            lvUpItems[i].OnShow(i);
        }
    }

    public void HideItems()
    {
        foreach (ParkLvUpItem item in lvUpItems)
        {
            item.OnHide();
        }
    }

    public void ShowCarParkCountUIEffect()
    {
        EffectsManager.instance.ShowUICirlceEffect(parkCountTransform);
    }

    public void ShowCarCountUIEffect()
    {
        EffectsManager.instance.ShowUICirlceEffect(carCountTransform);
    }

    public void ShowPersonCountUIEffect()
    {
        EffectsManager.instance.ShowUICirlceEffect(personCountTransform);
    }

}
