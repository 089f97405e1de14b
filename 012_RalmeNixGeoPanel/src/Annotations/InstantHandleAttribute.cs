using System;
namespace RalmeNix.GeoPanel.Annotations
{
    /// <summary>
    /// When applied to a parameter, specifies that the method doesn't make
    /// any assumptions about the marked parameter, and it can be enumerated immediately
    /// even if the corresponding data source hasn't been fully read into the memory yet.
    /// </summary>
    /// <example>
    /// When you use the <see cref="PureAttribute" /> code annotation
    /// to mark a method as side-effects-free, pass the enumerator around and start
    /// the enumeration without completely filling the data collection. The method
    /// and its descendants will no longer cause warnings saying "possible multiple enumeration".
    /// </example>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute
    {
    }
}
