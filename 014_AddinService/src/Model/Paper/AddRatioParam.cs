using RalmeNix.JsonModel.Interface;

namespace AddinService.Model.Paper
{
    /// <summary>
    /// 调整对比模式的参数
    /// </summary>
    public class AddRatioParam : IParameter
    {
        /// <summary>
        /// 学生Id
        /// </summary>
        public string StudentId { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsCheck { get; set; }

        /// <summary>
        /// 活动发布主表ID
        /// </summary>
        public string PublishId { get; set; }

        /// <summary>
        /// 班级Id
        /// </summary>
        public string ClassId { get; set; }

    }
}
