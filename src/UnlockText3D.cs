/*
 * Shows 3D name and unlock texts for the facility whose config id equals ConfigID. Start finds
 * that facility's config and the config before it, then calls UpdateSelf. UpdateSelf picks one of
 * three display states from the lock status of both facilities. While enabled, the component
 * re-runs UpdateSelf on each "LvUpFacility_3DText" message.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using Doozy.Engine;
using Core.Utilities;
using PassengerTransportTycoon;
using TMPro;
using UnityEngine;

public class UnlockText3D : MonoBehaviour
{
	public int ConfigID;

	public TextMeshPro Name;

	public TextMeshPro EnableText;

	public TextMeshPro UnEnableText;

	private FacilityData data;

	private FacilityData prevData;

	private void Start()
	{
		// The search starts at index 1, so the entry at index 0 is never matched. If several
		// entries share the id, the last one wins.
		for (int i = 1; i < SingletonBase<GameConfigManager>.instance.Config.FacilityConfig.Length; i++)
		{
			FacilityData facilityData = SingletonBase<GameConfigManager>.instance.Config.FacilityConfig[i];
			if (facilityData.id == ConfigID)
			{
				data = facilityData;
				prevData = Global.GetPrevConfig(i);
			}
		}
		EnableText.text = SingletonBase<TextManager>.instance.getString("text_635");
		Name.text = data.name;
		UpdateSelf();
	}

	public void UpdateSelf()
	{
		// When the facility is not locked, every text hides. When it is locked but the previous
		// facility is not, the name and EnableText show. When both are locked, UnEnableText shows
		// instead.
		if (!SingletonBase<GameDataManager>.instance.IsLockFacilityById(data.id))
		{
			Name.enabled = false;
			EnableText.enabled = false;
			UnEnableText.enabled = false;
		}
		else if (!SingletonBase<GameDataManager>.instance.IsLockFacilityById(prevData.id))
		{
			Name.enabled = true;
			EnableText.enabled = true;
			UnEnableText.enabled = false;
		}
		else
		{
			Name.enabled = true;
			EnableText.enabled = false;
			UnEnableText.enabled = true;
			string prefix = SingletonBase<TextManager>.instance.getString("text_200001");
			FacilityData? readyUnlockFacilityConfig = SingletonBase<GameDataManager>.instance.GetReadyUnlockFacilityConfig();
			// If there is no ready-to-unlock facility, null is appended, and the text becomes the
			// prefix alone.
			UnEnableText.text = prefix + (readyUnlockFacilityConfig.HasValue ? readyUnlockFacilityConfig.GetValueOrDefault().name : null);
		}
	}

	private void OnMessage(GameEventMessage message)
	{
		Debug.Log("UnlockText3D: 建造按钮点击");
		UpdateSelf();
	}

	private void OnEnable()
	{
		// Adding the listener here and removing it in OnDisable keeps exactly one subscription
		// while the object is enabled.
		Message.AddListener<GameEventMessage>("LvUpFacility_3DText", OnMessage);
	}

	private void OnDisable()
	{
		Message.RemoveListener<GameEventMessage>("LvUpFacility_3DText", OnMessage);
	}

}
