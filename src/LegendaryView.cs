/*
 * Fills a scroll list with one LegendaryItem for each config entry that passes its mark rule, and
 * adds entries for newly unlocked facilities when the list opens again. _IdList records each id
 * already created so no entry is added twice. The start and stop handlers reset the list to the
 * top and switch scrolling on or off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Utilities;

public class LegendaryView : MonoBehaviour
{
    public GameObject itemPrefab;
    public ScrollRect scroll;//scrollView

    private LegendaryData[] _configs;

    private List<int> _IdList; 

    private void Start()
    {
        _IdList = new List<int>();
        _configs = GameConfigManager.instance.Config.LegendaryConfig;
        for (int i = 0; i < _configs.Length; i++)
        {
            LegendaryItem item;
            // An empty mark adds the item. Any other mark is parsed as an int, so a non-numeric
            // mark throws. A mark of -1 never adds, a mark below 100 is a facility id that must be
            // unlocked, and 100 or more adds. For example, mark 5 adds only once facility 5 is
            // unlocked.
            if (_configs[i].mark != "")
            {
                int mark = int.Parse(_configs[i].mark);
                if (mark < 100 && mark != -1)
                {
                    if (!GameDataManager.instance.IsLockFacilityById(mark))
                    {
                        item = Instantiate(itemPrefab, scroll.content.transform).GetComponent<LegendaryItem>();
                        item.Init(_configs[i].id);
                        _IdList.Add(_configs[i].id);
                    }
                }
                else if (mark != -1)
                {
                    item = Instantiate(itemPrefab, scroll.content.transform).GetComponent<LegendaryItem>();
                    item.Init(_configs[i].id);
                    _IdList.Add(_configs[i].id);
                }
            }
            else
            {
                item = Instantiate(itemPrefab, scroll.content.transform).GetComponent<LegendaryItem>();
                item.Init(_configs[i].id);
                _IdList.Add(_configs[i].id);
            }
        }
    }

    public void OnScrollViewStart()
    {
        for (int i = 0; i < _configs.Length; i++)
        {
            if (_configs[i].mark != "")
            {
                int mark = int.Parse(_configs[i].mark);
                if (mark < 100 && mark != -1)
                {
                    // Only facility-gated entries can appear later, and the Contains test skips
                    // those already added.
                    if (!GameDataManager.instance.IsLockFacilityById(mark) && !_IdList.Contains(_configs[i].id))
                    {
                        LegendaryItem item = Instantiate(itemPrefab, scroll.content.transform).GetComponent<LegendaryItem>();
                        item.Init(_configs[i].id);
                        _IdList.Add(_configs[i].id);
                    }
                }
            }
        }
        LegendaryItem[] doneItems = this.GetComponentsInChildren<LegendaryItem>();
        foreach (LegendaryItem item in doneItems)
        {
            item.OnShow();
        }
        // 1 is the top of a vertical ScrollRect.
        scroll.verticalNormalizedPosition = 1;
        scroll.enabled = true;
    }

    public void OnScrollViewStop()
    {
        scroll.verticalNormalizedPosition = 1;
        scroll.enabled = false;
    }
}
