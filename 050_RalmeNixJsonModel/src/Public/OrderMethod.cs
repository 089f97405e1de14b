/*
 * Describes one sort instruction as a field name and a Method string. MethodEnum lists the
 * ascending and descending choices, whose EnumDescription texts are ASC and DESC.
 */
namespace RalmeNix.JsonModel.Public
{
    using MelroRex.LaunchUtils;

    public class OrderMethod
    {
        public enum MethodEnum
        {
            [EnumDescription("ASC")]
            Asc,

            [EnumDescription("DESC")]
            Desc,
        }

        /// <summary>
        /// 排序字段（updateTime,name,downCount,prepareStatus）
        /// </summary>
        public string field { get; set; }

        /// <summary>
        /// 排序方法
        /// </summary>
        public string Method { get; set; }
    }
}
