/*
 * MonoBehaviour singleton: the first read of Instance finds the live component of type T in the
 * scene, or creates a GameObject named after T that carries it. A destroyed instance (for example
 * after a scene load) counts as missing, so the next read finds or creates a new one.
 */
using UnityEngine;

namespace MelroNia
{
    public class EZSingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<T>();
                    if (!_instance)
                    {
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return _instance;
            }
        }
    }
}
