// Stands in for the Unity engine: Random with Unity's range rules.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random s_Random = new System.Random();

        // The maximum is excluded; min when they are equal; (max, min] when max is below min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive)
                return minInclusive + (int)(s_Random.NextInt64((long)maxExclusive - minInclusive));
            if (maxExclusive == minInclusive)
                return minInclusive;
            return minInclusive - (int)(s_Random.NextInt64((long)minInclusive - maxExclusive));
        }

        // Both ends are included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = s_Random.Next(0, 16777217) / 16777216f;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }
    }
}
