/*
 * Keeps a static map from each struct event type to its list of listeners. AddListener creates the
 * list on first use and skips a listener that is already there; RemoveListener takes out the first
 * match and drops the type once its list is empty. TriggerEvent calls OnEvent synchronously, in
 * the order the listeners were added.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.Utilities
{
    /// <summary>
    /// 事件类-此处为使用结构类型事件-GameEvent.cs中定义事件类型
    /// EventListener监听
    /// EventManager开启监听-事件派发
    /// EventRegister注册事件-供外部调用
    /// 不绑定在任何组件上 
    /// </summary>
    [ExecuteAlways]
    public static class EventManager
    {
        // subscribers list
        private static Dictionary<System.Type, List<EventListenerBase>> _subscribersList;
        static EventManager()
        {
            _subscribersList = new Dictionary<System.Type, List<EventListenerBase>>();
        }

        public static void AddListener<Event>(EventListener<Event> listener) where Event : struct
        {
            System.Type eventType = typeof(Event);

            if (!_subscribersList.ContainsKey(eventType))
            {
                _subscribersList[eventType] = new List<EventListenerBase>();
            }

            // Duplicates are found with ==, so adding the same listener twice leaves one entry and
            // it is called once.
            if (!SubscriptionExists(eventType, listener))
            {
                _subscribersList[eventType].Add(listener);
            }
        }

        public static void RemoveListener<Event>(EventListener<Event> listener) where Event : struct
        {
            System.Type eventType = typeof(Event);

            if (!_subscribersList.ContainsKey(eventType))
            {
                return;
            }

            var subscriberList = _subscribersList[eventType];

            for (int i = 0; i < subscriberList.Count; i++)
            {
                if (subscriberList[i] == listener)
                {
                    // It returns straight after removing, so the index shift caused by Remove
                    // never affects the loop.
                    subscriberList.Remove(subscriberList[i]);
                    if (subscriberList.Count == 0)
                    {
                        // Removing the empty entry lets TriggerEvent return early for this type.
                        _subscribersList.Remove(eventType);
                    }
                    return;
                }
            }

        }

        public static void TriggerEvent<Event>(Event newEvent) where Event : struct
        {
            List<EventListenerBase> list;
            if (!_subscribersList.TryGetValue(typeof(Event), out list))
                return;

            // Count is read on every pass, so a listener added to this type during dispatch is
            // called in the same dispatch. A listener that removes itself (or one before it)
            // shifts the list down, so the index steps back and the next listener is not skipped.
            for (int i = 0; i < list.Count; i++)
            {
                EventListenerBase listener = list[i];
                (listener as EventListener<Event>).OnEvent(newEvent);
                if (i < list.Count && list[i] != listener)
                    i--;

            }
        }

        static bool SubscriptionExists(System.Type type, EventListenerBase receiver)
        {
            List<EventListenerBase> receivers;

            if (!_subscribersList.TryGetValue(type, out receivers)) return false;

            bool exists = false;

            for (int i = 0; i < receivers.Count; i++)
            {
                if (receivers[i] == receiver)
                {
                    exists = true;
                    break;
                }
            }

            return exists;
        }

    }
}
