/*
 * Runs one of three car-park upgrade rows, all on facility id 0. OnShow stores the row index,
 * reads the matching level, prices it through UpdateUI and shows the view. Update enables the
 * button by money and swaps it for MaxLvText at the row's cap. OnClick plays effects and then buys
 * a level when money strictly exceeds the cost.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Utilities;
using Doozy.Engine.UI;
using PassengerTransportTycoon;
using Doozy.Engine;
using System.Numerics;
public class ParkLvUpItem : MonoBehaviour
{
    public UIButton button;
    BigInteger _cost;
    int _idx;
    int _level;

    float _timer;

    public GameObject MaxLvText;
    private LvUpParkChildView lvUpParkChildView;
    void Start()
    {
        this.button.OnClick.OnTrigger.Event.AddListener(() =>
        {
            this.OnClick();
        });
        
        // The grandparent must carry LvUpParkChildView for the effect calls in OnClick.
        lvUpParkChildView = transform.parent.parent.GetComponent<LvUpParkChildView>();
    }

    void Update()
    {
        if (GetComponent<UIView>() && GetComponent<UIView>().IsHidden)
        {
            return;
        }
        // Money must strictly exceed _cost; equal money leaves the button disabled.
        if (GameDataManager.instance.GetMoney() > _cost)
        {
            button.EnableButton();
        }
        else {
            button.DisableButton();
        }

        // Once hidden at the cap the button is inactive, so this check stops running and nothing
        // here shows the button again.
        if (button.gameObject.activeSelf)
        {
            if (_idx == 0)
            {
                if (_level >= Config.Park_Max_Level1)
                {
                    button.DisableButton();
                    button.gameObject.SetActive(false);
                    MaxLvText.SetActive(true);
                    return;
                }
            }
            else if (_idx == 1)
            {

                if (_level >= Config.Park_Max_Level2)
                {
                    button.DisableButton();
                    button.gameObject.SetActive(false);
                    MaxLvText.SetActive(true);
                    return;
                }

            }
            else if (_idx == 2)
            {
                if (_level >= Config.Park_Max_Level3)
                {
                    button.DisableButton();
                    button.gameObject.SetActive(false);
                    MaxLvText.SetActive(true);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Each row has its own parameterless cost formula in Global; the result is stored and shown as
    /// the label.
    /// </summary>
    private void UpdateUI()
    {

        if (_idx == 0)
        {
            _cost = Global.ParkCountUpCost();
            button.SetLabelText(Global.serializeNumber(_cost));
        }
        else if (_idx == 1)
        {
            _cost = Global.ParkCarUpCost();
            button.SetLabelText(Global.serializeNumber(_cost));

        }
        else if (_idx == 2)
        {
            _cost = Global.ParkPersonUpCost();
            button.SetLabelText(Global.serializeNumber(_cost));
        }

    }

    internal void OnShow(int idx)
    {
        _idx = idx;

        FacilityDomain facilityDomain = GameDataManager.instance.GetFacilityById(0);
        if (_idx == 0)
        {
            _level = facilityDomain.level_1;
        }
        else if (_idx == 1)
        {
            _level = facilityDomain.level_2;
        }
        else if (_idx == 2)
        {
            _level = facilityDomain.level_3;
        }
        UpdateUI();
        // The name depends only on the row, so row 1 gives "park_child_item_1".
        GetComponent<UIView>().ViewName = "park_child_item_" + idx;
        GetComponent<UIView>().Show(false);

    }

    void OnClick()
    {
        FacilityDomain facilityDomain = GameDataManager.instance.GetFacilityById(0);
        if (_idx == 0 && _level >= Config.Park_Max_Level1)
        {
            return;
        }
        else if (_idx == 1 && _level >= Config.Park_Max_Level2)
        {
            return;
        }
        else if (_idx == 2 && _level >= Config.Park_Max_Level3)
        {
            return;
        }
        //特效
        EffectsManager.instance.ShowUIStarEffect(button.RectTransform);
        if (_idx == 0)
        {
            lvUpParkChildView.ShowCarParkCountUIEffect();
        }
        else if (_idx == 1)
        {
            lvUpParkChildView.ShowCarCountUIEffect();
        }
        else if (_idx == 2)
        {
            lvUpParkChildView.ShowPersonCountUIEffect();
        }
        
        if (GameDataManager.instance.GetMoney() > _cost)
        {
            //数据
            GameDataManager.instance.AddMoney(-_cost);
            GameDataManager.instance.LvUpFacilityById(0, _idx);
            // The local level is raised, then the shared "LvUpFacility_0" event is sent and
            // UpdateUI reprices for the next level.
            _level++;
            GameEventMessage.SendEvent("LvUpFacility_" + 0);
            UpdateUI();
        }

    }
  

    internal void OnHide()
    {
        GetComponent<UIView>().Hide(false);
    }
}
