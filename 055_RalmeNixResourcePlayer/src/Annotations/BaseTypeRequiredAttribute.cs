/*
 * Declares a repeatable, inherited class attribute that records one base type, and is itself
 * tagged as requiring Attribute.
 */
using System;

namespace RalmeNix.ResourcePlayer.Annotations
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    [BaseTypeRequired(typeof(Attribute))]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        public BaseTypeRequiredAttribute([NotNull] Type baseType)
        {
            // The single argument becomes a one-element array, so a null argument is stored as a
            // null element.
            BaseTypes = new[] { baseType };
        }

        [NotNull]
        public Type[] BaseTypes { get; private set; }
    }
}
