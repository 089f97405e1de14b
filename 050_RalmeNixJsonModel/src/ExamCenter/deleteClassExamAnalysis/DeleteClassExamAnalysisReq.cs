using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.deleteClassExamAnalysis
{    [Portal(ProtalName = "deleteClassExamAnalysis")]
    public class DeleteClassExamAnalysisReq : IReqBase
    {
        #region 公共属性


        /// <summary>
        /// 班级Id
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// 考试ID
        /// </summary>
        public string publishId { get; set; }
        #endregion
    }}
