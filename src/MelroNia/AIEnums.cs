/*
 * Three enumerations with explicit integer values, so each name keeps its fixed number even if
 * members are reordered.
 */
namespace MelroNia
{
    public enum AICounterEnum
    {
        CarPark = 0,
        JiaYou = 1,
    }

    public enum AIEnum
    {
        AICar = 0,
        TestAIMan = 999,
        TestAICar = 998,
        TestAIManStation = 997,
        AICarForTest = 996,
        AICarForTestPoint = 995,
        Passenger = 1,
        Car = 2,
        Bus = 3,
        Ship = 5,
        Express = 6,
        Train = 7,
        PassengerVip = 8,
        VipCar = 9,
        BusVip = 10,
    }

    public enum AIStateEnum
    {
        /// <summary>
        /// Waiting is 0, so a default or unset AIStateEnum reads as Waiting, not None.
        /// </summary>
        Waiting = 0,
        ToTarget = 1,
        ToRealPos = 2,
        ToNextPos = 3,
        None = 4,
    }
}
