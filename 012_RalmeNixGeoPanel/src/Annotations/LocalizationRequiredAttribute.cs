using System;
namespace RalmeNix.GeoPanel.Annotations
{
    /// <summary>
    /// Indicates that marked element should be localized or not.
    /// </summary>
    /// <example><code>
    /// [LocalizationRequiredAttribute(true)]
    /// public class Foo
    /// {
    ///   private string str = "my string"; // Warning: Localizable string
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        /// <summary>
        /// Initializes new instance of <see cref="LocalizationRequiredAttribute"/> class and sets the <see cref="LocalizationRequiredAttribute.Required"/>
        /// to true.
        /// </summary>
        public LocalizationRequiredAttribute()
            : this(true)
        {
        }

        /// <summary>
        /// Initializes new instance of <see cref="LocalizationRequiredAttribute"/> class.
        /// </summary>
        /// <param name="required"><c>True</c> if element should be localized; otherwise, <c>false</c>.</param>
        public LocalizationRequiredAttribute(bool required)
        {
            // The parameterless constructor passes true here, so a bare [LocalizationRequired]
            // means the element should be localized.
            Required = required;
        }

        /// <summary>
        /// Gets a value indicating whether element should be localized.
        /// </summary>
        /// <value><c>true</c> if element should be localized; otherwise, <c>false</c>.</value>
        [UsedImplicitly]
        public bool Required { get; private set; }

        /// <summary>
        /// Returns whether the value of the given object is equal to the current <see cref="LocalizationRequiredAttribute"/>.
        /// </summary>
        /// <param name="obj">The object to test the value equality of. </param>
        /// <returns>
        /// true if the value of the given object is equal to that of the current; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // The "as" cast yields null for a null argument or any other type, and the null check
            // then returns false.
            var attribute = obj as LocalizationRequiredAttribute;
            // Equality rests only on Required, so two separate instances built with the same flag
            // compare equal.
            return attribute != null && attribute.Required == Required;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="LocalizationRequiredAttribute"/>.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
