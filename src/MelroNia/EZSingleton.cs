/*
 * Lazily creates one shared instance of T through reflection. It uses a double-checked lock so
 * concurrent first reads still create only one object.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace MelroNia
{
    public class EZSingleton<T> where T : class
    {
        private static readonly object objlock = new object();//加锁，保证线程安全

        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (objlock)
                    {
                        if (_instance == null)
                        {
                            Type type = typeof(T);

                            // Get constructors
                            ConstructorInfo[] ctors = type.GetConstructors();
                            // GetConstructors returns only public constructors, so T must declare
                            // none and offer a non-public one instead.
                            if (ctors.Length > 0)
                            {
                                throw new System.InvalidOperationException(String.Format("{0} has at least Constructors", type.Name));
                            }
                            // The true argument lets Activator call the non-public parameterless
                            // constructor.
                            _instance = (T)Activator.CreateInstance(type, true);
                        }

                    }
                }
                return _instance;
            }
        }
    }
}
