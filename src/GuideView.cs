/*
 * Drives a numbered tutorial whose current step lives both in _curId and in the saved
 * GameDataManager.instance.Domain.guideStepId. UpdateUI reconciles the two and redraws the view
 * from the step's GuideData. Fixed step lists choose one of three modes for each step: a pointing
 * finger, a SanJ marker through GuideManager, or the dialog box. A step advances when OnClick
 * runs, either as a blank tap or as an action aimed at the step's FingerGoDic target, or after
 * five idle seconds on tap-through steps. While the guide runs, Update animates the finger, counts
 * down the text delay and calls UpdateUI each frame.
 */
using UnityEngine;
using Core.Utilities;
using Doozy.Engine;
using Doozy.Engine.UI;
using Doozy.Engine.Nody;
using UnityEngine.UI;
using PassengerTransportTycoon;

public class GuideView : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it holds the instance that woke most recently.
    /// </summary>
    public static GuideView InstanceK;
    /// <summary>
    /// 手指对象
    /// </summary>
    public GameObject Finger;
    /// <summary>
    /// 对话框
    /// </summary>
    public GameObject Dialog;

    public Image HeadImg;
    public Text NameText;
    public Text DesText;

    public Sprite[] HeadSps;

    /// <summary>
    /// Config for _curId; an id of -1 or -2 marks the end of the guide and makes UpdateUI hide the
    /// view.
    /// </summary>
    private GuideData _curCofing;
    /// <summary>
    /// -1 means no step is loaded yet, so on its first run UpdateUI adopts any saved step of 0 or
    /// higher.
    /// </summary>
    private int _curId = -1;

    private GraphController _controller;
    /// <summary>
    /// 用于开启自动跳转计时器，当手指没有目标点时，进行计时，大于时间，自动跳转
    /// </summary>
    private float _timer;
    /// <summary>
    /// 用于文本显示延时计时器
    /// </summary>
    private float _delayTimer;
    /// <summary>
    /// 点击计数器
    /// </summary>
    private float _clickCount;

    /// <summary>
    /// 升级主设施次数
    /// </summary>
    private int _lvUpCount;

    /// <summary>
    /// 手指目标点
    /// </summary>
    private GameObject _fingerTarget;
    /// <summary>
    /// 手指目标点位置文本显示延时计时器
    /// </summary>
    private float _fingerDelayTimer;
    /// <summary>
    /// 用于判断手指是否到达了目标点，用于控制手指文本显示
    /// </summary>
    private bool _isFingerArrive;

    /// <summary>
    /// 手指将要显示标志位---用于不会显示的时候，执行一次隐藏
    /// </summary>
    private bool _isFingerWillShow;

    /// <summary>
    /// OnClick clears canShowSceneChange and canBuyBtn after acting on them, but canGotoBtn stays
    /// set and hides the view on every later tap.
    /// </summary>
    [HideInInspector]
    public bool canShowSceneChange;
    /// <summary>
    /// When set, Update also moves the finger toward the Transform given to FingerPointObj, which
    /// must be set before this flag is raised.
    /// </summary>
    [HideInInspector]
    public bool canMoveFinger;
    public bool canBuyBtn;
    public bool canGotoBtn;
    /// <summary>
    /// Target for FingerMove, kept apart from the per-step targets in GuideManager.FingerGoDic.
    /// </summary>
    private Transform btnTarget;

    /// <summary>
    /// Starts with no pending scene panel, buy click, hide or free finger movement.
    /// </summary>
    private void Awake()
    {
        InstanceK = this;
        canShowSceneChange = false;
        canMoveFinger = false;
        canBuyBtn = false;
        canGotoBtn = false;
    }

    private void Start()
    {
        _controller = GraphController.Get("TransportGraphController");
        //老玩家，初始化stepid
        if (Global.isGuideRuning(false))
        {
            // A saved step below 8 restarts the guide at step 0, and any higher step resumes at 8.
            // For example, a saved 5 becomes 0 and a saved 20 becomes 8.
            if (Global.isGuideRuning(true) && GameDataManager.instance.Domain.guideStepId < 8)
            {
                GameDataManager.instance.Domain.guideStepId = 0;

                UpdateUI();
            }
            else if (Global.isGuideRuning(true))
            {
                GameDataManager.instance.Domain.guideStepId = 8;
                UpdateUI();
            }
            else
            {
                // When only the isGuideRuning(false) check passes, steps above 100 are pulled back
                // to 101 (for example 130 becomes 101), and Update's next UpdateUI draws the step.
                if (GameDataManager.instance.Domain.guideStepId > 100) GameDataManager.instance.Domain.guideStepId = 101;
            }
        }
    }

    /// <summary>
    /// Runs only when the two step ids differ, and the larger one wins. If OnClick or the auto-skip
    /// raised _curId from 11 to 12, the save becomes 12. If the save holds 8 and _curId is -1,
    /// _curId becomes 8.
    /// </summary>
    private void UpdateUI()
    {
        if (GameDataManager.instance.Domain.guideStepId != _curId)
        {
            if (_curId > GameDataManager.instance.Domain.guideStepId)
            {
                GameDataManager.instance.Domain.guideStepId = _curId;
            }
            else
            {
                _curId = GameDataManager.instance.Domain.guideStepId;
            }
            _curCofing = GameConfigManager.instance.GetGuideDataById(_curId);
            // Ids -1 and -2 are end markers and are handled by the else branch.
            if (_curCofing.id != -1 && _curCofing.id != -2)
            {
                GameDataManager.instance.Domain.guideStepId = _curId;
                // headId indexes HeadSps directly, so it must lie within the array's bounds.
                HeadImg.sprite = HeadSps[_curCofing.headId];
                NameText.text = _curCofing.name;
                DesText.text = _curCofing.des;
                // While this delay is above zero OnClick ignores taps, and a finger that is still
                // hidden waits for it to run out.
                _delayTimer = _curCofing.delayTime;
                //判断是否有手指，如果有，文本框隐藏
                if (isShowFinger())
                {
                    // Finger steps hide the dialog. The finger is not shown here; it is flagged so
                    // Update shows it once _delayTimer reaches zero.
                    if (Finger.transform.Find("Image").GetComponent<UIView>().IsHidden)
                    {
                        _isFingerWillShow = true;
                    }
                    Dialog.GetComponent<UIView>().Hide(false);
                    GuideManager.instance.HideSanJ();
                }
                //判断是否有三角标，如果有三角标，则显示三角
                else if (isShowSanJ())
                {
                    // SanJ steps hide both the finger and the dialog, then show the marker at the
                    // position id from getCurSanJId.
                    if (Finger.transform.Find("Image").GetComponent<UIView>().IsVisible)
                    {
                        _isFingerWillShow = false;
                        Finger.transform.Find("Image").GetComponent<UIView>().Hide(false);
                    }
                    Dialog.GetComponent<UIView>().Hide(false);
                    GuideManager.instance.ShowSanJ(getCurSanJId());
                }
                //显示文本框
                else
                {
                    if (Finger.transform.Find("Image").GetComponent<UIView>().IsVisible)
                    {
                        _isFingerWillShow = false;
                        Finger.transform.Find("Image").GetComponent<UIView>().Hide(false);
                    }
                    Dialog.GetComponent<UIView>().Show(false);
                    GuideManager.instance.HideSanJ();
                }
                // Gives each new step a fresh five-second auto-skip window and a fresh click count
                // for step 12.
                _timer = 0;
                _clickCount = 0;
            }
            else
            {
                // Writes the end marker into the save and hides the whole view, and Update does
                // nothing once the view is hidden.
                GameDataManager.instance.Domain.guideStepId = _curCofing.id;
                GetComponent<UIView>().Hide(false);

                if (GameDataManager.instance.Domain.guideStepId == -2)
                {
                    GuideManager.instance.HideSanJ();
                }
            }
        }
    }

    /// <summary>
    /// UI界面空白点击，执行下一步
    /// </summary>
    public void OnClick()
    {
        //延时小于0且目标位置达到（1、延时大于0，则对话文本没有显示，2、不能点击）
        if (_delayTimer > 0 || !_isFingerArrive) return;
        // Tap-through steps just advance, and UpdateUI then shows the next step.
        if (isCanClick())
        {
            _curId++;
            UpdateUI();
        }
        else
        {
            if (_isFingerArrive)//如果手指目标位置达到，才可以点击
            {
                // Action steps forward the tap to the step's target in GuideManager.FingerGoDic.
                // Each step listed here needs an entry there, or the indexer throws. Steps with an
                // empty case stay where they are.
                switch (_curId)
                {
                    case 11:
                        GameEventMessage.SendEvent("GoTo LvUpFacility", GuideManager.instance.FingerGoDic[_curId]);
                        _curId++;
                        break;
                    case 12:
                        // Step 12 clicks its button on every tap. The first eight taps raise the
                        // count from 0 to 8 and the ninth advances, so the button is clicked nine
                        // times in all.
                        GuideManager.instance.FingerGoDic[_curId].GetComponent<Doozy.Engine.UI.UIButton>().ExecuteClick(false);
                        if (_clickCount < 8)
                        {
                            _clickCount++;
                        }
                        else
                        {
                            _curId++;
                        }
                        break;
                    case 16:
                        GameEventMessage.SendEvent("GoTo Park", GuideManager.instance.FingerGoDic[_curId]);
                        _curId++;
                        break;
                    case 13:
                    case 17:
                    case 19:
                    case 23:
                    case 24:
                    case 28:
                    case 29:
                    case 103:
                        GuideManager.instance.FingerGoDic[_curId].GetComponent<Doozy.Engine.UI.UIButton>().ExecuteClick(false);
                        _curId++;
                        break;
                    case 22:
                        GameEventMessage.SendEvent("GoTo LvUpBuilding", GuideManager.instance.FingerGoDic[_curId]);
                        _curId++;
                        break;
                    case 27:
                        GameEventMessage.SendEvent("GoTo LvUpBuilding", GuideManager.instance.FingerGoDic[_curId]);
                        _curId++;
                        break;
                    case 102:
                        GameEventMessage.SendEvent("GoTo Facility", GuideManager.instance.FingerGoDic[_curId]);
                        _curId++;
                        break;
                    case 33:
                        // Step 33 reuses step 11's target for the same event.
                        GameEventMessage.SendEvent("GoTo LvUpFacility", GuideManager.instance.FingerGoDic[11]);
                        _curId++;
                        break;
                    case 14:
                        break;
                    case 15:
                        break;
                    case 18:
                        break;
                    case 20:
                        break;
                    case 21:
                        break;
                    case 25:
                        break;
                    case 26:
                        break;
                    case 30:
                        break;
                    case 31:
                        break;
                    case 32:
                        break;
                }
            }
            // Applies the new _curId at once instead of waiting for the next Update.
            UpdateUI();
        }
        // The flag checks below run after either branch, on every tap that passes the opening
        // guard.
        if (canBuyBtn)
        {
            canBuyBtn = false;
            if (Canvas_ChangeSceneUI2.InstanceK.objList != null)
            {
                // Only the first item carrying a SceneItemNoBuyUI is bought, because break ends
                // the search.
                foreach (GameObject item in Canvas_ChangeSceneUI2.InstanceK.objList)
                {
                    if (item.GetComponent<SceneItemNoBuyUI>())
                    {
                        item.GetComponent<SceneItemNoBuyUI>().Btn_Buy_Click();
                        break;
                    }
                }
            }
        }
        if (canGotoBtn)
        {
            GetComponent<UIView>().Hide(false);
        }
        if (canShowSceneChange)
        {
            canShowSceneChange = false;
            Canvas_ChangeSceneUI2.InstanceK.ShowScenePanel();
        }
    }

    private void Update()
    {
        //界面被隐藏，则return，不执行update
        if (GetComponent<UIView>().IsHidden) return;
        //判断是否可以自动跳转，如果可以自动跳转，则判断计时器，如果计时大于特定时间，则跳转
        if (isCanAutoSkip())
        {
            // _timer counts only on tap-through steps, and UpdateUI resets it to zero on each step
            // change. After more than five seconds the step advances as if tapped, and the
            // UpdateUI call below applies it while the guide runs.
            _timer += Time.deltaTime;
            if (_timer > 5f)
            {
                _timer = 0;
                _curId++;
            }
        }
        //手指文本计时器计算，小于0时，显示
        if (_delayTimer != 0)
        {
            // Counts down, then clamps at zero so the != 0 test stops the countdown. A finger
            // flagged by UpdateUI appears on that frame.
            _delayTimer -= Time.deltaTime;
            if (_delayTimer <= 0)
            {
                _delayTimer = 0;
                if (_isFingerWillShow)
                {
                    if (Finger.transform.Find("Image").GetComponent<UIView>().IsHidden)
                    {
                        Finger.transform.Find("Image").GetComponent<UIView>().Show(false);
                    }
                }
            }
        }
        //判断当前步骤是否有手指目标点
        if (GuideManager.instance.FingerGoDic.ContainsKey(_curId))
        {
            _fingerTarget = GuideManager.instance.FingerGoDic[_curId];
            if (_delayTimer <= 0)//延时计时器为0，才可以移动手指
            {
                if (_fingerTarget && _fingerTarget.GetComponent<RectTransform>())
                {
                    // Both points go through screen space, so distances are in pixels. The z of
                    // each screen point carries the camera depth back into ScreenToWorldPoint.
                    Vector3 fingerPos = Camera.main.WorldToScreenPoint(Finger.transform.position);//手指位置
                    Vector3 targetPos = Camera.main.WorldToScreenPoint(_fingerTarget.transform.position);//目标位置
                    float dis = Vector3.Distance(fingerPos, targetPos);//与目标点的距离
                    // Within 50 pixels counts as arrived for OnClick, even while the finger is
                    // still closing in.
                    _isFingerArrive = dis < 50f;//手指距离小于50，目标已到达
                    if (dis < 10f)
                    {
                        Finger.transform.position = Camera.main.ScreenToWorldPoint(targetPos);
                    }
                    else
                    {
                        // Each frame the finger covers Time.deltaTime * 4 of the remaining gap,
                        // about 0.067 at 60 fps, so it eases in and snaps once it is within 10
                        // pixels.
                        Finger.transform.position = Camera.main.ScreenToWorldPoint(Vector3.Lerp(fingerPos, targetPos, Time.deltaTime * 4f));
                    }
                }
                else
                {
                    // A destroyed target or one without a RectTransform counts as reached, so taps
                    // are not blocked.
                    _isFingerArrive = true;
                }
            }
        }
        else
        {
            // Steps with no finger target never block OnClick.
            _isFingerArrive = true;
        }

        //引导运行时，检测当前stepid并且更新UI，例如是否出现手指，文本等
        if (Global.isGuideRuning(false))
        {
            // Running every frame makes the auto-skip above take effect without a tap.
            UpdateUI();
        }
        if (canMoveFinger)
        {
            FingerMove();
        }
    }

    /// <summary>
    /// Auto-skip uses exactly the tap-through step set.
    /// </summary>
    private bool isCanAutoSkip()
    {
        return isCanClick();
    }
    /// <summary>
    /// 判断是否可以点击空白处继续，而不是点击手指
    /// </summary>
    /// <returns></returns>
    private bool isCanClick()
    {
        // Step 104 is also in isShowSanJ, so it shows the SanJ marker yet still advances on a
        // blank tap or after five seconds.
        return _curId == 0 || _curId == 3 || _curId == 7 || _curId == 8 || _curId == 9 || _curId == 10 || _curId == 14
            || _curId == 15 || _curId == 18 || _curId == 20 || _curId == 21 || _curId == 25 || _curId == 26
            || _curId == 30 || _curId == 31 || _curId == 32 || _curId == 34 || _curId == 101
            || _curId == 104 || _curId == 105;
    }
    /// <summary>
    /// 三角标显示步骤
    /// </summary>
    /// <returns></returns>
    private bool isShowSanJ()
    {
        // UpdateUI checks this after isShowFinger. Every id here except 104 has an action case in
        // OnClick.
        return _curId == 11 || _curId == 16 || _curId == 22
            || _curId == 27 || _curId == 102 || _curId == 104;
    }
    /// <summary>
    /// 三角标的id位置映射
    /// </summary>
    /// <returns></returns>
    private int getCurSanJId()
    {
        // Maps a step to its SanJ position id. Steps 16, 22 and 27 use the id one below, 11, 102
        // and 104 use their own id, and any other step gives 0.
        int id = 0;
        switch (_curId)
        {
            case 11:
                id = 11;
                break;
            case 16:
                id = 15;
                break;
            case 22:
                id = 21;
                break;
            case 27:
                id = 26;
                break;
            case 102:
                id = 102;
                break;
            case 104:
                id = 104;
                break;
        }
        return id;
    }

    /// <summary>
    /// 手指显示步骤
    /// </summary>
    /// <returns></returns>
    private bool isShowFinger()
    {
        // Each id here has an OnClick case that clicks a button or sends an event, and the finger
        // is held back until the text delay ends.
        return _curId == 12 || _curId == 13 || _curId == 17 || _curId == 19
            || _curId == 23 || _curId == 24 || _curId == 28 || _curId == 29
            || _curId == 103 || _curId == 33;
    }
    /// <summary>
    /// 显示引导对话
    /// </summary>
    /// <param name="idKey"></param>
    public void ShowGuidK(string idKey)
    {
        // Shows a dialog outside the step flow, with text from the key, a fixed portrait and name,
        // and the finger and dialog shown at once with no delay. The canvas and raycaster are
        // switched on so the view draws and receives taps.
        string text = TextManager.instance.getString(idKey);
        HeadImg.sprite = HeadSps[0];
        NameText.text = "大佬";
        DesText.text = text;
        GetComponent<Canvas>().enabled = true;
        GetComponent<UIView>().Show(false);
        GetComponent<GraphicRaycaster>().enabled = true;
        Finger.transform.Find("Image").GetComponent<UIView>().Show(false);
        Dialog.GetComponent<UIView>().Show(false);
    }
    /// <summary>
    /// 隐藏引导对话
    /// </summary>
    public void HideGuidK()
    {
        // Reverses ShowGuidK, switching off the canvas and raycaster as well as hiding the view.
        Finger.transform.Find("Image").GetComponent<UIView>().Hide(false);
        Dialog.GetComponent<UIView>().Hide(false);
        GetComponent<Canvas>().enabled = false;
        GetComponent<GraphicRaycaster>().enabled = false;
        GetComponent<UIView>().Hide(false);
    }
    /// <summary>
    /// 设置手指移动目标
    /// </summary>
    /// <param name="target"></param>
    public void FingerPointObj(Transform target)
    {
        // Only stores the target; FingerMove reads it each frame while canMoveFinger is true.
        btnTarget = target;
    }
    /// <summary>
    /// 手指移动
    /// </summary>
    private void FingerMove()
    {
        // Same easing as the step finger in Update, but it sets no arrival flag, so it never
        // affects OnClick.
        Vector3 fingerPos = Camera.main.WorldToScreenPoint(Finger.transform.position);//手指位置
        Vector3 targetPos = Camera.main.WorldToScreenPoint(btnTarget.position);//目标位置
        float dis = Vector3.Distance(fingerPos, targetPos);//与目标点的距离
        if (dis < 10)
        {
            Finger.transform.position = Camera.main.ScreenToWorldPoint(targetPos);
        }
        else
        {
            Finger.transform.position = Camera.main.ScreenToWorldPoint(Vector3.Lerp(fingerPos, targetPos, Time.deltaTime * 4f));
        }
    }
}
