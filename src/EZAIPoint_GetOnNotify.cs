/*
 * Moves a vehicle point around a timed loop with DOTween paths: a spawn leg, a notify leg and a
 * destroy leg. Plane configurations with skin index 4 and up play per-skin animators instead.
 * Start caches waypoint positions and finds the Link components on the last point of each list. It
 * derives each leg's duration from path length divided by Speed, then RefreshInterval sets the
 * countdowns. Update accumulates idle time, then calls MoveToNext, or ComeDownAnimate when
 * EnableMove is false. For trains and lower-skin planes it also ticks the IntervalText countdown.
 * MoveToNext uses curStep so that each call runs the next leg; completion callbacks fire the Link
 * components and set the reach flags.
 */
using System;
using System.Collections.Generic;
using Core.Utilities;
using DG.Tweening;
using PassengerTransportTycoon;
using TMPro;
using UnityEngine;

/// <summary>
/// Start and Update run after scripts whose execution order is below 110.
/// </summary>
[DefaultExecutionOrder(110)]
public class EZAIPoint_GetOnNotify : MonoBehaviour {
    public int ConfigID;
    
    // 速度【百分比】与 UI=>EarnningsRate 滑动条 相关联
    public float Speed;
    
    // 刷新间隔
    private float intervalTime;
    public float IntervalTime {
        get => intervalTime;
        // A new interval is not applied at once: a value more than 0.01 away from the current one
        // is stored as pending, and RefreshInterval adopts it.
        set {
            if (Math.Abs(intervalTime - value) > 0.01f) {
                willRefreshIntervalTime = value;
                willRefreshInterval = true;
            }
        }
    }
    
    // 是否已刷新
    private bool isFirstMove = true;
    
    // 待刷新间隔 和 刷新间隔
    private float willRefreshIntervalTime;
    private bool willRefreshInterval;

    // 刷新倒计时文本
    public TextMeshPro IntervalText;
    
    #region time

    // 运行途中等待AI出生耗时
    private float restWaitAITime;

    // 刷新过渡动画时加速已显示时间
    private float interval_First, interval_Normal;

    public bool DisableRotateForNotifyPoint;

    private float MoveTimeRandomStart;
    private float MoveTimeSpawnAI;
    private float MoveTimeNotify;
    private float MoveTimeDisableRotate;
    private float MoveTimeDestroy;
    /// <summary>
    /// The idle wait makes a whole cycle last IntervalTime: with IntervalTime 60 and legs of 5, 10,
    /// 0 and 8 seconds plus the 22-second wait, the move time is 45, leaving 15 seconds plus the
    /// random start.
    /// </summary>
    private float interval_WithoutMove => IntervalTime - interval_moveTime + MoveTimeRandomStart;
    private float interval_moveTime => MoveTimeSpawnAI + MoveTimeNotify + MoveTimeDisableRotate + MoveTimeDestroy + waitAITime;
    
    // 等AI上车 或 从舱内走出来 时间
    private float waitAITime {
        // Both branches give 22 seconds.
        get => Global.isTrain(ConfigID) ? 22 : 22;
    }

    /// <summary>
    /// Time until a train reaches its spawn point, or a plane its notify point; Update restarts the
    /// countdown at exactly those events.
    /// </summary>
    private float interval_UIFirst => interval_WithoutMove + MoveTimeSpawnAI + (Global.isPlane(ConfigID) ? MoveTimeNotify + MoveTimeDisableRotate : 0);
    /// <summary>
    /// After the first cycle MoveTimeRandomStart is 0, so this is just IntervalTime.
    /// </summary>
    private float interval_UINormal => IntervalTime + MoveTimeRandomStart;

    #endregion

    #region Move Point
    public List<Transform> TargetSpawnAIList = new List<Transform>();
    public List<Transform> TargetNotifyList = new List<Transform>();
    public List<Transform> TargetDestroyList = new List<Transform>();

    // 设施升级时不会移动
    [NonSerialized] public bool EnableMove = true;

    /// <summary>
    /// Index of the next leg MoveToNext will run; it returns to 0 when the destroy leg starts.
    /// </summary>
    private int curStep;
    private Vector3[] TargetSpawnAIPosArray, TargetNotifyPosArray, DisableRotatePosArray, TargetDestroyPosArray;

    /// <summary>
    /// Set when the first leg or the descent animation starts; cleared by MoveFinishedDestroy or
    /// OnRunAnimationEnd. Update's idle timer only runs while it is false.
    /// </summary>
    [HideInInspector] public bool isMoving;

    #endregion

    private float addSpawnTime, addMoveTime;
    private LinkSpawnAI linkSpawnAI;
    private LinkGetOnNotify linkGetOnNotify;
    private LinkDestroy linkDestroy;

    private Transform _transform;
    private Vector3 originPos;
    private bool hasSpawnTarget;
    
    [NonSerialized] public SkinManager skinManager;
    
    #region 动画信息

    /// <summary>
    /// These three lists are parallel and indexed by child index, which doubles as skin index; for
    /// planes the first four entries are placeholders.
    /// </summary>
    List<Animator> AnimatorList = new List<Animator>();
    List<GameObject> AnimatorEffectList = new List<GameObject>();
    List<Vector3> AnimatorOriginPosList = new List<Vector3>();

    #endregion
    
    #region SpaceShip

    /// <summary>
    /// Completion callbacks set these flags; Update clears reachSpawnAI and reachNotify when it
    /// restarts the countdown.
    /// </summary>
    private bool reachSpawnAI, reachNotify, reachDestroy;

    #endregion
    
    private void Update() {
        if (EnableMove) {
            if (!isMoving) {
                if (restWaitAITime > 0) {
                    restWaitAITime -= Time.deltaTime;
                }
                else {
                    addSpawnTime += Time.deltaTime;
                    if (addSpawnTime >= interval_WithoutMove) {
                        addSpawnTime = 0;
                        MoveToNext();
                    }
                }
            }
        }
        else {
            if (!isMoving) {
                if (restWaitAITime > 0) {
                    restWaitAITime -= Time.deltaTime;
                }
                else {
                    addSpawnTime += Time.deltaTime;
                    if (addSpawnTime >= interval_WithoutMove) {
                        addSpawnTime = 0;
                        ComeDownAnimate();
                    }
                }
            }
        }

        // && binds tighter than ||, so this reads as train, or plane with curSkinIndex below 100.
        if (Global.isTrain(ConfigID) || Global.isPlane(ConfigID) && skinManager.curSkinIndex < 100) {
            // The first countdown runs down once to 0, then the normal countdown takes over.
            if (isFirstMove) {
                UpdateTimeText_First();
            }
            else {
                if (reachSpawnAI && Global.isTrain(ConfigID)) {
                    reachSpawnAI = false;
                    RefreshInterval();
                } else if (reachNotify && Global.isPlane(ConfigID)) {
                    reachNotify = false;
                    RefreshInterval();
                }
                
                UpdateTimeText_Normal();
            }
        }
    }

    /// <summary>
    /// For planes with a current or moving skin of 4 or more, the fixed animated durations are
    /// re-applied first; a null skinManager makes both comparisons false.
    /// </summary>
    private void RefreshInterval() {
        if (Global.isPlane(ConfigID)) {
            if (skinManager?.curSkinIndex >= 4 || skinManager?.movingSkinIndex >= 4) {
                InitRocketSpaceshipTime();
            }
        }
        
        // Only the first cycle gets a random start offset of 0 to 10 seconds, staggering points
        // that start together.
        MoveTimeRandomStart = isFirstMove ? UnityEngine.Random.Range(0, 10f) : 0;

        if (willRefreshInterval) {
            willRefreshInterval = false;
            this.intervalTime = willRefreshIntervalTime;
            // The recursive call sees the flag already cleared, so it recomputes once with the new
            // interval and returns.
            RefreshInterval();
        }

        // Both countdowns restart from the getters, which already reflect any newly adopted
        // interval.
        interval_First = interval_UIFirst;
        interval_Normal = interval_UINormal;
    }

    private void UpdateTimeText_First() {
        interval_First -= Time.deltaTime;
        // Clamping at 0 also ends the first phase, so Update switches to the normal countdown next
        // frame.
        if (interval_First <= 0) {
            interval_First = 0;
            isFirstMove = false;
        }
        IntervalText.text = Global.TimeFormatNoWord(Mathf.RoundToInt(interval_First));
    }

    private void UpdateTimeText_Normal() {
        interval_Normal -= Time.deltaTime;
        IntervalText.text = Global.TimeFormatNoWord(Mathf.RoundToInt(interval_Normal));

        // The normal countdown stays at 0 until a reach flag makes Update call RefreshInterval.
        if (interval_Normal <= 0) {
            interval_Normal = 0;
        }
    }
    
    private void InitAnimator() {
        skinManager = GetComponent<SkinManager>();
        
        // Non-plane configurations leave the animator lists empty.
        if (Global.isPlane(ConfigID)) {
            for (int i = 0; i < _transform.childCount; i++) {
                // Children 0 to 3 get placeholders so that list indices keep matching child
                // indices.
                if (i <= 3) {
                    AnimatorList.Add(null);
                    AnimatorEffectList.Add(null);
                    AnimatorOriginPosList.Add(Vector3.zero);
                    continue;
                }

                AnimatorList.Add(_transform.GetChild(i).GetComponent<Animator>());
                // Each child from index 4 up needs an Animator and a child named "特效"; that object
                // starts hidden.
                AnimatorEffectList.Add(AnimatorList[i].transform.Find("特效").gameObject);
                AnimatorEffectList[i].SetActive(false);
                
                AnimatorOriginPosList.Add(AnimatorList[i].transform.position);
            }
        }
    }

    private void ComeDownAnimate() {
        isMoving = true;

        // Skins below 7 snap back to their recorded position and notify after 2 seconds; higher
        // skins switch on the animator and effect first.
        if (skinManager.curSkinIndex < 7) {
            AnimatorList[skinManager.curSkinIndex].transform.position = AnimatorOriginPosList[skinManager.curSkinIndex];
            // The 2-second delay equals the MoveTimeNotify set by InitRocketSpaceshipTime.
            Invoke(nameof(StartRocketNotify), 2);
        }
        else {
            AnimatorList[skinManager.curSkinIndex].gameObject.SetActive(true);
            AnimatorList[skinManager.curSkinIndex].enabled = true;
            AnimatorEffectList[skinManager.curSkinIndex].SetActive(true);
            
            Invoke(nameof(StartSpaceShipNotify), 2);
        }
    }

    private void StartRocketNotify() {
        // Setting reachNotify makes Update restart the plane countdown on its next frame.
        reachNotify = true;
        linkGetOnNotify.Run(null);
        AnimatorList[skinManager.curSkinIndex].gameObject.SetActive(true);
    }

    private void StartSpaceShipNotify() {
        reachNotify = true;
        AnimatorEffectList[skinManager.curSkinIndex].SetActive(false);
        AnimatorList[skinManager.curSkinIndex].enabled = false;
        linkGetOnNotify.Run(null);
    }

    /// <summary>
    /// The 8-second delay before OnRunAnimationEnd equals the MoveTimeDestroy set by
    /// InitRocketSpaceshipTime.
    /// </summary>
    public void PlayAnimator() {
        AnimatorList[skinManager.curSkinIndex].enabled = true;
        AnimatorList[skinManager.curSkinIndex].SetBool("run", true);
        AnimatorEffectList[skinManager.curSkinIndex].SetActive(true);
        Invoke(nameof(OnRunAnimationEnd), 8);
    }

    private void OnRunAnimationEnd() {
        isMoving = false;
        AnimatorList[skinManager.curSkinIndex].enabled = false;
        AnimatorList[skinManager.curSkinIndex].SetBool("run", false);
        AnimatorEffectList[skinManager.curSkinIndex].SetActive(false);
    }
    
    /// <summary>
    /// With these values the move time is 2 + 8 + 22 = 32 seconds, so an IntervalTime of 60 leaves
    /// 28 seconds of idle wait plus the start offset.
    /// </summary>
    private void InitRocketSpaceshipTime() {
        MoveTimeSpawnAI = 0;
        MoveTimeNotify = 2f;
        MoveTimeDestroy = 8;
        MoveTimeDisableRotate = 0;
    }

    private void Start() {
        _transform = transform;
        originPos = _transform.position;
        InitAnimator();

        // The animated branch caches no waypoints and only needs the notify link, found on the
        // last notify point.
        if (Global.isPlane(ConfigID) && skinManager.curSkinIndex >= 4) {
            InitRocketSpaceshipTime();
            linkGetOnNotify = TargetNotifyList[TargetNotifyList.Count - 1].GetComponent<LinkGetOnNotify>();
            linkGetOnNotify.AIPointGetOnNotify = this;
            RefreshInterval();
        }
        else {
            // 每个点
            hasSpawnTarget = TargetSpawnAIList.Count > 0;
            if (hasSpawnTarget) {
                TargetSpawnAIPosArray = new Vector3[TargetSpawnAIList.Count];
                for (int i = 0; i < TargetSpawnAIList.Count; i++) {
                    TargetSpawnAIPosArray[i] = TargetSpawnAIList[i].position;
                }

                // The last spawn point must carry a LinkSpawnAI, and it gets a back reference to
                // this point.
                linkSpawnAI = TargetSpawnAIList[TargetSpawnAIList.Count - 1].GetComponent<LinkSpawnAI>();
                linkSpawnAI.AIPointGetOnNotify = this;
            }

            if (!DisableRotateForNotifyPoint) {
                TargetNotifyPosArray = new Vector3[TargetNotifyList.Count];
                for (int i = 0; i < TargetNotifyList.Count; i++) {
                    TargetNotifyPosArray[i] = TargetNotifyList[i].position;
                }

                linkGetOnNotify = TargetNotifyList[TargetNotifyList.Count - 1].GetComponent<LinkGetOnNotify>();
                linkGetOnNotify.AIPointGetOnNotify = this;
            }
            else {
                // 魔方列车 最后一个 NotifyPoint 是禁止旋转的点
                TargetNotifyPosArray = new Vector3[TargetNotifyList.Count - 1];
                DisableRotatePosArray = new Vector3[] { TargetNotifyList[TargetNotifyList.Count - 1].position };
                for (int i = 0; i < TargetNotifyList.Count - 1; i++) {
                    TargetNotifyPosArray[i] = TargetNotifyList[i].position;
                }

                linkGetOnNotify = TargetNotifyList[TargetNotifyList.Count - 1].GetComponent<LinkGetOnNotify>();
                linkGetOnNotify.AIPointGetOnNotify = this;
            }

            TargetDestroyPosArray = new Vector3[TargetDestroyList.Count];
            for (int i = 0; i < TargetDestroyList.Count; i++) {
                TargetDestroyPosArray[i] = TargetDestroyList[i].position;
            }

            // The destroy link is looked up on the last destroy point.
            linkDestroy = TargetDestroyList[TargetDestroyList.Count - 1].GetComponent<LinkDestroy>();

            // 出生点 销毁点 耗时
            float simpleDistance = 0;
            if (hasSpawnTarget) {
                for (int i = 0; i < TargetSpawnAIPosArray.Length; i++) {
                    if (i == 0) {
                        simpleDistance += Vector3.Distance(originPos, TargetSpawnAIPosArray[i]);
                        continue;
                    }

                    simpleDistance += Vector3.Distance(TargetSpawnAIPosArray[i], TargetSpawnAIPosArray[i - 1]);
                }

                MoveTimeSpawnAI = simpleDistance / Speed;
            }

            simpleDistance = 0;
            for (int i = 0; i < TargetNotifyPosArray.Length; i++) {
                if (i == 0) {
                    if (hasSpawnTarget) {
                        // The notify leg starts where the spawn leg ends, or at the origin when
                        // there is no spawn leg.
                        simpleDistance += Vector3.Distance(TargetSpawnAIPosArray[TargetSpawnAIPosArray.Length - 1],
                            TargetNotifyPosArray[i]);
                    }
                    else {
                        simpleDistance += Vector3.Distance(originPos, TargetNotifyPosArray[i]);
                    }

                    continue;
                }

                simpleDistance += Vector3.Distance(TargetNotifyPosArray[i], TargetNotifyPosArray[i - 1]);
            }

            MoveTimeNotify = simpleDistance / Speed;

            // 当禁用了一些节点之后，会跳过禁用的节点，可以使用等倍速，方便计算剩余通知时间
            if (DisableRotateForNotifyPoint) {
                // Example: with 4 notify points, 3 stay in the array, so the locked leg gets 1 -
                // 3/4 = a quarter of the measured time and the notify leg keeps three quarters.
                MoveTimeDisableRotate = MoveTimeNotify * (1 - TargetNotifyPosArray.Length * 1f / TargetNotifyList.Count);
                MoveTimeNotify -= MoveTimeDisableRotate;
            }

            simpleDistance = 0;
            for (int i = 0; i < TargetDestroyPosArray.Length; i++) {
                if (i == 0) {
                    // The destroy leg starts at the last point of TargetNotifyPosArray, which
                    // excludes the split-off locked point.
                    simpleDistance += Vector3.Distance(TargetNotifyPosArray[TargetNotifyPosArray.Length - 1],
                        TargetDestroyPosArray[i]);
                    continue;
                }

                simpleDistance += Vector3.Distance(TargetDestroyPosArray[i], TargetDestroyPosArray[i - 1]);
            }

            MoveTimeDestroy = simpleDistance / Speed;

            // Countdowns are set only once every leg duration is known.
            RefreshInterval();
        }
    }
    
    /// <summary>
    /// On the first enable this runs before Start, and Start calls RefreshInterval again once leg
    /// times are computed.
    /// </summary>
    private void OnEnable() {
        if (isFirstMove) {
            RefreshInterval();
        }
    }

    public void MoveToNext(float restTime = 0) {
        // Update counts restWaitAITime down before idling resumes; the default of 0 gives -3, so
        // there is no extra wait.
        restWaitAITime = restTime - 3;

        // Animated plane skins skip the waypoint paths and only play the run animation.
        if (Global.isPlane(ConfigID) && skinManager.curSkinIndex >= 4) {
            PlayAnimator();
            return;
        }
        
        // With a spawn leg, the steps run spawn, then notify, then destroy.
        if (hasSpawnTarget) {
            if (curStep == 0) {
                isMoving = true;
                _transform.DOPath(TargetSpawnAIPosArray, MoveTimeSpawnAI).SetEase(Ease.Linear).SetLookAt(1)
                    .OnComplete(MoveFinishedSpawnAI);
                curStep++;
            }
            else if (curStep == 1) {
                isMoving = true;
                _transform.DOPath(TargetNotifyPosArray, MoveTimeNotify).SetEase(Ease.Linear).SetLookAt(1)
                    .OnComplete(MoveFinishedNotify);
                curStep++;
            }
            else if (curStep == 2) {
                // isMoving is already true from the earlier legs, so the destroy leg does not set
                // it again.
                _transform.DOPath(TargetDestroyPosArray, MoveTimeDestroy).SetEase(Ease.Linear).SetLookAt(1)
                    .OnComplete(MoveFinishedDestroy);
                curStep = 0;
            }
        }
        else {
            if (!DisableRotateForNotifyPoint) {
                if (curStep == 0) {
                    isMoving = true;
                    _transform.DOPath(TargetNotifyPosArray, MoveTimeNotify).SetEase(Ease.Linear).SetLookAt(1)
                        .OnComplete(MoveFinishedNotify);
                    curStep++;
                }
                else if (curStep == 1) {
                    _transform.DOPath(TargetDestroyPosArray, MoveTimeDestroy).SetEase(Ease.Linear).SetLookAt(1)
                        .OnComplete(MoveFinishedDestroy);
                    curStep = 0;
                }
            }
            else {
                // With locked rotation, the steps run notify, then locked notify, then destroy.
                if (curStep == 0) {
                    isMoving = true;
                    _transform.DOPath(TargetNotifyPosArray, MoveTimeNotify).SetEase(Ease.Linear).SetLookAt(1)
                        .OnComplete(() => {
                            // 锁死旋转角度到 -y轴
                            _transform.rotation = Quaternion.Euler(0, -90, 0);
                            // Step 1 starts directly from this callback, so the locked leg follows
                            // the notify leg without waiting.
                            curStep++;
                            this.MoveToNext();
                        });
                }
                else if (curStep == 1) {
                    // This leg faces the last regular notify position, and only its completion
                    // fires the notify link.
                    _transform.DOPath(DisableRotatePosArray, MoveTimeDisableRotate).SetEase(Ease.Linear).SetLookAt(
                        TargetNotifyPosArray[TargetNotifyPosArray.Length - 1]).OnComplete(MoveFinishedNotify);
                    curStep++;
                }
                else if (curStep == 2) {
                    _transform.DOPath(TargetDestroyPosArray, MoveTimeDestroy).SetEase(Ease.Linear).SetLookAt(
                        0.1f).OnComplete(MoveFinishedDestroy);
                    curStep = 0;
                }
            }
        }
    }

    private void MoveFinishedSpawnAI() {
        linkSpawnAI.Run(null);
        reachSpawnAI = true;
        // A new cycle has passed its spawn point, so the destroy flag from the previous cycle is
        // cleared.
        reachDestroy = false;
    }

    private void MoveFinishedNotify() {
        linkGetOnNotify.Run(null);
        reachNotify = true;
    }

    private void MoveFinishedDestroy() {
        // Snapping back to the origin and clearing isMoving lets Update start the next idle wait.
        transform.position = originPos;
        curStep = 0;
        isMoving = false;
        _transform.rotation = Quaternion.identity;

        reachDestroy = true;
    }
}
