namespace Core.Utilities
{
    // What happened to a building's queue (QueueEvent).
    public enum QueueETypes
    {
        AddPerson,
        SubPerson
    }
}
