using System;

namespace RalmeNix.LaunchMVVM.Utils
{
    /// <summary>
    /// Marks a property whose change notifications do not set the model's EditFlag.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreModifyCheckAttribute : Attribute
    {
    }
}
