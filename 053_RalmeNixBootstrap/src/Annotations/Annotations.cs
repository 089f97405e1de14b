using System;

namespace RalmeNix.Bootstrap.Annotations
{
    /// <summary>
    /// Flags enum, so values combine bitwise. UpdatedContent is 2 | 4 = 6, which means it also
    /// contains ModifyExistingContent.
    /// </summary>
    [Flags]
    public enum CollectionAccessType
    {
        /// <summary>
        ///     No typed access to collection
        /// </summary>
        None = 0,

        /// <summary>
        ///     Any read access, e.g.<c>Contains()</c>, <c>Count</c> or using as source for LINQ query
        /// </summary>
        Read = 1,

        /// <summary>
        ///     Any modification of collection content (any <c>Add*(), Remove*()</c>, but not <c>Clear()</c>)
        /// </summary>
        ModifyExistingContent = 2,

        /// <summary>
        ///     Any type of collection access
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4,
    }

    /// <summary>
    /// Flags enum describing how a member is used implicitly.
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default refers to members declared below it, which is allowed in C#. It evaluates to 1 |
        /// 2 | 4 = 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>
        ///     Only entity marked with attribute considered used
        /// </summary>
        Access = 1,

        /// <summary>
        ///     Indicates implicit assignment to a member
        /// </summary>
        Assign = 2,

        /// <summary>
        ///     Indicates implicit instantiation of a type with fixed constructor signature
        ///     (That means, default constructor or constructor with names matching properties)
        /// </summary>
        /// <remarks>
        ///     Used even if the class does not have an explicit default constructor.<br />
        ///     In this case you <b>must</b> set the annotation target to <c>Itself</c>, because the annotation
        ///     corresponds to the constructor, not to any class member.<br />
        ///     For sample how to annotate the code base without marking all property setters as 'used',
        ///     See: <a href="https://youtrack.jetbrains.com/issue/EXT-200#comment=27-80789">this comment thread</a> for details.
        /// </remarks>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        ///     Indicates implicit instantiation of a type
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }

    /// <summary>
    /// Flags enum where WithMembers is 1 | 2 = 3.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default equals Itself, which is 1, so treating it as a separate flag adds no bits.
        /// </summary>
        Default = Itself,
        Itself = 1,

        /// <summary>
        ///     Members of entity marked with attribute are considered used
        /// </summary>
        Members = 2,

        /// <summary>
        ///     Entity marked with attribute and all its members considered used
        /// </summary>
        WithMembers = Itself | Members
    }

    /// <summary>
    /// This enum is not marked as flags, and its values are not in declaration order: IS_TRUE is 0
    /// and IS_FALSE is 1. The default value of the enum is therefore IS_TRUE.
    /// </summary>
    public enum AssertionConditionType
    {
        /// <summary>
        ///     Indicates that the marked parameter should be evaluated to false
        /// </summary>
        IS_FALSE = 1, // ReSharper disable once UnusedMember.Global

        /// <summary>
        ///     Indicates that the marked parameter should be evaluated to true
        /// </summary>
        IS_TRUE = 0, // ReSharper disable once UnusedMember.Global

        /// <summary>
        ///     Indicates that the marked parameter should be evaluated to null value
        /// </summary>
        IS_NULL = 2, // ReSharper disable once UnusedMember.Global

        /// <summary>
        ///     Indicates that the marked parameter should be evaluated to not null value
        /// </summary>
        IS_NOT_NULL = 3
    }

}
