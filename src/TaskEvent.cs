/*
 * Broadcasts a task id to EventManager listeners, reusing one static instance.
 */
using Core.Utilities;

public struct TaskEvent
{
    public int taskId;
    static TaskEvent e;

    public static void Trigger(int taskId)
    {
        e.taskId = taskId;
        EventManager.TriggerEvent(e);
    }
    
}
