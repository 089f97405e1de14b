/*
 * Plain data items for evaluation results: an evaluation entry, a per-student rank result holding
 * three lists of such entries, and a minimal student record. Only StudentInfo derives from
 * ModelBase, and none of the properties here raise change notifications.
 */
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.TaskRecord
{
    public class StudentEvaluate
    {
        /// <summary>
        /// Single store behind both itemID and itemId, so either spelling in JSON sets the same
        /// value.
        /// </summary>
        private string _itemId;

        /// <summary>
        /// Either property returns the same string. When serialized, both keys are written with
        /// that one value, and if both keys arrive, the one applied last wins.
        /// </summary>
        public string itemID
        {
            get { return _itemId; }
            set { _itemId = value; }
        }

        public string itemId
        {
            get { return _itemId; }
            set { _itemId = value; }
        }

        public string times { get; set; }

        public string isMine { get; set; }
    }

    /// <summary>
    /// Each of the three switch-rule lists holds StudentEvaluate entries for one kind of evaluator,
    /// next to the matching chosen item id strings.
    /// </summary>
    public class RankResultItem
    {
        /// <summary>
        /// 排行结果
        /// </summary>
        public string rankResult { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string studentId { get; set; }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string studentName { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string sex { get; set; }

        /// <summary>
        /// 登录名
        /// </summary>
        public string loginName { get; set; }

        /// <summary>
        /// 排名次序
        /// </summary>
        public string rankOrder { get; set; }

        /// <summary>
        /// 结果ID
        /// </summary>
        public string resultId { get; set; }

        /// <summary>
        /// 平均选择的评价项
        /// </summary>
        public string averageEvaluateItemId { get; set; }

        /// <summary>
        /// 教师选择的评价项
        /// </summary>
        public string teacherEvaluateItemId { get; set; }

        /// <summary>
        /// 自评选择的评价项
        /// </summary>
        public string selfEvaluateItemId { get; set; }

        /// <summary>
        /// 学生评价项列表
        /// </summary>
        public global::System.Collections.Generic.List<StudentEvaluate> studentEvaluateSwitchRuleList { get; set; }

        /// <summary>
        /// 教师评价项列表
        /// </summary>
        public global::System.Collections.Generic.List<StudentEvaluate> teacherEvaluateSwitchRuleList { get; set; }

        /// <summary>
        /// 自评评价项列表
        /// </summary>
        public global::System.Collections.Generic.List<StudentEvaluate> selfEvaluateSwitchRuleList { get; set; }

        public string suggestNum { get; set; }
    }

    public class StudentInfo : ModelBase
    {
        /// <summary>
        /// studentid is all lower case, unlike studentId in RankResultItem, so the two types write
        /// different JSON keys for the id.
        /// </summary>
        public string studentid { get; set; }
        public string studentName { get; set; }
    }
}
