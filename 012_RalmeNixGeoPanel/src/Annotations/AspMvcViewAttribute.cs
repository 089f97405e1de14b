using System;
namespace RalmeNix.GeoPanel.Annotations
{
    /// <summary>
    /// ASP.NET MVC attribute. Allows resharper to infer that parameter is ASP.NET MVC view.
    /// Use with strings representing path to view in project.
    /// For example, <c>EditorFor.cshtml</c>, <c>Home/EditSettings.aspx</c> (if called in Controller class),
    /// <c>~/Account/LogOn.aspx</c> and other.
    /// </summary>
    /// <seealso cref="AspMvcActionSelectorAttribute"/>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcViewAttribute : PathReferenceAttribute
    {
    }
}
