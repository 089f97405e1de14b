using System;

namespace RalmeNix.ResourcePlayer.Annotations
{
    /// <summary>
    /// Indicates why and how marked element is implicitly used in the code with use constraint.
    /// <para>Depending on the constraint element may be considered used (i.e. skip annotation check)
    /// when its container type is used.</para>
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Element is considered used when it is being accessed or is instantiated. not assigned.</summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>
        /// Element is considered used when it is being either read or assigned.</summary>
        Access = 1,

        /// <summary>
        /// Element is considered used when it used for assignment.</summary>
        Assign = 2,

        /// <summary>
        /// Element is considered used  when it is used with "new" operator and its constructor accepts fixed number of parameters.
        /// </summary>
        /// <remarks>
        /// This applies to types only and specifies that instances of a marked type are not actually created anywhere, but rather used via reflection.
        /// It assumes that type constructor accepts fixed number of parameters, e.g. it has just one constructor.
        /// If type has multiple constructors with different number of parameters, please use <see cref="InstantiatedNoFixedConstructorSignature"/> flag instead.
        /// </remarks>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        /// Element is considered used when it is used with "new" operator and its constructor accepts different number of arguments.
        /// </summary>
        /// <remarks>
        /// This applies to types only and specifies that instances of a marked type are not actually created anywhere, but rather used via reflection.
        /// It assumes that type constructor accepts variable number of arguments, e.g. it has multiple constructors.
        /// If type constructor accepts fixed number of arguments, please use <see cref="InstantiatedWithFixedConstructorSignature"/> flag instead.
        /// </remarks>
        InstantiatedNoFixedConstructorSignature = 8,
    }

    /// <summary>
    /// Specify what is considered used implicitly.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default behavior, means <see cref="Itself"/>.
        /// </summary>
        Default = Itself,

        /// <summary>
        /// Marked element should be considered used.
        /// </summary>
        Itself = 1,

        /// <summary>
        /// Members of the marked type should be considered used.
        /// </summary>
        Members = 2,

        /// <summary>
        /// The marked element and its members should be considered used.
        /// </summary>
        WithMembers = Itself | Members
    }
}
