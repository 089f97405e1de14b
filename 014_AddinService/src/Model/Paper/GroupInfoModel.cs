using RalmeNix.JsonModel.Paper.QuestionAnswerStats;
using RalmeNix.LaunchMVVM.ViewModel;
using System.Collections.Generic;

namespace AddinService.Model.Paper
{
    /// <summary>
    ///     答题统计左侧分组信息类
    /// </summary>
    public class GroupInfoModel : ViewModelBase
    {
        /// <summary>
        /// groupId
        /// </summary>
        public string GroupId { get; set; }

        /// <summary>
        /// groupName
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// groupNo
        /// </summary>
        public string GroupNo { get; set; }

        /// <summary>
        /// 答错率
        /// </summary>
        public string ErrorRatio { get; set; }

        /// <summary>
        /// 答错比
        /// </summary>
        public string ErrorAnswer { get; set; }

        /// <summary>
        /// 是否判断题
        /// </summary>
        public bool IsJudge { get; set; }

        /// <summary>
        /// 组内考生回答信息
        /// </summary>
        public List<GetQuestionAnswerStatsResp.UserAnswerInfo> StudentList { get; set; }
    }
}
