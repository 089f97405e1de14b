using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.IntelligenceLearnTest.NewIntelligenceBook
{
    /// <summary>
    /// 新建智能教辅请求包
    /// </summary>
    [Portal(ProtalName = "newIntelligenceBook")]
    public class NewIntelligenceBookReq : IReqBase
    {
        /// <summary>
        /// 智能教辅id
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 教师类型：teacher-教师；assistant-教研员
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 地点id
        /// assistant类型时，必传地点id
        /// </summary>
        public string orgId { get; set; }
    }
}
