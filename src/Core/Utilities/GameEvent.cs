/*
 * GameEvent carries only a name; Trigger reuses one static instance, sets its name and dispatches
 * it to every GameEvent listener.
 */
using MelroNia;

namespace Core.Utilities
{
    /// <summary>
    /// 外部定义事件结构体
    /// </summary>
    public struct GameEvent
    {
        public string EventName;
        static GameEvent e;

        public GameEvent(string newName)
        {
            EventName = newName;
        }

        public static void Trigger(string newName)
        {
            e.EventName = newName;
            EventManager.TriggerEvent(e);
        }
    }
}
