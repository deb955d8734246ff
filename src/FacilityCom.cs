/*
 * Drives a facility's scene objects from its saved lock state, current child id and first level. A
 * refresh runs on Start and on each "LvUpFacility_<ConfigID>" message. It shows or removes build
 * placeholders, level props, counters and level models, then has AgentManager update its nodes. A
 * facility that is unlocked but not yet built only sets a pending flag; Update builds it after
 * half a second, once the guide camera state is 0. Taps open the park view for ConfigID 0 and the
 * level-up view otherwise, and only once the facility is built.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Input;
using Core.Utilities;
using Doozy.Engine;
using Doozy.Engine.UI;
using PassengerTransportTycoon;
using PassengerTransportTycoon.Objects;
using PassengerTransportTycoon.VirtualNodes;

public class FacilityCom : BaseCom
{
    /// <summary>
    /// Level props that are switched on progressively; the count depends on ConfigID, as set in
    /// UpdateSelf.
    /// </summary>
    public List<GameObject> LvUpList;
    public List<GameObject> LvModels;
    public List<GameObject> CounterList;
    /// <summary>
    /// Shown once built and hidden while locked. BuildHideObjects behave the opposite way and are
    /// mostly destroyed once built.
    /// </summary>
    public List<GameObject> BuildShowObjects;
    public List<GameObject> BuildHideObjects;
    /// <summary>
    /// True after unLock has run. Taps are ignored until then, and locking the facility clears it.
    /// </summary>
    private bool _isBuilded = false;
    /// <summary>
    /// Set when the data says unlocked but the scene has not been built yet; Update consumes it.
    /// </summary>
    private bool _isWillUnlock = false;

    public int getID()
    {
        return ConfigID;
    }

    public GameObject GetProgressPrefab()
    {
        return progressPrefab;
    }

    public RectTransform GetGameWorldCanvas()
    {
        return GameWorldCanvas;
    }
    // Start is called before the first frame update
    void Start()
    {
        UpdateSelf();
        if (InputController.instanceExists)
        {
            InputController.instance.tapped += OnTapped;
        }
    }
    void OnDestroy()
    {
        if (!InputController.instanceExists)
        {
            return;
        }

        InputController.instance.tapped -= OnTapped;
    }
    void OnEnable()
    {
        // As with buildings, ConfigID must stay the same between OnEnable and OnDisable for the
        // listener to be removed.
        Message.AddListener<GameEventMessage>(string.Format("LvUpFacility_{0}", ConfigID), OnMessage);
    }

    void OnDisable()
    {
        Message.RemoveListener<GameEventMessage>(string.Format("LvUpFacility_{0}", ConfigID), OnMessage);
    }

    void OnMessage(GameEventMessage message)
    {
        UpdateSelf();
    }

    public void OnTapped(PointerActionInfo pointer)
    {
        
        if (pointer.startedOverUI||Global.isGuideRuning()) return;
        GameObject _currentGo = null;
        var hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(pointer.currentPosition));
        foreach (var hit in hits)
        {
            // A VIP car or vending machine anywhere in the hit list cancels the tap for this
            // facility, even when a facility collider was hit too.
            if(hit.transform.name.StartsWith("Car_vip"))
            {
                return;
            }
            if (hit.transform.GetComponent<VendingMachine>())
            {
                return;
            }
            // Otherwise the first hit carrying a BaseCom, in the order RaycastAll returns (which
            // is not sorted by distance), becomes the candidate.
            if (hit.collider.gameObject.GetComponent<BaseCom>()&&_currentGo==null)
            {
                _currentGo = hit.collider.gameObject;
            }
        }
        // Every FacilityCom runs this check; only the one whose ConfigID matches the candidate
        // reacts, and only when it is built and no popup is open.
        if (_currentGo && _currentGo.GetComponent<FacilityCom>() && _currentGo.GetComponent<FacilityCom>().getID() == ConfigID && _isBuilded && !UIPopup.AnyPopupVisible)
        {
            print("点击了：：" + _currentGo.name);
            if(ConfigID == 0)
            {
                GameEventMessage.SendEvent("GoTo Park", gameObject);
            }
            else
            {
                GameEventMessage.SendEvent("GoTo LvUpFacility", gameObject);
            }
            _currentGo = null;
        }
    }

    /// <summary>
    /// Builds the facility in the scene once, called from Update for a pending unlock. It applies
    /// the same placeholder rules as UpdateSelf's built branch, then marks the facility built and
    /// resets the path manager's agent count for this id.
    /// </summary>
    private void unLock()
    {
        FacilityDomain fd = SingletonBase<GameDataManager>.instance.GetFacilityById(ConfigID);
        if (BuildShowObjects != null && BuildShowObjects.Count > 0)
        {

            for (int i = 0; i < BuildShowObjects.Count; i++)
            {
                if (BuildShowObjects[i] != null)
                {
                    BuildShowObjects[i].SetActive(true);
                }
            }
        }
        // Facilities 0, 1 and 6 remove placeholders step by step with their level; all other
        // facilities remove every placeholder at once.
        if (ConfigID == 0 || ConfigID == 1 || ConfigID == 6)
        {
            if (BuildHideObjects != null && BuildHideObjects.Count > 0)
            {
                if (ConfigID == 0)
                {
                    // Index 0 is never touched here. With level_1 = 3, entries 1 and 2 are
                    // destroyed and entries from 3 on are shown.
                    for (int i = 1; i < BuildHideObjects.Count; i++)
                    {
                        if (fd.level_1 >= i + 1)
                        {

                            Global.SafeDestroyGo(BuildHideObjects[i]);
                        }
                        else
                        {
                            BuildHideObjects[i].SetActive(true);
                        }

                    }
                }
                else
                {
                    FacilityChild fc = SingletonBase<GameDataManager>.instance.GetFacilityCurrentChildIdById(ConfigID);
                    for (int i = 0; i < BuildHideObjects.Count; i++)
                    {
                        if (BuildHideObjects[i] != null)
                        {
                            // One placeholder goes per three child ids: child id 4 gives 4/3 = 1,
                            // so entries 0 and 1 are destroyed and entries from 2 on are shown.
                            if ((fc.id) / 3 >= i)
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
        }
        else
        {
            if (BuildHideObjects != null && BuildHideObjects.Count > 0)
            {
                for (int i = 0; i < BuildHideObjects.Count; i++)
                {
                    Global.SafeDestroyGo(BuildHideObjects[i]);
                }
            }
        }
        // From here on, UpdateSelf takes its built branch.
        _isBuilded = true;
        AgentManager.Instance.UpdateNode();
        PathManager.Instance.resetAgentCout(ConfigID);
    }
    /// <summary>
    /// Refreshes all visuals from the current data. The facility domain must exist for ConfigID,
    /// since its isLock is read first.
    /// </summary>
    private void UpdateSelf()
    {
        FacilityDomain currentFacilityDomain = SingletonBase<GameDataManager>.instance.GetFacilityById(ConfigID);
        FacilityChild currentFacility = SingletonBase<GameDataManager>.instance.GetFacilityCurrentChildIdById(ConfigID);
        if (currentFacilityDomain.isLock == false)
        {
            // Already built: reapply unLock's placeholder rules using the current level and child
            // id.
            if (_isBuilded == true)
            {
                if (BuildShowObjects != null && BuildShowObjects.Count > 0)
                {
                    for (int i = 0; i < BuildShowObjects.Count; i++)
                    {
                        BuildShowObjects[i].SetActive(true);
                    }
                }
                if (ConfigID == 0 || ConfigID == 1 || ConfigID == 6)
                {
                    if (BuildHideObjects != null && BuildHideObjects.Count > 0)
                    {
                        if (ConfigID == 0)
                        {
                            for (int i = 1; i < BuildHideObjects.Count; i++)
                            {
                                if (currentFacilityDomain.level_1 >= i + 1)
                                {

                                    Global.SafeDestroyGo(BuildHideObjects[i]);
                                }
                                else
                                {
                                    BuildHideObjects[i].SetActive(true);
                                }

                            }
                        }
                        else
                        {

                            for (int i = 0; i < BuildHideObjects.Count; i++)
                            {
                                if (BuildHideObjects[i] != null)
                                {
                                    if ((currentFacility.id) / 3 >= i)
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
                }
                else
                {
                    if (BuildHideObjects != null && BuildHideObjects.Count > 0)
                    {
                        for (int i = 0; i < BuildHideObjects.Count; i++)
                        {
                            Global.SafeDestroyGo(BuildHideObjects[i]);
                        }
                    }
                }
            }
            else
            {
                // Not built yet: the first build is left to Update, so it waits for the delay and
                // the camera check.
                _isWillUnlock = true;
            }
        }
        else
        {
            // Locked: show the placeholders, hide the built objects and clear the built flag, so a
            // later unlock builds again.
            if (BuildShowObjects != null && BuildShowObjects.Count > 0)
            {
                for (int i = 0; i < BuildShowObjects.Count; i++)
                {
                    BuildShowObjects[i].SetActive(false);
                }
            }

            if (BuildHideObjects != null && BuildHideObjects.Count > 0)
            {
                for (int i = 0; i < BuildHideObjects.Count; i++)
                {
                    BuildHideObjects[i].SetActive(true);
                }
            }
            _isBuilded = false;

        }

        if (LvUpList != null && LvUpList.Count > 0)
        {
            // Facility 3 shows two props per child id, (id+1)*2 in total; child id 2 shows entries
            // 0-5.
            if (ConfigID == 3)
            {
                for (int i = 0; i < LvUpList.Count; i++)
                {
                    if ((currentFacility.id + 1) * 2 > i)
                    {
                        LvUpList[i].SetActive(true);

                    }
                    else
                    {
                        LvUpList[i].SetActive(false);
                    }
                }
            }
            else if (ConfigID == 1 || ConfigID == 6 )
            {
                // Facilities 1 and 6 show entries 0 to id/3; child id 5 shows entries 0 and 1.
                for (int i = 0; i < LvUpList.Count; i++)
                {
                    if ((currentFacility.id) / 3 >= i)
                    {
                        LvUpList[i].SetActive(true);

                    }
                    else
                    {
                        LvUpList[i].SetActive(false);
                    }
                }
            }
            else if (ConfigID == 0)
            {
                // Facility 0 shows the first level_1 entries; level_1 = 3 shows entries 0-2.
                for (int i = 0; i < LvUpList.Count; i++)
                {
                    if (currentFacilityDomain.level_1 >= i + 1)
                    {
                        LvUpList[i].SetActive(true);

                    }
                    else
                    {
                        LvUpList[i].SetActive(false);
                    }
                }
            }
            else if (LvUpList!=null && LvUpList.Count > 0)
            {
                // Other facilities show entries 0 to id and skip null slots.
                for (int i = 0; i < LvUpList.Count; i++)
                {
                    if (i <= currentFacility.id)
                    {
                        if (LvUpList[i] != null)
                        {
                            LvUpList[i].SetActive(true);
                        }
                        
                    }
                    else
                    {
                        if (LvUpList[i] != null)
                        {
                            LvUpList[i].SetActive(false);
                        }
                    }
                }
            }
        }

        // Facility 3 opens counters by seat count: with 2 seats, counters 0 and 1 are active and
        // configured, and the rest are disabled.
        if (ConfigID == 3)
        {
            int seatNum = Global.FacilitySeat(ConfigID);
            if (CounterList != null && CounterList.Count > 0)
            {
                for (int i = 0; i < CounterList.Count; i++)
                {
                    if (seatNum - 1 >= i)
                    {
                        CounterList[i].SetActive(true);
                        Counter counter = CounterList[i].GetComponentInChildren<Counter>();
                        counter.billTime = Global.FacilityInterval(ConfigID);
                        counter.earnMoney = Global.FacilityPrice(ConfigID);
                        counter.maxNumber = Global.FacilityQueueNum(ConfigID);
                        counter.facilityOrBuildingId = ConfigID;
                        counter.facilityOrBuildingChildIdx = i;
                        counter.isFacility = true;
                    }
                    else
                    {
                        CounterList[i].SetActive(false);
                    }
                }
            }
        }
        else
        {
            // Other facilities configure every counter in the list without changing whether it is
            // active.
            if (CounterList != null && CounterList.Count > 0)
            {
                for (int i = 0; i < CounterList.Count; i++)
                {

                    Counter counter = CounterList[i].GetComponentInChildren<Counter>();

                    // Facility 0 and stations bill every 0.1 s instead of using the configured
                    // interval.
                    if(ConfigID == 0 || Global.isStation(ConfigID))
                    {
                        counter.billTime = 0.1f;
                    }
                    else
                    {
                        counter.billTime = Global.FacilityInterval(ConfigID);
                    }
                    
                    counter.earnMoney = Global.FacilityPrice(ConfigID);
                    // Facilities 4, 8 and 13 get a third of the queue size, so 9 becomes 3;
                    // facility 15 allows one at a time.
                    if (ConfigID == 4 || ConfigID == 8 || ConfigID==13)
                    {
                        counter.maxNumber = Global.FacilityQueueNum(ConfigID)/3;
                    }
                    else if (ConfigID ==15)
                    {
                        counter.maxNumber = 1;
                    }
                    else
                    {
                        counter.maxNumber = Global.FacilityQueueNum(ConfigID);
                    }

                    counter.facilityOrBuildingId = ConfigID;
                    // Facilities 15 and 16 report every counter under child index 0.
                    if(ConfigID==15 || ConfigID == 16)
                    {
                        counter.facilityOrBuildingChildIdx = 0;
                    }
                    else
                    {
                        counter.facilityOrBuildingChildIdx = i;
                    }
                    counter.isFacility = true;
                }
            }
        }

        if (ConfigID == 0)//停车场特殊处理
        {
            // The single model appears from first level 7 upward.
            if (currentFacilityDomain.level_1 >= 7)
            {
                LvModels[0].SetActive(true);
            }
            else
            {
                LvModels[0].SetActive(false);
            }
        }
        else
        {
            if (LvModels != null && LvModels.Count > 0)
            {

                // Models below the current child id are destroyed, except the last model and every
                // model of facility 16; the remaining models are hidden before one is shown.
                for (int i = 0; i < LvModels.Count; i++)
                {
                    if (i< currentFacility.id && i < LvModels.Count - 1 && ConfigID != 16)
                    {
                        Global.SafeDestroyGo(LvModels[i]);
                    }
                    else if (LvModels[i])
                    {
                        LvModels[i].SetActive(false);
                    }
                }
                // Shows the model for the current child id, or the last model when the id is past
                // the end of the list. With four models and id 2, models 0-1 are destroyed and
                // model 2 is shown. With id 5, models 0-2 are destroyed and model 3 is shown.
                if (currentFacility.id < LvModels.Count && LvModels[currentFacility.id] != null)
                {
                    LvModels[currentFacility.id].SetActive(true);
                }
                else if (LvModels[LvModels.Count - 1])
                {
                    LvModels[LvModels.Count - 1].SetActive(true);
                }
            }
        }

        AgentManager.Instance.UpdateNode();
    }

    /// <summary>
    /// Unity's bool check on go is false for both null and destroyed objects, so Destroy runs only
    /// on a live object.
    /// </summary>
    private void safeDestroyGo(GameObject go)
    {
        if (go)
        {
            Destroy(go);
        }
    }

    private float _timer = 0;
    // Update is called once per frame
    void Update()
    {
        // _timer adds up only while an unlock is pending. Once more than 0.5 s has passed and
        // cameraState is 0, the flag is cleared before unLock, so each pending flag builds once.
        if (_isWillUnlock)
        {
            _timer += Time.deltaTime;
            if (_timer > 0.5 && GuideManager.instance.cameraState == 0)
            {
                _isWillUnlock = false;
                unLock();
            }
        }
        
    }
}
