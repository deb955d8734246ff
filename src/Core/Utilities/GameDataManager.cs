/*
 * Holds one scene's persistent game state in a single domain object and keeps it on disk. The
 * state is loaded in Init and written every ten seconds, on pause, on quit and on a scene switch.
 * Scene 1 saves under the base file name, other scenes append their index, and the scene-1 file
 * also records which scene was last active. Update drives per-second task recalculation, the wait
 * before a time-limited task and the countdowns of the propaganda boost and the active
 * time-limited task. Money is stored as a decimal string in the domain and mirrored in curMoney,
 * so every money write here is followed by RefreshMoney.
 */
using System.Collections.Generic;
using Core.Data;
using Core.Utilities;
using UnityEngine;
using PassengerTransportTycoon;
using Doozy.Engine.UI;
using System;
using System.Numerics;

namespace Core.Utilities
{
    internal class GameDataManager : SingletonBase<GameDataManager>
    {
        /// <summary>
        /// Base save name. Init resets it, and scenes other than 1 use it with the scene index
        /// appended, e.g. scene 2 saves to InGameData.settings2.
        /// </summary>
        protected string _saveFileName = "InGameData.settings";
        protected const string _saveFolderName = "InGameDataManager/";
        /// <summary>
        /// Live state for the current scene. It is replaced only by Init or the Domain setter;
        /// everything else changes it in place, and every accessor needs Init to have run first.
        /// </summary>
        private GameDataDomain _domain;

        /// <summary>
        /// Seconds accumulated toward the next one-second task refresh in Update.
        /// </summary>
        private float _timer;
        /// <summary>
        /// Seconds accumulated toward the next ten-second autosave.
        /// </summary>
        private float _savetimer;

        /// <summary>
        /// Seconds spent with no time-limited task active; passing Config.TimeLimited_Interval
        /// starts one.
        /// </summary>
        private float _timeLimitedTimer;

        private BigInteger _earnNum;
        private List<BigInteger> _earnMoneyList;

        /// <summary>
        /// Id of the last time-limited task drawn. StartTimeLimitedTask leaves it out of the next
        /// draw so the same kind does not come twice in a row; 0 means nothing has been drawn yet.
        /// </summary>
        private int preTimeLimitedId;

        public GameDataDomain Domain
        {
            get { return _domain; }
            set { _domain = value; }
        }

        /// <summary>
        /// Length of the last absence, set on resume from background and clamped to the offline
        /// award cap.
        /// </summary>
        public long OfflineInterval { get; set; }
        
        /// <summary>
        /// Reads the scene-1 save file, where the last active scene is recorded, and returns that
        /// scene ID. A missing file or a stored 0 both give scene 1.
        /// </summary>
        public int GetScene01ID()
        {
            var load = SaveLoadManager.Load("InGameData.settings", _saveFolderName);
            if (load != null)
            {
                var savedDomain = (GameDataDomain)load;
                if (savedDomain.SceneID != 0)
                {
                    return savedDomain.SceneID;
                }
                else
                {
                    return 1;
                }
            }

            return 1;

        }

        /// <summary>
        /// Copies a saved domain into the fresh _domain in place. When the file does not exist yet,
        /// the fresh domain is written at once with isIniting set, so diamonds and legends cached
        /// by a scene switch carry into the new scene's first save.
        /// </summary>
        private void InitDomainData(string fileName)
        {
            var load = SaveLoadManager.Load(fileName, _saveFolderName);
            if (load != null)
            {
                var savedDomain = (GameDataDomain)load;
                _domain.copyData(savedDomain);
            }
            else
            {
                SaveData(true);
            }
        }
        
        /// <summary>
        /// Builds the name by appending the ID to the base name, e.g. 2 gives InGameData.settings2,
        /// and loads the whole file just to test it for null.
        /// </summary>
        public bool IsSceneDomainExist(int sceneID)
        {
            string fileName = _saveFileName + sceneID;
            var load = SaveLoadManager.Load(fileName, _saveFolderName);
            if (load != null)
            {
                return true;
            }
            return false;
        }

        public override void Init()
        {
            // Restored each time so the scene suffix is always appended to the plain base name.
            _saveFileName = "InGameData.settings";

            // The scene index must be known before loading, because it picks which file the domain
            // comes from.
            GameConfigNew.CurSceneIndex = GetScene01ID();
            // 生成游戏运行数据
            _domain = new GameDataDomain();
            if (GameConfigNew.CurSceneIndex == 1)
            {
                InitDomainData(_saveFileName);
            }
            else
            {
                InitDomainData(_saveFileName + GameConfigNew.CurSceneIndex);
            }
            // Starts empty, so GetMoneyPerS returns 0 until entries are added.
            _earnMoneyList = new List<BigInteger>();
            if (PassengerTransportTycoon.Config.DEBUG)
            {
                // In debug builds the loaded balance is overwritten with a large fixed amount.
                Domain.currency.money = System.Numerics.BigInteger.Parse("10000000000000000000000").ToString();
            }
            // Needed after the load and the debug override, because curMoney is only a cached
            // parse of the money string.
            RefreshMoney();
            LoadK.Instance.SetSceneGuid();  //完成初始化引导
        }
        
        /// <summary>
        /// Parsed copy of Domain.currency.money, kept in step only by RefreshMoney. Code that
        /// writes the string directly must go through SetMoney or AddMoney, or the copy goes stale.
        /// </summary>
        public BigInteger curMoney;

        public void OnDestroy()
        {
            // Saves on teardown so changes made since the last ten-second autosave are kept.
            SaveData();
        }

        public void Update()
        {
            // The timers are reset to zero rather than reduced by the threshold, so any overshoot
            // is dropped. Frames of 0.6 s fire at 1.2 s and then restart from 0, not from 0.2.
            _timer += Time.deltaTime;
            if (_timer >= 1)
            {
                _timer = 0;
                // 1s增量
                UpdateTaskValue();
                // Both task lists are refreshed once per second with default arguments, which
                // recompute derived values from current state.
                UpdateNewTaskValue();
            }
            _savetimer += Time.deltaTime;
            if (_savetimer >= 10)
            {
                _savetimer = 0;
                // 10s定时保存数据
                SaveData();
            }

            // The wait only runs while no time-limited task is active (id 0). EndTimeLimitedTask
            // clears the id and so restarts this wait.
            if (_domain.timeLimited.id == 0)
            {
                _timeLimitedTimer += Time.deltaTime;
                if (_timeLimitedTimer > Config.TimeLimited_Interval)
                {
                    _timeLimitedTimer = 0;
                    StartTimeLimitedTask();
                }
            }

            // Both countdowns tick in real time and clamp at zero. GetRealCarFlow and
            // GetRealPersonFlow treat the boost as active only while timeLeft is above zero.
            if (_domain.propaganda.timeLeft > 0)
            {
                _domain.propaganda.timeLeft -= Time.deltaTime;
            }
            else
            {
                _domain.propaganda.timeLeft = 0;
            }
            if (_domain.timeLimited.timeLeft > 0)
            {
                _domain.timeLimited.timeLeft -= Time.deltaTime;
            }
            else
            {
                _domain.timeLimited.timeLeft = 0;
            }
        }

        /// <summary>
        /// Writes _domain to the current scene's file, using the same naming as loading. With
        /// isIniting set, the cached diamond count and legends from a scene switch are copied in
        /// first; only UpdateScene01ID and UpdateScene02ID set those caches.
        /// </summary>
        public void SaveData(bool isIniting = false)
        {
            if (isIniting && cacheCurrency != null)
            {
                _domain.currency.diamond = cacheCurrency.diamond;
            }
            if (isIniting && cacheLegendDomain != null)
            {
                _domain.legends = cacheLegendDomain;
            }
            if (GameConfigNew.CurSceneIndex == 1)
            {
                SaveLoadManager.Save(_domain, _saveFileName, _saveFolderName);
            }
            else
            {
                SaveLoadManager.Save(_domain, _saveFileName + GameConfigNew.CurSceneIndex, _saveFolderName);
            }
        }

        public void DeleteAllRecord()
        {
            // Removes only the scene-1 and scene-2 files; saves under any other scene index are
            // left.
            SaveLoadManager.DeleteSave("InGameData.settings", _saveFolderName);
            SaveLoadManager.DeleteSave("InGameData.settings2", _saveFolderName);
        }

        public int GetSceneID()
        {
            return GameConfigNew.CurSceneIndex;
        }

        /// <summary>
        /// Adds the service speed of every child level in every building entry with this id, then
        /// rounds to two decimals. An unknown id gives 0.
        /// </summary>
        public float GetBuildingTotalService(int id)
        {
            float total = 0;
            for (int i = 0; i < _domain.buildDomains.Length; ++i)
            {
                var building = _domain.buildDomains[i];
                if (building.id != id) continue;

                for (int j = 0; j < building.childrenlevels.Count; ++j)
                {
                    total += Global.BuildingServiceSpeed(building.childrenlevels[j]);
                }
            }
            return (float)Math.Round(total, 2);
        }

        /// <summary>
        /// Returns the level of one child slot of the first building with this id. An unknown id or
        /// a childIdx past the end gives 0.
        /// </summary>
        public int GetBuildingLvById(int id, int childIdx)
        {
            for (int k = 0; k < _domain.buildDomains.Length; k++)
            {
                BuildDomain building = _domain.buildDomains[k];
                if (building.id == id)
                {
                    if (building.childrenlevels.Count > childIdx)
                    {
                        return building.childrenlevels[childIdx];
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            return 0;
        }


        /// <summary>
        /// Raises one child slot of the first matching building. childIdx must lie within
        /// childrenlevels, or the list indexer throws; an unknown id does nothing.
        /// </summary>
        public void LvUpBuildingById(int id, int childIdx)
        {
            for (int i = 0; i < _domain.buildDomains.Length; ++i)
            {
                var building = _domain.buildDomains[i];
                if (building.id == id)
                {
                    building.childrenlevels[childIdx]++;
                    break;
                }
            }
        }

        /// <summary>
        /// Calls UnLock on the first building with this id and stops; an unknown id does nothing.
        /// </summary>
        public void BuildNewBuildingById(int id)
        {
            for (int i = 0; i < _domain.buildDomains.Length; ++i)
            {
                var building = _domain.buildDomains[i];
                if (building.id == id)
                {
                    building.UnLock();
                    break;
                }
            }
        }

        /// <summary>
        /// For an unknown id, returns a new BuildDomain that is not added to the domain, so changes
        /// to it are not kept.
        /// </summary>
        public BuildDomain GetBuildingDomainById(int id)
        {
            for (int i = 0; i < _domain.buildDomains.Length; ++i)
            {
                var building = _domain.buildDomains[i];
                if (building.id == id)
                {
                    return building;
                }
            }
            return new BuildDomain(id);
        }

        public void OnApplicationPause(bool pauseStatus)
        {
            // Going to background stamps the current time and saves, so the stamp is on disk as
            // well.
            if (pauseStatus)
            {
                _domain.offLineSecond = Global.GetTimeStamp();
                Debug.Log("进入后台："+_domain.offLineSecond);
                SaveData();
            }
            else
            {
                OfflineInterval = 0;
                // A stored stamp of 0 means no pause was recorded, so OfflineInterval stays 0.
                if (_domain.offLineSecond != 0)
                {
                    long now = Global.GetTimeStamp();
                    OfflineInterval = now - _domain.offLineSecond;
                    Debug.Log("curOffline="+OfflineInterval);
                    // The bonus from GetTotalOfflineTime is multiplied by 3600 before it is added
                    // to the cap. A bonus of 2 raises the cap by 7200.
                    float plusOffline = GetTotalOfflineTime() * 60.0f * 60.0f;
                    if (OfflineInterval >= (Config.Offline_Award_MaxTime + plusOffline))
                    {
                        OfflineInterval = (long)(Config.Offline_Award_MaxTime + plusOffline);
                        Debug.Log("plusOffline="+OfflineInterval);
                    }
                }
                // isGetOffline is set on every resume, even after no absence. isShowOffline is set
                // only when the absence reaches Config.Offline_Award_Interval.
                LoadK.Instance.isGetOffline = true;
                if (OfflineInterval >= Config.Offline_Award_Interval)
                {
                    LoadK.Instance.isShowOffline = true;
                    Debug.Log("离线时间:" + OfflineInterval);
                    // The popup is held back while a guide runs or another popup is showing;
                    // isShowOffline still records that it is due.
                    if (!Global.isGuideRuning() && !UIPopup.AnyPopupVisible)
                    {
                        UIPopupManager.ShowPopup("Popup_Offline", true, false, "MasterCanvas");
                    }
                }
                // The absence is taken off both countdowns, because Update only ticks while the
                // game runs. With 300 s of propaganda left and 500 s away, timeLeft clamps to 0.
                _domain.propaganda.timeLeft -= OfflineInterval;
                if (_domain.propaganda.timeLeft < 0)
                {
                    _domain.propaganda.timeLeft = 0;
                }

                // When the absence outlasts the time-limited task, the task is cleared through
                // EndTimeLimitedTask, so Update starts waiting for a new one.
                _domain.timeLimited.timeLeft -= OfflineInterval;
                if (_domain.timeLimited.timeLeft < 0)
                {
                    _domain.timeLimited.timeLeft = 0;
                    EndTimeLimitedTask();
                }
                // Restamps now, so a later resume without a new pause measures from this point
                // instead of counting the same absence again.
                _domain.offLineSecond = Global.GetTimeStamp();
            }
        }

        public void OnApplicationQuit()
        {
            _domain.offLineSecond = Global.GetTimeStamp();
            // Total income per second is written into the domain so it is saved next to the quit
            // timestamp.
            _domain.TotalMoneyPerS = GetTotalEarnTotalPerS();
            SaveData();
        }

        /// <summary>
        /// Records the target scene in both scene save files and in the live domain, caches
        /// diamonds and legends for the next scene's first save, then saves through
        /// OnApplicationQuit. When the current scene is 1, that last save overwrites the scene-1
        /// file with the live domain, which already carries the new SceneID set just before.
        /// </summary>
        public void OnSwitchGameScene(int sceneID)
        {
            //保存场景1
            UpdateScene01ID(sceneID);
            //保存场景2
            UpdateScene02ID(sceneID);
            _domain.SceneID = sceneID;
            OnApplicationQuit();
        }

        /// <summary>
        /// Loads the scene-1 file, stamps the new scene ID, copies the current diamond count and
        /// legends into it, and saves it back; nothing is written if the file is missing. The
        /// caches are set either way. Diamonds and legends are shared across scenes, while money
        /// and buildings stay per scene.
        /// </summary>
        public void UpdateScene01ID(int sceneID)
        {
            var load = SaveLoadManager.Load("InGameData.settings", _saveFolderName);
            if (load != null)
            {
                var savedDomain = (GameDataDomain)load;
                savedDomain.SceneID = sceneID;
                savedDomain.currency.diamond = _domain.currency.diamond;
                savedDomain.legends = _domain.legends;
                SaveLoadManager.Save(savedDomain, "InGameData.settings", _saveFolderName);
            }

            cacheCurrency = _domain.currency;
            cacheLegendDomain = _domain.legends;
        }

        /// <summary>
        /// Same steps as UpdateScene01ID, applied to the scene-2 file.
        /// </summary>
        private void UpdateScene02ID(int sceneID)
        {
            var load = SaveLoadManager.Load("InGameData.settings2", _saveFolderName);
            if (load != null)
            {
                var savedDomain = (GameDataDomain)load;
                savedDomain.SceneID = sceneID;
                savedDomain.currency.diamond = _domain.currency.diamond;
                savedDomain.legends = _domain.legends;
                SaveLoadManager.Save(savedDomain, "InGameData.settings2", _saveFolderName);
            }

            cacheCurrency = _domain.currency;
            cacheLegendDomain = _domain.legends;
        }

        // 获取金钱总数
        public BigInteger GetMoney()
        {
            return curMoney;
        }

        /// <summary>
        /// Set on a scene switch and read by SaveData when a scene's file is first created. Null
        /// means no switch has happened in this instance.
        /// </summary>
        private CurrencyDomain cacheCurrency = null;
        private LegendDomain[] cacheLegendDomain = null;

        private void RefreshMoney()
        {
            // BigInteger.Parse throws if the stored string is not a valid integer.
            curMoney = BigInteger.Parse(_domain.currency.money);
        }
        // 获取金钱每秒
        public BigInteger GetMoneyPerS()
        {
            BigInteger allMoneyNum = 0;
            foreach (var earn in _earnMoneyList)
            {
                allMoneyNum += earn;
            }
            if (_earnMoneyList.Count>0)
            {
                return allMoneyNum / _earnMoneyList.Count;
            }
            return 0;

        }

        // 获取钻石总数
        public int GetDiamond()
        {
            return _domain.currency.diamond;
        }

        // 增加金钱数据
        public BigInteger AddMoney(BigInteger moneyToAdd, bool isCanDouble = false, bool withEarn = true)
        {
            BigInteger finalMoney = moneyToAdd;
            if (isCanDouble && AdManager.instance.doubleSwitch && moneyToAdd > 0)
            {
                if (withEarn)
                {
                    // The float bonus is truncated to a whole percent, so 0.257 gives 25 and
                    // anything below 1% is lost.
                    int rate = (int)(GetTotalEarn() * 100);
                    // The bonus is applied to the undoubled amount, because finalMoney still
                    // equals moneyToAdd here.
                    finalMoney = moneyToAdd * 2 + rate * finalMoney / 100;
                }
                else
                {
                    finalMoney = moneyToAdd * 2;
                }
            }
            else
            {
                if (moneyToAdd > 0)
                {
                    if (withEarn)
                    {
                        int rate = (int)(GetTotalEarn() * 100);
                        finalMoney = (moneyToAdd) + (rate * finalMoney) / 100;
                    }
                    else
                    {
                        finalMoney = moneyToAdd;
                    }
                }
                else
                {
                    finalMoney = moneyToAdd;
                } 
                
            }
            // Reparses the stored string instead of using curMoney, writes the sum back, then
            // refreshes the cache.
            BigInteger total = BigInteger.Parse(_domain.currency.money) + finalMoney;
            _domain.currency.money = total.ToString();
            RefreshMoney();
            return finalMoney;
        }

        public float GetTotalEarn()
        {
            // Sums earn over legends that are owned and of type 2; AddMoney uses the result as a
            // fractional income bonus. It reads through the singleton instance, not this object.
            LegendDomain[] _legendDomains = GameDataManager.instance.Domain.legends;
            float earn = 0;
            foreach (var _legendDomain in _legendDomains)
            {
                if (_legendDomain.isGet && _legendDomain.type == 2)
                {
                    earn += _legendDomain.earn;
                }
            }
            return earn;
        }

        public float GetTotalOfflineTime()
        {
            // Same sum for owned type-1 legends. OnApplicationPause scales it by 3600 and adds it
            // to the offline cap.
            LegendDomain[] _legendDomains = GameDataManager.instance.Domain.legends;
            float earn = 0;
            foreach (var _legendDomain in _legendDomains)
            {
                if (_legendDomain.isGet && _legendDomain.type == 1)
                {
                    earn += _legendDomain.earn;
                }
            }
            return earn;
        }

        // 设置金钱
        public void SetMoney(BigInteger money)
        {
            // Overwrites the balance rather than adding, and skips the legend bonus.
            _domain.currency.money = money.ToString();
            RefreshMoney();
        }

        // 增加钻石数据
        public void AddDiamond(int diamondToAdd)
        {
            Debug.Log("增加钻石:" + diamondToAdd);
            // No lower bound is applied, so a negative argument subtracts.
            _domain.currency.diamond += diamondToAdd;
        }

        // 设置钻石
        public void SetDiamond(int diamond)
        {
            _domain.currency.diamond = diamond;
        }

        // 解锁新设施
        public void UnlockFacilityById(int _id)
        {
            // Unlocks the first facility with this id and stops; an unknown id does nothing.
            for (int i = 0; i < _domain.facilities.Length; ++i)
            {
                if (_domain.facilities[i].id == _id)
                {
                    _domain.facilities[i].UnLock();
                    break;
                }
            }
        }
        //是否已经解锁设施
        public bool IsLockFacilityById(int _id)
        {
            // Returns the facility's isLock flag, so true means still locked. An unknown id is
            // also reported as locked.
            for (int i = 0; i < _domain.facilities.Length; ++i)
            {
                if (_domain.facilities[i].id == _id)
                {
                    return Domain.facilities[i].isLock;
                }
            }
            return true;
        }
        //获取设施
        public FacilityDomain GetFacilityById(int _id)
        {
            // An unknown id gets a new FacilityDomain that is not stored, so writes to it are
            // lost.
            for (int i = 0; i < _domain.facilities.Length; ++i)
            {
                if (_domain.facilities[i].id == _id)
                {
                    return _domain.facilities[i];
                }
            }
            return new FacilityDomain(_id);
        }
        //是否准备好解锁的设施
        public FacilityData? GetReadyUnlockFacilityConfig()
        {
            // Walks the facility configs in order and returns the first one still locked that is
            // either not a station or passes Global.IsFirstID. Returns null when none qualifies.
            var facilityConfigs = SingletonBase<GameConfigManager>.instance.Config.FacilityConfig;
            foreach (var config in facilityConfigs)
            {
                if (SingletonBase<GameDataManager>.instance.IsLockFacilityById(config.id))
                {
                    if (Global.isStation(config.id) == false || Global.IsFirstID(config.id))
                    {
                        return config;
                    }
                }
            }
            return null;
        }

        public BigInteger GetFacilityEarnTotalPerS()
        {
            BigInteger total = 0;
            // Sums the per-second earnings of unlocked facilities. The loop starts at index 1, so
            // the entry in slot 0 is never counted.
            for (int i = 1; i < _domain.facilities.Length; ++i)
            {
                if (_domain.facilities[i].isLock == false)
                {
                    total += Global.FacilityEarnPerS(_domain.facilities[i].id);
                }
            }
            return total;
        }

        public BigInteger GetTotalEarnTotalPerS()
        {
            BigInteger total = 0;
            // The facility part matches GetFacilityEarnTotalPerS. Each building then adds
            // Global.BuildingPrice(building.id) once per entry in childrenlevels, with no lock
            // check, so a building with three children adds its price three times.
            // OnApplicationQuit stores the result as TotalMoneyPerS.
            for (int i = 1; i < _domain.facilities.Length; ++i)
            {
                if (_domain.facilities[i].isLock == false)
                {
                    total += Global.FacilityEarnPerS(_domain.facilities[i].id);
                }
            }
            for (int k = 0; k < _domain.buildDomains.Length; k++)
            {
                BuildDomain building = _domain.buildDomains[k];
                for (int j = 0; j < building.childrenlevels.Count; ++j)
                {
                    total += Global.BuildingPrice(building.id);
                }
            }
            return total;
        }

        public float GetFacilitySeatTotalPerS()
        {
            float total = 0;
            // Starts at index 1 like the earnings sum, and the total is rounded to two decimals.
            for (int i = 1; i < _domain.facilities.Length; ++i)
            {
                if (_domain.facilities[i].isLock == false)
                {
                    total += Global.FacilitySeatPerS(_domain.facilities[i].id);
                }
            }
            return (float)Math.Round(total, 2);
        }

        // 获取当前的分支信息
        public FacilityChild GetFacilityCurrentChildIdById(int _id)
        {
            // Picks the configured child whose level range holds the facility's level_1. minLv is
            // inclusive, maxLv exclusive, maxLv -1 means open-ended, and the first match wins.
            // With ranges [1,10) and [10,-1], level 12 picks the second child. No match falls back
            // to the first child; an unknown facility gives default.
            for (int i = 0; i < _domain.facilities.Length; ++i)
            {
                var _domain_facility = _domain.facilities[i];
                if (_domain_facility.id == _id)
                {
                    var config = SingletonBase<GameConfigManager>.instance.GetFacilityById(_id);
                    for (int j = 0; j < config.children.Length; j++)
                    {
                        var child_config = config.children[j];
                        if (_domain_facility.level_1 >= child_config.minLv)
                        {
                            if (_domain_facility.level_1 < child_config.maxLv || child_config.maxLv == -1)
                            {
                                return child_config;
                            }
                        }
                    }
                    return config.children[0];
                }
            }
            return default(FacilityChild);
        }
        // 获取下一个分支信息
        public FacilityChild GetFacilityNextChildIdById(int _id)
        {
            // Finds the current child the same way and returns the one after it. It returns
            // default when the current child is last or the facility is unknown, and the last
            // child when no range matches. With ranges [1,10) and [10,-1], level 5 gives the
            // second child and level 12 gives default.
            for (int i = 0; i < _domain.facilities.Length; ++i)
            {
                var _domain_facility = _domain.facilities[i];
                if (_domain_facility.id == _id)
                {
                    var config = SingletonBase<GameConfigManager>.instance.GetFacilityById(_id);
                    for (int j = 0; j < config.children.Length; j++)
                    {
                        var child_config = config.children[j];
                        if (_domain_facility.level_1 >= child_config.minLv)
                        {
                            if (_domain_facility.level_1 < child_config.maxLv || child_config.maxLv == -1)
                            {
                                if (j + 1 < config.children.Length)
                                {
                                    return config.children[j + 1];
                                }
                                else
                                {
                                    return default(FacilityChild);
                                }
                            }
                        }
                    }
                    return config.children[config.children.Length - 1];
                }
            }
            return default(FacilityChild);
        }


        //升级插槽
        public void LvUpFacilityById(int id, int idx)
        {
            // idx picks the slot: 0 raises level_1 with no cap, 1 raises level_2 and 2 raises
            // level_3, each up to a Config cap that depends on the facility id. A level already at
            // or above its cap is set to the cap. The loop does not stop at a match, so every
            // entry with this id is raised; any other idx does nothing.
            for (int i = 0; i < _domain.facilities.Length; ++i)
            {
                var _domain_facility = _domain.facilities[i];
                if (_domain_facility.id == id)
                {
                    switch (idx)
                    {
                        case 0:
                            _domain_facility.level_1++;
                            break;
                        case 1:
                            if (id == 0)
                            {
                                if (_domain_facility.level_2 >= Config.Park_Max_Level2)
                                {
                                    _domain_facility.level_2 = Config.Park_Max_Level2;
                                    // This break leaves the switch early, skipping the increment.
                                    break;
                                }
                                _domain_facility.level_2++;
                            }
                            else if (id == 3)
                            {
                                if (_domain_facility.level_2 >= Config.Facility_SM_Max_Level2)
                                {
                                    _domain_facility.level_2 = Config.Facility_SM_Max_Level2;
                                    break;
                                }
                                _domain_facility.level_2++;
                            }
                            else
                            {
                                if (_domain_facility.level_2 >= Config.Facility_Max_Level2)
                                {
                                    _domain_facility.level_2 = Config.Facility_Max_Level2;
                                    break;
                                }
                                _domain_facility.level_2++;
                            }
                            break;
                        case 2:
                            if (id == 0)
                            {
                                if (_domain_facility.level_3 >= Config.Park_Max_Level3)
                                {
                                    _domain_facility.level_3 = Config.Park_Max_Level3;
                                    break;
                                }
                                _domain_facility.level_3++;
                            }
                            else
                            {
                                if (_domain_facility.level_3 >= Config.Facility_Max_Level3)
                                {
                                    _domain_facility.level_3 = Config.Facility_Max_Level3;
                                    break;
                                }
                                _domain_facility.level_3++;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        // 开始宣传广告
        public void StartPropaganda(int _id, float _time)
        {
            // Starts or replaces the boost, then credits propaganda progress to the new-player
            // task (targetType 4, taskType 8) and to time-limited task 2.
            _domain.propaganda.id = _id;
            _domain.propaganda.timeLeft = _time;
            //新任务 - 广告
            UpdateNewTaskValue(4, 0, 8, 1);
            //限时任务 - 广告
            UpdateTimeLimitedTaskValue(2, 1);
        }

        public float GetRealCarFlow()
        {
            // Takes base cars per minute and scales it by 1 + add of the running propaganda config
            // while timeLeft is above zero. An add of 0.5 gives 1.5 times the base.
            float finalValue = Global.CarPerMinute();
            if (Domain.propaganda.timeLeft > 0)
            {
                PropagandaData config = SingletonBase<GameConfigManager>.instance.GetPropagandaById(Domain.propaganda.id);
                finalValue *= (1 + config.add);
            }
            return finalValue;
        }


        public float GetRealPersonFlow()
        {
            // Same boost rule as GetRealCarFlow, applied to people per minute.
            float finalValue = Global.PersonPerMinute();
            if (Domain.propaganda.timeLeft > 0)
            {
                PropagandaData config = SingletonBase<GameConfigManager>.instance.GetPropagandaById(Domain.propaganda.id);
                finalValue *= (1 + config.add);
            }
            return finalValue;
        }

        //完成新手任务
        public void CompletedNewTask()
        {
            // Records the current new-player task as done without duplicates, then takes the first
            // uncompleted entry in NewTaskConfig order as the next task. If all are done, newTask
            // ends with id 0, and UpdateNewTaskValue then does nothing.
            if (!_domain.completedNewTaskIds.Contains(_domain.newTask.id))
            {
                _domain.completedNewTaskIds.Add(_domain.newTask.id);
            }

            var NewTaskConfig = SingletonBase<GameConfigManager>.instance.Config.NewTaskConfig;
            foreach (var data in NewTaskConfig)
            {
                if (!_domain.completedNewTaskIds.Contains(data.id))
                {
                    // When the next task is a propaganda one and a propaganda is already running,
                    // it is credited at once, because StartPropaganda reports only when a
                    // propaganda starts.
                    if (data.targetType == 4 && PropagandaView.isWorking)//如果下一个是广告且在广告状态
                    {
                        _domain.newTask = new TaskDomain(data.id);
                        UpdateNewTaskValue(4, 0, 8, 1);
                        return;
                    }
                    else
                    {
                        _domain.newTask = new TaskDomain(data.id);
                        break;
                    }
                }
                else
                {
                    // Each completed entry before the first open one resets newTask to id 0; the
                    // first open entry then overwrites it.
                    _domain.newTask = new TaskDomain(0);
                }
            }
            if (_domain.newTask.id == 0)
            {
                return;
            }
            else
            {
                // Fills the new task's value from current state, so a task that is already met
                // shows as met.
                UpdateNewTaskValue();//检测任务状态
            }
        }

        // 完成指定ID的任务并且更新新的任务
        public void CompletedTaskById(int _id)
        {
            // Records the id without checking for duplicates and drops the first shown task with
            // that id. It then adds at most one replacement: the first configured task that is
            // neither completed nor shown.
            _domain.completedTaskIds.Add(_id);
            List<TaskDomain> list = new List<TaskDomain>();
            for (int i = 0; i < _domain.tasks.Length; ++i)
            {
                list.Add(_domain.tasks[i]);
            }
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].id == _id)
                {
                    list.RemoveAt(i);
                    break;
                }
            }
            var TaskConfig = SingletonBase<GameConfigManager>.instance.Config.TaskConfig;
            foreach (var data in TaskConfig)
            {
                if (!_domain.completedTaskIds.Contains(data.id))
                {
                    if (list.Find(v => v.id == data.id) == null)
                    {
                        list.Add(new TaskDomain(data.id));
                        break;
                    }
                }
            }
            _domain.tasks = list.ToArray();
        }

        public TaskDomain GetTaskId(int _id)
        {
            for (int i = 0; i < _domain.tasks.Length; ++i)
            {
                if (_domain.tasks[i].id == _id)
                {
                    return _domain.tasks[i];
                }
            }
            // An unknown id gets a new TaskDomain that is not added to the list.
            return new TaskDomain(_id);
        }

        // 更新任务进度
        public void UpdateTaskValue(int targetType = -1, int targetId = -1, int taskType = -1, int add = -1)
        {
            // Rebuilds the shown task list. Each task's value is recomputed from state for
            // facility level, seat, building count and building total-level tasks. The caller's
            // add is applied when targetType, targetId and taskType all match the task's config,
            // and completed tasks are dropped. The list holds the same task objects as the array,
            // so value changes persist.
            List<TaskDomain> list = new List<TaskDomain>();
            for (int i = 0; i < _domain.tasks.Length; ++i)
            {
                list.Add(_domain.tasks[i]);
            }
            for (int i = 0; i < list.Count; ++i)
            {
                var task = list[i];
                TaskData _taskConfig = SingletonBase<GameConfigManager>.instance.GetTaskById(task.id);
                if (_taskConfig.targetType == 0)
                {
                    var _data = GetFacilityById(_taskConfig.targetId);
                    if (_taskConfig.taskType == 0)
                    {
                        //第一种任务类型 升级某个设施
                        task.value = _data.level_1;
                    }
                    else if (_taskConfig.taskType == 3)
                    {
                        //载客量
                        task.value = Global.FacilitySeat(_taskConfig.targetId);
                    }
                }
                else if (_taskConfig.targetType == 1)
                {
                    var _data = GetBuildingDomainById(_taskConfig.targetId);
                    if (_taskConfig.taskType == 4)
                    {
                        //建筑数量
                        task.value = _data.childrenlevels.Count;
                    }
                    else if (_taskConfig.taskType == 0)
                    {
                        //建造总等级
                        int sum = 0;
                        for (int k = 0; k < _data.childrenlevels.Count; k++)
                        {
                            sum += _data.childrenlevels[k];
                        }
                        task.value = sum;
                    }
                }

                // 添加进度
                if (targetType == _taskConfig.targetType && targetId == _taskConfig.targetId && taskType == _taskConfig.taskType)
                {
                    task.value += add;
                }

                // 如果任务是已经完成的就移除
                if (_domain.completedTaskIds.Contains(_taskConfig.id))
                {
                    list.RemoveAt(i);
                }
            }
            // Tops the list up from TaskConfig in order, skipping completed or already shown
            // tasks, and stops as soon as Config.Task_Max_Show_Count is reached.
            if (list.Count < Config.Task_Max_Show_Count)
            {
                var TaskConfig = SingletonBase<GameConfigManager>.instance.Config.TaskConfig;
                foreach (var data in TaskConfig)
                {
                    if (!_domain.completedTaskIds.Contains(data.id))
                    {
                        if (list.Find(v => v.id == data.id) == null)
                        {
                            if (list.Count < Config.Task_Max_Show_Count)
                            {
                                list.Add(new TaskDomain(data.id));
                            }
                        }
                    }
                    if (list.Count >= Config.Task_Max_Show_Count)
                    {
                        break;
                    }
                }
            }
            _domain.tasks = list.ToArray();
        }

        private void SumFacilityGroup(List<int> list, TaskDomain task, int taskType)
        {
            // Resets the value, then sums one stat over a facility group. taskType 0 sums level_1
            // and taskType 10 sums level_3 of unlocked facilities only; taskType 3 sums seat
            // capacity for every facility in the group. Any other type leaves 0.
            task.value = 0;
            for (int i = 0; i < list.Count; ++i)
            {
                if (taskType == 0)
                {
                    //第一种任务类型 升级某个设施
                    var _data = SingletonBase<GameDataManager>.instance.GetFacilityById(list[i]);
                    if (_data != null && !_data.isLock)
                    {
                        task.value += _data.level_1;
                    }
                }
                else if (taskType == 3)
                {
                    task.value += Global.FacilitySeat(list[i]);
                }
                else if (taskType == 10)
                {
                    var _data = SingletonBase<GameDataManager>.instance.GetFacilityById(list[i]);
                    if (_data != null && !_data.isLock)
                    {
                        task.value += _data.level_3;
                    }
                }
            }
        }

        private void _SetTotalFacility(int targetId, TaskDomain task, int taskType)
        {
            // In scene 2, a target in one of the four vehicle groups is scored over the whole
            // group; target 22 sums facilities 13, 21, 22 and 23. Otherwise the value becomes the
            // target's level_1 whatever the task type, and it is left unchanged while the target
            // is locked.
            if (planeIds.Contains(targetId) && GameConfigNew.CurSceneIndex == 2)
            {
                SumFacilityGroup(planeIds, task, taskType);
            }
            else if (busIds.Contains(targetId) && GameConfigNew.CurSceneIndex == 2)
            {
                SumFacilityGroup(busIds, task, taskType);
            }
            else if (trainIds.Contains(targetId) && GameConfigNew.CurSceneIndex == 2)
            {
                SumFacilityGroup(trainIds, task, taskType);
            }
            else if (shipIds.Contains(targetId) && GameConfigNew.CurSceneIndex == 2)
            {
                SumFacilityGroup(shipIds, task, taskType);
            }
            else
            {
                var _data = SingletonBase<GameDataManager>.instance.GetFacilityById(targetId);
                if (_data != null && !_data.isLock)
                {
                    task.value = _data.level_1;
                }
            }
        }

        // 更新新的玩家状态
        public void UpdateNewTaskValue(int targetType = -1, int targetId = -1, int taskType = -1, int add = -1)
        {
            // Updates only the single new-player task and returns when its id is 0. Stat-based
            // types are recomputed from state: facility totals, car or person output truncated to
            // int, building count or summed level, 1 once a facility is unlocked, or a legendary's
            // level once above 0. Other types take add only when all three arguments match the
            // config.
            if (_domain.newTask.id == 0) return;
            // 当前玩家任务配置数据
            TaskDomain task = _domain.newTask;
            TaskData _taskConfig = SingletonBase<GameConfigManager>.instance.GetNewTaskById(task.id);
            if (_taskConfig.targetType == 0)
            {
                if (_taskConfig.taskType == 0)
                {
                    //第一种任务类型 升级某个设施
                    _SetTotalFacility(_taskConfig.targetId, task, _taskConfig.taskType);
                }
                else if (_taskConfig.taskType == 3)
                {
                    //第三种任务类型 载客量
                    _SetTotalFacility(_taskConfig.targetId, task, _taskConfig.taskType);
                }
                else if (_taskConfig.taskType == 5)
                {
                    //第五种任务类型 汽车产量
                    task.value = (int)Global.CarPerMinute();
                }
                else if (_taskConfig.taskType == 6)
                {
                    //第六种任务类型 人产量
                    task.value = (int)Global.PersonPerMinute();
                }
                else if (_taskConfig.taskType == 10)
                {
                    _SetTotalFacility(_taskConfig.targetId, task, _taskConfig.taskType);
                }
                else
                {
                    // 添加进度
                    if (targetType == _taskConfig.targetType && targetId == _taskConfig.targetId && taskType == _taskConfig.taskType)
                    {
                        task.value += add;
                    }
                }
            }
            else if (_taskConfig.targetType == 1)
            {
                var _data = GetBuildingDomainById(_taskConfig.targetId);
                if (_taskConfig.taskType == 4)
                {
                    //建筑数量
                    task.value = _data.childrenlevels.Count;
                }
                else if (_taskConfig.taskType == 0)
                {
                    //建造总等级
                    int sum = 0;
                    for (int k = 0; k < _data.childrenlevels.Count; k++)
                    {
                        sum += _data.childrenlevels[k];
                    }
                    task.value = sum;
                }
                else
                {
                    // 添加进度
                    if (targetType == _taskConfig.targetType && targetId == _taskConfig.targetId && taskType == _taskConfig.taskType)
                    {
                        task.value += add;
                    }
                }

            }
            else if (_taskConfig.targetType == 6)
            {
                var facilityDomain = GetFacilityById(_taskConfig.targetId);
                // targetType 6 counts as met once the facility is unlocked; this branch never
                // resets the value to 0.
                if (!facilityDomain.isLock)
                {
                    task.value = 1;
                }
            }
            else if (_taskConfig.targetType == 3)
            {
                var legendary = GetLegendaryDomainById(_taskConfig.targetId);
                if (legendary.lv > 0)
                {
                    task.value = legendary.lv;
                }
            }
            else
            {
                // 添加进度
                if (targetType == _taskConfig.targetType && targetId == _taskConfig.targetId && taskType == _taskConfig.taskType)
                {
                    task.value += add;
                }
            }
        }

        public LegendaryDomain GetLegendaryDomainById(int id)
        {
            // An unknown id gets a new LegendaryDomain that is not stored.
            for (int i = 0; i < _domain.legendaries.Length; ++i)
            {
                LegendaryDomain legendary = _domain.legendaries[i];
                if (legendary.id == id)
                {
                    return legendary;
                }
            }
            return new LegendaryDomain(id);
        }

        public void LvUpLegendaryById(int id)
        {
            // Raises the first legendary with this id by one level and reports it to the
            // new-player task (targetType 3, taskType 7) and to time-limited task 3. It also sets
            // LvUpFacilityChildView.ForceUpdate; an unknown id does nothing.
            for (int i = 0; i < _domain.legendaries.Length; ++i)
            {
                var legendary = _domain.legendaries[i];
                if (legendary.id == id)
                {
                    legendary.lv++;
                    UpdateNewTaskValue(3, id, 7, 1);
                    UpdateTimeLimitedTaskValue(3, 1);
                    LvUpFacilityChildView.ForceUpdate = true;
                    break;
                }
            }
        }

        //开启限时任务
        public void StartTimeLimitedTask()
        {
            // Draws the next time-limited task by weight. Id 1 has weight 28, only when
            // AdManager.DoNotWatchTime is at least 179; id 2 has weight 18, only when no
            // propaganda is running; ids 3, 4 and 5 have 18 each; and the previous pick is
            // removed. At least two entries always remain, so the total is never 0.
            Dictionary<int, int> totalLimitedTask = new Dictionary<int, int>();
            {
                //启动翻倍任务
                if (AdManager.instance.DoNotWatchTime >= 179)
                {
                    totalLimitedTask.Add(1, 28);
                }
            }
            //启动宣传
            if (_domain.propaganda.timeLeft <= 0)
            {
                totalLimitedTask.Add(2, 18);
            }
            //启动建任务
            totalLimitedTask.Add(3, 18);
            //启动点击任务
            totalLimitedTask.Add(4, 18);
            //启动金币任务
            totalLimitedTask.Add(5, 18);
            if (preTimeLimitedId != 0)
            {
                totalLimitedTask.Remove(preTimeLimitedId);
            }

            int total = 0;
            foreach (var data in totalLimitedTask)
            {
                total += data.Value;
            }
            Debug.Log("总数为:" + total);
            // Random.Range with ints excludes the upper bound, so res runs from 0 to total-1. With
            // all five present and 3 removed, total is 82, and walking the entries in enumeration
            // order, 0-27 picks 1, 28-45 picks 2, 46-63 picks 4 and 64-81 picks 5.
            int res = UnityEngine.Random.Range(0, total);
            int resId = 0;
            total = 0;
            foreach (var data in totalLimitedTask)
            {
                total += data.Value;
                Debug.Log("total:" + total);
                if (res < total)
                {
                    resId = data.Key;
                    break;
                }
            }
            preTimeLimitedId = resId;
            Debug.Log(res + "== 任务id: " + resId);
            // Looks up the chosen id in config and starts the task with value 0 and the configured
            // time.
            TimeLimitedTaskData _taskConfig = SingletonBase<GameConfigManager>.instance.GetTimeLimitedTaskById(resId);
            _domain.timeLimited.id = _taskConfig.id;
            _domain.timeLimited.value = 0;
            _domain.timeLimited.timeLeft = _taskConfig.time;

            Debug.Log("启动限时任务");
        }

        //更新限时任务
        public void UpdateTimeLimitedTaskValue(int id, int add)
        {
            // Progress counts only when the active task id equals this one. The shown callers pass
            // 2 for propaganda and 3 for legendary level-ups.
            if (_domain.timeLimited.id == id)
            {
                _domain.timeLimited.value += add;
            }
        }

        //结束限时任务
        public void EndTimeLimitedTask()
        {
            // With the id back at 0, Update resumes counting toward the next task.
            _domain.timeLimited.id = 0;
            _domain.timeLimited.value = 0;
            _domain.timeLimited.timeLeft = 0;
        }



        /// <summary>
        /// Vehicle id groups that _SetTotalFacility uses, only in scene 2, to score a new-player
        /// task over all four members.
        /// </summary>
        private List<int> planeIds = new List<int> {13, 21, 22, 23};
        private List<int> trainIds = new List<int> {4, 24, 25, 26};
        private List<int> busIds = new List<int> {1, 27, 28, 29};
        private List<int> shipIds = new List<int> {17, 30, 31, 32};
    }

    /// <summary>
    /// Event payload carrying an event type and an id, passed to EventManager.
    /// </summary>
    public struct QueueEvent
    {
        public QueueETypes EventType;
        public int id;

        public QueueEvent(QueueETypes eventType, int _id)
        {
            EventType = eventType;
            id = _id;
        }

        /// <summary>
        /// One shared value reused by Trigger; each call overwrites its fields before sending.
        /// </summary>
        static QueueEvent e;

        /// <summary>
        /// Sends the event without building a new value on each call; code that needs its own value
        /// can use the constructor.
        /// </summary>
        public static void Trigger(QueueETypes eventType, int _id)
        {
            e.EventType = eventType;
            e.id = _id;
            EventManager.TriggerEvent(e);
        }
    }
}
