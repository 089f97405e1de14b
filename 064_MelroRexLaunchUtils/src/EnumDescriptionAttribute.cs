using System;

namespace MelroRex.LaunchUtils
{
    /// <summary>
    /// The text an enum member stands for (what EnumUtils.EnumToString gives).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDescriptionAttribute : Attribute
    {
        public EnumDescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }
}
