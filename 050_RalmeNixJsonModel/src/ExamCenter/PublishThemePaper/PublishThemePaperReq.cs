using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.LaunchMVVM.Model;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.PublishThemePaper
{
    /// <summary>
    /// Every field, scores and durations included, is sent as a string. Number checks or range
    /// checks must be done before assignment, because the model does none. isTimeLimit uses 1 for
    /// limited and 2 for unlimited, not 0 and 1.
    /// </summary>
    [Portal(ProtalName = "publishThemePaper")]
    public class PublishThemePaperReq:IReqBase
    {
        #region 公共属性

        /// <summary>
        ///     试卷ID
        /// </summary>
        public string paperId { get; set; }

        /// <summary>
        ///     考试类型ID
        /// </summary>
        public string publishExamTypeValue { get; set; }

        /// <summary>
        ///     班级ID
        /// </summary>
        public List<string> classIdList { get; set; }

        /// <summary>
        ///     是否限制时长 1-限制 2-不限
        /// </summary>
        public string isTimeLimit { get; set; }

        /// <summary>
        ///     限制时长（单位分钟）
        /// </summary>
        public string limitTime { get; set; }
        /// <summary>
        /// 作答有效时长
        /// </summary>
        public string answerDuration { get; set; }

        /// <summary>
        ///     优良分数
        /// </summary>
        public string fineScore { get; set; }

        /// <summary>
        ///     及格分数
        /// </summary>
        public string passScore { get; set; }
        /// <summary>
        /// 优秀分数
        /// </summary>
        public string excellentScore { get; set; }
        /// <summary>
        /// 学段
        /// </summary>
        public string schoolSection { get; set; }
        /// <summary>
        /// 年级Id
        /// </summary>
        public string gradeId { get; set; }
        /// <summary>
        /// 学科Id
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 考试名称
        /// </summary>
        public string examName { get; set; }
        /// <summary>
        /// 试卷总分
        /// </summary>
        public string totalScore { get; set; }

        /// <summary>
        /// 机构Id
        /// </summary>
        public string orgId { get; set; }

        /// <summary>
        /// 学期Id
        /// </summary>
        public string termId { get; set; }
        /// <summary>
        /// 是否允许学生预先答题
        /// </summary>
        public string isAllowAhead { get; set; }
        #endregion
    }
}
