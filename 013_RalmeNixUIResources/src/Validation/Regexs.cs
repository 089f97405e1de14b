namespace RalmeNix.UIResources.Validation
{
    /// <summary>
    /// Patterns for ValidationCommand.RegularExpression.
    /// </summary>
    public static class Regexs
    {
        /// <summary>
        /// Whole numbers from 1 up, without leading zeros.
        /// </summary>
        public const string PositiveInteger = @"^[1-9][0-9]*$";
    }
}
