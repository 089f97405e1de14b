/*
 * Declares an empty sealed marker attribute that can be applied only to parameters.
 */
using System;


namespace RalmeNix.ResourcePlayer.Annotations
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute
    {
    }
}
