/*
 * Keeps a building's service counters in step with its saved data and opens the level-up view when
 * the building is tapped. Start refreshes once and subscribes to taps, and each
 * "LvUpBuilding_<ConfigID>" message triggers another refresh. A refresh turns on one counter per
 * stored child level and sets its bill time, price and queue size from Global. It then has
 * AgentManager update its nodes.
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

public class BuildingCom : BaseCom
{

    /// <summary>
    /// Counter slots by child index. The HideList entry at the same index is a placeholder: it is
    /// shown while the slot is unused and destroyed once the slot is filled.
    /// </summary>
    public List<GameObject> CounterList;
    public List<GameObject> HideList;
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
        // The event name contains ConfigID, so ConfigID must not change while enabled; otherwise
        // OnDisable removes a listener under a different name.
        Message.AddListener<GameEventMessage>(string.Format("LvUpBuilding_{0}", ConfigID), OnMessage);
    }

    void OnDisable()
    {
        Message.RemoveListener<GameEventMessage>(string.Format("LvUpBuilding_{0}", ConfigID), OnMessage);
    }

    void OnMessage(GameEventMessage message)
    {
        UpdateSelf();
    }

    public void OnTapped(PointerActionInfo pointer)
    {
        
        // Every building receives each tap and runs its own raycast; only the building whose
        // collider was hit reacts.
        if (pointer.startedOverUI||Global.isGuideRuning()||UIPopup.AnyPopupVisible) return;
        var hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(pointer.currentPosition));
        foreach (var hit in hits)
        {
            // The first hit carrying a BaseCom decides the outcome; during guide steps 0 and 8,
            // the first hit of any kind decides. If that hit is not this building, the search ends
            // without a reaction.
            if (hit.collider.gameObject.GetComponent<BaseCom>() || SingletonBase<GameDataManager>.instance.Domain.guideStepId == 0|| SingletonBase<GameDataManager>.instance.Domain.guideStepId == 8)
            {
                
                if (!hit.collider.gameObject.GetComponent<BuildingCom>() || hit.collider.gameObject.GetComponent<BuildingCom>().getID() != ConfigID)
                {
                    break;
                }
                // Building 2 ignores taps while facility 4 is locked.
                if(ConfigID==2 && SingletonBase<GameDataManager>.instance.IsLockFacilityById(4))
                {
                    break;
                }

                print("点击了：：" + name);

                GameEventMessage.SendEvent("GoTo LvUpBuilding", gameObject);
                return;
            }
        }
    }


    private void UpdateSelf()
    {
        BuildDomain currentBuildDomain = SingletonBase<GameDataManager>.instance.GetBuildingDomainById(ConfigID);

        for (int i = 0; i < CounterList.Count; i++)
        {
            // Slot i is used only when the building has at least i+1 child levels; with three
            // levels, slots 0-2 are active and the rest are hidden.
            if (currentBuildDomain.childrenlevels.Count > i)
            {
                int level = currentBuildDomain.childrenlevels[i];
                CounterList[i].SetActive(true);
                Counter counter = CounterList[i].GetComponentInChildren<Counter>();
                // Bill time is 60 divided by the service speed of that child's level, so a speed
                // of 4 gives 15.
                counter.billTime = 60 / Global.BuildingServiceSpeed(level);
                counter.earnMoney = Global.BuildingPrice(ConfigID);
                counter.maxNumber = Global.BuildingQueueNum(level);


                counter.facilityOrBuildingId = ConfigID;
                counter.facilityOrBuildingChildIdx = i;
                counter.isFacility = false;

                if(HideList!=null && i < HideList.Count)
                {
                    if (HideList[i] != null)
                    {
                        Global.SafeDestroyGo(HideList[i]);
                    }
                }

            }
            else
            {
                CounterList[i].SetActive(false);

                if (HideList != null && i < HideList.Count)
                {
                    if (HideList[i] != null)
                    {
                        HideList[i].SetActive(true);
                    }
                }
            }
        }

        AgentManager.Instance.UpdateNode();
    }
}
