/*
 * Drives the main HUD. Each frame it picks the first flow-graph node once the graph is ready,
 * times a rewarded-ad offer and runs the cash-speed countdown. It also opens VIP popups after a
 * camera move, flags finished tasks, animates the double-earn bar and button, and slides the
 * new-task and time-limited panels in and out. Shared GameDataManager domain objects hold the
 * state, and Update reads them every frame. Button handlers set flags or send messages that Update
 * acts on later, and OnMessage restarts the offer timer when a Popup_Vip reports back. Start
 * caches the domains and child references that Update depends on.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Doozy.Engine;
using Doozy.Engine.UI;
using Doozy.Engine.Nody;
using Doozy.Engine.Progress;
using Core.Utilities;
using PassengerTransportTycoon;
using System.Numerics;
using Vector3 = UnityEngine.Vector3;

public class MainMenuView : MonoBehaviour
{
    /// <summary>
    /// Looked up by name in Start; Update waits for its Initialized flag before choosing the first
    /// graph node.
    /// </summary>
    private GraphController _controller;
    /// <summary>
    /// Set once the first node has been chosen, so the routing in Update happens on a single frame.
    /// </summary>
    private bool isInit;

    // Ad Group
    [SerializeField]
    public UIView TopGroup;
    [SerializeField]
    public UIView BottomGroup;
    [SerializeField]
    public UIView AdGroup;
    [SerializeField]
    public UIView TuHaoGroup;
    [SerializeField]
    public UIView VipCarGroup;
    [SerializeField]
    public GameObject TaskTip;
    [SerializeField]
    public GameObject DoubleAdButton;
    [SerializeField]
    public GameObject NewTask;
    [SerializeField]
    public GameObject TimeLimited;
    [SerializeField]
    public Button btnNewScene;
    /// <summary>
    /// Seconds accumulated toward the ad offer while _isTiming is true; OnMessage sets it back to
    /// zero.
    /// </summary>
    private float _timer;
    /// <summary>
    /// Cleared when the offer appears, so no second offer is rolled until a Popup_Vip result turns
    /// timing back on.
    /// </summary>
    private bool _isTiming;
    /// <summary>
    /// Which offer is showing, chosen at random in Update and read by OnAdButton to size the
    /// reward.
    /// </summary>
    private VipType _curVipType;
    /// <summary>
    /// Remaining cash-speed seconds, counted down in Update while _isCutdown is true.
    /// </summary>
    private float _cashCutdown;
    private bool _isCutdown;
    /// <summary>
    /// Whether the current VIP award uses the high money range.
    /// </summary>
    private bool _isUpscale;
    private Vector3 tuhaoLookAt = new Vector3(355, 0, -160);
    private Vector3 vipCarLookAt = new Vector3(75, 0, 27);
    /// <summary>
    /// Consecutive low VIP awards, shared by the tuhao and VIP car paths; reaching 3 forces the
    /// next award high.
    /// </summary>
    private int _lowTimes;
    /// <summary>
    /// Set by a button handler and consumed in Update once the camera reaches RunAndNoEffect, so
    /// the popup appears after the camera move.
    /// </summary>
    private bool _isTuhaoClick;
    private bool _isVipCarClick;

    // Double Award
    private DoubleEarnDomain _deDomain;
    /// <summary>
    /// Seconds since the last completed-task scan; Update rescans every 3 seconds.
    /// </summary>
    private float _updateTaskTimer;
    private Progressor _progressor;
    /// <summary>
    /// Looping idle jump on the double-ad button, created once the double-earn time runs out,
    /// paused by its own callback when time returns and replayed by Update otherwise.
    /// </summary>
    private Tween _doubleIdleTweener;

    // New Task
    private Transform _taskDone;
    private Transform _taskUndone;
    private Text _newTaskDes;
    private Progressor _newTaskPro;
    private GameObject _newTaskAward1;
    private GameObject _newTaskAward2;
    private Text _newTaskAwardText;

    // Time Limited
    private Text _timeLimitedTimeLeftText;
    private TimeLimitedDomain _timeLimitedDomain;
    /// <summary>
    /// Last slide sequence for the time-limited panel; Update checks IsPlaying so a new slide is
    /// not started every frame while one runs.
    /// </summary>
    private Tween _timeLimitedTweener;

    void Start()
    {
        _controller = GraphController.Get("TransportGraphController");
        _isTiming = true;
        _isCutdown = false;
        _isUpscale = true;
        _isTuhaoClick = false;
        _isVipCarClick = false;
        _lowTimes = 0;

        TaskTip.SetActive(false);
        // A reference to the domain, so Update and resetProgressor read the live remaining
        // double-earn time.
        _deDomain = SingletonBase<GameDataManager>.instance.Domain.doubleEarn;
        resetProgressor();

        NewTask.SetActive(false);
        // These child lookups happen only when a new task exists at start; UpdateTaskUI and
        // GetNewTaskAward use the cached references.
        if (SingletonBase<GameDataManager>.instance.Domain.newTask.id != 0)
        {
            _showNewTaskId = SingletonBase<GameDataManager>.instance.Domain.newTask.id;
            TaskData taskData = SingletonBase<GameConfigManager>.instance.GetNewTaskById(_showNewTaskId);
            TaskDomain taskDomain = SingletonBase<GameDataManager>.instance.Domain.newTask;

            _taskDone = NewTask.transform.Find("bg/done");
            _taskUndone = NewTask.transform.Find("bg/undone");
            _newTaskDes = _taskUndone.Find("Text").GetComponent<Text>();
            _newTaskPro = _taskUndone.Find("Progressor").GetComponent<Progressor>();
            _newTaskAward1 = _taskDone.Find("Award/Image1").gameObject;
            _newTaskAward2 = _taskDone.Find("Award/Image2").gameObject;
            _newTaskAwardText = _taskDone.Find("Award/Text").GetComponent<Text>();

            // des is a format string whose {0} receives the target value, so a target of 5 puts 5
            // into the text.
            _newTaskDes.text = string.Format(taskData.des, taskData.taskValue);
            _newTaskPro.SetMax(taskData.taskValue);
            _newTaskPro.SetValue(taskDomain.value);
            // awardType 0 shows the first icon with awardNum formatted by Global.serializeNumber;
            // 1 shows the second icon with the raw string; other values leave the icons unchanged.
            if (taskData.awardType == 0)
            {
                _newTaskAward1.SetActive(true);
                _newTaskAward2.SetActive(false);
                _newTaskAwardText.text = Global.serializeNumber(taskData.awardNum);
            }
            else if (taskData.awardType == 1)
            {
                _newTaskAward1.SetActive(false);
                _newTaskAward2.SetActive(true);
                _newTaskAwardText.text = taskData.awardNum;
            }
        }

        TimeLimited.SetActive(false);
        _timeLimitedTimeLeftText = TimeLimited.transform.Find("TimeText").GetComponent<Text>();
        _timeLimitedDomain = SingletonBase<GameDataManager>.instance.Domain.timeLimited;
        InitOptimize();
    }

    public void resetProgressor()
    {
        _progressor = GetComponent<Progressor>();
        // Rounds the remaining time up to whole intervals so the bar ends at the next boundary:
        // with interval 600 and time 900, the remainder is nonzero, giving floor(1.5)+1 = 2 and a
        // max of 1200; with time 1200 the remainder is 0 and the max stays 1200.
        float intervalLeft = (_deDomain.time % Config.Double_Earn_Interval) > 0 ? Mathf.Floor(_deDomain.time / Config.Double_Earn_Interval) + 1 : Mathf.Floor(_deDomain.time / Config.Double_Earn_Interval);
        _progressor.SetMax(intervalLeft * Config.Double_Earn_Interval);
        _progressor.SetValue(_deDomain.time);
    }
    
    //优化-1 减少find次数
    private GameObject cacheBusGo;
    private GameObject cacheCashSpeedGo;
    private Text cashSpeedTimerText;
    private UIView cashSpeedTimerUIView;
    /// <summary>
    /// Caches the two ad-button variants and the cash-speed timer widgets once, so Update and
    /// OnMessage avoid Transform.Find on every use.
    /// </summary>
    private void InitOptimize()
    {
        cacheBusGo = AdGroup.transform.Find("Button - Ad/Bus").gameObject;
        cacheCashSpeedGo = AdGroup.transform.Find("Button - Ad/CashSpeed").gameObject;
        cashSpeedTimerText = TopGroup.transform.Find("cashSpeedTimer/Text").GetComponent<Text>();
        cashSpeedTimerUIView = TopGroup.transform.Find("cashSpeedTimer").GetComponent<UIView>();
    }

    // Update is called once per frame
    void Update()
    {
        // While a guide is running, this view is hidden and the graph goes to Guide; otherwise it
        // goes to MainMenu.
        if (!isInit && _controller.Initialized)
        {
            if (Global.isGuideRuning(true))
            {
                GetComponent<UIView>().Hide(false);
                _controller.GoToNodeByName("Guide");
                isInit = true;
            }
            else
            {
                _controller.GoToNodeByName("MainMenu");
                isInit = true;
            }
        }

        if (_isTiming)
        {
            _timer += Time.deltaTime;
            // The offer appears only when the interval has passed and a rewarded ad is loaded;
            // until both hold, _timer keeps growing and the check repeats each frame.
            if (_timer >= Config.Ad_UI_Pop_Interval && AdManager.instance.isRewardLoaded)
            {
                _isTiming = false;
                // The int overload of Random.Range excludes its upper bound, so 0 and 1 each pick
                // one offer with equal chance.
                _curVipType = Random.Range(0, 2) == 0 ? VipType.Bus : VipType.CashSpeed;
                if (_curVipType == VipType.Bus)
                {
                    cacheBusGo.SetActive(true);
                    cacheCashSpeedGo.gameObject.SetActive(false);
                }
                else
                {
                    cacheBusGo.SetActive(false);
                    cacheCashSpeedGo.gameObject.SetActive(true);
                }
                AdGroup.Show(false);
            }
        }

        if (_isCutdown)
        {
            // The text shows whole seconds left, truncated by the long cast; at zero the timer
            // view hides and GameManager's speed-up flag is cleared.
            if (_cashCutdown > 0)
            {
                _cashCutdown -= Time.deltaTime;
                cashSpeedTimerText.text = Global.TimeFormatNoWord((long)_cashCutdown);
            }
            else
            {
                cashSpeedTimerUIView.Hide(false);
                _isCutdown = false;
                GameManager.instance.isCashSpeedUp = false;
            }
        }

        if (_isTuhaoClick)
        {
            if (GuideManager.instance.cameraState == CameraState.RunAndNoEffect)
            {
                _isTuhaoClick = false;
                Popup_Vip pop = Doozy.Engine.UI.UIPopupManager.ShowPopup("Popup_Vip", true).GetComponent<Popup_Vip>();
                // After three low awards in a row the next one is forced high; otherwise
                // Random.Range(0, 100) yields 0–99, so a probability setting of 30 makes 30 of 100
                // outcomes high.
                if (_lowTimes >= 3)
                {
                    _lowTimes = 0;
                    _isUpscale = true;
                }
                else
                {
                    _isUpscale = Random.Range(0, 100) < Config.VIP_Car_High_Award_Prob;
                }
                if (_isUpscale)
                {
                    _lowTimes = 0;
                    // The high award passes 600–719 to GetOfflineMoney and the low award 240–359,
                    // since the upper bounds are exclusive.
                    pop.Init(VipType.TuHao, Global.GetOfflineMoney(Random.Range(600, 720)));
                }
                else
                {
                    _lowTimes++;
                    pop.Init(VipType.TuHao, Global.GetOfflineMoney(Random.Range(240, 360)));
                }
            }
        }

        if (_isVipCarClick)
        {
            if (GuideManager.instance.cameraState == CameraState.RunAndNoEffect)
            {
                _isVipCarClick = false;
                Popup_Vip pop = Doozy.Engine.UI.UIPopupManager.ShowPopup("Popup_Vip", true).GetComponent<Popup_Vip>();
                // Same pity counter and ranges as the tuhao branch, with VipType.Car passed to the
                // popup.
                if (_lowTimes >= 3)
                {
                    _lowTimes = 0;
                    _isUpscale = true;
                }
                else
                {
                    _isUpscale = Random.Range(0, 100) < Config.VIP_Car_High_Award_Prob;
                }
                if (_isUpscale)
                {
                    _lowTimes = 0;
                    pop.Init(VipType.Car, Global.GetOfflineMoney(Random.Range(600, 720)));
                }
                else
                {
                    _lowTimes++;
                    pop.Init(VipType.Car, Global.GetOfflineMoney(Random.Range(240, 360)));
                }
            }
        }

        _updateTaskTimer += Time.deltaTime;
        if (_updateTaskTimer > 3f)
        {
            _updateTaskTimer = 0;
            // The tip shows if any task has reached its target: the loop stops at the first such
            // task, and earlier unfinished ones only set it false before that.
            if (SingletonBase<GameDataManager>.instance.Domain.tasks.Length != 0)
            {
                for (int i = 0; i < SingletonBase<GameDataManager>.instance.Domain.tasks.Length; i++)
                {
                    TaskDomain taskDomain = SingletonBase<GameDataManager>.instance.Domain.tasks[i];
                    TaskData taskData = SingletonBase<GameConfigManager>.instance.GetTaskById(taskDomain.id);
                    // Progress is read through GetTaskId rather than from the array entry's own
                    // value.
                    int value = SingletonBase<GameDataManager>.instance.GetTaskId(taskDomain.id).value;

                    if (value >= taskData.taskValue)
                    {
                        TaskTip.SetActive(true);
                        break;
                    }
                    TaskTip.SetActive(false);
                }
            }
            else
            {
                TaskTip.SetActive(false);
            }
        }

        // double award
        if (_deDomain.time > 0)
        {
            // While double-earn time remains, the bar follows it against the max set in
            // resetProgressor.
            _progressor.SetValue(_deDomain.time);
        }
        else
        {
            if (_progressor.Value != 0)
            {
                _progressor.SetValue(0);
            }
            // The sequence waits 2 s, jumps the button in place 5 times at height 10 over 1 s,
            // then waits 2 s. A callback then pauses the loop if double-earn time has returned,
            // and a loop count of -1 repeats it indefinitely.
            if (_doubleIdleTweener == null)
            {
                TweenParams tweenParam = new TweenParams();
                tweenParam.SetLoops(-1, LoopType.Restart);
                Sequence seq = DOTween.Sequence();
                seq.Append(DoubleAdButton.transform.DOLocalJump(DoubleAdButton.transform.localPosition, 10f, 5, 1f).SetDelay(2));
                seq.AppendInterval(2);
                seq.AppendCallback(() =>
                {
                    if (_deDomain.time > 0)
                    {
                        _doubleIdleTweener.Pause();
                    }
                });
                _doubleIdleTweener = seq.SetAs(tweenParam);
            }
            else if (!_doubleIdleTweener.IsPlaying())
            {
                _doubleIdleTweener.Play();
            }
        }

        // new task
        if (SingletonBase<GameDataManager>.instance.Domain.newTask.id != 0)
        {
            UpdateTaskUI();
        }

        // time limited
        if (_timeLimitedDomain.id != 0 && _timeLimitedDomain.value >= Global.GetTimeLimitedTargetValue(_timeLimitedDomain.id, SingletonBase<GameConfigManager>.instance.GetTimeLimitedTaskById(_timeLimitedDomain.id).targetBase))
        {
            _timeLimitedTimeLeftText.text = SingletonBase<TextManager>.instance.getString("text_771");
        }
        else if (_timeLimitedDomain.id != 0)
        {
            if (_timeLimitedDomain.timeLeft > 0)
            {
                // The slide-in waits 1 s, activates the panel, then moves it to x 0 over 0.5 s;
                // the IsPlaying guard keeps a running slide from restarting.
                if (!TimeLimited.activeSelf && (_timeLimitedTweener == null || !_timeLimitedTweener.IsPlaying()))
                {
                    Sequence seq = DOTween.Sequence();
                    seq.SetDelay(1);
                    seq.AppendCallback(() =>
                    {
                        TimeLimited.SetActive(true);
                    });
                    seq.Append(TimeLimited.GetComponent<RectTransform>().DOAnchorPosX(0f, 0.5f));
                    _timeLimitedTweener = seq;
                    _timeLimitedTimeLeftText.text = Global.TimeFormatNoWord((long)_timeLimitedDomain.timeLeft);
                }
                else
                {
                    _timeLimitedTimeLeftText.text = Global.TimeFormatNoWord((long)_timeLimitedDomain.timeLeft);
                }
            }
            else
            {
                // The slide-out moves the panel to x -198, deactivates it and then calls
                // EndTimeLimitedTask, guarded the same way so it starts once.
                if (TimeLimited.activeSelf && (_timeLimitedTweener == null || !_timeLimitedTweener.IsPlaying()))
                {
                    _timeLimitedTimeLeftText.text = Global.TimeFormatNoWord(0);
                    Sequence seq = DOTween.Sequence();
                    seq.Append(TimeLimited.GetComponent<RectTransform>().DOAnchorPosX(-198f, 0.5f));
                    seq.AppendCallback(() =>
                    {
                        TimeLimited.SetActive(false);
                    });
                    seq.AppendCallback(() =>
                    {
                        SingletonBase<GameDataManager>.instance.EndTimeLimitedTask();
                    });
                    _timeLimitedTweener = seq;
                }
            }
        }
        else
        {
            if (TimeLimited.activeSelf)
            {
                if (_timeLimitedTweener == null || !_timeLimitedTweener.IsPlaying())
                {
                    _timeLimitedTimeLeftText.text = Global.TimeFormatNoWord(0);
                    Sequence seq = DOTween.Sequence();
                    seq.Append(TimeLimited.GetComponent<RectTransform>().DOAnchorPosX(-198f, 0.5f));
                    seq.AppendCallback(() =>
                    {
                        TimeLimited.SetActive(false);
                    });
                    seq.AppendCallback(() =>
                    {
                        SingletonBase<GameDataManager>.instance.EndTimeLimitedTask();
                    });
                    _timeLimitedTweener = seq;
                }
            }
        }
    }

    /// <summary>
    /// Id of the task on screen; UpdateTaskUI compares it with the domain id and rebuilds the texts
    /// only when the task changes.
    /// </summary>
    private int _showNewTaskId;
    public void UpdateTaskUI()
    {
        // Config is first read for the shown id and replaced if the domain has moved on, so the
        // done check uses the current task's target.
        TaskData taskData = SingletonBase<GameConfigManager>.instance.GetNewTaskById(_showNewTaskId);
        TaskDomain taskDomain = SingletonBase<GameDataManager>.instance.Domain.newTask;
        if (_showNewTaskId != taskDomain.id)
        {
            _showNewTaskId = taskDomain.id;
            taskData = SingletonBase<GameConfigManager>.instance.GetNewTaskById(_showNewTaskId);
            _newTaskDes.text = string.Format(taskData.des, taskData.taskValue);
            _newTaskPro.SetMax(taskData.taskValue);
            _newTaskPro.SetValue(taskDomain.value);
            if (taskData.awardType == 0)
            {
                _newTaskAward1.SetActive(true);
                _newTaskAward2.SetActive(false);
                _newTaskAwardText.text = Global.serializeNumber(taskData.awardNum);
            }
            else if (taskData.awardType == 1)
            {
                _newTaskAward1.SetActive(false);
                _newTaskAward2.SetActive(true);
                _newTaskAwardText.text = taskData.awardNum;
            }
        }

        // A completed task shows the award side of the panel; otherwise the description and
        // progress bar show.
        _newTaskPro.SetValue(taskDomain.value);
        if (taskDomain.value >= taskData.taskValue)
        {
            _taskDone.gameObject.SetActive(true);
            _taskUndone.gameObject.SetActive(false);
        }
        else
        {
            _taskDone.gameObject.SetActive(false);
            _taskUndone.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Works as both claim and shortcut: a complete task grants its award and is marked done,
    /// otherwise the player is sent toward its target. Afterwards the panel hides if no next task
    /// exists, or refreshes for the next one.
    /// </summary>
    public void GetNewTaskAward()
    {
        TaskData taskData = SingletonBase<GameConfigManager>.instance.GetNewTaskById(_showNewTaskId);
        if (SingletonBase<GameDataManager>.instance.Domain.newTask.value >= taskData.taskValue)
        {
            if (taskData.awardType == 0) //res
            {
                EffectsManager.instance.SpawnBoomAward(BoomAwardType.Money);
                // awardNum is a string, parsed as BigInteger for money and as int for diamonds.
                SingletonBase<GameDataManager>.instance.AddMoney(BigInteger.Parse(taskData.awardNum), false, true);
                SingletonBase<GameDataManager>.instance.CompletedNewTask();
            }
            else if (taskData.awardType == 1) //daimond
            {
                EffectsManager.instance.SpawnBoomAward(BoomAwardType.Diamond);
                SingletonBase<GameDataManager>.instance.AddDiamond(int.Parse(taskData.awardNum));
                SingletonBase<GameDataManager>.instance.CompletedNewTask();
                NetworkUtil.Instance.PostData(NetworkUtil.TYPE_GET, NetworkUtil.OPT_1);
            }
        }
        else
        {
            // targetType 0 moves the camera to targetId, 1 and 2 use an encoded id, and 3 to 6
            // fire graph events; the Propaganda and Facility events pass this gameObject as
            // source, which ManagementView requires.
            if (taskData.targetType == 0) //vip car
            {
                GuideManager.CustomMessage msg = new GuideManager.CustomMessage(CameraState.RunAndNoEffect, taskData.targetId, 0);
                Message.Send<GuideManager.CustomMessage>(msg);
            }
            else if (taskData.targetType == 1 || taskData.targetType == 2)
            {
                // Encoded camera target is 200 + type*10 + id, so type 2 with id 3 gives 223.
                GuideManager.CustomMessage msg = new GuideManager.CustomMessage(CameraState.RunAndNoEffect, 200 + taskData.targetType * 10 + taskData.targetId, 0);
                Message.Send<GuideManager.CustomMessage>(msg);
            }
            else if (taskData.targetType == 3) //legendary
            {
                GameEventMessage.SendEvent("GoTo Legendary");
            }
            else if (taskData.targetType == 4) //propaganda
            {
                GameEventMessage.SendEvent("GoTo Propaganda", gameObject);
            }
            else if (taskData.targetType == 5) //ad
            {
                GameEventMessage.SendEvent("GoTo Ad");
            }
            else if (taskData.targetType == 6) //facility
            {
                GameEventMessage.SendEvent("GoTo Facility", gameObject);
            }
        }
        // A domain id of 0 means no follow-up task; the button is disabled before the 0.5 s slide
        // to x -305 so it cannot be pressed during it.
        if (SingletonBase<GameDataManager>.instance.Domain.newTask.id == 0)
        {
            NewTask.GetComponent<UIButton>().DisableButton();
            Sequence seq = DOTween.Sequence();
            seq.Append(NewTask.GetComponent<RectTransform>().DOAnchorPosX(-305f, 0.5f));
            seq.AppendCallback(() =>
            {
                NewTask.SetActive(false);
            });
            _showNewTaskId = 0;
        }
        else
        {
            UpdateTaskUI();
            _showNewTaskId = SingletonBase<GameDataManager>.instance.Domain.newTask.id;
        }
    }

    /// <summary>
    /// Called when the main menu appears: shows the top and bottom groups and, after 1 s, slides in
    /// the new-task and time-limited panels if each has something to show.
    /// </summary>
    public void OnShow()
    {
        TopGroup.Show(false);
        BottomGroup.Show(false);
        if (SingletonBase<GameDataManager>.instance.Domain.newTask.id != 0)
        {         
            Sequence seq = DOTween.Sequence();
            seq.SetDelay(1);
            seq.AppendCallback(() =>
            {
                NewTask.SetActive(true);
            });
            seq.Append(NewTask.GetComponent<RectTransform>().DOAnchorPosX(0f, 0.5f));
        }
        if (_timeLimitedDomain.id != 0 && _timeLimitedDomain.timeLeft > 0)
        {
            Sequence seq = DOTween.Sequence();
            seq.SetDelay(1);
            seq.AppendCallback(() =>
            {
                TimeLimited.SetActive(true);
            });
            seq.Append(TimeLimited.GetComponent<RectTransform>().DOAnchorPosX(0f, 0.5f));
            // Storing the sequence lets Update's IsPlaying guard see this slide and not start
            // another.
            _timeLimitedTweener = seq;
            _timeLimitedTimeLeftText.text = Global.TimeFormatNoWord((long)_timeLimitedDomain.timeLeft);
        }
    }
    /// <summary>
    /// Below 10 people per minute the bus reward triples (8 gives 24). Below 30 it doubles and
    /// clamps to 30–60 (12 gives 30, 25 gives 50). Otherwise it clamps to 60–100 (150 gives 100).
    /// The int cast truncates, and CashSpeed always passes 120.
    /// </summary>
    public void OnAdButton()
    {
        Popup_Vip pop = Doozy.Engine.UI.UIPopupManager.ShowPopup("Popup_Vip", true).GetComponent<Popup_Vip>();
        if (_curVipType == VipType.Bus)
        {
            float personCount = Global.PersonPerMinute();
            if (personCount < 10)
            {
                personCount *= 3;
            }
            else if (personCount < 30)
            {
                personCount *= 2;
                personCount = Mathf.Clamp(personCount, 30f, 60f);
            }
            else
            {
                personCount *= 1;
                personCount = Mathf.Clamp(personCount, 60f, 100f);
            }
            pop.Init(_curVipType, (int)personCount);
        }
        else
        {
            pop.Init(_curVipType, 120);
        }
    }

    public void OnOptionButton()
    {
        Doozy.Engine.UI.UIPopupManager.ShowPopup("Popup_Option", true);
    }

    public void OnTimeLimitedButton()
    {
        Doozy.Engine.UI.UIPopupManager.ShowPopup("Popup_TimeLimited", true).GetComponent<Popup_TimeLimited>().Init();
    }

    /// <summary>
    /// Hides the group, flags the click and sends a camera message with target 101; Update opens
    /// the popup once the camera state is RunAndNoEffect.
    /// </summary>
    public void OnTuHaoButton()
    {
        TuHaoGroup.Hide(false);
        _isTuhaoClick = true;
        Message.Send<GuideManager.CustomMessage>(new GuideManager.CustomMessage(CameraState.RunAndNoEffect, 101, 1));


    }
    /// <summary>
    /// Same flow as the tuhao button, with camera target 102.
    /// </summary>
    public void OnVipCarButton()
    {
        VipCarGroup.Hide(false);
        _isVipCarClick = true;
        Message.Send<GuideManager.CustomMessage>(new GuideManager.CustomMessage(CameraState.RunAndNoEffect, 102, 1));
    }

    /// <summary>
    /// The handler is registered only while this component is enabled, paired with the removal in
    /// OnDisable.
    /// </summary>
    private void OnEnable()
    {
        Message.AddListener<Popup_Vip.CustomMessage>(OnMessage);
    }

    private void OnDisable()
    {
        Message.RemoveListener<Popup_Vip.CustomMessage>(OnMessage);
    }

    /// <summary>
    /// A result for either offer hides the ad group and restarts the offer timer from zero. A
    /// positive Num grants the reward: an extra bus, or a cash speed-up of Num seconds that Update
    /// counts down.
    /// </summary>
    private void OnMessage(Popup_Vip.CustomMessage message)
    {
        if (message.Type == VipType.Bus)
        {
            _isTiming = true;
            _timer = 0;
            AdGroup.Hide(false);
            if(message.Num > 0)
            {
                AdManager.instance.AddAdBus();
            }
        }
        else if(message.Type == VipType.CashSpeed)
        {
            _isTiming = true;
            _timer = 0;
            AdGroup.Hide(false);
            if (message.Num > 0)
            {
                cashSpeedTimerUIView.Show(false);
                _cashCutdown = (float)message.Num;
                _isCutdown = true;
                GameManager.instance.isCashSpeedUp = true;
            }
        }
    }

    public void showLegend()
    {
        Doozy.Engine.UI.UIPopupManager.ShowPopup("Popup_Legend", true);
    }

    /// <summary>
    /// Clears the claimed flag and video count on every entry of the shared legends array, changing
    /// game data in place.
    /// </summary>
    public void resetLegend()
    {
        LegendDomain[] legends = SingletonBase<GameDataManager>.instance.Domain.legends;
        for (int i = 0; i < legends.Length; i++)
        {
            legends[i].isGet = false;
            legends[i].watchVideoCount = 0;
        }
    }
}
