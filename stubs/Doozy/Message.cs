// Stands in for Doozy UI (Doozy.Engine): the synchronous message bus and game events.
using System;
using System.Collections.Generic;
using Doozy.Engine.Nody;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Doozy.Engine
{
    public class Message
    {
        sealed class Listener
        {
            public Type Type;
            public string Filter;
            public Delegate Callback;
            public bool Removed;
        }

        static readonly List<Listener> s_Listeners = new List<Listener>();
        static int s_Sending;

        static Message()
        {
            UnityEngine.StandIn.Engine.Resetting += s_Listeners.Clear;
        }

        public static void AddListener<T>(Action<T> callback) where T : Message
        {
            AddListener(null, callback);
        }

        // Only game events of that name reach the callback.
        public static void AddListener<T>(string filter, Action<T> callback) where T : Message
        {
            if (callback != null)
                s_Listeners.Add(new Listener { Type = typeof(T), Filter = filter, Callback = callback });
        }

        public static void RemoveListener<T>(Action<T> callback) where T : Message
        {
            RemoveListener(null, callback);
        }

        public static void RemoveListener<T>(string filter, Action<T> callback) where T : Message
        {
            Listener listener = s_Listeners.Find(l => !l.Removed && l.Type == typeof(T) && l.Filter == filter && l.Callback.Equals(callback));
            if (listener == null)
                return;
            listener.Removed = true;
            if (s_Sending == 0)
                s_Listeners.Remove(listener);
        }

        // Calls the listeners now, in the order they were added; one added meanwhile is called too,
        // one removed meanwhile is not.
        public static void Send<T>(T message) where T : Message
        {
            s_Sending++;
            try
            {
                for (int i = 0; i < s_Listeners.Count; i++)
                {
                    Listener listener = s_Listeners[i];
                    if (listener.Removed || listener.Type != typeof(T))
                        continue;
                    if (listener.Filter != null && !(message is GameEventMessage gameEvent && gameEvent.EventName == listener.Filter))
                        continue;
                    // A listener whose object was destroyed without removing it is skipped.
                    if (listener.Callback.Target is Object target && target == null)
                        continue;
                    ((Action<T>)listener.Callback)(message);
                }
            }
            finally
            {
                if (--s_Sending == 0)
                    s_Listeners.RemoveAll(l => l.Removed);
            }
        }
    }

    public class GameEventMessage : Message
    {
        public string EventName;
        public GameObject Source;

        public GameEventMessage(string eventName, GameObject source)
        {
            EventName = eventName;
            Source = source;
        }

        public static void SendEvent(string eventName)
        {
            SendEvent(eventName, null);
        }

        // The graphs move first ("GoTo X" goes to node X), then the listeners hear the event.
        public static void SendEvent(string eventName, GameObject source)
        {
            GraphController.OnGameEvent(eventName);
            Send(new GameEventMessage(eventName, source));
        }
    }

    // The live (not destroyed, not prefab) components of one type, in creation order.
    internal static class StandInRegistry<T> where T : Component
    {
        static readonly List<T> s_All = new List<T>();

        internal static void Add(T component) { s_All.Add(component); }

        internal static List<T> Live()
        {
            s_All.RemoveAll(c => c.m_Destroyed);
            return s_All.FindAll(c => c.m_GameObject != null && !c.m_GameObject.IsAsset);
        }
    }
}
