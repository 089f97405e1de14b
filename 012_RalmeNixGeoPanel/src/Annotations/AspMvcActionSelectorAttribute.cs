using System;
namespace RalmeNix.GeoPanel.Annotations
{
    /// <summary>
    /// ASP.NET MVC attribute. Allows resharper to infer that a property returns ASP.NET MVC action selector.
    /// Helpful in complex scenarios like call "Altering" methods by convention.
    /// </summary>
    /// <seealso cref="AspMvcViewAttribute"/>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class AspMvcActionSelectorAttribute : Attribute
    {
    }
}
