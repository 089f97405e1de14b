/*
 * Extension methods that set or clear TeachCondition bits. Each returns the new value, because the
 * enum argument is a copy.
 */
using AddinService.Enum;

namespace AddinService.Utils
{
    public static class ConditionUtils
    {
        public static TeachCondition Add(this TeachCondition value,TeachCondition deltValue)
        {
            value |= deltValue;
            return value;
        }

        public static TeachCondition Remove(this TeachCondition value, TeachCondition deltValue)
        {
            if ((value & deltValue) != 0)
            {
                // With a single-bit deltValue, 6 with 2 removed gives 4. When that bit is already
                // clear, value is returned unchanged.
                value ^= deltValue;
            }
            return value;
        }

    }

}
