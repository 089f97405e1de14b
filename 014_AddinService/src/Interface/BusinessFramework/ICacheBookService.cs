/*
 * Declares the local cache for book pages, page XML, hotspot files and whole-book page lists. Most
 * updates take a book id plus a PageInfo or remote path and a local path.
 */
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Book.GetBookAllPage;

namespace AddinService.Interface.BusinessFramework
{
    public interface ICacheBookService
    {
        /// <summary>
        /// The ref overload lets the implementation update the caller's GetBookAllPageResp in
        /// place; the overload below takes no response.
        /// </summary>
        void UpdateBookPageCache(string bookId, PageInfo pageInfo, string localPath, ref GetBookAllPageResp getBookAllPageResp);

        void UpdateBookPageCache(string bookId, PageInfo pageInfo, string localPath);

        void UpdateBookXmlCache(string bookId, PageInfo pageInfo, string localPath);

        void UpdateBookHotFileCache(string bookId, string remotePath, string localPath);

        /// <summary>
        /// Takes the request and the fresh server response, and returns the cached copy through
        /// dbCache.
        /// </summary>
        void CheckUpdate(string bookId, GetBookAllPageReq req, GetBookAllPageResp bookAllPage, out GetBookAllPageResp dbCache);

        string GetEpubLocalPath(string localFtp);

        string BookPagePartion { get; }

        void CacheMageFile(string bookId, string md5Code, string localPath, string serverUri);

        /// <summary>
        /// Returns the cached response and the path of its JSON file. UpdateBookAllPageResp takes
        /// that same pair back to write it.
        /// </summary>
        bool GetBookAllPageInfo(string bookId, out string jsonPath, out GetBookAllPageResp getBookAllPageResp);

        void UpdateBookAllPageResp(GetBookAllPageResp getBookAllPageResp, string jsonPath);

        void UpdateBookXmlCache(string bookId, PageInfo pageInfo, string localPath, ref GetBookAllPageResp getBookAllPageResp);

        string GetM5DCode(string bookId, string path);
    }
}
