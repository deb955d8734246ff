/*
 * Spawns AIs frame by frame in Update instead of using the base coroutine. It waits out DelayTime
 * and then creates one AI every SpawnTime. While every monitored target group reports full, the
 * delay, the spawn timer and the countdown all pause together. When ShowTimeDown is set, an
 * optional countdown adds a random extra delay and shows the seconds left on a TextMeshPro label.
 * RefreshSpawnTime and AIAchiveTarget let outside code adjust or reset that countdown.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using MelroNia;
using PassengerTransportTycoon;

public class AIPoolAuto : AIPoolBase
{
    [Tooltip("监测路点组。如果路点组都满了，则不再生成AI，直到有空位置为止")]
    public List<TargetGroupBase> MonitorTargetGroupList = new List<TargetGroupBase>();

    [Tooltip("AI从起点到终点所需时间")]
    public float MoveTime = 5f;

    [Obraren.Unity.Foldout("倒计时相关", true)]
    [Tooltip("是否需要倒计时")]
    public bool ShowTimeDown;
    [Tooltip("显示倒计时的 text 组件")]
    public TextMeshPro TimeDownText;//倒计时UI
    float addTime = 0f;//计时器——用于计算生成AI的时间间隔
    [System.NonSerialized]
    public float CurTimeDown;//当前倒计时
    float spawnTimePrev;
    /// <summary>
    /// Total countdown span, for example DelayTime 2 plus a random 30, then SpawnTime 1 and
    /// MoveTime 5, gives 38 seconds; CurTimeDown is seeded from it once in Start even though
    /// DelayTime keeps shrinking afterwards.
    /// </summary>
    float timeDownTotal => DelayTime + SpawnTime + MoveTime;
    float randomDelayTime;
    bool hasMonitorTarget;
    void Start()
    {
        // The random 0 to 60 second delay is only applied when a countdown is shown, staggering
        // those spawners.
        randomDelayTime = Random.Range(0, 60f);
        if (ShowTimeDown)
        {
            DelayTime += randomDelayTime;
        }
        // Read after the random delay has been added so the first countdown covers it.
        CurTimeDown = timeDownTotal;
        spawnTimePrev = SpawnTime;
        hasMonitorTarget = MonitorTargetGroupList.Count > 0;
    }

    public void RefreshSpawnTime()
    {
        // Shortens the countdown by the size of the SpawnTime change since the last call; for
        // example SpawnTime going from 10 to 8 removes 2 seconds.
        CurTimeDown -= Mathf.Abs(spawnTimePrev - SpawnTime);
        spawnTimePrev = SpawnTime;
    }

    public void AIAchiveTarget()
    {
        // Restarts the countdown at one spawn interval.
        CurTimeDown = SpawnTime;
    }

    void Update()
    {
        //如果有设置监测路点组
        if (DoesMonitorTargetsFull())
        {
            // Returning here freezes DelayTime, addTime and the countdown until a monitored group
            // has room.
            return;
        }


        if (DelayTime > 0)
        {
            DelayTime -= Time.deltaTime;
        }
        else
        {
            // -1 means spawn forever; 0 means nothing more is spawned, but the countdown still
            // runs.
            if (SpawnCount == -1)
            {
                addTime += Time.deltaTime;
                if (addTime >= SpawnTime)
                {
                    // Reset to zero rather than subtracting, so leftover frame time is dropped and
                    // at most one AI spawns per frame.
                    addTime = 0;
                    CreateOne();
                }
            }
            else if (SpawnCount > 0)
            {
                addTime += Time.deltaTime;
                if (addTime >= SpawnTime)
                {
                    addTime = 0;
                    SpawnOnce();
                }
            }
        }

        //更新倒计时
        UpdateTimeDown();
    }


    void SpawnOnce()
    {
        CreateOne();
        SpawnCount--;
    }

    /// <summary>
    /// 更新倒计时
    /// </summary>
    void UpdateTimeDown()
    {
        if (ShowTimeDown)
        {
            CurTimeDown -= Time.deltaTime;
            if (CurTimeDown <= 0)
            {
                // Clamped so the label never shows a negative time.
                CurTimeDown = 0;
            }
            TimeDownText.text = Global.TimeFormatNoWord(Mathf.RoundToInt(CurTimeDown));
        }

    }

    /// <summary>
    /// 决定路点组是否都满了
    /// </summary>
    /// <returns></returns>
    bool DoesMonitorTargetsFull()
    {
        // With no monitored groups the spawner is never treated as full.
        if (hasMonitorTarget)
        {
            foreach (var targetGroup in MonitorTargetGroupList)
            {
                if (!targetGroup.IsFull)
                {
                    return false;
                }
            }
            // Only reached when every monitored group reports IsFull.
            return true;
        }
        return false;
    }
}
