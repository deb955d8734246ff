/*
 * One row of the task list. Init fills the name, description, reward text, icon and progress bar
 * from the task config and saved progress. Update refreshes progress and the claim button every
 * frame, and OnClick pays the reward, marks the task completed and raises TaskEvent so TaskView
 * replaces the row.
 */
using System.Numerics;
using Core.Utilities;
using PassengerTransportTycoon;
using UnityEngine;
using UnityEngine.UI;
using BigInteger = System.Numerics.BigInteger;
using static PassengerTransportTycoon.Global;

public class TaskItem : MonoBehaviour
{
    public Text nameText;
    public Text desText;
    public Image awardImg1;
    public Image awardImg2;
    public Text awardText;
    public Doozy.Engine.Progress.Progressor valuePro;
    public Text valueText;
    public Doozy.Engine.UI.UIButton button;

    private int _id;

    private void Start()
    {
    }

    private void Update()
    {
        updateUI();
    }

    public void Init(int id)
    {
        _id = id;
        var data = SingletonBase<GameConfigManager>.instance.GetTaskById(id);
        var taskDomain = SingletonBase<GameDataManager>.instance.GetTaskId(id);
        nameText.text = data.name;
        desText.text = data.des;
        awardText.text = serializeNumber(data.awardNum);
        valuePro.SetMax(data.taskValue);
        valuePro.SetValue(taskDomain.value);

        // awardType 0 shows the first icon (paid as coins in OnClick) and 1 the second (paid as
        // diamonds); any other type leaves both icons as the prefab set them.
        if (data.awardType == 0)
        {
            awardImg1.gameObject.SetActive(true);
            awardImg2.gameObject.SetActive(false);
        }
        else if (data.awardType == 1)
        {
            awardImg1.gameObject.SetActive(false);
            awardImg2.gameObject.SetActive(true);
        }

        // Shown progress is clamped to the goal, so a value of 12 against a goal of 10 reads
        // 10/10; the button enables once the value reaches the goal.
        valueText.text = Mathf.Clamp(taskDomain.value, 0, data.taskValue) + "/" + data.taskValue;
        if (taskDomain.value >= data.taskValue)
        {
            button.EnableButton();
        }
        else
        {
            button.DisableButton();
        }
    }

    private void updateUI()
    {
        var data = SingletonBase<GameConfigManager>.instance.GetTaskById(_id);
        var taskDomain = SingletonBase<GameDataManager>.instance.GetTaskId(_id);
        valuePro.SetValue(taskDomain.value);
        valueText.text = Mathf.Clamp(taskDomain.value, 0, data.taskValue) + "/" + data.taskValue;
        if (taskDomain.value >= data.taskValue)
        {
            button.EnableButton();
        }
        else
        {
            button.DisableButton();
        }
    }

    /// <summary>
    /// No progress check here; the button's enabled state from updateUI is what keeps unfinished
    /// tasks from paying out.
    /// </summary>
    public void OnClick()
    {
        var data = SingletonBase<GameConfigManager>.instance.GetTaskById(_id);

        if (data.awardType == 0)
        {
            EffectsManager.instance.SpawnBoomAward(BoomAwardType.Money);
            // Coin rewards parse awardNum as a BigInteger, diamond rewards below as an int, so
            // diamond awards must fit in int range.
            SingletonBase<GameDataManager>.instance.AddMoney(System.Numerics.BigInteger.Parse(data.awardNum));
            SingletonBase<GameDataManager>.instance.CompletedTaskById(_id);
        }
        else if (data.awardType == 1)
        {
            EffectsManager.instance.SpawnBoomAward(BoomAwardType.Diamond);
            SingletonBase<GameDataManager>.instance.AddDiamond(int.Parse(data.awardNum));
            SingletonBase<GameDataManager>.instance.CompletedTaskById(_id);
            NetworkUtil.Instance.PostData(NetworkUtil.TYPE_GET, NetworkUtil.OPT_1);
        }

        Debug.Log("触发view事件，完成");
        TaskEvent.Trigger(_id);
    }
}
