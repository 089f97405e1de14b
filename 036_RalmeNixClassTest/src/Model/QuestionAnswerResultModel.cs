using System.Collections.Generic;

namespace RalmeNix.ClassTest.Model
{
    /// <summary>
    /// 题目的答题结果
    /// </summary>
    class QuestionAnswerResultModel
    {
        /// <summary>
        /// 发布id
        /// </summary>
        public string PublishId { get; set; }

        /// <summary>
        /// 题目id
        /// </summary>
        public string QuestionId { get; set; }

        /// <summary>
        /// 题目父级Id
        /// </summary>
        public string ParentId { get; set; }

        /// <summary>
        /// 题目类型
        /// </summary>
        public string TypeLevel { get; set; }

        /// <summary>
        /// 行列标示
        /// </summary>
        public string RowLabelType { get; set; }

        /// <summary>
        /// 花费时间
        /// </summary>
        public int SpendTime { get; set; }

        /// <summary>
        /// 答题数据
        /// </summary>
        public string Answer { get; set; }

        /// <summary>
        /// 默认分数
        /// </summary>
        public double DefaultScore { get; set; }

        /// <summary>
        /// 是否已经上传
        /// </summary>
        public bool IsUploaded { get; set; }

        /// <summary>
        /// 学生的答题信息
        /// </summary>
        public List<StudentAnswerModel> StudentAnswers { get; set; }
    }

    /// <summary>
    /// 学生的答题信息
    /// </summary>
    class StudentAnswerModel
    {
        /// <summary>
        /// 学生Id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 设备Id
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 回答内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 回答是否正确 0:正确 1:错误
        /// </summary>
        public int MarkResult { get; set; }

        /// <summary>
        /// 得分
        /// </summary>
        public double Score { get; set; }

        /// <summary>
        /// 花费时间
        /// </summary>
        public int SpendTime { get; set; }
    }
}
