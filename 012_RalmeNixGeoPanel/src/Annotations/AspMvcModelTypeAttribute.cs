using System;

namespace RalmeNix.GeoPanel.Annotations
{
    /// <summary>
    /// ASP.NET MVC attribute. Allows resharper to infer that value
    /// of parameter is ASP.NET MVC model type
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute
    {
    }
}
