using System;

namespace MelroRex.LaunchUtils
{
    public static class MathUtils
    {
        private const double Epsilon = 1e-6;

        /// <summary>Whether two numbers differ by less than a millionth.</summary>
        public static bool FloatEqual(double first, double second)
        {
            return Math.Abs(first - second) < Epsilon;
        }

        /// <summary>The nearest whole number, halves away from zero.</summary>
        public static double Round(this double value)
        {
            return Math.Round(value, MidpointRounding.AwayFromZero);
        }
    }
}
