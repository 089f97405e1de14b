/*
 * Declares an empty sealed marker attribute usable only on classes and methods.
 */
using System;


namespace RalmeNix.ResourcePlayer.Annotations
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class AspMvcSupressViewErrorAttribute : Attribute
    {
    }
}
