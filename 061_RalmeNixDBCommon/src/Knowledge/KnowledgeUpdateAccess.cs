/*
 * Keeps one last-update time string per portal in the SQLite table T_KNOWLEDGEUPADATE.
 * SaveUptateTime writes it with a parameterized REPLACE, and GetLastKnowledgeUpdaeTime reads it
 * back. The read returns an empty string when the portal is empty, when no row exists or when the
 * read fails.
 */
using System;
using System.Linq;
using System.Text;

namespace RalmeNix.DBCommon.Knowledge
{
    class KnowledgeUpdateAccess
    {
        /// <summary>
        /// 保存知识点数据最后更新时间
        /// </summary>
        /// <param name="portal">平台</param>
        /// <param name="updateTime"></param>
        internal void SaveUptateTime(string portal, string updateTime)
        {
            // Both portal and updateTime must be non-empty; otherwise the call is ignored and any
            // stored time stays as it was.
            if (string.IsNullOrEmpty(portal))
            {
                return;
            }

            if (string.IsNullOrEmpty(updateTime))
            {
                return;
            }

            StringBuilder strSqlBuilder = new StringBuilder();
            // With REPLACE, a row that conflicts on a unique or primary key is deleted before the
            // insert, so repeated saves on such a key update the row rather than fail.
            strSqlBuilder.Append("REPLACE INTO T_KNOWLEDGEUPADATE(");
            strSqlBuilder.Append("Portal,UPDATETIME");
            strSqlBuilder.Append(")");
            strSqlBuilder.Append(" VALUES (");
            strSqlBuilder.Append("@in_Portal,@in_UPDATETIME");
            strSqlBuilder.Append(")");

            System.Data.SQLite.SQLiteParameter[] parameters = new System.Data.SQLite.SQLiteParameter[2];
            parameters[0] = new System.Data.SQLite.SQLiteParameter("@in_Portal", portal);
            parameters[1] = new System.Data.SQLite.SQLiteParameter("@in_UPDATETIME", updateTime);

            // The time text is stored exactly as given; its format is not checked.
            SQLiteHelper.ExecuteSql(strSqlBuilder.ToString(), parameters);
        }

        /// <summary>
        /// 获得知识点数据最后更新时间
        /// </summary>
        /// <param name="portal">平台</param>
        /// <returns></returns>
        internal string GetLastKnowledgeUpdaeTime(string portal)
        {
            if (string.IsNullOrEmpty(portal))
            {
                return string.Empty;
            }

            StringBuilder strSqlBuilder = new StringBuilder();
            strSqlBuilder.Append("SELECT * FROM T_KNOWLEDGEUPADATE ");
            strSqlBuilder.Append(" WHERE Portal=@in_Portal");

            System.Data.SQLite.SQLiteParameter[] parameters = new System.Data.SQLite.SQLiteParameter[1];
            parameters[0] = new System.Data.SQLite.SQLiteParameter("@in_Portal", portal);

            string lastUpdateTime = string.Empty;
            try
            {
                using(System.Data.Common.DbDataReader dataReader =  SQLiteHelper.ExecuteReader(strSqlBuilder.ToString(), parameters))
                {
                    // If several rows match, each one overwrites lastUpdateTime, so the last row
                    // read wins.
                    while (null != dataReader && dataReader.Read())
                    {
                        lastUpdateTime = ObjectConvertHelper.GetString(dataReader["UPDATETIME"]);
                    }

                    if (null != dataReader)
                    {
                        dataReader.Close();
                        dataReader.Dispose();
                    }
                }

                return lastUpdateTime;
            }
            catch (Exception)
            {
            }

            // Exceptions are caught without logging, so the caller gets an empty string or a value
            // already read and cannot tell a failure from a missing row.
            return lastUpdateTime;
        }
    }
}
