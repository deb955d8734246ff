/*
 * Fills one facility's info card from the saved facility state and the facility config, both
 * fetched by `_id`. `Init` stores the id and draws the card, and `OnShow` redraws it with current
 * data. `updateUI` also compares this facility's earnings with every other unlocked facility to
 * decide whether the "best" or "lowest" badge is shown.
 */
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using Core.Utilities;
using PassengerTransportTycoon;

public class FacilityInfoItem : MonoBehaviour
{
    public Text levelText;
    public Image iconImage;
    public Text nameText;
    public Text priceText;
    public Text earnText;
    public Text seatPerMText;
    public GameObject lowestGO;
    public GameObject bestGO;

    /// <summary>
    /// Facility id set by `Init`; `updateUI` needs it set first, because every lookup uses it.
    /// </summary>
    int _id;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Init(int id)
    {
        _id = id;
        updateUI();
    }

    public void OnShow()
    {
        updateUI();
    }

    void updateUI()
    {
        FacilityDomain domain = GameDataManager.instance.GetFacilityById(_id);
        FacilityData data = GameConfigManager.instance.GetFacilityById(_id);

        levelText.text = domain.level_1.ToString();
        iconImage.sprite = Resources.Load<Sprite>("Sprites/FacilityChildren/child_" + _id + "/icon");
        nameText.text = data.name;
        priceText.text = Global.serializeNumber(Global.FacilityPrice(_id));
        //每分钟金钱
        earnText.text = Global.serializeNumber(Global.FacilityEarnPerS(_id) * 60) + TextManager.instance.getString("text_665");
        //每分钟客流量
        
		if (Global.isStation(_id))
			seatPerMText.text = System.Math.Round(Global.FacilitySeatPerS(_id) * 60, 1) + TextManager.instance.getString("text_665");
		//电梯--抖机灵
		else if (_id == 3)
			seatPerMText.text = System.Math.Round((60 / Global.FacilityInterval(_id)) * GameDataManager.instance.GetFacilityById(_id).level_2, 1) + TextManager.instance.getString("text_665");
		else
			seatPerMText.text = System.Math.Round(60 / Global.FacilityInterval(_id), 1) + TextManager.instance.getString("text_665");
        // Both badges start visible, and each is hidden as soon as one other unlocked facility
        // earns more (best) or less (lowest). With earnings 5, 10 and 20, the card for 10 hides
        // both badges and the card for 20 keeps only best.
        lowestGO.SetActive(true);
        bestGO.SetActive(true);
        for (int i = 0; i < GameDataManager.instance.Domain.facilities.Length; i++)
        {
            FacilityDomain fd = GameDataManager.instance.Domain.facilities[i];
            if(fd.isLock == false && fd.id != _id)
            {
                BigInteger earn = Global.FacilityEarnPerS(fd.id);
                if (earn > Global.FacilityEarnPerS(_id))
                {
                    bestGO.SetActive(false);
                }
                if(earn < Global.FacilityEarnPerS(_id))
                {
                    lowestGO.SetActive(false);
                }
            }
        }
        // Both badges stay on only when no other unlocked facility earns a different amount, for
        // example when this is the only unlocked one. In that case only best is kept.
        if(lowestGO.activeSelf && bestGO.activeSelf)
        {
            lowestGO.SetActive(false);
        }
    }
}
