using System;

// ReSharper disable once CheckNamespace

namespace RalmeNix.CommonUIControl.Annotations
{
    /// <summary>
    /// Indicates that the value of the marked element could never be <c>null</c>
    /// </summary>
    /// <example><code>
    /// [NotNull] public object Foo() {
    ///   return null; // Warning: Possible 'null' assignment
    /// }
    /// </code></example>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
        AttributeTargets.Delegate | AttributeTargets.Field)]
    public sealed class NotNullAttribute : Attribute { }

    /// <summary>
    /// Marks the method that raises INotifyPropertyChanged.PropertyChanged for a property name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute { }

    /// <summary>
    /// Indicates that the marked method builds string by format pattern and (optional) arguments. 
    ///    Parameter, which contains format string, should be given in constructor.
    ///   The format string should be in <see cref="string.Format(IFormatProvider,string,object[])" />-like form
    /// </summary>
    /// <example><code>
    /// [StringFormatMethod("message")] 
    /// void ShowError(string message, params object[] args) { /* do something */ } 
    /// void Foo() {
    ///   ShowError("Failed: {0}"); // Warning: Non-existing argument in format string
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method,
        AllowMultiple = false, Inherited = true)]
    public sealed class StringFormatMethodAttribute : Attribute
    {
        /// <summary>
        /// formatParameterName must equal the declared name of the parameter that holds the format
        /// string, because the attribute keeps it only as text.
        /// </summary>
        public StringFormatMethodAttribute(string formatParameterName)
        {
            FormatParameterName = formatParameterName;
        }

        /// <summary>
        /// Specifies which parameter of an annotated method should be treated as format-string
        /// </summary>
        public string FormatParameterName { get; private set; }
    }

    /// <summary>
    /// Indicates that the marked parameter is a string literal holding the name of a parameter of the calling method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class InvokerParameterNameAttribute : Attribute { }

    /// <summary>
    /// Indicates whether the marked element should be localized or not.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        /// <summary>
        /// The parameterless form means localization is required, the same as passing true.
        /// </summary>
        public LocalizationRequiredAttribute() : this(true)
        {
        }

        public LocalizationRequiredAttribute(bool required)
        {
            Required = required;
        }

        /// <summary>
        /// Set once in the constructor; the private setter keeps it fixed after that.
        /// </summary>
        public bool Required { get; private set; }
    }

    /// <summary>
    /// Indicates the base type which derived types are required to have
    /// </summary>
    /// <example><code>
    /// [BaseTypeRequired(typeof(IId))]
    /// public sealed class ItemBinding : CollectionItemBinding&lt;IId, ItemId&gt; { }
    /// </code>
    /// </example>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    [BaseTypeRequired(typeof(Attribute))]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        /// <summary>
        /// The attribute is itself marked BaseTypeRequired(typeof(Attribute)), so the types it is
        /// placed on are expected to derive from Attribute.
        /// </summary>
        public BaseTypeRequiredAttribute([NotNull] Type baseType)
        {
            BaseType = baseType;
        }

        /// <summary>
        /// Marked NotNull, so a null baseType passed to the constructor goes against the declared
        /// contract.
        /// </summary>
        [NotNull]
        public Type BaseType { get; private set; }
    }

    /// <summary>
    /// Indicates that a parameter is a path to a file or a folder within a web project.
    ///  Path can be relative or absolute, starting from web root (~)
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, AllowMultiple = false)]
    public abstract class PathReferenceAttribute : Attribute
    {
        /// <summary>
        /// The type is abstract and its constructor protected, so only derived markers such as
        /// AspMvcViewAttribute and AspMvcPartialViewAttribute can be created.
        /// </summary>
        protected PathReferenceAttribute() { }
    }

    /// <summary>
    /// Tells code analysis engine if the parameter is completely handled when the invoked method is on stack. 
    /// If the parameter is a delegate, indicates that delegate can only be invoked during method execution 
    /// (e.g. it cannot be stored in a field and invoked later, for example, in a callback after the execution of the containing method). 
    /// If the parameter is an enumerable, indicates that it is enumerated in a method body 
    /// (e.g. it cannot be enumerated later in an iterator block).
    /// </summary>
    /// <example><code>
    /// public static R Invoke&lt;R&gt;( 
    ///    [InstantHandle] Func&lt;string, R> action);
    /// </code></example>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute { }

    /// <summary>
    /// Indicates that a method does not make any observable state changes. 
    /// The same as <code>System.Diagnostics.Contracts.PureAttribute</code>
    /// </summary>
    /// <example><code>
    /// [Pure] int Multiply(int x, int y) { return x * y; }
    /// 
    /// void M() {
    ///   Multiply(123, 42); // Waring: Return value of pure method is not used
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class PureAttribute: Attribute { }

    /// <summary>
    /// Assembly-level marker. AllowMultiple lets one assembly carry several formats, and the format
    /// argument is taken but not stored in any member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaMasterLocationFormatAttribute : Attribute
    {
        public AspMvcAreaMasterLocationFormatAttribute(string format)
        {
            
        }
    }

    /// <summary>
    /// Assembly-level marker that can be repeated. Like the others in this group, it has no
    /// property that returns the format.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaPartialViewLocationFormatAttribute : Attribute
    {
        public AspMvcAreaPartialViewLocationFormatAttribute(string format)
        {

        }
    }

    /// <summary>
    /// Assembly-level marker that can be repeated. The constructor body is empty, so the attribute
    /// keeps no state.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaViewLocationFormatAttribute : Attribute
    {
        public AspMvcAreaViewLocationFormatAttribute(string format)
        {
        }
    }

    /// <summary>
    /// Assembly-level marker that can be repeated. The format argument is accepted only so it can
    /// be written in the attribute usage.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcMasterLocationFormatAttribute : Attribute
    {
        public AspMvcMasterLocationFormatAttribute(string format)
        {

        }
    }

    /// <summary>
    /// Assembly-level marker that can be repeated, one instance per format string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcPartialViewLocationFormatAttribute : Attribute
    {
        public AspMvcPartialViewLocationFormatAttribute(string format)
        {

        }
    }

    /// <summary>
    /// Assembly-level marker that can be repeated. Like its neighbours, it keeps nothing from its
    /// argument.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcViewLocationFormatAttribute : Attribute
    {
        public AspMvcViewLocationFormatAttribute(string format)
        {

        }
    }

    /// <summary>
    /// ASP.NET MVC attribute. Allows disabling inspections for MVC views within a class or a method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class AspMvcSupressViewErrorAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that the marked parameter is an MVC Master. Use this attribute for custom wrappers similar to
    /// <code>System.Web.Mvc.Controller.View(String, String)</code>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcMasterAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that the marked parameter is an MVC model type. Use this attribute for custom wrappers similar to
    /// <code>System.Web.Mvc.Controller.View(String, Object)</code>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. 
    /// If applied to a method, indicates that the method is used to add view content.
    /// If applied to a method parameter, indicates that the parameter value is added as view content.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute {}

    /// <summary>
    /// ASP.NET MVC attribute. Allows disabling inspections for specified MVC display templates within a class or a method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcDisplayTemplateAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. Allows disabling inspections for specified MVC editor templates within a class or a method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. Allows disabling inspections for specified MVC templates within a class or a method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcTemplateAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. If applied to a parameter, indicates that the parameter is an MVC view. 
    /// If applied to a method, the MVC view name is calculated implicitly from the context. 
    /// Use this attribute for custom wrappers similar to
    /// <code>System.Web.Mvc.Controller.View(Object)</code>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public sealed class AspMvcViewAttribute : PathReferenceAttribute { }

    /// <summary>
    /// ASP.NET MVC attribute. When applied to a parameter of an attribute,
    /// indicates that this parameter is an MVC action name.
    /// </summary>
    /// <example><code>
    /// [ActionName("Foo")]
    /// public ActionResult Login(string returnUrl) {
    ///   ViewBag.ReturnUrl = Url.Action("Foo"); // OK
    ///   return RedirectToAction("Bar"); // Error: Cannot resolve action
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class AspMvcActionSelectorAttribute : Attribute { }

    /// <summary>
    /// Razor attribute. Indicates that the marked parameter or method is a Razor section.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
    public sealed class RazorSectionAttribute : Attribute { }
}
