namespace RalmeNix.Utils
{
    /// <summary>Bit masks.</summary>
    public static class BitUtils
    {
        /// <summary>Whether every bit of the mask is set in the value.</summary>
        public static bool IsContainMask(this int value, int mask)
        {
            return (value & mask) == mask;
        }

        /// <summary>Whether every bit of the mask is set in the value (001 tests the long ResourceCenterJoint so).</summary>
        public static bool IsContainMask(this long value, long mask)
        {
            return (value & mask) == mask;
        }

        /// <summary>How many bits of the value are set.</summary>
        public static uint GetBinaryOneCount(this uint value)
        {
            uint count = 0;
            for (; value != 0; value &= value - 1)
            {
                count++;
            }
            return count;
        }
    }
}
