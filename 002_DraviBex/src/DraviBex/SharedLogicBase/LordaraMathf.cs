using System;

namespace DraviBex.SharedLogicBase
{
    /// <summary>
    /// Float helpers for the shared logic. They go through System.Math only, so the client and the
    /// server get the same prices.
    /// </summary>
    public static class LordaraMathf
    {
        public static float Exp(float power)
        {
            return (float)Math.Exp(power);
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        /// <summary>
        /// Halves round to the even integer, e.g. 2.5 gives 2.
        /// </summary>
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }
    }
}
