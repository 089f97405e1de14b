using RalmeNix.JsonModel.Interface;

namespace AddinService.Model.Paper
{
    /// <summary>
    /// 共用页面参数类
    /// </summary>
    public class StaticParamBase:IParameter
    {
        /// <summary>
        /// 任务发布ID
        /// </summary>
        public string PublishId { get; set; }
        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClassId { get; set; }
        /// <summary>
        /// 试卷类型
        /// 12专题 16 素材
        /// </summary>
        public string SourceType { get; set; }
        /// <summary>
        /// 素材类型ID
        /// </summary>
        public string ContentType { get; set; }
        /// <summary>
        /// 评语关闭设置标识
        /// </summary>
        public bool EvaluateClosed { get; set; }

    }
}
