/*
 * Shows a scene that is already bought and sends the player to it when its button is pressed.
 * UpdateUI copies the texts and the bought picture from a SceneChangeData and stores its gotoNum.
 * Btn_Goto_Click later reads that value, so UpdateUI must run before a click for the button to go
 * to the right scene.
 */
using Core.Utilities;
using PassengerTransportTycoon;
using UnityEngine;
using UnityEngine.UI;

public class SceneItemBuyedUI : MonoBehaviour
{
    public Image pic;
    public Text title;
    public Text des;
    public Text shouyiT;
    public Text shouyiVal;
    public Text btnGotoName;
    public Button btnGoto;
    public Text haveMoney;
    public Text getMoney;

    int gotoNum = 1;
    // Start is called before the first frame update
    void Start()
    {
        this.btnGoto.onClick.AddListener(Btn_Goto_Click);
    }
    public void Btn_Goto_Click()
    {
        // A value of 1 selects the first map and 2 the other one; any other value leaves
        // isFirstMap as it was before the call.
        if (this.gotoNum == 1)
        {
            Canvas_ChangeSceneUI2.InstanceK.isFirstMap = true;
        }
        else if (this.gotoNum == 2)
        {
            Canvas_ChangeSceneUI2.InstanceK.isFirstMap = false;
        }
        Canvas_ChangeSceneUI2.InstanceK.isBuy = true;
        Canvas_ChangeSceneUI2.InstanceK.Btn_Buy_Click(this.gotoNum);
    }
    public void UpdateUI(SceneChangeData data)
    {
        this.pic.sprite = data.picBuyed;
        this.gotoNum = data.gotoNum;
        this.title.text = data.title;
        this.des.text = data.des;
        this.shouyiT.text = data.shouyiT;
        this.shouyiVal.text = data.shouyiVal;
        this.btnGotoName.text = data.btnGoto;
        var sd = MultiSceneDataManager.Instance.GetSceneUIData(this.gotoNum);
        if (sd != null)
        {
            getMoney.text = sd.OfflineMoneyText;
            haveMoney.text = sd.OwnMoneyText;
        }
    }
}
