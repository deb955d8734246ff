using System.Numerics;

// n.serializeNumber(): Global.serializeNumber as an extension of BigInteger.
static class NumberExtensions
{
    public static string serializeNumber(this BigInteger n)
    {
        return PassengerTransportTycoon.Global.serializeNumber(n);
    }
}
