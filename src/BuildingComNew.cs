/*
 * Keeps a facility's scene objects in step with its upgrade state. It does this on Start, and
 * again each time the message "LvUpBuilding_{ConfigID}" arrives while the component is enabled. It
 * reads the building domain for ConfigID and walks every slot index up to the longer of
 * LvUpShowList and HideList. Slots below the number of childrenlevels count as reached, and the
 * rest count as not reached. Each slot's show object, target, hide object and level model is
 * switched to match.
 */
using System.Collections.Generic;
using Core.Utilities;
using Doozy.Engine;
using MelroNia;
using PassengerTransportTycoon;
using UnityEngine;
using UnityEngine.Events;

public class BuildingComNew : MonoBehaviour {
    public int ConfigID;

    [Tooltip("显示所有小于等于设施等级的，隐藏所有大于设施等级的")]
    public List<GameObject> LvUpShowList;

    [Tooltip("仅显示与设施等级相等的；或仅显示最后一个")]
    public List<GameObject> LvModels = new List<GameObject>();


    public List<TargetBase> TargetList;

    [Tooltip("显示所有大于设施等级的，隐藏所有小于等于设施等级的")]
    public List<GameObject> HideList;

    private BoxCollider touchCollider;

    /// <summary>
    /// 设施升级的隐藏显示列表的count个数
    /// </summary>
    private int lvUpShowCount;

    /// <summary>
    /// 设施升级非此等级隐藏列表的count个数
    /// </summary>
    private int hideCount;

    private int totalCount;
    
    private void Start() {
        lvUpShowCount = LvUpShowList.Count;
        hideCount = HideList.Count;
        // TargetList is indexed without a bounds check for every slot below this value, so it must
        // hold at least this many entries.
        totalCount = Mathf.Max(lvUpShowCount, hideCount);
        touchCollider = GetComponent<BoxCollider>();
        UpdateSelf();
    }

    private void OnEnable() {
        // The message name carries ConfigID, so only this facility's upgrades reach OnMessage; the
        // listener is removed in OnDisable.
        Message.AddListener<GameEventMessage>($"LvUpBuilding_{ConfigID}", OnMessage);
    }
    
    private void OnDisable() {
        Message.RemoveListener<GameEventMessage>($"LvUpBuilding_{ConfigID}", OnMessage);
    }

    private void OnMessage(GameEventMessage message) {
        Debug.Log("BuildingComNew: 升级按钮点击");
        UpdateSelf();
    }

    private void UpdateSelf() {
        BuildDomain buildDomain = SingletonBase<GameDataManager>.instance.GetBuildingDomainById(ConfigID);
        
        // Example: with 4 slots and 2 entries in childrenlevels, slots 0 and 1 take the reached
        // branch and slots 2 and 3 take the other.
        for (int i = 0; i < totalCount; i++) {
            if (buildDomain.childrenlevels.Count > i) {
                int lv = buildDomain.childrenlevels[i];

                if (i < lvUpShowCount) {
                    LvUpShowList[i].SetActive(true);
                }
                TargetList[i].gameObject.SetActive(true);
                // The target receives the level stored for this slot, so childrenlevels holds one
                // level per reached slot.
                TargetList[i].LvUpBuilding(ConfigID, lv);

                if (HideList != null && i < hideCount && HideList[i] != null) {
                    // A reached slot's hide object is removed through SafeDestroyGo rather than
                    // deactivated.
                    Global.SafeDestroyGo(HideList[i]);
                }

                if (LvModels.Count > 0 && i < LvModels.Count && LvModels[i] != null) {
                    // Only the model of the last reached slot stays active; with 3 levels, only
                    // LvModels[2] is shown.
                    LvModels[i]?.SetActive(i == buildDomain.childrenlevels.Count - 1);
                }
            } else {
                if (i < lvUpShowCount) {
                    LvUpShowList[i].SetActive(false);
                }
                TargetList[i].gameObject.SetActive(false);

                if (HideList != null && i < hideCount && HideList[i] != null) {
                    HideList[i].SetActive(true);
                }

                if (LvModels.Count > 0 && i < LvModels.Count && LvModels[i] != null) {
                    LvModels[i].SetActive(false);
                }
            }
        }

        // Unity's object-to-bool check falls back to the second target when the first is missing
        // or destroyed.
        if (TargetList[0]) {
            TargetList[0].Group?.AwakeManual();
        } else {
            TargetList[1]?.Group?.AwakeManual();
        }
        // The facility can only be touched once it has at least one level.
        touchCollider.enabled = buildDomain.childrenlevels.Count > 0;
    }
}
