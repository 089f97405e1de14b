/*
 * Request and response models for the deleteUserDefinedBook portal; the request names a single
 * book by bookId and the response returns only the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.Book.DeleteUserDefinedBook
{
    #region request info

    /// <summary>
    ///删除自定义课本请求
    /// </summary>
    [Portal(ProtalName = "deleteUserDefinedBook")]
    public class DeleteUserDefinedBookReq : IReqBase
    {
        /// <summary>
        /// 自定义课本课本编号
        /// </summary>
        public string bookId { get; set; }
    }

    #endregion
    #region response info


    /// <summary>
    /// 删除自定义课本反馈
    /// </summary>
    [Portal(ProtalName = "deleteUserDefinedBook")]
    public class DeleteUserDefinedBookRsp : IRespBase
    {
        public ServerResult serverResult { get; set; }

    }
    #endregion

}
