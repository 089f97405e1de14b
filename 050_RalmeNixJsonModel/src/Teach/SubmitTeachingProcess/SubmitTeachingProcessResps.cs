/*
 * Reply for submitTeachingProcess, returning the status block and a list of teaching progress
 * entries, each with package, prepare log, page, teacher and date.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Teach.SubmitTeachingProcess
{
    [Portal(ProtalName = "submitTeachingProcess")]
    public class SubmitTeachingProcessResp : IRespBase
    {
        public ServerResult serverResult { get; set; }

        public List<MarkPageInfoList> markPageInfoList { get; set; }
    }

    /// <summary>
    /// Duplicates the GetTeachingLastProcess type of the same name; they are distinct types, so
    /// code that uses both must qualify the namespace.
    /// </summary>
    public class MarkPageInfoList
    {
        /// <summary>
        /// 资源包id
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 提交时间
        /// </summary>
        public string date { get; set; }

        /// <summary>
        /// 教学页码
        /// </summary>
        public int markPage { get; set; }

        /// <summary>
        /// 上课资源包ID
        /// </summary>
        public string prepareLogId { get; set; }

        /// <summary>
        /// 提交教师ID
        /// </summary>
        public string teacherId { get; set; }
    }
}
