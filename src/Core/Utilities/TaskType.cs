namespace Core.Utilities
{
    // Task target types as the task configs number them.
    public enum TaskType
    {
        FacilityUpgrade = 0
    }
}
