/*
 * Represents one list entry for building another machine under a building. Init stores the
 * building id, sets the cost from the building's current child count and draws the entry. A click
 * checks money, spends the cost, builds, sends two events and redraws. Update keeps the button
 * enabled only while money covers the cost. Once the child count reaches
 * Config.Building_Machine_Max, the entry destroys itself on its next redraw.
 */
using UnityEngine;
using Core.Utilities;
using PassengerTransportTycoon;
using System.Linq;
using UnityEngine.UI;
using System.Numerics;
using Doozy.Engine.UI;
using Doozy.Engine;

public class NewBuildItem : MonoBehaviour
{
    public Text idText;

    public Image iconImage;

    public Text titleText;

    public Text desText;

    public UIButton buildBtn;

    private int _parentId;

    private BigInteger _lvUpCost;

    void Start()
    {
        updateUI();
    }

    private void updateUI()
    {
        BuildDomain domain = SingletonBase<GameDataManager>.instance.GetBuildingDomainById(_parentId);
        BuildData data = SingletonBase<GameConfigManager>.instance.GetBuildData(_parentId);
        // At the machine cap the entry removes itself instead of drawing.
        if(domain.childrenlevels.Count >= Config.Building_Machine_Max)
        {
            Destroy(this.gameObject);
            return;
        }
        iconImage.sprite = Resources.Load<Sprite>("Sprites/BuildIcon/" + _parentId + "/" + 0);
        titleText.text = SingletonBase<TextManager>.instance.getString("text_687") + data.childName;
        desText.text = SingletonBase<GameConfigManager>.instance.GetBuildData(_parentId).newChildDes;
        // Shows the number of the machine to be built: with 2 children it reads "3".
        idText.text =  (domain.childrenlevels.Count + 1).ToString();
        buildBtn.SetLabelText(Global.serializeNumber(_lvUpCost));
        //防止被半透明遮罩遮住
        transform.SetAsLastSibling();
    }

    public void Init(int parentId)
    {
        _parentId = parentId;
        _lvUpCost = GetBuildCost();
        updateUI();

        //新手指 
        if (Global.isGuideRuning(false))
        {
            // Registers the build button with the guide under key 23 for building 0 and key 28 for
            // building 1, replacing any earlier entry.
            if(_parentId == 0)
            {
                //建设建筑里的第一栋建筑
                if (GuideManager.instance.FingerGoDic.ContainsKey(23) == false)
                {
                    GuideManager.instance.FingerGoDic.Add(23, buildBtn.gameObject);
                }
                else
                {
                    GuideManager.instance.FingerGoDic[23] = buildBtn.gameObject;
                }
            }else if(_parentId == 1)
            {
                //建设建筑里的第二栋建筑
                if (GuideManager.instance.FingerGoDic.ContainsKey(28) == false)
                {
                    GuideManager.instance.FingerGoDic.Add(28, buildBtn.gameObject);
                }
                else
                {
                    GuideManager.instance.FingerGoDic[28] = buildBtn.gameObject;
                }
            }
        }
    }

    /// <summary>
    /// The money check guards against clicks that arrive while Update still has the button enabled.
    /// The cost comes from Init and is not recomputed here.
    /// </summary>
    public void OnBuildBtnClick()
    {
        if (SingletonBase<GameDataManager>.instance.GetMoney() >= _lvUpCost)
        {
            SingletonBase<GameDataManager>.instance.AddMoney(-_lvUpCost, false, true);
            SingletonBase<GameDataManager>.instance.BuildNewBuildingById(_parentId);
            // The general event and the per-building event let other views refresh after the
            // build.
            GameEventMessage.SendEvent("Update Building UI");
            GameEventMessage.SendEvent("LvUpBuilding_" + _parentId);
            updateUI();
        }
    }

    /// <summary>
    /// The cost depends on how many children the building already has: 1 gives 10000 and 5 gives
    /// 150000000. Any other count, including 0, gives 0.
    /// </summary>
    private BigInteger GetBuildCost()
    {
        BuildDomain domain = SingletonBase<GameDataManager>.instance.GetBuildingDomainById(_parentId);

        switch (domain.childrenlevels.Count)
        {
            case 1:
                return 10000;
            case 2:
                return 150000;
            case 3:
                return 3000000;
            case 4:
                return 60000000;
            case 5:
                return 150000000;
        }
        return 0;
    }

    /// <summary>
    /// Checked every frame, so the button follows the money balance as it changes.
    /// </summary>
    void Update()
    {
        if (SingletonBase<GameDataManager>.instance.GetMoney() < _lvUpCost)
        {
            buildBtn.DisableButton();
        }
        else
        {
            buildBtn.EnableButton();
        }
    }


}
