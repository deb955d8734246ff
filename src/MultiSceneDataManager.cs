/*
 * Reads other scenes' save files to show their money and offline earnings in the scene-switch UI.
 * InitSceneDomainData loads a scene's saved GameDataDomain and caches its offline start time,
 * currency and income per second in SceneDomainDataDic. GetSceneUIData refreshes that cache and
 * builds display strings in SceneUIDataDic. GetOfflineMoney turns elapsed time into a capped
 * payout at half the income rate. InitSceneDomainDatas runs before a switch, clears object pools
 * and caches the other of scenes 1 and 2.
 */
using MelroNia;
using Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using UnityEngine;
using PassengerTransportTycoon;

public class SceneDomainData {
	public int SceneID;
    public long StartOfflineSeconds;
	public CurrencyDomain Currency;
	public BigInteger TotalMoneyPerS;
}
public class SceneUIData {
	public CurrencyDomain Currency;
	public string OwnMoneyText;
    public BigInteger OfflineMoney;
	public string OfflineMoneyText;
}	


public class MultiSceneDataManager : EZSingleton<MultiSceneDataManager> {


	protected MultiSceneDataManager() {}
	protected const string _saveFolderName = "InGameDataManager/";
	protected const string _saveFileName = "InGameData.settings";
	/// <summary>
	/// Overwritten on every GetOfflineMoney call.
	/// </summary>
	private long OfflineInterval;

	public Dictionary<int, SceneDomainData> SceneDomainDataDic = new Dictionary<int,SceneDomainData>();
	public Dictionary<int, SceneUIData> SceneUIDataDic = new Dictionary<int,SceneUIData>();
	public void InitSceneDomainDatas(int toSceneID) {
		EZSingletonMono<EZPool>.Instance.DestroyAllPools();
		SingletonBase<GameDataManager>.instance.OnSwitchGameScene(toSceneID);
		// Only target IDs 1 and 2 cache anything; any other ID only clears pools and notifies
		// GameDataManager.
		if(toSceneID ==1) 
			InitSceneDomainData(2);
		else if(toSceneID ==2) 
			InitSceneDomainData(1);
	}
	public bool IsScene01UnlockAllFacilities() {
        if (GameConfigNew.CurSceneIndex == 1)
        {
            // Raises the shared static Config.LastFacilityID01 to at least 3 before the check; for
            // example, 1 becomes 3.
            Config.LastFacilityID01 = Mathf.Max(Config.LastFacilityID01, 3);
            return !SingletonBase<GameDataManager>.instance.IsLockFacilityById(Config.LastFacilityID01);
        }
        else
        {
            return false;
        }
	}
	public string GetUnlockNeedBuild(int sceneID) {
        // Scene IDs above 1 read the previous scene's config; for example, 2 reads "config" and 3
        // reads "config2".
        if(sceneID > 1)
        {
            sceneID = sceneID - 1;
        }

        Config.LastFacilityID01 = Mathf.Max(Config.LastFacilityID01, 3);
        foreach (var item in GetConfig(sceneID).FacilityConfig) {
            if(item.id == Config.LastFacilityID01) {
                return SingletonBase<TextManager>.instance.getString(item.name);  
            }
        }
		// Returned when no facility in that config has the ID.
		return "";
	}

    GameConfig GetConfig(int sceneID)
    {
        string path = "config";
        if(sceneID > 1)
        {
            path += sceneID;
        }

        // Parsed from Resources on every call; nothing is cached.
        return JsonUtility.FromJson<GameConfig>(Resources.Load<TextAsset>(path).text);
    }

	public SceneUIData GetSceneUIData(int sceneID) {
		InitSceneDomainData(sceneID);
		// An existing entry is updated in place, so callers already holding it see the new values.
		if(SceneUIDataDic.Keys.Contains(sceneID)) {
			SceneUIDataDic[sceneID].OfflineMoney = GetOfflineMoney(sceneID, SceneDomainDataDic[sceneID].StartOfflineSeconds);
			SceneUIDataDic[sceneID].OfflineMoneyText = Global.serializeNumber(SceneUIDataDic[sceneID].OfflineMoney);
			SceneUIDataDic[sceneID].Currency = GetCurrency(sceneID);
			SceneUIDataDic[sceneID].OwnMoneyText = Global.serializeNumber(SceneUIDataDic[sceneID].Currency.money);
		}	
		else if(SceneDomainDataDic.Keys.Contains(sceneID)) {
			var sd = new SceneUIData();
			sd.OfflineMoney = GetOfflineMoney(sceneID, SceneDomainDataDic[sceneID].StartOfflineSeconds);
			sd.OfflineMoneyText = Global.serializeNumber(sd.OfflineMoney);
			sd.Currency = GetCurrency(sceneID);
			sd.OwnMoneyText = Global.serializeNumber(sd.Currency.money);
			SceneUIDataDic.Add(sceneID, sd);
		}	
		else
			return null;
		// Returns null only when no domain data was ever cached for this scene.
		return SceneUIDataDic[sceneID];
	}

	void InitSceneDomainData(int index)
	{
		object data = null;
        SceneDomainData sdd = new SceneDomainData();
        if (index ==1)
        {
			// Scene 1 uses the base file name; scene n appends n, for example
			// "InGameData.settings2". An index of 0 or less loads nothing.
			data = Core.Data.SaveLoadManager.Load(_saveFileName, _saveFolderName, null);
        }
        else if(index>1)
        {
			data = Core.Data.SaveLoadManager.Load(_saveFileName+index, _saveFolderName, null);
        }

		if (data != null)
		{
            GameDataDomain domain = data as GameDataDomain;
            sdd.SceneID = index;
            sdd.StartOfflineSeconds = domain.offLineSecond;
            sdd.Currency = domain.currency;
            sdd.TotalMoneyPerS = domain.TotalMoneyPerS;
            // A reload replaces the earlier cached entry.
            if (!SceneDomainDataDic.Keys.Contains(index))
                SceneDomainDataDic.Add(index, sdd);
            else
                SceneDomainDataDic[index] = sdd;
        }
	}

	/// <summary>
	/// A recorded second of 0 leaves the interval at 0. Example: 100 per second, 600 s elapsed,
	/// with 600 within the cap and at least Offline_Award_Interval, gives 100 × 600 / 2 = 30000.
	/// </summary>
	public BigInteger GetOfflineMoney(int sceneID, long second) {
		OfflineInterval = 0;
		if(second != 0) {
            long now = Global.GetTimeStamp(true);
            OfflineInterval = now - second;
            if (OfflineInterval >= Config.Offline_Award_MaxTime) {
                OfflineInterval = Config.Offline_Award_MaxTime;
            }
        }

        if (OfflineInterval >= Config.Offline_Award_Interval) {
            // Needs a SceneDomainDataDic entry for sceneID; the payout is half of income times the
            // capped seconds.
            return (SceneDomainDataDic[sceneID].TotalMoneyPerS * OfflineInterval) / 2;
        }

        return 0;
	}

	/// <summary>
	/// The Dictionary indexer throws KeyNotFoundException when the scene has no cached entry.
	/// </summary>
	public CurrencyDomain GetCurrency(int sceneID) {	
		return SceneDomainDataDic[sceneID].Currency;
	}
}
