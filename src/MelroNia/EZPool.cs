/*
 * Named pools of prefab instances. Regist records a pool once (later calls with the same name
 * keep the first record); Create hands out a free instance, or instantiates a new one while the
 * pool may grow, always inactive so the caller places and activates it; Destory deactivates an
 * instance and frees it again. Each pool keeps its instances under its own parent below Root.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelroNia
{
    public class EZPool : EZSingletonMono<EZPool>
    {
        /// <summary>
        /// Parent of every pool's parent object.
        /// </summary>
        public Transform Root
        {
            get { return transform; }
        }

        /// <summary>
        /// The parent object of each pool, by pool name.
        /// </summary>
        public Dictionary<string, Transform> PooledObectsParent = new Dictionary<string, Transform>();

        private Dictionary<string, EZPoolItem> poolItems = new Dictionary<string, EZPoolItem>();
        private Dictionary<string, List<GameObject>> freeObjects = new Dictionary<string, List<GameObject>>();
        private Dictionary<string, int> createdCount = new Dictionary<string, int>();
        private Dictionary<GameObject, string> objectPoolNames = new Dictionary<GameObject, string>();

        public void Regist(string poolName, GameObject prefab, int amount, bool shouldExpand)
        {
            if (poolItems.ContainsKey(poolName))
            {
                return;
            }

            EZPoolItem item = new EZPoolItem();
            item.poolName = poolName;
            item.poolObject = prefab;
            item.poolAmount = amount;
            item.shouldExpand = shouldExpand;
            poolItems.Add(poolName, item);
            freeObjects.Add(poolName, new List<GameObject>());
            createdCount.Add(poolName, 0);

            Transform parent = new GameObject(poolName).transform;
            parent.SetParent(Root, false);
            PooledObectsParent.Add(poolName, parent);
        }

        /// <summary>
        /// Null when the pool is unknown, has no prefab, or is used up and may not grow.
        /// </summary>
        public GameObject Create(string poolName)
        {
            EZPoolItem item;
            if (!poolItems.TryGetValue(poolName, out item))
            {
                Debug.LogError("EZPool: no pool named " + poolName);
                return null;
            }

            List<GameObject> free = freeObjects[poolName];
            while (free.Count > 0)
            {
                GameObject pooled = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
                // An instance destroyed together with a parent it was moved under is dropped.
                if (pooled)
                {
                    return pooled;
                }
                objectPoolNames.Remove(pooled);
            }

            if (!item.poolObject || (!item.shouldExpand && createdCount[poolName] >= item.poolAmount))
            {
                return null;
            }

            GameObject obj = Instantiate(item.poolObject, PooledObectsParent[poolName]);
            obj.SetActive(false);
            createdCount[poolName]++;
            objectPoolNames.Add(obj, poolName);
            return obj;
        }

        public void Destory(GameObject obj)
        {
            if (!obj)
            {
                return;
            }

            string poolName;
            if (!objectPoolNames.TryGetValue(obj, out poolName))
            {
                Destroy(obj);
                return;
            }

            obj.SetActive(false);
            if (!freeObjects[poolName].Contains(obj))
            {
                freeObjects[poolName].Add(obj);
            }
        }

        public void DestroyAllPools()
        {
            foreach (GameObject obj in objectPoolNames.Keys)
            {
                if (obj)
                {
                    Destroy(obj);
                }
            }

            foreach (Transform parent in PooledObectsParent.Values)
            {
                if (parent)
                {
                    Destroy(parent.gameObject);
                }
            }

            poolItems.Clear();
            freeObjects.Clear();
            createdCount.Clear();
            objectPoolNames.Clear();
            PooledObectsParent.Clear();
        }
    }
}
