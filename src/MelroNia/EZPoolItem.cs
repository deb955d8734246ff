/*
 * Serializable settings entry for one named pool of prefab instances.
 */
using System;

namespace MelroNia
{
    [Serializable]
    public class EZPoolItem
    {
        public string poolName;
        public UnityEngine.GameObject poolObject;
        public int poolAmount;
        public bool shouldExpand = true;

    }
}
