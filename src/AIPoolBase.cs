/*
 * Base spawner. Awake turns SpawnType into a resource path and registers its numbered skin
 * variants with EZPool. Create runs a coroutine that waits DelayTime and then spawns one AI every
 * SpawnTime until SpawnCount runs out, invoking an optional callback at the end. Subclasses can
 * call CreateOne directly instead. Each spawned AI gets its target group route and its passenger
 * speed bonus before it starts moving. The cached counts let RestorePool reset the spawner for
 * reuse.
 */
using Core.Utilities;
using MelroNia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Order 110 makes Awake and Update run after scripts that keep the default order of 0.
/// </summary>
[DefaultExecutionOrder(110)]
public class AIPoolBase : MonoBehaviour
{
    public int ConfigID;
    [Tooltip("生成的AI种类（需在EZPathConfig.cs文件中定义）")]
    public AIEnum SpawnType;//生成的AI类型
    /// <summary>
    /// -1 spawns endlessly and 0 spawns nothing; positive values count down as AIs are created.
    /// </summary>
    [Tooltip("总共生成的AI数量")]
    public int SpawnCount;//生成的数量
    [Tooltip("生成两个AI的时间间隔")]
    public float SpawnTime = 1;//生成时间间隔
    [Tooltip("生成第一个AI前等待的时间")]
    public float DelayTime;//延迟时间
    [Tooltip("AI去往的目的地")]
    public List<string> TargetGroupNameList;//去往的目的地
    protected float delayTimeCache;//延迟器缓存——用于对象池
    int spawnCountCache;
    string aiName;
    GameObject pooledAI;//从对象池中获取的临时AI
    /// <summary>
    /// Number of skin variants, set by InitAISkin according to SpawnType.
    /// </summary>
    int skinCount;//AI皮肤数量
    WaitForSeconds waitForSeconds;
    WaitForSeconds delayWaitForSeconds;
    Coroutine spawnCoroutine;
    /// <summary>
    /// Both bonus bases are fixed at 5 and scale the legendary domain levels in RefreshAISpeed and
    /// RefreshCarParkSpawnCount.
    /// </summary>
    int legendaryValeBase_AISpeed;
    int legendaryValeBase_AICount;
    bool isCarPark;
    EZAILerp curAI;

    void Awake()
    {
        aiName = SpawnType.ToString();
        aiName = "PathFinder/" + aiName;
        // Must run before the loop below, which uses skinCount as its bound.
        InitAISkin();
        // Variants are numbered from 1, so passengers register the paths PathFinder/Passenger1
        // through PathFinder/Passenger12, each with a pool size of 2.
        for (int i = 1; i < skinCount + 1; i++)
        {
            //EZPool注册
            EZPool.Instance.Regist(aiName + i, EZResource.Instance.LoadRes<GameObject>(aiName + i), 2, true);
        }
        delayTimeCache = DelayTime;
        spawnCountCache = SpawnCount;//缓存DelayTime，用于对象池复用
        // WaitForSeconds keeps the seconds it was built with, so later changes to DelayTime or
        // SpawnTime do not alter the coroutine's waits.
        delayWaitForSeconds = new WaitForSeconds(DelayTime);
        waitForSeconds = new WaitForSeconds(SpawnTime);
        legendaryValeBase_AISpeed = 5;
        legendaryValeBase_AICount = 5;
    }

    private void Start()
    {
        // A parent whose name starts with the car-park prefix enables randomized passenger counts
        // in Create(finish).
        isCarPark = transform.parent.name.StartsWith("停车");
    }

    /// <summary>
    /// 根据AI种类初始化AI皮肤数量
    /// </summary>
    void InitAISkin()
    {
        switch (SpawnType)
        {
            case AIEnum.Passenger: skinCount = PassengerTransportTycoon.Config.Passenger_Skin_Total; break;
            case AIEnum.Car: skinCount = PassengerTransportTycoon.Config.Car_Skin_Total; break;
            case AIEnum.Bus:
                skinCount = 10;
                break;
            case AIEnum.Ship:
                skinCount = 10;
                break;
            default: skinCount = 1; break;
        }
    }

    /// <summary>
    /// 复原：数量和延迟时间从对象池中获取时需要重新进行缓存
    /// </summary>
    public void RestorePool()
    {
        SpawnCount = spawnCountCache;
        DelayTime = delayTimeCache;
    }
    /// <summary>
    /// 设置产生数量
    /// </summary>
    /// <param name="count"></param>
    public void SetSpawnCount(int count)
    {
        // Updates the cache too, so a later RestorePool keeps this count.
        SpawnCount = spawnCountCache = count;
    }

    /// <summary>
    /// 生成器，包括立即生成和延迟生成
    /// </summary>
    public void Create()
    {
        // Unlike the overload below, this one leaves SpawnCount as it is, even for car parks.
        spawnCoroutine = StartCoroutine(_CreateCoroutine());
    }

    public void Create(System.Action finish)
    {
        // Rolls the count before the coroutine starts, so the coroutine counts down the randomized
        // value.
        RefreshCarParkSpawnCount();
        spawnCoroutine = StartCoroutine(_CreateCoroutine(finish));
    }

    protected IEnumerator _CreateCoroutine(System.Action finish = null)
    {
        // The delay is always waited first, even in endless mode.
        yield return delayWaitForSeconds;
        //一直创建
        while (true)
        {
            if (SpawnCount == -1)
            {
                CreateOne();
                yield return waitForSeconds;
            }
            else if (SpawnCount == 0)
            {
                // The callback fires only once a finite count reaches zero; with -1 it never
                // fires.
                finish?.Invoke();
                break;
            }
            else
            {
                CreateOne();
                SpawnCount--;
                yield return waitForSeconds;
            }
        }
    }


    //生成一个
    protected void CreateOne()
    {
        if (SpawnType == AIEnum.Bus)
        {
            // Bus and ship skins follow the facility's current child id plus one, so id 0 picks
            // variant 1 instead of a random one.
            pooledAI = EZPool.Instance.Create(aiName + (SingletonBase<GameDataManager>.instance.GetFacilityCurrentChildIdById(this.ConfigID).id + 1));
        }
        else if (SpawnType == AIEnum.Ship)
        {
            pooledAI = EZPool.Instance.Create(aiName + (SingletonBase<GameDataManager>.instance.GetFacilityCurrentChildIdById(this.ConfigID).id + 1));
        }
        else
        {
            pooledAI = EZPool.Instance.Create(aiName + Random.Range(1, skinCount + 1));
        }
        pooledAI.transform.position = transform.position;
        curAI = pooledAI.GetComponent<EZAILerp>();
        // Cleared so the route holds only the groups added below.
        curAI.TargetGroupList.Clear();
        pooledAI.SetActive(true);

        TargetEnum targetEnum = TargetEnum.None;
        foreach (string gpStr in TargetGroupNameList)
        {
            targetEnum = EZPath.Instance.StringToTargetEnum(gpStr);
            if (targetEnum != TargetEnum.None)
            {
                // Inserting at index 0 reverses the order: the names A then B give the route B, A.
                // Names that fail to parse come back as None and are skipped.
                curAI.TargetGroupList.Insert(0, targetEnum);
            }
        }

        RefreshAISpeed(curAI);

        curAI.MoveToNextTarget(true);
    }

    public EZAILerp CreateOneWithTargetGroup(TargetEnum targetEnum, int skinIndex = -1)
    {
        // -1 picks a random variant; any other index is used as given, with numbering starting at
        // 1.
        if (skinIndex == -1)
        {
            pooledAI = EZPool.Instance.Create(aiName + Random.Range(1, skinCount + 1));
        }
        else
        {
            pooledAI = EZPool.Instance.Create(aiName + skinIndex);
        }
        pooledAI.transform.position = transform.position;
        pooledAI.SetActive(true);
        curAI = pooledAI.GetComponent<EZAILerp>();
        curAI.TargetGroupList.Clear();
        curAI.TargetGroupList.Add(targetEnum);
        RefreshAISpeed(curAI);
        curAI.MoveToNextTarget(true);

        return curAI;
    }
    void RefreshAISpeed(EZAILerp ai)
    {
        if(SpawnType == AIEnum.Passenger)
        {
            int lv = SingletonBase<GameDataManager>.instance.GetLegendaryDomainById(2).lv;
            // Only passengers get the bonus: a level of 4 gives a speed of 10 + 10 * 5 * 4 / 100 =
            // 12.
            ai.speed = 10 + 10 * legendaryValeBase_AISpeed * lv / 100f;
        }
    }

    void RefreshCarParkSpawnCount()
    {
        if (isCarPark)
        {
            // Only finite counts are rolled; endless spawners keep -1.
            if (SpawnCount > 0)
            {
                if (SpawnType == AIEnum.Passenger)
                {
                    // ran falls in 1 to 99. At level 0, 1 to 54 gives one passenger, 55 to 89
                    // gives two, 90 to 94 gives three and 95 to 99 gives four; each level lowers
                    // the one-passenger limit by 5, shifting rolls to two.
                    int ran = Random.Range(1, 100);
                    int lv = SingletonBase<GameDataManager>.instance.GetLegendaryDomainById(3).lv;
                    if (ran < 55 - legendaryValeBase_AICount * lv)
                    {
                        SpawnCount = 1;
                    }
                    else if (ran < 90)
                    {
                        SpawnCount = 2;
                    }
                    else if (ran < 95)
                    {
                        SpawnCount = 3;
                    }
                    else
                    {
                        SpawnCount = 4;
                    }
                }
            }

        }
    }

}
