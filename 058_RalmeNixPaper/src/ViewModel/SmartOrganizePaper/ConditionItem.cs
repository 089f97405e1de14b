namespace RalmeNix.Paper.ViewModel.SmartOrganizePaper
{
    /// <summary>
    /// One selectable condition with an id, a display name, a type and a source-specific payload.
    /// </summary>
    public class ConditionItem
    {
        /// <summary>
        /// 条件的id
        /// </summary>
        public string ConditionId { get; set; }

        /// <summary>
        /// 条件的名称
        /// </summary>
        public string ConditionName { get; set; }

        /// <summary>
        /// 条件的类型
        /// </summary>
        public ConditionTypeEnum ConditionType { get; set; }

        /// <summary>
        /// 针对不同来源传值使用的列表条件
        /// </summary>
        public object SourceObj { get; set; }
    }
}
