using RalmeNix.DBCommon.BookRef;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    /// <summary>
    /// 备课记录内书页引用关系缓存
    /// </summary>
    internal class BookRefCache
    {
        /// <summary>
        /// 保存书页引用
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="prepareLogId"></param>
        internal void SaveBookRef(string bookId, string prepareLogId)
        {
            // Every call creates a new BookRefAccess, so this class holds no state.
            new BookRefAccess().SaveBookRef(bookId, prepareLogId);
        }

        /// <summary>
        /// 获取备课记录所属的书ID
        /// </summary>
        /// <param name="prepareLogId"></param>
        /// <returns></returns>
        internal string GetBookId(string prepareLogId)
        {
            return new BookRefAccess().GetBookId(prepareLogId);
        }

        /// <summary>
        /// 删除书页引用
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="prepareLogId"></param>
        internal void DeleteBookRef(string bookId, string prepareLogId)
        {
            new BookRefAccess().DeleteBookRef(bookId, prepareLogId);
        }
    }
}
