/*
 * A loading-screen canvas that survives scene loads and exposes itself through the static
 * Instance. Awake hides it. ShowLoad resets the bar and shows it. While it is active, Update fills
 * the slider in two stages: automatically up to stopValue, then only after another script sets
 * canContinue. Other code polls canLoadScene3 to learn that the first stage is done.
 */
using System.Runtime.CompilerServices;
using Core.Utilities;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadK : MonoBehaviour
{
	public static LoadK Instance;

	public Slider progressor;

	public float stopValue = 60f;

	[HideInInspector]
	public bool canLoadScene3;

	[HideInInspector]
	public bool canContinue;

	private float progressValue;

	private GameObject oldLoad;

	[HideInInspector]
	public bool isGuidSceneNoOver1;

	[HideInInspector]
	public bool isGuidSceneNoOver2;

	[HideInInspector]
	public bool isEnoughShow;

	[HideInInspector]
	public bool isShowOffline;

	[HideInInspector]
	public bool isLoadDone;

	[HideInInspector]
	public bool isGetOffline;

	private void Awake()
	{
		// The object persists across scene loads, and it is hidden at the end of Awake, so Update
		// only runs after ShowLoad activates it.
		Object.DontDestroyOnLoad(base.gameObject);
		isShowOffline = false;
		Instance = this;
		GetComponent<Canvas>().worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();
		canLoadScene3 = false;
		isEnoughShow = false;
		base.gameObject.SetActive(false);
	}

	public void SetSceneGuid()
	{
		isGuidSceneNoOver1 = SingletonBase<GameDataManager>.instance.Domain.isGuidSceneNoOver1;
	}

	private void Start()
	{
		progressValue = 0f;
	}

	public void ShowLoad()
	{
		progressValue = 0f;
		// The slider works in the range 0 to 1, while progressValue runs from 0 to 100.
		progressor.value = progressValue / 100f;
		oldLoad = GameObject.Find("CanvasLoad");
		if (oldLoad)
		{
			oldLoad.SetActive(false);
		}
		base.gameObject.SetActive(true);
	}

	private void Update()
	{
		if (progressValue <= stopValue)
		{
			// At 20 units per second, the default stopValue of 60 is passed after about three
			// seconds.
			progressValue += Time.deltaTime * 20f;
			progressor.value = progressValue / 100f;
		}
		else
		{
			// This is set on every frame once progress exceeds stopValue, and nothing in this
			// class clears it again.
			canLoadScene3 = true;
		}
		// If canContinue is already set while progress is at or below stopValue, both branches add
		// in the same frame, so the bar moves at 40 units per second.
		if (canContinue)
		{
			progressValue += Time.deltaTime * 20f;
			progressor.value = progressValue / 100f;
			if (progressValue >= 100f)
			{
				base.gameObject.SetActive(false);
			}
		}
	}
}
