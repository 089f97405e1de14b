/*
 * Lists decryption and encryption states whose codes are one above their integer values, from
 * NotDecryption at 0 with "1" to TypeEncrypted at 17 with "18".
 */
using MelroRex.LaunchUtils;
using System;

namespace RalmeNix.JsonModel.Public.Enum
{
    /// <summary>
    /// 资源的解密状态
    /// </summary>
    public enum EncryptStateEnum
    {
        // 待解密
        [EnumDescription("1")]
        NotDecryption,
        // 即将解密
        [EnumDescription("2")]
        ReadyDecryption,
        // 正在解密
        [EnumDescription("3")]
        IsDecrypting,
        // 解密成功
        [EnumDescription("4")]
        SuccessDecryption,
        // 解密失败
        [EnumDescription("5")]
        FailDecryption,
        /// <summary>
        /// Always has value 5 and code "6". NoEncrypt, NonEncrypt and NotEncrypt are separate
        /// values 12, 13 and 14, not aliases of one another.
        /// </summary>
        [EnumDescription("6")]
        Always,
        [EnumDescription("7")]
        DesSuccessEnum,
        [EnumDescription("8")]
        Encrypted,
        [EnumDescription("9")]
        Encrypting,
        [EnumDescription("10")]
        EncryptSucceed,
        [EnumDescription("11")]
        failure,
        [EnumDescription("12")]
        HasEncryption,
        [EnumDescription("13")]
        NoEncrypt,
        [EnumDescription("14")]
        NonEncrypt,
        [EnumDescription("15")]
        NotEncrypt,
        [EnumDescription("16")]
        Official,
        [EnumDescription("17")]
        Success,
        [EnumDescription("18")]
        TypeEncrypted
    }


}
