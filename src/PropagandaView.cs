/*
 * Presents the campaigns from PropagandaConfig. The selected entry's price is facility earnings
 * per second times its newCost, and StartPropaganda pays that price and hands an extended duration
 * to GameDataManager. Update then follows the stored timeLeft every frame, driving the progress
 * bar and countdown, and brings back the buy button once time runs out. The static isWorking flag
 * exposes whether a campaign is running.
 */
using UnityEngine;
using Doozy.Engine.Progress;
using Doozy.Engine.UI;
using Core.Utilities;
using PassengerTransportTycoon;
using UnityEngine.UI;
using System.Numerics;

public class PropagandaView : MonoBehaviour
{
    /// <summary>
    /// Set true on every frame a campaign runs and cleared only on the frame the running label is
    /// swapped back; all instances share it.
    /// </summary>
    [System.NonSerialized]
    public static bool isWorking = false;
    public Text titleText;
    public Text addText;
    public Text durationText;
    public Progressor timeBarPro;
    public UIButton button;
    public GameObject runnigText;

    public Text timeLeftText;
    PropagandaData[] _config;
    int _index;
    BigInteger _cost;

    void Start()
    {
        if (_config == null)
        {
            _config = GameConfigManager.instance.Config.PropagandaConfig;
        }

        _index = 0;
        // The price scales with income: 50 per second with newCost "120" gives 6000.
        _cost = GameDataManager.instance.GetFacilityEarnTotalPerS();
        _cost *= BigInteger.Parse(_config[_index].newCost);
        titleText.text = _config[_index].name;
        // add is a fraction shown as a percentage, so 0.25 prints as 25%.
        addText.text = "<color=#67BE18>" + _config[_index].add * 100 + "%</color> " + TextManager.instance.getString("text_688");

        durationText.text = Global.TimeFormatColor(_config[_index].duration, "#67BE18");

        // Zeroing the bar first keeps it empty unless a campaign is running.
        timeBarPro.SetMax(0);
        timeBarPro.SetValue(0);
        if (GameDataManager.instance.GetMoney() >= _cost)
        {
            button.EnableButton();
        }
        else
        {
            button.DisableButton();
        }
        button.SetLabelText(Global.serializeNumber(_cost));

        // If a campaign is already running on entry, the button is hidden and the bar is sized so
        // that the remaining time fills it proportionally.
        if (GameDataManager.instance.Domain.propaganda.timeLeft > 0)
        {
            button.gameObject.SetActive(false);
            runnigText.SetActive(true);
            // The running campaign's full length, as StartPropaganda set it.
            timeBarPro.SetMax(GameConfigManager.instance.GetPropagandaById(GameDataManager.instance.Domain.propaganda.id).duration
                + GameConfigManager.instance.GetLegendaryDataById(8).valueBase * GameDataManager.instance.GetLegendaryDomainById(8).lv * 60);
        }
        else
        {
            button.gameObject.SetActive(true);
            runnigText.SetActive(false);
        }
        timeLeftText.text = Global.TimeFormat(Mathf.FloorToInt(GameDataManager.instance.Domain.propaganda.timeLeft));
    }

    /// <summary>
    /// Selecting a tab re-prices and relabels the panel for that entry; before Start has loaded the
    /// config, it does nothing.
    /// </summary>
    public void OnToggle(int index)
    {
        if (_config == null)
        {
            return;
        }
        _index = index;
        _cost = GameDataManager.instance.GetFacilityEarnTotalPerS();
        _cost *= BigInteger.Parse(_config[_index].newCost);
        titleText.text = _config[_index].name;
        addText.text = "<color=#ADEE20>" + _config[_index].add * 100 + "%</color> " + TextManager.instance.getString("text_688");

        button.SetLabelText(Global.serializeNumber(_cost));
        if (GameDataManager.instance.GetMoney() >= _cost)
        {
            button.EnableButton();
        }
        else
        {
            button.DisableButton();
        }

        durationText.text = Global.TimeFormatColor(_config[_index].duration, "#ADEE20");
        if (GameDataManager.instance.Domain.propaganda.timeLeft > 0)
        {
            button.gameObject.SetActive(false);
            runnigText.SetActive(true);
        }
        else
        {
            button.gameObject.SetActive(true);
            runnigText.SetActive(false);
        }

    }

    /// <summary>
    /// The base duration is extended by valueBase times the level of the legendary entry with id 8,
    /// counted in minutes: a base of 600 s with valueBase 2 and level 3 gives 600 + 2*3*60 = 960 s.
    /// The bar starts full and counts down in Update.
    /// </summary>
    public void StartPropaganda()
    {
        if (GameDataManager.instance.GetMoney() >= _cost)
        {

            GameDataManager.instance.AddMoney(-_cost);
            int duration = GameConfigManager.instance.GetPropagandaById(_config[_index].id).duration;
            LegendaryData data = GameConfigManager.instance.GetLegendaryDataById(8);
            LegendaryDomain domain = GameDataManager.instance.GetLegendaryDomainById(8);
            duration += data.valueBase * domain.lv * 60;
            timeBarPro.SetMax(duration);
            timeBarPro.SetValue(duration);
            GameDataManager.instance.StartPropaganda(_config[_index].id, duration);
            button.gameObject.SetActive(false);
            runnigText.SetActive(true);
        }

    }

    /// <summary>
    /// Re-applies the current tab so that price and button state reflect money gained while the
    /// panel was hidden.
    /// </summary>
    public void OnShow()
    {
        if (_config != null)
        {
            OnToggle(_index);
        }
    }
    void Update()
    {

        if (GameDataManager.instance.Domain.propaganda.timeLeft > 0)
        {
            isWorking = true;
            timeBarPro.SetValue(GameDataManager.instance.Domain.propaganda.timeLeft);
            timeLeftText.text = Global.TimeFormat(Mathf.FloorToInt(GameDataManager.instance.Domain.propaganda.timeLeft));
        }
        else
        {
            // Because this checks runnigText, the swap back happens once, on the first frame after
            // time runs out.
            if (runnigText.activeSelf)
            {
                isWorking = false;
                button.gameObject.SetActive(true);
                runnigText.SetActive(false);

            }
        }
    }
}
