using System;
namespace RalmeNix.GeoPanel.Annotations
{
    /// <summary>
    /// Indicates that the marked symbol shouldn't be reported as unused.
    /// If you want to mark all class members at once, you can annotate the
    /// class itself
    /// </summary>
    /// <example><code>
    /// [PublicAPI]
    /// public class Foo 
    /// {
    ///   public void Bar() // If you want to mark all methods at once
    ///   {
    ///   }
    /// }
    /// [PublicAPI]
    /// public interface IBar
    /// {
    ///   void Bar(int i, string s);
    /// }
    /// public class Wee : IBar
    /// {
    ///     // There's no need to add any attributes
    ///     // because the interface is marked with the PublicAPI attribute.
    ///     public void Bar(int i, string s) 
    ///     {
    ///     }
    /// }
    /// </code></example>
    [MeansImplicitUse]
    public sealed class PublicAPIAttribute : Attribute
    {
        /// <summary>
        /// Initializes new instance of <see cref="PublicAPIAttribute"/>
        /// </summary>
        public PublicAPIAttribute()
        {
        }

        /// <summary>
        /// Initializes new instance of <see cref="PublicAPIAttribute"/> and specifies a human-readable description.
        /// </summary>
        /// <param name="comment">
        /// Some comment about why this class, method, field, or property is annotated as public API.
        /// </param>
        public PublicAPIAttribute(string comment)
        {
        }
    }
}
