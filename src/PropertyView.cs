/*
 * Shows earnings and carrying capacity per minute, passengers per minute, the total of all queues,
 * and one FacilityInfoItem per unlocked facility. Items are created once and kept in goDic by
 * facility id, so later refreshes through OnShow only call each item's OnShow. Update keeps the
 * queue total live while the view is visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Utilities;
using PassengerTransportTycoon;

public class PropertyView : MonoBehaviour
{
    /// <summary>
    /// 赚钱速度
    /// </summary>
    public Text earnText;
    /// <summary>
    /// 输送游客速度
    /// </summary>
    public Text passengerText;
    /// <summary>
    /// 输送能力
    /// </summary>
    public Text capacityText;
    /// <summary>
    /// 队列总数
    /// </summary>
    public Text queueText;

    /// <summary>
    /// 动态加载的内容parent
    /// </summary>
    public GameObject scrollViewContent;
    public GameObject itemPrefab;

    /// <summary>
    /// Created in Start, so OnShow needs Start to have run first.
    /// </summary>
    private Dictionary<int, FacilityInfoItem> goDic;

    private void Start()
    {
        goDic = new Dictionary<int, FacilityInfoItem>();
        UpdateUI();
    }

    /// <summary>
    /// 打开资产窗口
    /// </summary>
    public void OnShow()
    {
        UpdateUI();
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void UpdateUI()
    {
        // Per-second rates times 60 give per-minute values. Capacity is printed as a raw float
        // without serializeNumber.
        earnText.text = Global.serializeNumber(GameDataManager.instance.GetTotalEarnTotalPerS() * 60) + TextManager.instance.getString("text_665");
        passengerText.text = Global.PersonPerMinute() + TextManager.instance.getString("text_665");
        capacityText.text = (GameDataManager.instance.GetFacilitySeatTotalPerS() * 60f) + TextManager.instance.getString("text_665");

        // Sums every int in every list of both the facility and build queue dictionaries, and
        // Update repeats this each frame.
        int queueCount = 0;
        //设施队列
        foreach (KeyValuePair<int, List<int>> item in GameManager.instance.facilityQueueDic)
        {
            foreach (int value in item.Value)
            {
                queueCount += value;
            }
        }
        //建造队列
        foreach (KeyValuePair<int, List<int>> item in GameManager.instance.buildQueueDic)
        {
            foreach (int value in item.Value)
            {
                queueCount += value;
            }
        }
        queueText.text = queueCount.ToString();

        // Index 0 is skipped, and only unlocked facilities with an id below 21 get a row.
        for (int i = 1; i < GameDataManager.instance.Domain.facilities.Length; i++)
        {
            FacilityDomain domain = GameDataManager.instance.Domain.facilities[i];
            if (!domain.isLock && domain.id < 21)
            {
                if (!goDic.ContainsKey(domain.id))
                {
                    GameObject child = Instantiate(itemPrefab);
                    child.GetComponent<FacilityInfoItem>().Init(domain.id);
                    // false keeps the prefab's local layout values rather than its world position
                    // under the content parent.
                    child.transform.SetParent(scrollViewContent.transform, false);
                    goDic.Add(domain.id, child.GetComponent<FacilityInfoItem>());
                }
                else
                {
                    goDic[domain.id].OnShow();
                }
            }
        }
    }

    private void Update()
    {
        //资产窗口打开的时候，更新队列总数
        if (GetComponent<Doozy.Engine.UI.UIView>().IsHidden) return;
        int queueCount = 0;
        //设施队列
        foreach (KeyValuePair<int, List<int>> item in GameManager.instance.facilityQueueDic)
        {
            foreach (int value in item.Value)
            {
                queueCount += value;
            }
        }
        //建造队列
        foreach (KeyValuePair<int, List<int>> item in GameManager.instance.buildQueueDic)
        {
            foreach (int value in item.Value)
            {
                queueCount += value;
            }
        }
        queueText.text = queueCount.ToString();
    }
}
