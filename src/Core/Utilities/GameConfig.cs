/*
 * The game's tuning data as JsonUtility reads it from Resources/config (world 1) and config2
 * (world 2). Texts are keys into TextManager's table; numbers kept as strings are plain invariant
 * numbers (BigInteger texts or doubles).
 */
using System;

namespace Core.Utilities
{
    [Serializable]
    public class GameConfig
    {
        public FacilityData[] FacilityConfig;
        public PropagandaData[] PropagandaConfig;
        public TaskData[] TaskConfig;
        public BuildData[] BuidingConfig;
        public GuideData[] GuideConfig;
        public TaskData[] NewTaskConfig;
        public TimeLimitedTaskData[] TimeLimitedTaskConfig;
        public LegendaryData[] LegendaryConfig;
        public LegendData[] LegendConfig;
    }

    [Serializable]
    public struct FacilityData
    {
        public int id;
        public string name;
        public string des;
        public string[] lvUpName;           // upgrade slots: level, seats/queue, interval
        public string[] lvUpDes;
        public FacilityChild[] children;    // tiers by level
        public string newCost;              // unlock price
        public string[] value1;             // level-up cost base, price base, price per level
        public string[] value2;             // seat-up cost base, seat (queue) base, seat step
        public string[] value3;             // queue-up cost base, interval base, interval step
    }

    [Serializable]
    public struct FacilityChild
    {
        public int id;
        public string name;
        public string des;
        public int minLv;
        public int maxLv;                   // -1: last tier, the level is at its top
        public float add;                   // price multiplier step
    }

    [Serializable]
    public class PropagandaData
    {
        public int id;
        public string name;
        public float add;
        public string newCost;              // times the earnings per second
        public int duration;
    }

    [Serializable]
    public class TaskData
    {
        public int id;
        public string name;
        public string des;
        public int targetType;
        public int targetId;
        public int taskType;
        public int taskValue;
        public int awardType;               // 0 money, 1 diamonds
        public string awardNum;
    }

    [Serializable]
    public class BuildData
    {
        public int id;
        public string name;
        public string des;
        public string childName;
        public string childDes;
        public string newChildDes;
    }

    [Serializable]
    public class GuideData
    {
        public int id;
        public int headId;
        public string name;
        public string des;
        public float delayTime;
    }

    [Serializable]
    public class LegendaryData
    {
        public int id;
        public string mark;                 // "": always; facility id: that facility's earnings
        public string title;
        public string des;
        public int maxLv;
        public int costBase;
        public int costAdd;
        public int valueBase;
    }

    [Serializable]
    public class LegendData
    {
        public int id;
        public int type;                    // 1 offline hours, 2 earn rate
        public int totalCount;
        public float earn;
        public bool isGet;
    }

    [Serializable]
    public class TimeLimitedTaskData
    {
        public int id;
        public string des;
        public float time;
        public int targetBase;
        public int awardType;
        public int awardBase;
    }
}
