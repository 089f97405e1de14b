using System;
namespace RalmeNix.GeoPanel.Annotations
{
    /// <summary>
    /// ASP.NET MVC attribute. Allows resharper to infer that parameter is ASP.NET MVC partial view
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
    {
    }
}
