/*
 * Defines the serializable save state: small record classes for currency, facilities, buildings,
 * tasks, timers and legendary items, and GameDataDomain, which aggregates them. Each record class
 * has a copyData that overwrites its fields from another instance. GameDataDomain's constructor
 * builds a default save sized from GameConfigManager's config, so that config must be loaded
 * first, and unlocks a scene-dependent starter set. Its copyData then merges a previously saved
 * GameDataDomain into these defaults one section at a time. Most sections sit in their own try
 * block, so a section that throws keeps its defaults while later sections still load. Facilities
 * are matched by id; buildings, tasks, legendaries and legends are matched by position.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Core.Utilities;
using UnityEngine;

namespace Core.Utilities
{
    [Serializable]
    public class PropagandaDomain
    {
       public int id;
       public float timeLeft;

        public PropagandaDomain(int _id)
        {
            id = _id;
            timeLeft = 0;
        }

        /// <summary>
        /// Copies field by field when a loaded save is merged in; the same pattern repeats in every
        /// record class below.
        /// </summary>
        public void copyData(PropagandaDomain domain)
        {
            this.id = domain.id;
            this.timeLeft = domain.timeLeft;
        }
    }
    
    [Serializable]
    public class CurrencyDomain
    {
        /// <summary>
        /// Money is kept as text, starting at "50000", and nothing in this class parses or checks
        /// it.
        /// </summary>
        public string money;
        public int diamond;

        public CurrencyDomain()
        {
            money = "50000";
            diamond = 0;
        }

        public void copyData(CurrencyDomain domain)
        {
            // A null money in the source throws here, before diamond is copied.
            // GameDataDomain.copyData catches it, leaving both current values in place.
            this.money = domain.money.ToString();
            this.diamond = domain.diamond;
        }
        
    }
    
    [Serializable]
    public class FacilityDomain
    {
        public int id;
        public int level_1;
        public int level_2;
        public int level_3;
        public bool isLock;

        public FacilityDomain(int _id)
        {
            id = _id;
            level_1 = 0;
            level_2 = 0;
            level_3 = 0;
            isLock = true;
        }
        
        public void copyData(FacilityDomain domain)
        {
            this.id = domain.id;
            this.level_1 = domain.level_1;
            this.level_2 = domain.level_2;
            this.level_3 = domain.level_3;
            this.isLock = domain.isLock;
        }
        
        /// <summary>
        /// Unlocking sets all three levels from 0 to 1 together and clears isLock. Calling it again
        /// on an upgraded facility puts every level back to 1.
        /// </summary>
        public void UnLock()
        {
            level_1 = 1;
            level_2 = 1;
            level_3 = 1;
            isLock = false;
        }
    }
    
    
    [Serializable]
    public class BuildDomain
    {
        public int id;
        [SerializeField]
        public List<int> childrenlevels;
        
        public BuildDomain(int _id)
        {
            id = _id;
            childrenlevels = new List<int>();
        }
        
        /// <summary>
        /// A null or empty saved list leaves the current list in place. Otherwise this adopts the
        /// source's List object itself, so both domains share one list and a change made through
        /// either shows in both.
        /// </summary>
        public void copyData(BuildDomain domain)
        {
            this.id = domain.id;
            if (domain.childrenlevels != null && domain.childrenlevels.Count > 0)
            {
                this.childrenlevels = domain.childrenlevels;
            }
           
        }
        
        /// <summary>
        /// Each call appends one more child at level 1 rather than setting a flag.
        /// </summary>
        public void UnLock()
        {
            childrenlevels.Add(1);
        }
    }

    [Serializable]
    public class TaskDomain
    {
        public int id;
        public int value;

        public TaskDomain(int _id)
        {
            id = _id;
            value = 0;
        }
        
        public void copyData(TaskDomain domain)
        {
            this.id = domain.id;
            this.value = domain.value;
        }
    }
    
    [Serializable]
    public class DoubleEarnDomain
    {
        public float time;
        public int count;

        public DoubleEarnDomain()
        {
            time = 0;
            count = 0;
        }
        
        public void copyData(DoubleEarnDomain domain)
        {
            this.time = domain.time;
            this.count = domain.count;
        }
        
    }

    [Serializable]
    public class LegendaryDomain
    {
        public int id;
        public int lv;

        public LegendaryDomain(int _id)
        {
            id = _id;
            lv = 0;
        }
        public void copyData(LegendaryDomain domain)
        {
            this.id = domain.id;
            this.lv = domain.lv;
        }
    }
    
    [Serializable]
    public class LegendDomain
    {
        public int id;
        public int watchVideoCount;
        public int type;
        public int totalCount;
        public float earn;
        public bool isGet;

        /// <summary>
        /// watchVideoCount always starts at 0 whatever the arguments are. GameDataDomain passes the
        /// other values straight from the matching LegendConfig row.
        /// </summary>
        public LegendDomain(int _id, int _type, int _totalCount, float _earn, bool _isGet)
        {
            id = _id;
            type = _type;
            totalCount = _totalCount;
            watchVideoCount = 0;
            earn = _earn;
            isGet = _isGet;
        }

        public void copyData(LegendDomain domain)
        {
            this.id = domain.id;
            this.watchVideoCount = domain.watchVideoCount;
            this.type = domain.type;
            this.totalCount = domain.totalCount;
            this.earn = domain.earn;
            this.isGet = domain.isGet;
        }
    }
    
    [Serializable]
    public class TimeLimitedDomain
    {
        public int id;
        public int value;
        public float timeLeft;

        public TimeLimitedDomain()
        {
            id = 0;
            value = 0;
            timeLeft = 0;
        }
        
        public void copyData(TimeLimitedDomain domain)
        {
            this.id = domain.id;
            this.value = domain.value;
            this.timeLeft = domain.timeLeft;
        }
        
    }


    [Serializable]
    public class GameDataDomain
    {
        public BuildDomain[] buildDomains;
        public FacilityDomain[] facilities;
        [SerializeField]
        public List<int> completedTaskIds;
        public TaskDomain[] tasks;
        public CurrencyDomain currency;
        public PropagandaDomain propaganda;
        public DoubleEarnDomain doubleEarn;
        public long offLineSecond;
        public int guideStepId;
        /// <summary>
        /// Set to 1 here and again in the constructor. copyData takes the saved value and falls
        /// back to 1 only if its block throws.
        /// </summary>
        public int SceneID=1;
        public TimeLimitedDomain timeLimited;
        [SerializeField]
        public List<int> completedNewTaskIds;
        public TaskDomain newTask;
        public LegendaryDomain[] legendaries;
        
        /// <summary>
        /// A System.Numerics BigInteger, left at its default of zero by the constructor and
        /// overwritten by copyData.
        /// </summary>
        public BigInteger TotalMoneyPerS;
        public bool isGuidSceneNoOver1;
        public bool isGuidShowed;
        public LegendDomain[] legends;
        
        /// <summary>
        /// Creates one entry per building, facility, legendary and legend config row, in config
        /// order. Array positions therefore line up with config positions, which the positional
        /// copies in copyData rely on.
        /// </summary>
        public GameDataDomain()
        {
            isGuidSceneNoOver1 = true;
            isGuidShowed = false;
            buildDomains = new BuildDomain[GameConfigManager.instance.Config.BuidingConfig.Length];
            for (int i = 0; i < GameConfigManager.instance.Config.BuidingConfig.Length; i++)
            {
                buildDomains[i] = new BuildDomain(GameConfigManager.instance.Config.BuidingConfig[i].id);
            }

            // Scene 1 starts with the first three buildings unlocked and scene 2 with only the
            // first; any other scene index unlocks none. Scene 1 therefore needs at least three
            // building rows, or the indexing throws.
            if (GameConfigNew.CurSceneIndex == 1)
            {
                buildDomains[0].UnLock();
                buildDomains[1].UnLock();
                buildDomains[2].UnLock();
            }
            else if (GameConfigNew.CurSceneIndex == 2)
            {
                buildDomains[0].UnLock();
            }

            facilities = new FacilityDomain[GameConfigManager.instance.Config.FacilityConfig.Length];
            for (int i = 0; i < GameConfigManager.instance.Config.FacilityConfig.Length; i++)
            {
                facilities[i] = new FacilityDomain(GameConfigManager.instance.Config.FacilityConfig[i].id);
            }

            // The first two facilities start unlocked in every scene, so FacilityConfig must hold
            // at least two rows.
            facilities[0].UnLock();
            facilities[1].UnLock();
            completedTaskIds = new List<int>();
            // The number of task slots comes from Task_Max_Show_Count, and the slots are filled
            // from that many leading TaskConfig rows. For example, a count of 3 takes the ids of
            // rows 0, 1 and 2, so TaskConfig needs at least that many rows.
            tasks = new TaskDomain[PassengerTransportTycoon.Config.Task_Max_Show_Count];
            for (int i = 0; i < PassengerTransportTycoon.Config.Task_Max_Show_Count; i++)
            {
                tasks[i] = new TaskDomain(GameConfigManager.instance.Config.TaskConfig[i].id);
            }
            currency = new CurrencyDomain();
            propaganda = new PropagandaDomain(0);
            doubleEarn = new DoubleEarnDomain();
            offLineSecond = 0;
            guideStepId = 0;
            SceneID = 1;
            completedNewTaskIds = new List<int>();
            newTask = new TaskDomain(1);
            legendaries = new LegendaryDomain[GameConfigManager.instance.Config.LegendaryConfig.Length];
            for (int i = 0; i < GameConfigManager.instance.Config.LegendaryConfig.Length; i++)
            {
                legendaries[i] = new LegendaryDomain(GameConfigManager.instance.Config.LegendaryConfig[i].id);
            }

            legends = new LegendDomain[GameConfigManager.instance.Config.LegendConfig.Length];
            for (int i = 0; i < GameConfigManager.instance.Config.LegendConfig.Length; i++)
            {
                LegendData legendData =  GameConfigManager.instance.Config.LegendConfig[i];
                legends[i] =  new LegendDomain(legendData.id, legendData.type, legendData.totalCount, legendData.earn,
                    legendData.isGet);
            }

            timeLimited = new TimeLimitedDomain();
            Debug.Log("初始化解锁");
        }

        /// <summary>
        /// Merges a loaded save into this default-built object. The constructor sized the target
        /// arrays, and no positional copy grows them. Saved entries beyond that size are dropped,
        /// and slots the save lacks keep their defaults.
        /// </summary>
        public void copyData(GameDataDomain domain)
        {
            try
            {
                
                this.isGuidSceneNoOver1 = domain.isGuidSceneNoOver1;
                this.isGuidShowed = domain.isGuidShowed;
                // The guide flags are copied before the building loop inside the same try, so they
                // survive a building copy that throws. For example, 5 config rows and a saved
                // array of 3 copies indices 0 to 2 and leaves 3 and 4 at their defaults.
                if (domain.buildDomains != null && domain.buildDomains.Length > 0)
                {
                    for (int i = 0; i < GameConfigManager.instance.Config.BuidingConfig.Length; i++)
                    {
                        if (i <= domain.buildDomains.Length - 1)
                        {
                            buildDomains[i].copyData(domain.buildDomains[i]);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            
            try
            {
                // Matching by id means a saved entry still lands in the right slot if config rows
                // change order. A config row with no saved match keeps its constructor default.
                if (domain.facilities != null && domain.facilities.Length > 0)
                {
                    for (int i = 0; i < GameConfigManager.instance.Config.FacilityConfig.Length; i++)
                    {
                        FacilityData data = GameConfigManager.instance.Config.FacilityConfig[i];
                        for (int j = 0; j < domain.facilities.Length; j++)
                        {
                            FacilityDomain facilityDomain = domain.facilities[j];
                            if (facilityDomain.id == data.id)
                            {
                                facilities[i].copyData(facilityDomain);
                                break;
                            }
                        }

                        // A null slot is replaced with a new locked facility that carries the
                        // config row's id.
                        if (facilities[i] == null)
                        {
                            facilities[i] = new FacilityDomain(data.id);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                // A non-empty saved list is adopted by reference; a null or empty one keeps the
                // fresh empty list.
                if (domain.completedTaskIds != null && domain.completedTaskIds.Count > 0)
                {
                    this.completedTaskIds = domain.completedTaskIds;
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (domain.tasks != null && domain.tasks.Length > 0)
                {
                    // Iterates the saved array but copies only into existing slots, so saved tasks
                    // beyond the Task_Max_Show_Count slots are ignored.
                    for (int i = 0; i < domain.tasks.Length; i++)
                    {
                       
                        if (i <= tasks.Length - 1)
                        {
                            tasks[i].copyData(domain.tasks[i]);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (domain.currency != null)
                {
                    currency.copyData(domain.currency);
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (domain.propaganda != null)
                {
                    propaganda.copyData(domain.propaganda);
                }
            }
            catch (Exception)
            {
                // Unlike the other sections, this catch rethrows. A failure while copying
                // propaganda therefore ends copyData, and every section after it keeps its
                // defaults.
                throw;
            }

            try
            {
                if (domain.doubleEarn != null)
                {
                    doubleEarn.copyData(domain.doubleEarn);
                }
            }
            catch (Exception)
            {
            }

            try
            {
                this.offLineSecond = domain.offLineSecond;
                Debug.Log("domain.guideStepId:" + domain.guideStepId);
                this.guideStepId = domain.guideStepId;
                this.SceneID = domain.SceneID;
                this.TotalMoneyPerS = domain.TotalMoneyPerS;
            }
            catch (Exception)
            {
                // If this block throws, SceneID falls back to 1, while fields assigned before the
                // failure keep their copied values.
                SceneID = 1;
            }

            try
            {
                // Uses the same adopt-if-non-empty rule as completedTaskIds.
                if (domain.completedNewTaskIds != null && domain.completedNewTaskIds.Count > 0)
                {
                    this.completedNewTaskIds = domain.completedNewTaskIds;
                }
            }
            catch (Exception)
            {
            }

            try
            {
                // A saved id of 0 means no new task is active, so a fresh one is picked; any other
                // id restores the saved task and its progress. A null saved newTask throws here,
                // and the catch keeps the constructor's task with id 1.
                if (domain.newTask.id != 0)
                {
                    newTask.copyData(domain.newTask);
                }
                else
                {
                    // Picks the first NewTaskConfig row, in config order, whose id is not in the
                    // saved completed list. For example, rows 1, 2, 3 with [1, 2] completed start
                    // task 3 at progress 0. A null saved list makes Contains throw, and the
                    // default task is kept.
                    TaskData[] newTaskData =GameConfigManager.instance.Config.NewTaskConfig;
                    bool isOverTask = false;
                    for (int i = 0; i < newTaskData.Length; i++)
                    {
                        TaskData data = newTaskData[i];
                        if (!domain.completedNewTaskIds.Contains(data.id))
                        {
                            newTask =new TaskDomain(data.id);
                            isOverTask = true;
                            break;
                        }
                    }

                    // isOverTask is true once an uncompleted task has been found. When every row
                    // is completed, or NewTaskConfig is empty, newTask gets id 0, which the next
                    // load treats as none active and searches the config again.
                    if (!isOverTask)
                    {
                        newTask = new TaskDomain(0);
                    }
                }
            
            }catch (Exception)
            {
            }

            try
            {
                // Copies by position, bounded by both the config count and the saved length, as
                // for buildings.
                if (domain.legendaries != null && domain.legendaries.Length > 0)
                {
                    for (int i = 0; i < GameConfigManager.instance.Config.LegendaryConfig.Length; i++)
                    {
                        if (i <= domain.legendaries.Length - 1)
                        {
                            legendaries[i].copyData(domain.legendaries[i]);
                        }
                    }
                }
            }
            catch (Exception)
            {
            } 
            try
            {
                if (domain.timeLimited != null)
                {
                    timeLimited.copyData(domain.timeLimited);
                }
            }
            catch (Exception)
            {
            }
            
            try
            {
                if (domain.legends!= null && domain.legends.Length > 0)
                {
                    for (int i = 0; i < GameConfigManager.instance.Config.LegendConfig.Length; i++)
                    {
                        // Reads the saved array at each config position with no length check. A
                        // save with fewer legends than LegendConfig copies what it has, then the
                        // out-of-range read throws and the catch leaves the remaining legends at
                        // their defaults.
                        legends[i].copyData( domain.legends[i]);
                    }
                }
            }
            catch (Exception)
            {
               
            }

        }


    }
}
