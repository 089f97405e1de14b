namespace RalmeNix.GeneralFile.Annotations
{
    #region  Using Directives

    using System;

    #endregion

    /// <summary>
    ///     ASP.NET MVC attribute that allows analyzer to recognize a string
    ///     parameter as an MVC Area.<br />
    ///     Use this attribute for custom wrappers
    ///     similar to <c>System.Web.Mvc.Html.ChildActionExtensions.RenderAction(string actionName);
    ///     string RouteData.Values["area"]</c>
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class AspMvcAreaAttribute : Attribute
    {
        /// <summary>
        /// The parameterless form leaves AnonymousProperty null.
        /// </summary>
        public AspMvcAreaAttribute()
        {
        }

        public AspMvcAreaAttribute(string anonymousProperty)
        {
            AnonymousProperty = anonymousProperty;
        }

        public string AnonymousProperty { get; private set; }
    }

    /// <summary>
    ///     ASP.NET MVC layout file argument
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class AspMvcMasterAttribute : Attribute
    {
        #region Instance Methods

        public AspMvcMasterAttribute()
        {
        }

        #endregion
    }

    /// <summary>
    ///     ASP.NET MVC model type argument
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute
    {
        /* Has not any arguments */

        #region Instance Methods

        public AspMvcModelTypeAttribute()
        {
        }

        #endregion
    }

    /// <summary>
    ///     ASP.NET MVC partial view file argument
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
    {
        #region Instance Methods

        public AspMvcPartialViewAttribute()
        {
        }

        #endregion
    }

    /// <summary>
    ///     ASP.NET MVC supression view error
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class AspMvcSupressViewErrorAttribute : Attribute
    {
        #region Instance Methods

        public AspMvcSupressViewErrorAttribute()
        {
        }

        #endregion
    }

    /// <summary>
    ///     ASP.NET MVC display template type
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcDisplayTemplateAttribute : Attribute
    {
        #region Instance Methods

        public AspMvcDisplayTemplateAttribute()
        {
        }

        #endregion
    }

    /// <summary>
    ///     ASP.NET MVC editor template type
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute
    {
        #region Instance Methods

        public AspMvcEditorTemplateAttribute()
        {
        }

        #endregion
    }

    /// <summary>
    ///     ASP.NET MVC template type
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcTemplateAttribute : Attribute
    {
        #region Instance Methods

        public AspMvcTemplateAttribute()
        {
        }

        #endregion
    }

    /// <summary>
    ///     ASP.NET MVC view file argument
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcViewAttribute : PathReferenceAttribute
    {
        #region Instance Methods

        public AspMvcViewAttribute()
        {
        }

        #endregion
    }

    /// <summary>
    ///     ASP.NET MVC action argument that is used to render a partial view inside a controller
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class AspMvcActionSelectorAttribute : Attribute
    {
        #region Instance Methods

        public AspMvcActionSelectorAttribute()
        {
        }

        #endregion
    }

    /// <summary>
    /// Marker attribute with no members; only its presence matters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
    public sealed class RazorSectionAttribute : Attribute
    {
    }

    /// <summary>
    /// Marker for methods; it carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class PureAttribute : Attribute
    {
    }

    /// <summary>
    ///     This attribute provides an format string (with "{0}" placeholder) for a view location that allows
    ///     to analyzer to recognize and recommend a value from related constructions as their possible arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaViewLocationFormatAttribute : Attribute
    {
        #region Instance Methods

        /// <summary>
        ///     Provides a format string for a view location.
        /// </summary>
        /// <param name="format">
        ///     Specifies a format string (with "{0}" placeholder)
        ///     for a view location that may be passed as an argument to invoke related construction
        /// </param>
        public AspMvcAreaViewLocationFormatAttribute(string format)
        {
        }

        #endregion
    }

    /// <summary>
    ///     This attribute provides an format string (with "{0}" placeholder) for a master location that allows
    ///     to analyzer to recognize and recommend a value from related constructions as their possible arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcMasterLocationFormatAttribute : Attribute
    {
        #region Instance Methods

        /// <summary>
        ///     Provides a format string for a master location.
        /// </summary>
        /// <param name="format">
        ///     Specifies a format string (with "{0}" placeholder)
        ///     for a master location that may be passed as an argument to invoke related construction
        /// </param>
        public AspMvcMasterLocationFormatAttribute(string format)
        {
        }

        #endregion
    }

    /// <summary>
    ///     This attribute provides an format string (with "{0}" placeholder) for a partial view location that allows
    ///     to analyzer to recognize and recommend a value from related constructions as their possible arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcPartialViewLocationFormatAttribute : Attribute
    {
        #region Instance Methods

        /// <summary>
        ///     Provides a format string for a partial view location.
        /// </summary>
        /// <param name="format">
        ///     Specifies a format string (with "{0}" placeholder)
        ///     for a partial view location that may be passed as an argument to invoke related construction
        /// </param>
        public AspMvcPartialViewLocationFormatAttribute(string format)
        {
        }

        #endregion
    }

    /// <summary>
    ///     This attribute provides an format string (with "{0}" placeholder) for a master location that allows
    ///     to analyzer to recognize and recommend a value from related constructions as their possible arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaMasterLocationFormatAttribute : Attribute
    {
        #region Instance Methods

        /// <summary>
        ///     Provides a format string for a master location.
        /// </summary>
        /// <param name="format">
        ///     Specifies a format string (with "{0}" placeholder)
        ///     for a master location that may be passed as an argument to invoke related construction
        /// </param>
        public AspMvcAreaMasterLocationFormatAttribute(string format)
        {
        }

        #endregion
    }

    /// <summary>
    ///     This attribute provides an format string (with "{0}" placeholder) for a partial view location that allows
    ///     to analyzer to recognize and recommend a value from related constructions as their possible arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaPartialViewLocationFormatAttribute : Attribute
    {
        #region Instance Methods

        /// <summary>
        ///     Provides a format string for a partial view location.
        /// </summary>
        /// <param name="format">
        ///     Specifies a format string (with "{0}" placeholder)
        ///     for a partial view location that may be passed as an argument to invoke related construction
        /// </param>
        public AspMvcAreaPartialViewLocationFormatAttribute(string format)
        {
        }

        #endregion
    }

    /// <summary>
    ///     This attribute provides an format string (with "{0}" placeholder) for a view location that allows
    ///     to analyzer to recognize and recommend a value from related constructions as their possible arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcViewLocationFormatAttribute : Attribute
    {
        #region Instance Methods

        /// <summary>
        ///     Provides a format string for a view location.
        /// </summary>
        /// <param name="format">
        ///     Specifies a format string (with "{0}" placeholder)
        ///     for a view location that may be passed as an argument to invoke related construction
        /// </param>
        public AspMvcViewLocationFormatAttribute(string format)
        {
        }

        #endregion
    }

    /// <summary>
    ///     Specifies that an output may be null even if the corresponding value type is disallowed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = true)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }

    /// <summary>
    ///     ASP.NET MVC attribute that allows analyzer to recognize a string
    ///     parameter as an MVC controller or its action name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class AspMvcControllerAttribute : Attribute
    {
        public AspMvcControllerAttribute()
        {
        }

        public AspMvcControllerAttribute(string anonymousProperty)
        {
            AnonymousProperty = anonymousProperty;
        }

        public string AnonymousProperty { get; private set; }
    }

    /// <summary>
    /// Empty marker; it stores no contract text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class ContractAnnotationAttribute : Attribute
    {
    }

    /// <summary>
    ///     Specifies that the method doesn't return or always calls System.Exception.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class TerminatesProgramAttribute : Attribute
    {
    }

    /// <summary>
    ///     Indicates that the value of the marked type (or its derivatives) cannot be compared using
    ///     '==' or '!=' operators and <c>Equals()</c> should be used instead. However, using '==' or '!='
    ///     for comparison with <c>null</c> is always permitted.
    ///     <example>
    ///         <code>
    /// [CannotApplyEqualityOperator]
    /// class NoEquality { }
    /// class UsesNoEquality {
    ///  void Test() {
    ///    var ca1 = new NoEquality();
    ///    var ca2 = new NoEquality();
    ///    if (ca1 != null) { // OK
    ///      bool condition = ca1 == ca2; // Warning
    ///    }
    ///  }
    /// }</code>
    ///     </example>
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
    public sealed class CannotApplyEqualityOperatorAttribute : Attribute
    {
    }

    /// <summary>
    ///     When applied to a target attribute, specifies a requirement for any type marked with
    ///     the target attribute to implement or inherit specific type or types.
    ///     <example>
    ///         <code>
    /// [BaseTypeRequired(typeof(IComponent)] // Specify requirement
    /// public class ComponentAttribute : Attribute { }
    /// [Component]  // ComponentAttribute requires implementing IComponent interface
    /// public class MyComponent : IComponent { }
    /// </code>
    ///     </example>
    /// </summary>
    [BaseTypeRequired(typeof(Attribute))]
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        /// <summary>
        ///     Initializes new instance of BaseTypeRequiredAttribute class with specified base type.
        /// </summary>
        /// <param name="baseType">Specifies the type that all inheritors should inherit in addition. (Or ImplementsType)</param>
        public BaseTypeRequiredAttribute([NotNull] Type baseType)
        {
            BaseType = baseType;
        }

        /// <summary>
        ///     Specifies the type that any inheritor of target type should implement in addition.
        /// </summary>
        [NotNull]
        public Type BaseType { get; private set; }
    }

    /// <summary>
    /// Empty marker used on parameters only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute
    {
    }

    /// <summary>
    ///     Indicates that the marked method builds string by the format pattern and (optional) arguments.
    ///     The parameter, which contains format string, should be given in constructor. The format string
    ///     should be in <see cref="string.Format(string,object[])" />-like form.
    ///     <example>
    ///         <code>
    /// [StringFormatMethod("message")]
    /// void ShowError(string message, params object[] args) { /* do something */ }
    /// void Foo() {
    ///   ShowError("Failed: {0}"); // Warning: Placeholder '{0}' doesn't have matching argument
    /// }
    /// </code>
    ///     </example>
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class StringFormatMethodAttribute : Attribute
    {
        /// <summary>
        ///     Initializes new instance of StringFormatMethodAttribute
        /// </summary>
        /// <param name="formatParameterName">Specifies which parameter of an annotated method should be treated as format-string</param>
        public StringFormatMethodAttribute(string formatParameterName)
        {
            FormatParameterName = formatParameterName;
        }

        /// <summary>
        ///     Gets format parameter name
        /// </summary>
        public string FormatParameterName { get; private set; }
    }

    /// <summary>
    ///     Indicates that the marked parameter takes the name of a parameter of the calling method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class InvokerParameterNameAttribute : Attribute
    {
    }

    /// <summary>
    ///     Indicates whether the marked element needs to be localized.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        /// <summary>
        /// Defaults Required to true.
        /// </summary>
        public LocalizationRequiredAttribute() : this(true)
        {
        }

        public LocalizationRequiredAttribute(bool required)
        {
            Required = required;
        }

        public bool Required { get; private set; }
    }
    /// <summary>
    ///     Indicates that a parameter is a path to a file or a folder; the base of the view-path
    ///     attributes above.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class PathReferenceAttribute : Attribute
    {
    }

    /// <summary>
    ///     Indicates that the value of the marked element could never be null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
