/*
 * Request for addTopicByPaperResult, which joins two parameter groups in one object. The first
 * refers to an existing answer through its publish, schedule, user, question and child question
 * IDs. The second describes the assignment to create, with its title, task text, class, book,
 * catalog and attached files.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Paper.AddTopicByPaperResult
{
    [Portal(ProtalName = "addTopicByPaperResult")]
    public class AddTopicByPaperResultReq : IReqBase
    {
        #region 作答参数
        public string publishId { get; set; }
        public string scheduleId { get; set; }

        public string answerUserId { get; set; }

        public string questionId { get; set; }

        public string childQuestionId { get; set; }

        #endregion

        #region 创建作业参数
        public string title { get; set; }

        public string taskTitle { get; set; }

        public string taskContent { get; set; }

        public string classId { get; set; }

        public string bookId { get; set; }

        public string catalogId { get; set; }

        public List<FileInfo> fileList { get; set; }
        #endregion
    }

    /// <summary>
    /// A FileInfo declared in this namespace, not System.IO.FileInfo; this file has no using for
    /// System.IO.
    /// </summary>
    public class FileInfo
    {
        public string fileName { get; set; }

        public string fileId { get; set; }

        public string fileUrl { get; set; }

        public string fileSize { get; set; }

        public string type { get; set; }

    }
}
