/*
 * Three small enumerations with explicit values starting at zero; zero is each type's default.
 */
namespace MelroNia
{
    public enum FreeMoneyEnum
    {
        Vending = 0,
        Express = 1,
    }

    public enum PathTriggerEnum
    {
        Reach = 0,
        TimeDown = 1,
    }

    public enum TargetDirectionEnum
    {
        XP = 0,
        XN = 1,
        ZP = 2,
        ZN = 3,
    }
}
