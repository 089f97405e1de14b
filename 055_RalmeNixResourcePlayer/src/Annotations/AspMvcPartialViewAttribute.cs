/*
 * Declares a sealed attribute for methods and parameters that adds nothing to
 * PathReferenceAttribute.
 */
using System;


namespace RalmeNix.ResourcePlayer.Annotations
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
    {
    }
}
