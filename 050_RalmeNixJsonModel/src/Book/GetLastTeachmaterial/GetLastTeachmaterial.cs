/*
 * Request and response models for the getLastTeachmaterial portal. The request sends the teacher
 * id and a needCloud flag as strings, and the response returns the books as an
 * ObservableCollection of BookInfo with the total count as a string.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.Book.GetLastTeachmaterial
{
    using GetAllBookList;

    #region request info

    /// <summary>
    /// 获取所有已选用的课本请求
    /// </summary>
    [Portal(ProtalName = "getLastTeachmaterial")]
    public class GetLastTeachmaterialReq : IReqBase
    {
        public string teacherId { get; set; }
        public string needCloud { get; set; }
    }

    #endregion
    #region response info
    /// <summary>
    /// 获取所有已选用的课本反馈
    /// </summary>
    [Portal(ProtalName = "getLastTeachmaterial")]
    public class GetLastTeachmaterialRsp : IRespBase
    {
        public ObservableCollection<BookInfo> bookList { get; set; }
        public string totalNum { get; set; }
        public ServerResult serverResult { get; set; }
    }

    #endregion
}
