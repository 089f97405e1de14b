/*
 * Groups the values needed to show one student's result: the viewed student's id and object, every
 * participating student, and the paper publish id of the task.
 */
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using System.Collections.Generic;
using RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult;

namespace AddinService.Model.Paper
{
    public class StudentResultParam: StaticParamBase
    {
        /// 正在查看学生的ID
        public string StudentId { get; set; }
        /// 正在查看的学生
        public GroupStudent CurrentStudent { get; set; }
        /// 参与答题学生
        public List<GroupStudent> AllStudentList { get; set; }
        /// 本次任务的PaperPublishId
        public string PaperPublishId { get; set; }
    }
}
