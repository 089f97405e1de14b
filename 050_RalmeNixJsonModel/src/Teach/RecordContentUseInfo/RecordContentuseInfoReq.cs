using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Teach.RecordContentUseInfo
{
    /// <summary>
    /// Logs one use of a resource. useNum means a different kind of id depending on the use, as
    /// listed below.
    /// </summary>
    [Portal(ProtalName = "recordContentUseInfo")]
    public class RecordContentuseInfoReq : IReqBase
    {
        ///<summary>
        /// 资源编码
        /// 
        ///</summary>
        public string contentNo { get; set; }

        ///<summary>
        /// 使用目的
        /// 
        ///</summary>
        public string useType { get; set; }

        ///<summary>
        /// 使用编号ID
        /// activeID 1 activityID
        /// （教案、课件、课例编号ID）2 brageId3 subjectId4 prepareLogId 5 contentId
        /// </summary>
        public string useNum { get; set; }
        /// <summary>
        /// Sent alongside useType and useNum as a separate string field.
        /// </summary>
        public string type { get; set; }
    }
}
