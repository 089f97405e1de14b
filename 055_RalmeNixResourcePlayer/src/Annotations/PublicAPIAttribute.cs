/*
 * Declares an attribute marked MeansImplicitUse whose optional comment argument is accepted but
 * not stored.
 */
using System;


namespace RalmeNix.ResourcePlayer.Annotations
{
    [MeansImplicitUse]
    public sealed class PublicAPIAttribute : Attribute
    {
        public PublicAPIAttribute()
        {
        }

        public PublicAPIAttribute([NotNull] string comment)
        {
        }
    }
}
