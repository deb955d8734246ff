/*
 * Small number helpers.
 */
namespace Core.Utilities
{
    /// <summary>
    /// Midpoints round to even, Math.Round's default: 0.125 at 2 decimals gives 0.12.
    /// </summary>
    public static class Maths
    {
        public static float RoundToDecimal(float value, int decimals)
        {
            return (float)System.Math.Round(value, decimals);
        }
    }
}
