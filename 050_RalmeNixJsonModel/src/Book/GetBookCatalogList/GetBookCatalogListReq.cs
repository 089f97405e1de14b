/*
 * Requests one textbook's catalog by bookId; its Portal tag turns caching on with the search-list
 * cache type, as the book-list request does.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Book.GetBookCatalogList
{
    [Portal(ProtalName = "getBookCatalogList", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class GetBookCatalogListReq : IReqBase
    {
        /// <summary>
        /// 教材Id
        /// </summary>
        public string bookId { get; set; }
    }
}
