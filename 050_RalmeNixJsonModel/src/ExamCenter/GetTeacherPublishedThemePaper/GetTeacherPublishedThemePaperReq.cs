using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.GetTeacherPublishedThemePaper
{    [Portal(ProtalName = "getTeacherPublishedThemePaper")]
    public class GetTeacherPublishedThemePaperReq : IReqBase
    {
        #region 公共属性


        /// <summary>
        /// 考试ID
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        ///     查询条件:班级ID,不能为空
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        ///     查询条件:学段,可以为空
        /// </summary>
        public string schoolSection { get; set; }

        /// <summary>
        ///     查询条件:学期ID集合,可以为空
        /// </summary>
        public List<string> termIdList { get; set; }

        /// <summary>
        ///     查询条件:学科ID集合,可以为空
        /// </summary>
        public List<string> subjectIdList { get; set; }

        /// <summary>
        ///     查询条件:年级ID集合,可以为空
        /// </summary>
        public List<string> gradeIdList { get; set; }

        /// <summary>
        ///     查询条件:考试类型ID集合,可以为空
        /// </summary>
        public List<string> examValueList { get; set; }

        /// <summary>
        ///     查询条件:起始时间
        ///     无效
        /// </summary>
        public string startDate { get; set; }

        /// <summary>
        ///     查询条件:截止时间
        ///     无效
        /// </summary>
        public string endDate { get; set; }

        /// <summary>
        /// 按试卷名称搜索
        /// </summary>
        public string examName { get; set; }

        /// <summary>
        ///     分页起始位置
        /// </summary>
        public int pageStart { get; set; }

        /// <summary>
        ///     分页每页大小
        /// </summary>
        public int pageSize { get; set; }

        /// <summary>
        ///     考试状态,eg:未开始考试 1,正在考试 2,学生全部答题完成 3,考试结束 4
        /// </summary>
        public string status { get; set; }
        #endregion
    }
}
