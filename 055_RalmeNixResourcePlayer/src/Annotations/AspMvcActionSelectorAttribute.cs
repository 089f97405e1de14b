/*
 * Declares an empty sealed marker attribute usable only on parameters and properties.
 */
using System;


namespace RalmeNix.ResourcePlayer.Annotations
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
    public sealed class AspMvcActionSelectorAttribute : Attribute
    {
    }
}
