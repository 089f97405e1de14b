using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.QuestionControl.Core
{
    /// <summary>
    /// 题目模块类型
    /// </summary>
    public enum ItemTypeEnum
    {
        /// <summary>
        /// 是题
        /// </summary>
        [EnumDescription("0")]
        Item = 0,
        /// <summary>
        /// 字数
        /// </summary>
        [EnumDescription("1")]
        TextLength = 1,
        /// <summary>
        /// 要点
        /// </summary> 
        [EnumDescription("2")]
        Gist = 2,
        /// <summary>
        /// 答案
        /// </summary> 
        [EnumDescription("3")]
        Answer = 3
    }


    /// <summary>
    /// Letters numbering the options of a question (A, B, C …): Enum.Parse of a sequence number
    /// gives its letter, ToString("d") the number back.
    /// </summary>
    public enum Abcd
    {
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public enum RomanNumeral
    {
        /// <summary>
        /// Never insert or reorder members; doing so shifts every later numeric value.
        /// </summary>
        I,
        II,
        III,
        IV,
        V,
        VI,
        VII,
        VIII,
        IX,
        X,
        XI,
        XII,
        XIII,
        XIV,
        XV,
        XVI,
        XVII,
        XVIII,
        XIX,
        XX,
        XXI,
        XXII,
        XXIII,
        XXIV,
        XXV,
        XXVI,
        XXVII,
        XXVIII,
        XXIX,
        XXX,
        XXXI,
        XXXII,
        XXXIII,
        XXXIV,
        XXXV,
        XXXVI,
        XXXVII,
        XXXVIII,
        XXXIX,
        XXXX,
        XXXXI,
        XXXXII,
        XXXXIII,
        XXXXIV,
        XXXXV,
        XXXXVI,
        XXXXVII,
        XXXXVIII,
        XXXXIX,
        XXXXXX,
    }
}
