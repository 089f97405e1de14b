/*
 * Returns the catalog as a single BookInfo, the same type used for each item in the getAllBookList
 * response.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Book.GetBookCatalogList
{
    [Portal(ProtalName="getBookCatalogList")]
    public class GetBookCatalogListRsp : IRespBase
    {
        public Book.GetAllBookList.BookInfo bookCatalog { get; set; }
        public ServerResult serverResult { get; set; }
    }
}
