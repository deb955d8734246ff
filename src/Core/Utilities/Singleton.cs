/*
 * MonoBehaviour singleton: the component registers itself in Awake and clears the registration in
 * OnDestroy.
 */
using UnityEngine;

namespace Core.Utilities
{
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        public static T instance { get; private set; }

        public static bool instanceExists
        {
            get { return instance != null; }
        }

        protected virtual void Awake()
        {
            instance = (T)this;
        }

        protected virtual void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
