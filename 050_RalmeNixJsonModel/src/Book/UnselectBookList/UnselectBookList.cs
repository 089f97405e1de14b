/*
 * Request and response models for the unselectBookList portal. Its request has the same book id
 * list and user id as selectBookList's but no type field, and the response returns only the server
 * result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Book.UnselectBookList
{
    #region request info

    /// <summary>
    ///课本取消选用请求
    /// </summary>
    [Portal(ProtalName = "unselectBookList")]
    public class UnselectBookListReq : IReqBase
    {
        /// <summary>
        /// 课本编号列表
        /// </summary>
        public List<String> bookIdList { get; set; }
        /// <summary>
        /// 用户编号
        /// </summary>
        public string userId { get; set; }
    }

    #endregion
    #region response info


    /// <summary>
    /// 课本取消选用反馈
    /// </summary>
    [Portal(ProtalName = "unselectBookList")]
    public class UnselectBookListRsp : IRespBase
    {
        public ServerResult serverResult { get; set; }

    }
    #endregion
}
