using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Paper.GetComparedQuestionResult;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using System.Collections.Generic;

namespace AddinService.Model.Ratio
{
    /// <summary>
    /// 拉取题目比对的参数
    /// </summary>
    public class QuestionRatioParam : IParameter
    {
        /// <summary>
        /// 活动发布主表ID
        /// </summary>
        public string PublishId { get; set; }
        
        /// <summary>
        /// 所有班级ID
        /// </summary>
        public string ClassId { get; set; }
        
        /// <summary>
        /// 题ID
        /// </summary>
        public string QuestionId { get; set; }
        
        /// <summary>
        /// 父题Id
        /// </summary>
        public string ParentQuestionId { get; set; }

        /// <summary>
        /// 比对对象Id学生Id
        /// </summary>
        public List<string> CompareUserIdList { get; set; }
       
        /// <summary>
        /// 带有名字的对比详细信息
        /// </summary>
        public List<GetComparedQuestionResultResp.sortedQuestion> SortedQuestions { get; set; }
        
        /// <summary>
        /// 当前课程的课堂小结信息
        /// </summary>
        public OutdatedCourseRecord Record { get; set; }
        
        /// <summary>
        /// 名字是否可见
        /// </summary>
        public bool? IsNameVisable { get; set; }
    }
}
