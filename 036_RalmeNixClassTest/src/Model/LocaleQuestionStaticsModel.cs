/*
 * Property-only data classes. The outer one holds a question's answer, its list of answered
 * students, an accuracy string and a list of item records. Each item record holds a sequence
 * number, an item accuracy string, a student count, a mark result and its own student list.
 */
using System.Collections.Generic;

namespace RalmeNix.ClassTest.Model
{
    public class LocaleQuestionStaticsModel
    {
        public string PublishId { get; set; }
        public string QuestionId { get; set; }
        public string TypeLevel { get; set; }
        public string RowLabelType { get; set; }
        public string Answer { get; set; }
        public List<string> AnsweredStudentList { get; set; }
        public string Accuracy { get; set; }
        public List<LocaleQuestionItemStaticsModel> ItemStaticsList { get; set; }
    }

    /// <summary>
    /// Nothing here links StudentsCount to StudentList.Count; callers must keep them consistent.
    /// </summary>
    public class LocaleQuestionItemStaticsModel
    {
        public int SequenceNo { get; set; }
        public string ItemAccuracy { get; set; }
        public int StudentsCount { get; set; }
        public int MarkeResult { get; set; }
        public List<string> StudentList { get; set; }
    }
}
