/*
 * One entry in a scene-selection list, identified by sceneNum and sceneName. Start wires both
 * buttons and hides Buy when the current scene index has reached sceneNum or the scene's domain
 * already exists. It hides GoTo when sceneName is the loaded scene. Only after that does it decide
 * whether to show the offline-earnings panel. Both buttons end by handing sceneNum to
 * Canvas_ChangeSceneUI.Instance.Btn_Buy_Click.
 */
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
		// imgBtnBuy is set only here, so SetBuyButtonEnable must not be called before Start has
		// run.
		imgBtnBuy = btnBuy.GetComponent<Image>();
		if (GameConfigNew.CurSceneIndex >= sceneNum)
		{
			btnBuy.gameObject.SetActive(false);
		}
		if (SingletonBase<GameDataManager>.instance.IsSceneDomainExist(sceneNum))
		{
			btnBuy.gameObject.SetActive(false);
		}
		if (UnityEngine.Application.loadedLevelName == sceneName)
		{
			btnGoTo.gameObject.SetActive(false);
		}
		// This call must follow the visibility checks above, because it reads the buttons'
		// resulting active states.
		ShowOfflineGet();
	}

	private void Btn_Goto_Click()
	{
		Canvas_ChangeSceneUI.Instance.Btn_Buy_Click(sceneNum);
	}

	private void Btn_Buy_Click()
	{
		// BigInteger.Parse throws if newCost is not a numeric string.
		BigInteger cost = BigInteger.Parse(SingletonBase<GameConfigManager>.instance.Config.FacilityConfig[Config.LastFacilityID01].newCost);
		// For example, a newCost of "500" gives a price of 1000.
		cost *= 2;
		// When the player has too little money, the click does nothing and shows no feedback.
		if (SingletonBase<GameDataManager>.instance.GetMoney() >= cost)
		{
			SingletonBase<GameDataManager>.instance.AddMoney(-cost, false, true);
			Canvas_ChangeSceneUI.Instance.Btn_Buy_Click(sceneNum);
		}
	}

	public void SetHaveMoney(string strM, string strOff)
	{
		// The texts are written only while the offline panel is visible. Values passed while it is
		// hidden are dropped.
		if (offlineObj.activeSelf)
		{
			txtHaveMoney.text = strM;
			txtOfflineGet.text = strOff;
		}
	}

	private void ShowOfflineGet()
	{
		// The panel shows only for a scene that cannot be bought but can be travelled to.
		if (!btnBuy.gameObject.activeSelf && btnGoTo.gameObject.activeSelf)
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
			// The texts are filled only when the panel is being shown. Hiding it leaves the
			// previous text in place.
			txtTiaojianTitle.text = SingletonBase<TextManager>.instance.getString("text_200002");
			txtTiaojianFeiChuan.text = EZSingleton<MultiSceneDataManager>.Instance.GetUnlockNeedBuild(2);
		}
		tiaojianObj.SetActive(val);
	}

	public void SetBuyButtonEnable(bool val)
	{
		if (val)
		{
			btnBuy.enabled = true;
			// A null material returns the Image to its default UI material. grayMat marks the
			// button as disabled.
			imgBtnBuy.material = null;
		}
		else
		{
			btnBuy.enabled = false;
			imgBtnBuy.material = grayMat;
		}
	}
}
