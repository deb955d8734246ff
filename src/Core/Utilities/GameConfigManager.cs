/*
 * Loads the game's static configuration from a JSON text resource picked by the current scene
 * index, and exposes it through Config and several lookups. Init must run before any other member.
 * It deserializes the file into a GameConfig, then overwrites the name and description text fields
 * of facilities, propaganda, tasks, buildings, guides, new tasks and time-limited tasks with the
 * strings TextManager returns for them. Each id lookup scans one config array linearly and returns
 * the first entry whose id matches. When none matches it returns a freshly constructed default
 * object instead of null.
 */
using UnityEngine;
namespace Core.Utilities
{
    internal class GameConfigManager : SingletonBase<GameConfigManager>
    {
        private string fileName = "config";
        /// <summary>
        /// Set only by Init. Config is null until Init has run, so every lookup below throws if
        /// called earlier.
        /// </summary>
        private GameConfig _config;
        public GameConfig Config => _config;
        
        public override void Init()
        {
            // The name is reset first so that a repeated Init starts from the bare name instead of
            // appending a second suffix.
            fileName = "config";
            // Scenes 0 and 1 share the bare name, while higher scenes get their number appended.
            // For example, scene 3 loads "config3".
            if (GameConfigNew.CurSceneIndex > 1)
            {
                fileName += GameConfigNew.CurSceneIndex;
            }
                
            
            // Resources.Load searches Resources folders and returns null when no TextAsset of that
            // name exists; reading text on the next line then throws.
            TextAsset textAsset = UnityEngine.Resources.Load<TextAsset>(fileName);
            // JsonUtility fills GameConfig's serializable fields by matching JSON keys to field
            // names, and it ignores keys that have no matching field.
            _config = JsonUtility.FromJson<GameConfig>(textAsset.text);
            // 多语言
            for (int i = 0; i < _config.FacilityConfig.Length; i++)
            {
                // Each text field holds a lookup key and is overwritten in place with its
                // localized string. After Init the config carries display text rather than keys,
                // so TextManager must already be ready.
                _config.FacilityConfig[i].name = TextManager.instance.getString(_config.FacilityConfig[i].name);
                _config.FacilityConfig[i].des = TextManager.instance.getString(_config.FacilityConfig[i].des);
                // The per-level arrays and the children array are translated entry by entry. Each
                // must be present in the JSON, because these loops read its Length.
                for (int j = 0; j < _config.FacilityConfig[i].lvUpDes.Length; j++)
                {
                    _config.FacilityConfig[i].lvUpDes[j] = TextManager.instance.getString(_config.FacilityConfig[i].lvUpDes[j]);
                }
                for (int j = 0; j < _config.FacilityConfig[i].lvUpName.Length; j++)
                {
                    _config.FacilityConfig[i].lvUpName[j] = TextManager.instance.getString(_config.FacilityConfig[i].lvUpName[j]);
                }
                for (int j = 0; j < _config.FacilityConfig[i].children.Length; j++)
                {
                    _config.FacilityConfig[i].children[j].name = TextManager.instance.getString(_config.FacilityConfig[i].children[j].name);
                    _config.FacilityConfig[i].children[j].des = TextManager.instance.getString(_config.FacilityConfig[i].children[j].des);
                }
            }
            for (int i = 0; i < _config.PropagandaConfig.Length; i++)
            {
                _config.PropagandaConfig[i].name = TextManager.instance.getString(_config.PropagandaConfig[i].name);
            }
            for (int i = 0; i < _config.TaskConfig.Length; i++)
            {
                _config.TaskConfig[i].name = TextManager.instance.getString(_config.TaskConfig[i].name);
                _config.TaskConfig[i].des = TextManager.instance.getString(_config.TaskConfig[i].des);
            }
            for (int i = 0; i < _config.BuidingConfig.Length; i++)
            {
                _config.BuidingConfig[i].name = TextManager.instance.getString(_config.BuidingConfig[i].name);
                _config.BuidingConfig[i].des = TextManager.instance.getString(_config.BuidingConfig[i].des);
                _config.BuidingConfig[i].childName = TextManager.instance.getString(_config.BuidingConfig[i].childName);
                _config.BuidingConfig[i].childDes = TextManager.instance.getString(_config.BuidingConfig[i].childDes);
                _config.BuidingConfig[i].newChildDes = TextManager.instance.getString(_config.BuidingConfig[i].newChildDes);
            }
            for (int i = 0; i < _config.GuideConfig.Length; i++)
            {
                _config.GuideConfig[i].name = TextManager.instance.getString(_config.GuideConfig[i].name);
                _config.GuideConfig[i].des = TextManager.instance.getString(_config.GuideConfig[i].des);
            }
            // For new tasks and time-limited tasks only des is translated; their name fields keep
            // the raw values from the JSON.
            for (int i = 0; i < _config.NewTaskConfig.Length; i++)
            {
                _config.NewTaskConfig[i].des = TextManager.instance.getString(_config.NewTaskConfig[i].des);
            }

            for (int i = 0; i < _config.TimeLimitedTaskConfig.Length; i++)
            {
                _config.TimeLimitedTaskConfig[i].des = TextManager.instance.getString(_config.TimeLimitedTaskConfig[i].des);
            }
        }

        /// <summary>
        /// Returns the first entry whose id matches. On a miss it returns the default object
        /// allocated up front, so a caller can tell a miss from a real entry only by its field
        /// values.
        /// </summary>
        public FacilityData GetFacilityById(int _id)
        {
            FacilityData data = new FacilityData();
            for (int i = 0; i < _config.FacilityConfig.Length; i++)
            {
                if (_config.FacilityConfig[i].id == _id)
                {
                    return _config.FacilityConfig[i];
                }
            }
            return data;
        }

        public PropagandaData GetPropagandaById(int _id)
        {
            PropagandaData data = new PropagandaData();
            for (int i = 0; i < _config.PropagandaConfig.Length; i++)
            {
                if (_config.PropagandaConfig[i].id == _id)
                {
                    return _config.PropagandaConfig[i];
                }
            }
            return data;
        }
        /// <summary>
        /// Searches TaskConfig only. New tasks live in a separate array with their own ids and are
        /// reached through GetNewTaskById, which returns the same TaskData type.
        /// </summary>
        public TaskData GetTaskById(int _id)
        {
            for (int i = 0; i < _config.TaskConfig.Length; i++)
            {
                if (_config.TaskConfig[i].id == _id)
                {
                    return _config.TaskConfig[i];
                }
            }
            return new TaskData();
        }

        public TaskData GetNewTaskById(int _id)
        {
            for (int i = 0; i < _config.NewTaskConfig.Length; i++)
            {
                if (_config.NewTaskConfig[i].id == _id)
                {
                    return _config.NewTaskConfig[i];
                }
            }
            return new TaskData();
        }

        public BuildData GetBuildData(int _id)
        {
            for (int i = 0; i < _config.BuidingConfig.Length; i++)
            {
                if (_config.BuidingConfig[i].id == _id)
                {
                    return _config.BuidingConfig[i];
                }
            }

            return new BuildData();
        }

        public GuideData GetGuideDataById(int _id)
        {
            for (int i = 0; i < _config.GuideConfig.Length; i++)
            {
                if (_config.GuideConfig[i].id == _id)
                {
                    return _config.GuideConfig[i];
                }
            }

            // On a miss, the fallback id records which side of 100 the request fell on. For
            // example, id 42 yields -1 and id 150 yields -2.
            GuideData data = new GuideData();
            if (_id < 100)
            {
                data.id = -1;
            }
            else
            {
                data.id = -2;
            }
            
            return data;
        }

        public LegendaryData GetLegendaryDataById(int _id)
        {
            LegendaryData data = new LegendaryData();
            for (int i = 0; i < _config.LegendaryConfig.Length; i++)
            {
                if (_config.LegendaryConfig[i].id == _id)
                {
                    return _config.LegendaryConfig[i];
                }
            }
            return data;
        }

        /// <summary>
        /// Collects every entry whose mark equals the argument, comparing strings by value, in
        /// config order. No match yields an empty array rather than null.
        /// </summary>
        public LegendaryData[] GetLegendaryDataByMark(string mark)
        {
            System.Collections.Generic.List<LegendaryData> datas = new System.Collections.Generic.List<LegendaryData>();
            for (int i = 0; i < _config.LegendaryConfig.Length; i++)
            {
                if (_config.LegendaryConfig[i].mark== mark)
                {
                    datas.Add(_config.LegendaryConfig[i]);
                }
            }
            return datas.ToArray();
        }

        public TimeLimitedTaskData GetTimeLimitedTaskById(int id)
        {
            TimeLimitedTaskData data = new TimeLimitedTaskData();
            for (int i = 0; i < _config.TimeLimitedTaskConfig.Length; i++)
            {
                if (_config.TimeLimitedTaskConfig[i].id == id)
                {
                    return _config.TimeLimitedTaskConfig[i];
                }
            }
            return data;
        }

    }
}
