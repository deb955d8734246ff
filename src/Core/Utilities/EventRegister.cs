/*
 * Extension methods let a listener subscribe itself with caller.EventStartListening() and
 * unsubscribe with EventStopListening(); both forward to EventManager with the listener's event
 * type.
 */
namespace Core.Utilities
{
    /// <summary>
    /// 触发事件-供外部调用
    /// 结构Struct赋值：
    /// e.brilliant = brilliant;   结构类型
    /// e.EventName = EventName;   *自定义事件名称
    /// EventManager.TriggerEvent<BrilliantEvent>(e);
    /// </summary>
    public static class EventRegister
    {
        public delegate void Delegate<T>(T eventType);  //委托

        //开启监听
        public static void EventStartListening<EventType>(this EventListener<EventType> caller) where EventType : struct
        {
            EventManager.AddListener<EventType>(caller);
        }

        //移除监听
        public static void EventStopListening<EventType>(this EventListener<EventType> caller) where EventType : struct
        {
            EventManager.RemoveListener<EventType>(caller);
        }
    }
}
