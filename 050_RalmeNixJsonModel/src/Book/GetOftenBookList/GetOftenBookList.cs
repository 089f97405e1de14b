/*
 * Request and response models for the getOftenBookList portal. The request asks for a number of
 * frequently used books, passed as a string, and the response returns them as a List of BookInfo
 * alongside the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Book.GetOftenBookList
{
    using GetAllBookList;

    #region request info

    /// <summary>
    /// 获取常用课本请求
    /// </summary>
    [Portal(ProtalName = "getOftenBookList")]
    public class GetOftenBookListReq : IReqBase
    {
        /// <summary>
        /// 获取常用课本的条数
        /// </summary>
        public string number { get; set; }
    }

    #endregion
    #region response info

    /// <summary>
    /// 获取常用课本反馈
    /// </summary>
    [Portal(ProtalName = "getOftenBookList")]
    public class GetOftenBookListResp : IRespBase
    {
        /// <summary>
        /// 常用课本列表
        /// </summary>
        public List<BookInfo> oftenBookList { get; set; }
        public ServerResult serverResult { get; set; }
    }
    #endregion

}
