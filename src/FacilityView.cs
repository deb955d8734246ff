/*
 * Fills a scroll list with one NewFacilityItem for each configured facility whose id is 20 or
 * less. On each OnShow it first registers guide targets (only while the guide runs) and then shows
 * every item. The scroll helpers snap the list to the top and switch scrolling on or off.
 */
using UnityEngine;
using Core.Utilities;
using UnityEngine.UI;
using PassengerTransportTycoon;

public class FacilityView : MonoBehaviour
{
    public GameObject itemPrefab;
    public ScrollRect scroll;
    public GameObject scrollContent;

    void Start()
    {
        for (int j = 0; j < GameConfigManager.instance.Config.FacilityConfig.Length; j++)
        {
            if (GameConfigManager.instance.Config.FacilityConfig[j].id <= 20)
            {
                FacilityData facilityData = GameConfigManager.instance.Config.FacilityConfig[j];
                GameObject newItem = Instantiate(itemPrefab);
                // Passing false keeps the prefab's local layout under the content rather than its
                // world position.
                newItem.transform.SetParent(scrollContent.transform, false);
                newItem.GetComponent<NewFacilityItem>().Init(facilityData.id, facilityData.name, facilityData.des, facilityData.newCost);
            }
        }
    }

    public void OnShow()
    {
        if (Global.isGuideRuning())
        {
            foreach (NewFacilityItem item in scrollContent.GetComponentsInChildren<NewFacilityItem>())
            {
                item.registerGuide();
            }
        }
        foreach (NewFacilityItem item in scrollContent.GetComponentsInChildren<NewFacilityItem>())
        {
            item.OnShow();
        }
    }
    
    //显示时重置到顶部 , 注意每次进入商店都先隐藏再展示UI
    public void OnScrollViewStart()
    {
        // A vertical normalized position of 1 is the top of a ScrollRect.
        scroll.verticalNormalizedPosition = 1;
        scroll.enabled = true;
    }
    
    public void OnScrollViewStop()
    {
        scroll.verticalNormalizedPosition = 1;
        scroll.enabled = false;
    }
}
