using System;
namespace RalmeNix.GeoPanel.Annotations
{
    /// <summary>
    /// Indicates that the marked type should inherit or implements specific type.
    /// </summary>
    /// <example><code>
    /// void Foo([BaseTypeRequired(typeof(IComponent))] Type componentType) { }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    [BaseTypeRequired(typeof(Attribute))]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        /// <summary>
        /// Initializes new instance of <see cref="BaseTypeRequiredAttribute"/>
        /// </summary>
        /// <param name="baseType">Specifies which type should be inherited/implemented in the annotated class</param>
        public BaseTypeRequiredAttribute(Type baseType)
        {
            // The single argument is wrapped in a one-element array, so one attribute names one
            // type; several required types take several attributes, which AllowMultiple permits.
            BaseTypes = new[] { baseType };
        }

        /// <summary>
        /// Gets or sets type, which should be Inherited/Implemented
        /// </summary>
        public Type[] BaseTypes { get; private set; }
    }
}
