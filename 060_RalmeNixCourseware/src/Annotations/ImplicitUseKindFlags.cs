using System;

namespace RalmeNix.Courseware.Annotations
{
    /// <summary>
    /// Specify what is considered to be used implicitly when marked
    /// with <see cref="MeansImplicitUseAttribute"/> or <see cref="UsedImplicitlyAttribute"/>.
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// 同 <see cref="Access"/>, <see cref="Assign"/> 与 <see cref="InstantiatedWithFixedConstructorSignature"/> 的组合.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        /// <summary>
        /// 只有读取操作的情况下, 成员被隐性使用.
        /// </summary>
        Access = 1,
        /// <summary>
        /// 只有赋值操作的情况下, 成员被隐性使用.
        /// </summary>
        Assign = 2,
        /// <summary>
        /// The attribute class is instantiated through a constructor whose signature is fixed.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,
        /// <summary>
        /// The attribute class is instantiated without a fixed constructor signature.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }
}
