using System;


namespace RalmeNix.ResourceCenter.Annotations
{
    /// <summary>
    /// Specifies assertion type. If the assertion method argument satisfies the condition, then the execution continues.
    /// Otherwise, execution is assumed to be halted
    /// </summary>
    public enum AssertionConditionType
    {
        /// <summary>
        /// Marked parameter should be evaluated to true
        /// </summary>
        IS_TRUE = 0,

        /// <summary>
        /// Marked parameter should be evaluated to false
        /// </summary>
        IS_FALSE = 1,

        /// <summary>
        /// Marked parameter should be evaluated to null value
        /// </summary>
        IS_NULL = 2,

        /// <summary>
        /// Marked parameter should be evaluated to not null value
        /// </summary>
        IS_NOT_NULL = 3
    }

    /// <summary>
    /// UpdatedContent is 6, the bits of ModifyExistingContent (2) and 4.
    /// </summary>
    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        UpdatedContent = 6
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines 1, 2 and 4 to make 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>
        /// Only entity marked with attribute considered used
        /// </summary>
        Access = 1,

        /// <summary>
        /// Indicates implicit assignment to a member
        /// </summary>
        Assign = 2,

        /// <summary>
        /// Indicates implicit instantiation of a type with fixed constructor signature. That means any unused constructor parameters won't be reported
        /// as such
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        /// Indicates implicit instantiation of a type
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8
    }

    /// <summary>
    /// Denotes what resharper has to consider used from the marked element
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default equals Itself (1); WithMembers is 1 | 2, that is 3.
        /// </summary>
        Default = Itself,

        /// <summary>
        /// Mark symbol as used
        /// </summary>
        Itself = 1,

        /// <summary>
        /// Mark symbol's members as used
        /// </summary>
        Members = 2,

        /// <summary>
        /// Mark symbol as used with all members of symbol.
        /// </summary>
        WithMembers = Itself | Members
    }
}
