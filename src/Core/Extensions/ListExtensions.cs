/*
 * List helpers for the node selectors: stepping an index through a list and a weighted random
 * pick.
 */
using System;
using System.Collections.Generic;

namespace Core.Extensions
{
    public static class ListExtensions
    {
        // Moves index to the next element; past the end it wraps to 0 when loop is set, else it
        // stays and the answer is false.
        public static bool Next<T>(this IList<T> list, ref int index, bool loop)
        {
            if (list.Count == 0)
            {
                return false;
            }
            if (index + 1 < list.Count)
            {
                index++;
                return true;
            }
            if (loop)
            {
                index = 0;
                return true;
            }
            return false;
        }

        // Picks an element with a chance of its weight out of weightsTotal.
        public static T WeightedSelection<T>(this IList<T> list, float weightsTotal, Func<T, float> getWeight)
        {
            float pick = UnityEngine.Random.Range(0f, weightsTotal);
            for (int i = 0; i < list.Count; i++)
            {
                float weight = getWeight(list[i]);
                if (pick < weight)
                {
                    return list[i];
                }
                pick -= weight;
            }
            return list[list.Count - 1];
        }
    }
}
