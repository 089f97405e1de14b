using System;


namespace RalmeNix.ResourcePlayer.Annotations
{
    // ReSharper disable UnusedMember.Local

    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute
    {
    }
}
