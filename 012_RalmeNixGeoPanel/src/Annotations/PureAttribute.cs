using System;

namespace RalmeNix.GeoPanel.Annotations
{
    /// <summary>
    /// Indicates that the marked has no side-effects.
    /// </summary>
    /// <example>
    /// When you use the <see cref="PureAttribute"/> code annotation to mark a method as side-effects-free,
    /// returned value must be used otherwise it is a warning:
    /// <code>
    /// [Pure]
    /// private object Get() { return  new object(); }
    /// public void Foo()
    /// {
    ///     Get(); // Warning: The return value of a pure method call is not used
    /// }
    /// </code>
    /// </example>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class PureAttribute : Attribute
    {
    }
}
