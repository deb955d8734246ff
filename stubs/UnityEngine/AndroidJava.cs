// Stands in for the Unity engine: AndroidJavaClass and AndroidJavaObject, reaching the C# classes in stubs/Android named as the Java classes.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly Type m_Class;
        internal readonly object m_Instance;

        internal AndroidJavaObject(Type javaClass, object instance)
        {
            m_Class = javaClass;
            m_Instance = instance;
        }

        public T Call<T>(string methodName, params object[] args) { return Result<T>(Invoke(m_Instance, methodName, args)); }

        public void Call(string methodName, params object[] args) { Invoke(m_Instance, methodName, args); }

        public void Dispose()
        {
        }

        // The method of that name and argument count; a static one when instance is null.
        internal object Invoke(object instance, string methodName, object[] args)
        {
            args = args ?? new object[0];
            BindingFlags flags = BindingFlags.Public | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
            foreach (MethodInfo method in m_Class.GetMethods(flags))
            {
                if (method.Name == methodName && method.GetParameters().Length == args.Length)
                    return method.Invoke(instance, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            throw new MissingMethodException("java.lang.NoSuchMethodError: no method " + methodName + " in " + m_Class.FullName);
        }

        // A Java object comes back wrapped, as Unity returns AndroidJavaObject.
        internal static T Result<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)(value == null ? null : new AndroidJavaObject(value.GetType(), value));
            return value == null ? default(T) : (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        // Finds the C# class whose full name is the Java class name.
        public AndroidJavaClass(string className) : base(Find(className), null)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(Invoke(null, methodName, args)); }

        static Type Find(string className)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(className);
                if (type != null)
                    return type;
            }
            throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
        }
    }
}
