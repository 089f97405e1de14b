/*
 * Forwards user database initialization with the given path and version to SQLiteHelper.InitDB and
 * returns its success flag unchanged.
 */
using RalmeNix.DBCommon;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    internal class UserDataBaseBiz
    {
        #region 用户数据库方法

        /// <summary>
        /// 初始化数据库连接方法
        /// </summary>
        /// <param name="dbPath">数据库地址</param>
        /// <param name="dbVersion">数据库文件版本</param>
        /// <returns></returns>
        internal static bool InitUserDB(string dbPath, string dbVersion)
        {
            return SQLiteHelper.InitDB(dbPath, dbVersion);
        }

        #endregion
    }
}
