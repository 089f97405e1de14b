/*
 * Request and response models for the selectBookList portal. The request sends one user id, a list
 * of book ids and a priority type string, and the response returns only the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Book.SelectBookList
{
    #region request info

    /// <summary>
    ///课本选用请求
    /// </summary>
    [Portal(ProtalName = "selectBookList")]
    public class SelectBookListReq : IReqBase
    {
        /// <summary>
        /// 用户编号
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 课本编号列表
        /// </summary>
        public List<String> bookIdList { get; set; }
        /// <summary>
        /// 课本选用类型(0:最优先   10:次优先   20:第三优先)
        /// </summary>
        public string type { get; set; }
    }

    #endregion
    #region response info


    /// <summary>
    /// 课本选用反馈
    /// </summary>
    [Portal(ProtalName = "selectBookList")]
    public class SelectBookListRsp : IRespBase
    {
        public ServerResult serverResult { get; set; }

    }
    #endregion
}
