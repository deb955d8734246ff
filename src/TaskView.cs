/*
 * Keeps the visible task list: a dictionary maps each shown task id to its TaskItem, and
 * CreateNewTask tops it up from the save data. A TaskEvent from a claimed item destroys that row
 * and refills the list. While the view is visible it also recomputes task progress every frame.
 */
using PassengerTransportTycoon;
using System.Collections.Generic;
using Core.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class TaskView : MonoBehaviour, EventListener<TaskEvent>
{
    public Text completeText;
    public GameObject itemPrefab;
    public GameObject itemContent;


    private Dictionary<int, TaskItem> _itemDic;

    private void Start()
    {
        _itemDic = new Dictionary<int, TaskItem>();
    }

    private void Update()
    {
        // A hidden UIView skips the progress recompute; without a UIView component the recompute
        // always runs.
        if (GetComponent<Doozy.Engine.UI.UIView>() && GetComponent<Doozy.Engine.UI.UIView>().IsHidden)
        {
            return;
        }

        SingletonBase<GameDataManager>.instance.UpdateTaskValue();
    }

    public void OnShow()
    {
        if (_itemDic.Count == 0)
        {
            CreateNewTask();
        }
        else
        {
            foreach (var kv in _itemDic)
            {
                Debug.Log("初始化：" + kv.Key);
                kv.Value.Init(kv.Key);
            }

            if (_itemDic.Count < PassengerTransportTycoon.Config.Task_Max_Show_Count)
            {
                CreateNewTask();
            }
        }
    }

    public void CreateNewTask()
    {
        var totalCount = SingletonBase<GameConfigManager>.instance.Config.TaskConfig.Length;
        var completedIds = SingletonBase<GameDataManager>.instance.Domain.completedTaskIds;

        completeText.text = completedIds.Count + "/" + totalCount;

        // Early exit when fewer tasks remain than Task_Max_Show_Count and all of them are already
        // shown: with 20 tasks, 18 completed and 2 rows, nothing is added.
        if (totalCount - completedIds.Count < PassengerTransportTycoon.Config.Task_Max_Show_Count)
        {
            if (_itemDic.Count >= totalCount - completedIds.Count)
            {
                return;
            }
        }

        // Adds a row for every task in the save data that is neither completed nor shown; the loop
        // itself does not stop at Task_Max_Show_Count.
        for (int i = 0; i < SingletonBase<GameDataManager>.instance.Domain.tasks.Length; i++)
        {
            var task = SingletonBase<GameDataManager>.instance.Domain.tasks[i];
            if (!completedIds.Contains(task.id) && !_itemDic.ContainsKey(task.id))
            {
                var g = Instantiate(itemPrefab, itemContent.transform);
                var item = g.GetComponent<TaskItem>();
                item.Init(task.id);
                _itemDic.Add(task.id, item);
            }
        }
    }

    public void OnEvent(TaskEvent e)
    {
        //销毁当前taskItem
        if (_itemDic.ContainsKey(e.taskId))
        {
            Destroy(_itemDic[e.taskId].gameObject);
            _itemDic.Remove(e.taskId);
            CreateNewTask();
        }
    }

    protected virtual void OnEnable()
    {
        EventRegister.EventStartListening(this);
    }

    protected virtual void OnDisable()
    {
        EventRegister.EventStopListening(this);
    }
}
