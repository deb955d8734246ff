/*
 * Keeps one facility's scene objects in step with its saved lock state and level, read from
 * GameDataManager by ConfigID. Start caches collider and spawner components, then UpdateSelf
 * reloads the facility data and updates, in order, build objects, level-up objects, path-target
 * parameters, level models and spawn timing. A "LvUpFacility_" + ConfigID message repeats
 * UpdateSelf after each upgrade. When a facility is unlocked but not yet built, UpdateBuildObjects
 * only raises a flag. Update then runs unLock once the camera is back to normal, and unLock sets
 * _isBuilded so later refreshes take the built path.
 */
using DG.Tweening;
using Obraren.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Data;
using Core.Utilities;
using Doozy.Engine;
using Spine.Unity;
using PassengerTransportTycoon;
using Random = UnityEngine.Random;

/// <summary>
/// 设施组件，所有设施与外界对设施的访问都是通过此组件
/// </summary>
[DefaultExecutionOrder(100)]
public class FacilityComNew : MonoBehaviour {

    /// <summary>
    /// For stations and ConfigID 0 this list is never touched; for bus, train, ship and plane an
    /// entry is active when curChild.id / 2 &gt;= its index, otherwise when index &lt;=
    /// curChild.id.
    /// </summary>
    [Foldout("配置场景内模型",true)]
    [Tooltip("显示所有小于等于设施等级的，隐藏所有大于设施等级的")]
    public List<GameObject> LvUpList = new List<GameObject>();
    /// <summary>
    /// UpdateLvModels destroys entries below the computed level index, except the last entry and
    /// except when ConfigID is 16, where they are only hidden.
    /// </summary>
    [Tooltip("仅显示与设施等级相等的；或仅显示最后一个")]
    public List<GameObject> LvModels = new List<GameObject>();
    [Tooltip("如果已建造，则全部显示；如果未建造，则全部隐藏")]
    public List<GameObject> BuildShowObjects = new List<GameObject>();
    /// <summary>
    /// Once built, entries are destroyed, not hidden; only ConfigID 0 and the unLock level rules
    /// keep some entries and activate them.
    /// </summary>
    [Tooltip("显示所有大于设施等级的，隐藏所有小于等于设施等级的")]
    public List<GameObject> BuildHideObjects = new List<GameObject>();

    /// <summary>
    /// Outside stations, an entry is active when its index is at or below the current level index;
    /// entries are not null-checked when toggled.
    /// </summary>
    [Foldout("配置路点 or 路点组",true)]
    [Tooltip("路点、路点组，可只配一个；如果同时配置，则同时起作用")]
    public List<MelroNia.TargetBase> TargetList = new List<MelroNia.TargetBase>();
    [Tooltip("显示所有小于等于设施等级的，隐藏所有大于设施等级的")]
    public List<MelroNia.TargetGroupBase> TargetGroupList = new List<MelroNia.TargetGroupBase>();
    [Tooltip("真正的收银/上车路点组，用于升级后改变收益/收银时间等参数。如果 TargetGroupList 已经是真正的路点组，则此字段不需要配置")]
    public List<MelroNia.TargetGroupBase> ActionGroupList = new List<MelroNia.TargetGroupBase>();
    /// <summary>
    /// Set in Start to ActionGroupList, or to the same TargetGroupList instance when
    /// ActionGroupList is empty; UpdatePathfinder_Data reads every target in these groups.
    /// </summary>
    private List<MelroNia.TargetGroupBase> RealActionGroupList = new List<MelroNia.TargetGroupBase>();

    [Tooltip("设施升级会影响到的AI自动生成点（无则不用配置）")]
    public List<GameObject> AIPoolAutoList = new List<GameObject>();
    /// <summary>
    /// Exactly one of these two lists is filled in Start, chosen by whether the first
    /// AIPoolAutoList entry carries an AIPoolAuto component.
    /// </summary>
    private List<AIPoolAuto> aiPoolAutoRealList = new List<AIPoolAuto>();
    private List<EZAIPoint_GetOnNotify> aiPoolAutoPointList = new List<EZAIPoint_GetOnNotify>();



    /// <summary>
    /// Keys the data lookups, the upgrade message name and most branches; 0 uses
    /// curFacility.level_1 instead of curChild.id as its level.
    /// </summary>
    public int ConfigID;


    /// <summary>
    /// True when the first pool object's name equals the fixed name checked in Start; every pool
    /// then takes its spawn time from Global.JiaYouCarPerMinute.
    /// </summary>
    private bool isJiaYouZhan;
    private bool hasAIPoolList;

    /// <summary>
    /// Both refreshed only by UpdateSelf; unLock reads the values from the last refresh.
    /// </summary>
    private FacilityChild curChild;
    private FacilityDomain curFacility;

    private BoxCollider touchCollider;


    /// <summary>
    /// False until unLock runs; UpdateBuildObjects sets it back to false when the facility is
    /// locked.
    /// </summary>
    private bool _isBuilded;
    /// <summary>
    /// Set by UpdateBuildObjects for an unlocked, unbuilt facility; Update clears it once unLock
    /// has run.
    /// </summary>
    private bool _isWillUnlock;
    /// <summary>
    /// Counts up only while an unlock is pending and is never reset, so a second pending unlock
    /// waits only for the camera check.
    /// </summary>
    private float _timer = 0;


	void Start()
    {
        // Must come before UpdateSelf, because UpdatePathfinder_Data iterates this list.
        RealActionGroupList = ActionGroupList.Count == 0?TargetGroupList:ActionGroupList;
        touchCollider = GetComponent<BoxCollider>();

        hasAIPoolList = AIPoolAutoList.Count > 0;
        if(hasAIPoolList) {
            // Only the first entry decides which component type is collected; later entries whose
            // component is missing add null to the chosen list.
            if (AIPoolAutoList[0].GetComponent<AIPoolAuto>() != null) {
                foreach (var poolObject in AIPoolAutoList)
                    aiPoolAutoRealList.Add(poolObject.GetComponent<AIPoolAuto>());

                isJiaYouZhan = AIPoolAutoList[0].name.Equals("加油站生成");
            } else {
                foreach (var poolObject in AIPoolAutoList)
                    aiPoolAutoPointList.Add(poolObject.GetComponent<EZAIPoint_GetOnNotify>());
            }
        }

        UpdateSelf();
    }

    private void Update()
    {
        if (_isWillUnlock)
        {
            _timer += Time.deltaTime;
            // Waits more than half a second and until GuideManager reports the normal camera
            // state; if the camera never returns, unLock never runs.
            if (_timer > 0.5 && GuideManager.instance.cameraState == CameraState.NORMAL)
            {
                _isWillUnlock = false;
                unLock();
            }
        }
    }

    void OnMessage( GameEventMessage message )
    {
        Debug.Log( "FacilityComNew: 升级按钮点击" );

        UpdateSelf();
    }

    /// <summary>
    /// The two lookups must come first, because every step after them reads curFacility or
    /// curChild.
    /// </summary>
    private void UpdateSelf()
    {
        curFacility = GameDataManager.instance.GetFacilityById(ConfigID);
        curChild = GameDataManager.instance.GetFacilityCurrentChildIdById(ConfigID);

        UpdateBuildObjects();
        UpdateLvUpObjects();
        UpdatePathfinder_Data();
        UpdateLvModels();
        UpdataAIPoolAuto_Time();
    }

    /// <summary>
    /// Builds the facility in the scene: shows build objects, resolves BuildHideObjects by level,
    /// enables spawners and path targets, applies path data, then sets _isBuilded.
    /// </summary>
    private void unLock()
    {
        if (BuildShowObjects.Count > 0)
        {
            for (var i = 0; i < BuildShowObjects.Count; i++)
            {
                if (BuildShowObjects[i] != null)
                {
                    BuildShowObjects[i].SetActive(true);
                }
            }
        }

        // Unlike the built branch of UpdateBuildObjects, ids 21 and above are not listed here, so
        // they take the destroy-all branch.
        if (ConfigID == 0 || ConfigID == 1 || ConfigID == 6 || ConfigID == 4 || ConfigID == 8 || ConfigID == 11 || ConfigID == 13 ||
            ConfigID == 17 || ConfigID == 18)
        {
            if (BuildHideObjects.Count > 0)
            {
                for (var i = 0; i < BuildHideObjects.Count; i++)
                {
                    if (!BuildHideObjects[i])
                        continue;

                    if (ConfigID == 0)
                    {
                        // level_1 counts entries to destroy: with level_1 = 2, entries 0 and 1 are
                        // destroyed and the rest are activated.
                        if (curFacility.level_1 > i)
                        {
                            Global.SafeDestroyGo(BuildHideObjects[i]);
                        }
                        else
                        {
                            BuildHideObjects[i].SetActive(true);
                        }
                    }
                    else if (ConfigID == 1 || ConfigID == 6)
                    {
                        // With curChild.id = 5, 5 / 2 = 2, so entries 0 to 2 are destroyed and the
                        // rest activated.
                        if (curChild.id / 2 >= i)
                        {
                            Global.SafeDestroyGo(BuildHideObjects[i]);
                        }
                        else
                        {
                            BuildHideObjects[i].SetActive(true);
                        }
                    }
                    else 
                    {
                        // Integer division by 5: curChild.id = 7 gives 1, so entries 0 and 1 are
                        // destroyed.
                        if (curChild.id / 5 >= i)
                        {
                            Global.SafeDestroyGo(BuildHideObjects[i]);
                        }
                        else
                        {
                            BuildHideObjects[i].SetActive(true);
                        }
                    }
                }
            }
        }
        else
        {
            if (BuildHideObjects.Count > 0)
            {
                for (var i = 0; i < BuildHideObjects.Count; i++)
                {
                    Global.SafeDestroyGo(BuildHideObjects[i]);
                }
            }
        }

        UpdataAIPoolAuto_GameObject();
        UpdatePathfinder_Target();
        UpdatePathfinder_Data();

        _isBuilded = true;
    }

    /// <summary>
    /// Three outcomes: locked hides the facility, unlocked and built rebuilds it, unlocked and
    /// unbuilt defers to unLock through Update.
    /// </summary>
    private void UpdateBuildObjects()
    {
        if (!curFacility.isLock)
        {
            if (_isBuilded)
            {
                if (BuildShowObjects.Count > 0)
                {
                    for (var i = 0; i < BuildShowObjects.Count; i++)
                    {
                        BuildShowObjects[i].SetActive(true);
                    }
                }

                // For listed ids other than 0, both remaining branches destroy every entry, so
                // only ConfigID 0 keeps entries by level.
                if (ConfigID == 0 || ConfigID == 1 || ConfigID == 6 || ConfigID == 4 || ConfigID == 8 || ConfigID == 11 || ConfigID == 13 ||
                ConfigID == 17 || ConfigID == 18 || ConfigID >= 21)
                {
                    if (BuildHideObjects.Count > 0)
                    {
                        for (var i = 0; i < BuildHideObjects.Count; i++)
                        {
                            if (!BuildHideObjects[i])
                                continue;

                            if (ConfigID == 0)
                            {
                                if (curFacility.level_1 > i)
                                {
                                    Global.SafeDestroyGo(BuildHideObjects[i]);
                                }
                                else
                                {
                                    BuildHideObjects[i].SetActive(true);
                                }
                            }
                            else if (Global.isBus(ConfigID))
                            {
                                Global.SafeDestroyGo(BuildHideObjects[i]);
                            }
                            else 
                            {
                                Global.SafeDestroyGo(BuildHideObjects[i]);
                            }
                        }
                    }
                }
                else
                {
                    if (BuildHideObjects.Count > 0)
                    {
                        for (var i = 0; i < BuildHideObjects.Count; i++)
                        {
                            Global.SafeDestroyGo(BuildHideObjects[i]);
                        }
                    }
                }

                UpdataAIPoolAuto_GameObject();
                UpdatePathfinder_Target();
            }
            else
            {
                _isWillUnlock = true;
            }

            // Enabled both when built and while the unlock is still pending, so an unbuilt but
            // unlocked facility can already be tapped.
            touchCollider.enabled = true;
        }
        else
        {
            if (BuildShowObjects.Count > 0)
            {
                for (var i = 0; i < BuildShowObjects.Count; i++)
                {
                    BuildShowObjects[i].SetActive(false);
                }
            }

            // Pool, target and group objects are hidden; the AwakeManual calls below run after
            // this deactivation.
            foreach (var poolObject in AIPoolAutoList)
                poolObject?.SetActive(false);

            foreach (var target in TargetList)
                target.gameObject.SetActive(false);

            foreach (var group in TargetGroupList)
                group.gameObject.SetActive(false);

            if (TargetList.Count > 0)
            {
                TargetList[0]?.Group?.AwakeManual();
            }

            if (TargetGroupList.Count > 0)
            {
                TargetGroupList[0]?.Area?.AwakeManual();
            }

            if (BuildHideObjects.Count > 0)
            {
                for (var i = 0; i < BuildHideObjects.Count; i++)
                {
                    BuildHideObjects[i].SetActive(true);
                }
            }


            // A locked station stays tappable only if the facility returned by
            // Global.GetFacilityFirstID is unlocked; a negative id leaves the collider as it was.
            if (Global.isStation(ConfigID))
            {
                var id = Global.GetFacilityFirstID(ConfigID);

                if (id >= 0)
                {
                    if (!GameDataManager.instance.IsLockFacilityById(id))
                    {
                        touchCollider.enabled = true;
                    }
                    else
                    {
                        touchCollider.enabled = false;
                    }
                }
            }
            else
            {
                touchCollider.enabled = false;
            }

            // Resetting this means a later unlock goes through the delayed unLock path again.
            _isBuilded = false;
        }
        
    }

	/// <summary>
	/// Shows level-up decorations up to the current child level; the bus branch and the train, ship
	/// and plane branch apply the same id / 2 rule.
	/// </summary>
	private void UpdateLvUpObjects()
    {
        if (Global.isStation(ConfigID))
            return;

        if (LvUpList.Count > 0)
        {
            if (ConfigID == 0)
                return;

            if (Global.isBus(ConfigID))
            {
                for (var i = 0; i < LvUpList.Count; i++)
                {
                    // curChild.id = 3 gives 3 / 2 = 1, so entries 0 and 1 are shown.
                    if (curChild.id / 2 >= i)
                    {
                        LvUpList[i]?.SetActive(true);
                    }
                    else
                    {
                        LvUpList[i]?.SetActive(false);
                    }
                }
            }

            else if (Global.isTrain(ConfigID) || Global.isShip(ConfigID) || Global.isPlane(ConfigID))
            {
                for (var i = 0; i < LvUpList.Count; i++)
                {
                    if (curChild.id / 2 >= i)
                    {
                        LvUpList[i]?.SetActive(true);
                    }
                    else
                    {
                        LvUpList[i]?.SetActive(false);
                    }
                }
            }

            else
            {
                if (LvUpList.Count > 0)
                {
                    for (int i = 0; i < LvUpList.Count; i++)
                    {
                        if (i <= curChild.id)
                        {
                            if (LvUpList[i] != null)
                                LvUpList[i].SetActive(true);
                        }
                        else
                        {
                            if (LvUpList[i] != null)
                                LvUpList[i].SetActive(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// hasAIPoolList is set only in Start, so calls made before Start do nothing.
    /// </summary>
    private void UpdataAIPoolAuto_GameObject()
    {
        if (hasAIPoolList && AIPoolAutoList.Count > 0)
        {
            foreach (var poolObject in AIPoolAutoList)
                poolObject.SetActive(true);
        }
    }

    /// <summary>
    /// Spawn time is seconds between spawns: a flow of 20 per minute gives 60 / 20 = 3 seconds.
    /// </summary>
    private void UpdataAIPoolAuto_Time()
    {
        if (hasAIPoolList)
            if (aiPoolAutoRealList.Count > 0)
            {
                foreach (var pool in aiPoolAutoRealList)
                {
                    if (isJiaYouZhan)
                    {
                        pool.SpawnTime = 60f / Global.JiaYouCarPerMinute();
                    }
                    else if (pool.SpawnType == MelroNia.AIEnum.Passenger)
                        pool.SpawnTime = 60f / GameDataManager.instance.GetRealPersonFlow();
                    else if (pool.SpawnType == MelroNia.AIEnum.Car)
                        pool.SpawnTime = 60f / GameDataManager.instance.GetRealCarFlow();
                    else if (pool.SpawnType == MelroNia.AIEnum.Bus ||
                        pool.SpawnType == MelroNia.AIEnum.Ship ||
                        pool.SpawnType == MelroNia.AIEnum.Express)
                        pool.SpawnTime = Global.FacilityInterval(ConfigID);

                    pool.RefreshSpawnTime();
                }
            }
            else if(aiPoolAutoPointList.Count > 0)
            {
                foreach (var point in aiPoolAutoPointList)
                {
                    point.IntervalTime = Global.FacilityInterval(ConfigID);

                    // Plane spawn points move only while curChild.id is 3 or lower.
                    if (Global.isPlane(ConfigID))
                        point.EnableMove = curChild.id <= 3? true:false;
                }
            }
    }

    private void UpdatePathfinder_Target()
    {
        // Stations activate every target and group regardless of level, then return.
        if (Global.isStation(ConfigID))
        {
            if (TargetList.Count > 0)
            {
                for (var i = 0; i < TargetList.Count; i++)
                {
                    TargetList[i].gameObject.SetActive(true);
                }
            }

            if (TargetGroupList.Count > 0)
            {
                for (var i = 0; i < TargetGroupList.Count; i++)
                {
                    TargetGroupList[i].gameObject.SetActive(true);
                }
            }


            if (TargetList.Count > 0)
            {
                TargetList[0]?.Group?.AwakeManual();
            }

            if (TargetGroupList.Count > 0)
            {
                TargetGroupList[0]?.Area?.AwakeManual();
            }
            return;
        }

        int curIndex = 0;
        if (ConfigID == 0)
        {
            // level_1 is used minus one, so level_1 = 3 activates indices 0 to 2; other ids use
            // curChild.id directly, so id 2 also activates 0 to 2.
            curIndex = curFacility.level_1 - 1;
        }
        else
        {
            curIndex = curChild.id;
        }

        if (TargetList.Count > 0)
        {
            for (var i = 0; i < TargetList.Count; i++)
            {
                if (i <= curIndex)
                {
                    TargetList[i].gameObject.SetActive(true);
                }
                else
                {
                    TargetList[i].gameObject.SetActive(false);
                }
            }
        

            TargetList[0]?.Group?.AwakeManual();
        }

        if (TargetGroupList.Count > 0)
        {
            for (var i = 0; i < TargetGroupList.Count; i++)
            {
                if (i <= curIndex)
                {
                    TargetGroupList[i].gameObject.SetActive(true);
                }
                else
                {
                    TargetGroupList[i].gameObject.SetActive(false);
                }
            }


            TargetGroupList[0]?.Area?.AwakeManual();
        }
    }

    /// <summary>
    /// Pushes price, queue, seat and interval values into every path target; ConfigID 0 is skipped
    /// entirely.
    /// </summary>
    private void UpdatePathfinder_Data()
    {
        if (ConfigID != 0)
        {
            foreach (var target in TargetList)
            {
                if (target)
                {
                    UpdatePathfinder_TargetEarnMoneyAbout(target);
                }
            }

            foreach (var group in RealActionGroupList)
            {
                if (group)
                {
                    foreach (var target in group.TargetList)
                    {
                        UpdatePathfinder_TargetEarnMoneyAbout(target);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each setting applies only when the target carries the matching component or link, so targets
    /// without them are left as they are.
    /// </summary>
    private void UpdatePathfinder_TargetEarnMoneyAbout(MelroNia.TargetBase target)
    {
        var effectMoney = target.GetComponent<ActionEffectsMoney>();

        if (effectMoney)
        {
            effectMoney.EarnMoney = Global.FacilityPrice(ConfigID);
        }

        // ConfigID 15 keeps its existing queue limits.
        if (ConfigID != 15)
        {
            var queue = target.GetComponent<TargetQueueBase>();

            if (queue)
            {
                queue.LimitCount = Global.FacilityQueueNum(ConfigID);

                // Seat limit goes to the linked boarding queue only for bus, train, ship and plane
                // ids.
                if ((Global.isBus(ConfigID) || Global.isTrain(ConfigID) || Global.isShip(ConfigID) || Global.isPlane(ConfigID)) && queue.LinkGetOn)
                {
                    queue.LinkGetOn.LimitCount = Global.FacilitySeat(ConfigID);
                }
            }
        }

        // Train, ship and plane keep their own delay and progress times; all other ids, bus
        // included, get the facility interval.
        if (!Global.isTrain(ConfigID) && !Global.isShip(ConfigID) && !Global.isPlane(ConfigID))
        {
            var interval = Global.FacilityInterval(ConfigID);

            if (target.LinkObject)
            {
                target.LinkObject.DelayTime = interval;
            }

            if (target.LinkSelector)
            {
                target.LinkSelector.DelayTime = interval;
            }

            var progress = target.GetComponent<ActionProgress>();
            if (progress)
            {
                progress.ProgressTime = interval;
            }
        }
    }

    /// <summary>
    /// Shows one model per level band and destroys the ones below it.
    /// </summary>
    private void UpdateLvModels()
    {
        int index = 0;
        if (ConfigID == 0)
        {
            index = curFacility.level_1;
        }
        else if (Global.isBus(ConfigID) || Global.isShip(ConfigID))
        {
            // Bus and ship change model every 2 child levels, train every 3: train id 7 gives 7 /
            // 3 = 2.
            index = curChild.id / 2;
        }
        else if (Global.isTrain(ConfigID))
        {
            index = curChild.id / 3;
        }
        else if (Global.isPlane(ConfigID))
        {
            // Plane bands: ids 0 to 3 give 0, 4 to 6 give 1, 7 to 9 give 2; 10 or more leaves
            // index at 0.
            if (curChild.id < 4)
                index = 0;
            else if (curChild.id < 7)
                index = 1;
            else if (curChild.id < 10)
                index = 2;
        }
        else
        {
            index = curChild.id;
        }

        
        // ConfigID 0 computes an index here but never changes its models.
        if (ConfigID != 0 && LvModels.Count > 0)
        {
            for (int i = 0; i < LvModels.Count; i++)
            {
                // With index 2, entries 0 and 1 are destroyed; the last entry is never destroyed,
                // so it remains available as the fallback below.
                if (i < index && i < LvModels.Count - 1 && ConfigID != 16)
                {
                    Global.SafeDestroyGo(LvModels[i]);
                }
                else if (LvModels[i])
                {
                    LvModels[i].SetActive(false);
                }
            }

            // An index past the end, or a missing entry, shows the last model instead; if that one
            // is missing too, nothing is shown.
            if (index >= 0 && index < LvModels.Count && LvModels[index] != null)
                LvModels[index].SetActive(true);
            else
            {
                if (LvModels[LvModels.Count - 1])
                    LvModels[LvModels.Count - 1].SetActive(true);
            }
        }
    }


    /// <summary>
    /// The Unity object check also rejects objects that were already destroyed.
    /// </summary>
    private void safeDestroyGo( GameObject go )
    {
        if ( go )
        {
            Destroy( go );
        }
    }
    
    private void OnEnable()
    {
        // The listener name includes ConfigID, so ConfigID must not change while enabled or
        // OnDisable removes a different listener.
        Message.AddListener<GameEventMessage>("LvUpFacility_" + ConfigID, OnMessage);
    }

    private void OnDisable()
    {
        Message.RemoveListener<GameEventMessage>("LvUpFacility_" + ConfigID, OnMessage);
    }

}
