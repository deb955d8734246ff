/*
 * Save files under Application.persistentDataPath/<folder>/<fileName>: JSON with the saved type
 * named in it, every public field kept (BigInteger too). Loading creates objects without running
 * their constructors, as the saved data is the whole state. Load gives null when the file is
 * missing or unreadable.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace Core.Data
{
    public static class SaveLoadManager
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ContractResolver = new NoConstructorResolver()
        };

        public static void Save(object saveObject, string fileName, string folder)
        {
            string path = GetPath(fileName, folder);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(saveObject, typeof(object), _settings));
        }

        public static object Load(string fileName, string folder)
        {
            return Load(fileName, folder, null);
        }

        // type: what to read the file as; null reads the type the file names.
        public static object Load(string fileName, string folder, Type type)
        {
            string path = GetPath(fileName, folder);
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                object data = JsonConvert.DeserializeObject(File.ReadAllText(path), type ?? typeof(object), _settings);
                // a file that names no type reads as bare JSON: not a save
                return data is Newtonsoft.Json.Linq.JToken ? null : data;
            }
            catch (Exception e)
            {
                Debug.LogWarning("Save file unreadable: " + path + " " + e.Message);
                return null;
            }
        }

        public static void DeleteSave(string fileName, string folder)
        {
            string path = GetPath(fileName, folder);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        private static string GetPath(string fileName, string folder)
        {
            return Path.Combine(Application.persistentDataPath, folder, fileName);
        }

        private class NoConstructorResolver : DefaultContractResolver
        {
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsAbstract && !objectType.IsInterface)
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }
        }
    }
}
