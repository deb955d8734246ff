/*
 * Reuses copies of prefabs. TryGetPoolable hands out an active copy of the prefab, a pooled one
 * when there is one, else a new instance; TryPool puts the object back (inactive) in its prefab's
 * pool, or destroys it when it didn't come from a pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Utilities
{
    public class Poolable : MonoBehaviour
    {
        private static readonly Dictionary<GameObject, List<Poolable>> _pools = new Dictionary<GameObject, List<Poolable>>();

        private GameObject _prefab;

        public static GameObject TryGetPoolable(GameObject prefab)
        {
            List<Poolable> pool;
            if (!_pools.TryGetValue(prefab, out pool))
            {
                pool = new List<Poolable>();
                _pools.Add(prefab, pool);
            }
            while (pool.Count > 0)
            {
                Poolable pooled = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
                // a pooled object may have gone with its scene
                if (pooled != null)
                {
                    pooled.gameObject.SetActive(true);
                    return pooled.gameObject;
                }
            }
            GameObject go = Instantiate(prefab);
            Poolable poolable = go.GetComponent<Poolable>();
            if (poolable == null)
            {
                poolable = go.AddComponent<Poolable>();
            }
            poolable._prefab = prefab;
            return go;
        }

        public static T TryGetPoolable<T>(GameObject prefab) where T : Component
        {
            return TryGetPoolable(prefab).GetComponent<T>();
        }

        public static void TryPool(GameObject gameObject)
        {
            Poolable poolable = gameObject.GetComponent<Poolable>();
            if (poolable == null || poolable._prefab == null)
            {
                Destroy(gameObject);
                return;
            }
            if (!gameObject.activeSelf)
            {
                return;
            }
            gameObject.SetActive(false);
            gameObject.transform.SetParent(null);
            _pools[poolable._prefab].Add(poolable);
        }

        public static void TryPool(GameObject gameObject, float delay)
        {
            Poolable poolable = gameObject.GetComponent<Poolable>();
            if (poolable == null || !gameObject.activeInHierarchy)
            {
                Destroy(gameObject, delay);
                return;
            }
            poolable.StartCoroutine(poolable.PoolAfter(delay));
        }

        private IEnumerator PoolAfter(float delay)
        {
            yield return new WaitForSeconds(delay);
            TryPool(gameObject);
        }
    }
}
