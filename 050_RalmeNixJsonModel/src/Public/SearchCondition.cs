/*
 * Describes one filter condition sent with list queries as a key, a value and an operator string.
 * OperatorEnum lists the comparison names, and each member's EnumDescription gives an upper-case
 * text; for example, Greater carries GREATER_THAN and NOT_IN carries NOT_IN.
 */
namespace RalmeNix.JsonModel.Public
{
    using MelroRex.LaunchUtils;

    public class SearchCondition
    {
        public enum OperatorEnum
        {
            [EnumDescription("GREATER_THAN")]
            Greater,

            [EnumDescription("LESS_THAN")]
            Less,

            [EnumDescription("EQUAL")]
            Equal,

            [EnumDescription("NOT_EQUAL")]
            NotEqual,

            [EnumDescription("GREATER_EQUAL")]
            GreaterEqual,

            [EnumDescription("LESS_EQUAL")]
            LessEqual,

            [EnumDescription("MATCH")]
            Match,

            [EnumDescription("FUZZY_MATCH")]
            FuzzyMatch,

            [EnumDescription("IN")]
            In,

            [EnumDescription("NOT_IN")]
            NOT_IN,
            [EnumDescription("ADD")]
            Add,
            [EnumDescription("INLIKE")]
            INLIKE
        }

        #region 属性

        public string key { get; set; }

        public string value { get; set; }

        /// <summary>
        /// The @ escapes the C# keyword, so the property is named operator in code and, under
        /// Newtonsoft's default naming, in JSON.
        /// </summary>
        public string @operator { get; set; }

        #endregion 属性
    }
}
