/*
 * Thin wrapper over FileRefAccess for file references keyed by resource id, sub-content type and
 * partition info; each method creates a new access object and forwards its arguments unchanged.
 */
using RalmeNix.DBCommon.FileRef;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    /// <summary>
    /// 文件引用、缓存
    /// </summary>
    internal class FileRefCache
    {
        /// <summary>
        /// 保存文件引用
        /// </summary>
        /// <param name="md5Code"></param>
        internal void SaveFileRef(string resourceId, string subContentType, string md5Code, string partionInfo)
        {
            // Stores the md5 code that this resource and sub-content type refer to, under the
            // given partition info.
            new FileRefAccess().SaveFileRef(resourceId, subContentType, md5Code, partionInfo);
        }

        /// <summary>
        /// 获取文件引用Md5Code
        /// </summary>
        internal string GetRefFileMd5Code(string resourceId, string subContentType, string partionInfo)
        {
            return new FileRefAccess().GetRefFileMd5Code(resourceId, subContentType, partionInfo);
        }

        /// <summary>
        /// 删除文件引用
        /// </summary>
        /// <param name="resourceId"></param>
        internal void DeleteFile(string resourceId, string subContentType, string partionInfo)
        {
            new FileRefAccess().DeleteFile(resourceId, subContentType, partionInfo);
        }
    }
}
