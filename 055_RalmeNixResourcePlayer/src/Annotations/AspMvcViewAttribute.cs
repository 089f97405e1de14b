/*
 * Declares a sealed attribute for parameters and methods that adds nothing to
 * PathReferenceAttribute.
 */
using System;


namespace RalmeNix.ResourcePlayer.Annotations
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public sealed class AspMvcViewAttribute : PathReferenceAttribute
    {
    }
}
