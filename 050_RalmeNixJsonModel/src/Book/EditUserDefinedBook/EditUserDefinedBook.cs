/*
 * Request and response models for the editUserDefinedBook portal. The request sends a whole
 * BookInfo, imported from the GetAllBookList namespace, and the response returns the server result
 * along with the content number, new content id and update time as strings.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.Book.EditUserDefinedBook
{
    using GetAllBookList;

    #region request info

    /// <summary>
    /// 编辑自定义课本请求
    /// </summary>
    [Portal(ProtalName = "editUserDefinedBook")]
    public class EditUserDefinedBookReq : IReqBase
    {
        public BookInfo book { get; set; }
    }
    
    #endregion
    #region response info

    /// <summary>
    /// 编辑自定义课本反馈
    /// </summary>
    [Portal(ProtalName = "editUserDefinedBook")]
    public class EditUserDefinedBookResp : IRespBase
    {
        public string contentNo { get; set; }
        public string newContentId { get; set; }
        public ServerResult serverResult { get; set; }
        public string updateTime { get; set; }
    }
    #endregion
}
