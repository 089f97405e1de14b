using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Paper.QuestionAnswerStats;
using System.Collections.ObjectModel;

namespace AddinService.Model.Paper
{
    /// <summary>
    /// 学生答题页面参数类
    /// </summary>
    public class StudentAnswerParam:IParameter
    {
        /// <summary>
        /// 当前选中的学生答题信息
        /// </summary>
        public GetQuestionAnswerStatsResp.UserAnswerInfo UserAnswerInfo { get; set; }
        /// <summary>
        /// 答题统计信息
        /// </summary>
        public GetQuestionAnswerStatsResp AnswerStatsResp { get; set; }
        /// <summary>
        /// 某一分类状态下的学生答题列表（未提交/已回答/未批阅）
        /// </summary>
        public ObservableCollection<GetQuestionAnswerStatsResp.UserAnswerInfo> UserAnswerInfoList { get; set; }
    }
}
