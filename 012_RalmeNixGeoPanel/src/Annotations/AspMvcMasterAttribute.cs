using System;

namespace RalmeNix.GeoPanel.Annotations
{
    /// <summary>
    /// ASP.NET MVC attribute. Allows resharper to infer that value
    /// of parameter is ASP.NET MVC master page. Use with strings
    /// representing path to view master in project.
    /// For example, <c>_userDetails</c> as a value marked with this
    /// attribute (and without leading tilda) will resolve to absolute path
    /// <c>"/Users/userDetails.cshtml</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcMasterAttribute : Attribute
    {
    }
}
