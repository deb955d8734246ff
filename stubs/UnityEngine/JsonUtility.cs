// Stands in for the Unity engine: JsonUtility with Unity's rules, written with Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // Fields only (public or [SerializeField]); no properties, dictionaries or engine objects; nested types need [Serializable].
        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                foreach (FieldInfo f in Serializer.Fields(objectType))
                {
                    Type element = f.FieldType.IsArray ? f.FieldType.GetElementType()
                        : Serializer.IsList(f.FieldType) ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
                    // Fields that hold engine objects, alone or in an array or list, are left out;
                    // Unity's ToJson writes such references by their instance ID.
                    if (!typeof(Object).IsAssignableFrom(element))
                        members.Add(f);
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
        };

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, s_Settings);
        }

        // Keys the text lacks keep the values the type's initializers give.
        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, s_Settings);
        }
    }
}
