/*
 * Response body for getAllBookList: BookInfo items for the requested page, the total count as a
 * string, and the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Book.GetAllBookList
{
    [Portal(ProtalName = "getAllBookList")]
    public class GetAllBookListRsp : IRespBase
    {

        public string totalNum { get; set; }
        /// <summary>
        /// 书列表
        /// </summary>
        public List<BookInfo> bookList { get; set; }

        public ServerResult serverResult { get; set; }
    }
}
