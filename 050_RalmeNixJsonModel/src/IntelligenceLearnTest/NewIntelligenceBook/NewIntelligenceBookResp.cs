using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.IntelligenceLearnTest.NewIntelligenceBook
{
    /// <summary>
    /// 新建智能教辅响应包
    /// </summary>
    [Portal(ProtalName = "newIntelligenceBook")]
    public class NewIntelligenceBookResp : IRespBase
    {
        /// <summary>
        /// 新建专题id
        /// </summary>
        public string themeId { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        public string versionNum { get; set; }

        /// <summary>
        /// 目录信息
        /// </summary>
        public BookInfo bookCatalog { get; set; }

        /// <summary>
        /// 创建者姓名
        /// </summary>
        public string creatorName { get; set; }

        /// <summary>
        /// 响应体序列
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
