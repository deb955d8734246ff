// Stands in for the Unity engine: which fields Unity serializes, and the deep copy behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
namespace UnityEngine.StandIn
{
    internal static class Serializer
    {
        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        // Public or [SerializeField] instance fields, not readonly or [NonSerialized], of a type Unity serializes.
        internal static List<FieldInfo> Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out List<FieldInfo> fields))
                return fields;
            fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        continue;
                    if (IsSerializable(f.FieldType))
                        fields.Add(f);
                }
            }
            s_Fields[type] = fields;
            return fields;
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (IsList(t))
                return IsElement(t.GetGenericArguments()[0]);
            return IsCustom(t);
        }

        static bool IsElement(Type t) { return !t.IsArray && !IsList(t) && IsSerializable(t); }

        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        // A [Serializable] class or struct of the game's or Unity's own (not of the framework, not a delegate).
        static bool IsCustom(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface
                && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }

        // A deep copy of the tree of original; references into the tree point at the copies.
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Unity's Instantiate also copies other Objects, such as ScriptableObjects, but in
            // this stub anything that is neither a GameObject nor a Component throws here.
            if (source == null)
                throw new ArgumentException("Only GameObjects and components can be instantiated here.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> sources = new List<Component>();
            GameObject copy;
            Engine.BeginBuild();
            try
            {
                copy = CopyObject(source, map, sources);
                copy.m_Name = source.m_Name + "(Clone)";
                foreach (Component c in sources)
                    CopyFields(c, map[c], map, 0);
                if (worldPositionStays)
                {
                    copy.transform.position = source.transform.position;
                    copy.transform.rotation = source.transform.rotation;
                    copy.transform.localScale = source.transform.lossyScale;
                }
                if (parent != null)
                    copy.transform.SetParent(parent, worldPositionStays);
            }
            finally
            {
                Engine.EndBuild();
            }
            return map[original];
        }

        static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject copy = new GameObject(source.m_Name);
            copy.m_Active = source.m_Active;
            copy.tag = source.tag;
            map[source] = copy;
            Transform from = source.transform;
            Transform to = from is RectTransform ? Transform.MakeRect(copy) : copy.transform;
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalRotation = from.m_LocalRotation;
            to.m_LocalScale = from.m_LocalScale;
            map[from] = to;
            sources.Add(from);
            foreach (Component c in source.m_Components)
            {
                if (c is Transform)
                    continue;
                Component component = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour behaviour)
                    ((Behaviour)component).m_Enabled = behaviour.m_Enabled;
                Engine.Attach(copy, component);
                map[c] = component;
                sources.Add(c);
            }
            foreach (Transform child in from.m_Children)
            {
                GameObject childCopy = CopyObject(child.gameObject, map, sources);
                Transform t = childCopy.transform;
                Engine.RemoveRoot(childCopy);
                t.m_Parent = to;
                to.m_Children.Add(t);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value == null)
            {
                // Unity keeps no null for a serialized class: it gets a fresh instance.
                if (depth < 7 && !type.IsValueType && IsCustom(type))
                    return Create(type);
                return null;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return value;
            if (t.IsArray)
            {
                Array array = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), t.GetElementType(), map, depth + 1), i);
                return copy;
            }
            if (IsList(t))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                    copy.Add(CopyValue(item, t.GetGenericArguments()[0], map, depth + 1));
                return copy;
            }
            object result = t.IsValueType ? value : Create(t);
            if (depth < 7)
                CopyFields(value, result, map, depth + 1);
            return result;
        }

        static object Create(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
