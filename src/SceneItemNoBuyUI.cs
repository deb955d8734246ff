/*
 * Shows a scene that can be bought, with its cost and unlock condition, and buys it when the
 * button is clicked. UpdateUI fills the texts and then calls CanBuy. CanBuy sets the cost text and
 * enables the button only when the player has enough money and the first scene has all its
 * facilities unlocked. Otherwise the button is disabled and its image gets the gray material.
 */
using Core.Utilities;
using PassengerTransportTycoon;
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;

public class SceneItemNoBuyUI : MonoBehaviour
{
    public Text title;
    public Text des;
    public Text shouyiT;
    public Text shouyiVal;
    public Text buyBtnName;
    public Text costVal;
    public Text jieshuoTiaojian;
    public Text feichaun;
    public Button btnBuy;
    public Image imgBtn;
    public Material grayMat;

    int buyNum = 2;
    // Start is called before the first frame update
    void Start()
    {
        this.btnBuy.onClick.AddListener(Btn_Buy_Click);
    }
    public void Btn_Buy_Click()
    {
        // The price is twice the newCost of the facility at Config.LastFacilityID01, parsed as a
        // BigInteger; for example, a newCost of "500" gives 1000. CanBuy computes the same value,
        // so both must change together.
        var need = BigInteger.Parse(SingletonBase<GameConfigManager>.instance.Config.FacilityConfig[Config.LastFacilityID01].newCost);
        need *= 2;
        // The money is subtracted by adding the negated price.
        SingletonBase<GameDataManager>.instance.AddMoney(-need, false, true);
        LoadK.Instance.isLoadDone = false;
        Canvas_ChangeSceneUI2.InstanceK.isFirstMap = false;
        Canvas_ChangeSceneUI2.InstanceK.isBuy = true;
        Canvas_ChangeSceneUI2.InstanceK.Btn_Buy_Click(this.buyNum);

        
    }
    public void UpdateUI(SceneChangeData data)
    {

        this.title.text = data.title;
        this.des.text = data.des;
        this.shouyiT.text = data.shouyiT;
        this.shouyiVal.text = data.shouyiVal;
        this.buyBtnName.text = data.youAreHereBtn;
        this.jieshuoTiaojian.text = SingletonBase<TextManager>.instance.getString("text_200002");
        this.feichaun.text = "建造"+ MultiSceneDataManager.Instance.GetUnlockNeedBuild(this.buyNum);
        CanBuy();
    }

    private void CanBuy()
    {
        var need = BigInteger.Parse(SingletonBase<GameConfigManager>.instance.Config.FacilityConfig[Config.LastFacilityID01].newCost);
        need *= 2;
        this.costVal.text = Global.serializeNumber(need);
        if (SingletonBase<GameDataManager>.instance.GetMoney() >= need 
            && MultiSceneDataManager.Instance.IsScene01UnlockAllFacilities())
        {
            btnBuy.enabled = true;
            imgBtn.material = null;
        }
        else
        {
            btnBuy.enabled = false;
            imgBtn.material = grayMat;
        }
    }
}
