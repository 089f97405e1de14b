/*
 * Reply for getTeachingLastProcess: a list of teaching progress entries, each tying a resource
 * package and a prepare log to a taught page number, the teacher and a submit date.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Teach.GetTeachingLastProcess
{
    [Portal(ProtalName = "getTeachingLastProcess")]
    public class GetTeachingLastProcessResp: IRespBase
    {
        /// <summary>
        /// 教学过程列表
        /// </summary>
        public List<MarkPageInfoList> markPageInfoList { get; set; }

        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// Has the same shape as SubmitTeachingProcess.MarkPageInfoList but is a separate type in
    /// another namespace, so values move between the two only by copying each field.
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
        /// 上课资料包ID
        /// </summary>
        public string prepareLogId { get; set; }

        /// <summary>
        /// 教师ID
        /// </summary>
        public string teacherId { get; set; }
    }

}
