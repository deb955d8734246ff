using System.Numerics;
using Core.Utilities;
using MelroNia;
using PassengerTransportTycoon;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class itemSceneUI : MonoBehaviour
{
	public int sceneNum = 2;

	public TextMeshProUGUI txtHaveMoney;

	public TextMeshProUGUI txtOfflineGet;

	public TextMeshProUGUI txtMoneyPay;

	public TextMeshProUGUI txtTiaojianTitle;

	public TextMeshProUGUI txtTiaojianFeiChuan;

	public GameObject tiaojianObj;

	public GameObject offlineObj;

	public Button btnBuy;

	public Button btnGoTo;

	public Material grayMat;

	public string sceneName;

	private Image imgBtnBuy;

	private void Start()
	{
		btnBuy.onClick.AddListener(Btn_Buy_Click);
		btnGoTo.onClick.AddListener(Btn_Goto_Click);
		imgBtnBuy = ((Component)btnBuy).GetComponent<Image>();
		if (GameConfigNew.CurSceneIndex >= sceneNum)
		{
			((Component)btnBuy).gameObject.SetActive(false);
		}
		if (SingletonBase<GameDataManager>.instance.IsSceneDomainExist(sceneNum))
		{
			((Component)btnBuy).gameObject.SetActive(false);
		}
		if (UnityEngine.Application.loadedLevelName == sceneName)
		{
			((Component)btnGoTo).gameObject.SetActive(false);
		}
		ShowOfflineGet();
	}

	private void Btn_Goto_Click()
	{
		Canvas_ChangeSceneUI.Instance.Btn_Buy_Click(sceneNum);
	}

	private void Btn_Buy_Click()
	{
		BigInteger bigInteger = BigInteger.Parse(SingletonBase<GameConfigManager>.instance.Config.FacilityConfig[Config.LastFacilityID01].newCost);
		bigInteger *= (BigInteger)2;
		if (SingletonBase<GameDataManager>.instance.GetMoney() >= bigInteger)
		{
			SingletonBase<GameDataManager>.instance.AddMoney(-bigInteger, false, true);
			Canvas_ChangeSceneUI.Instance.Btn_Buy_Click(sceneNum);
		}
	}

	public void SetHaveMoney(string strM, string strOff)
	{
		if (offlineObj.activeSelf)
		{
			txtHaveMoney.text = strM;
			txtOfflineGet.text = strOff;
		}
	}

	private void ShowOfflineGet()
	{
		if (!((Component)btnBuy).gameObject.activeSelf && ((Component)btnGoTo).gameObject.activeSelf)
		{
			offlineObj.SetActive(true);
		}
		else
		{
			offlineObj.SetActive(false);
		}
	}

	public void SetMoneyPay(string val)
	{
		txtMoneyPay.text = val;
	}

	public void ShowOrHideTiaoJianObj(bool val)
	{
		if (val)
		{
			txtTiaojianTitle.text = SingletonBase<TextManager>.instance.getString("text_200002");
			txtTiaojianFeiChuan.text = EZSingleton<MultiSceneDataManager>.Instance.GetUnlockNeedBuild(2);
		}
		tiaojianObj.SetActive(val);
	}

	public void SetBuyButtonEnable(bool val)
	{
		if (val)
		{
			((Behaviour)btnBuy).enabled = true;
			((Graphic)imgBtnBuy).material = null;
		}
		else
		{
			((Behaviour)btnBuy).enabled = false;
			((Graphic)imgBtnBuy).material = grayMat;
		}
	}
}
