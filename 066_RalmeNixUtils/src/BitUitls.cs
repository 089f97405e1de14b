namespace RalmeNix.Utils
{
    /// <summary>Bit masks.</summary>
    public static class BitUitls
    {
        /// <summary>Whether every bit of the mask is set in the value.</summary>
        public static bool IsContainMask(this int value, int mask)
        {
            return (value & mask) == mask;
        }
    }
}
