/*
 * Listeners that EventManager keeps: EventListenerBase marks them, EventListener<T> receives the
 * events of type T.
 */
namespace Core.Utilities
{
    public interface EventListenerBase
    {
    }

    public interface EventListener<T> : EventListenerBase
    {
        void OnEvent(T e);
    }
}
