/*
 * Loads assets for the MelroNia scripts. Everything comes from Resources here.
 */
using UnityEngine;

namespace MelroNia
{
    public class EZResource : EZSingleton<EZResource>
    {
        private EZResource() { }

        public T LoadRes<T>(string path) where T : Object
        {
            return Resources.Load<T>(path);
        }

        /// <summary>
        /// isAssetBundle: load from an asset bundle instead; the game has none, so both load from
        /// Resources.
        /// </summary>
        public Object LoadRes(string path, bool isAssetBundle)
        {
            return Resources.Load<Object>(path);
        }
    }
}
