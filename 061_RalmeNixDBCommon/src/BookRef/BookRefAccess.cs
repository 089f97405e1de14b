/*
 * Keeps links between a prepare log id and a book id in the SQLite table T_BOOKREF, using
 * SQLiteHelper for every statement. SaveBookRef writes a pair, GetBookId reads the book back for a
 * prepare log, and DeleteBookRef removes one exact pair. The class holds no state, so its methods
 * can be called in any order, and each builds its own parameterized SQL.
 */
using RalmeNix.DBCommon;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Data.Common;

namespace RalmeNix.DBCommon.BookRef
{
    class BookRefAccess
    {
        /// <summary>
        /// 保存书的引用关系
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="prepareLogId"></param>
        internal void SaveBookRef(string bookId, string prepareLogId)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            // REPLACE makes SQLite delete any row that clashes with the new one on a unique key
            // before inserting, so saving the same pair again does not fail.
            sqlBuilder.Append("REPLACE INTO T_BOOKREF(");
            sqlBuilder.Append("PrepareLogId,BookId");
            sqlBuilder.Append(")");
            sqlBuilder.Append(" VALUES (");
            sqlBuilder.Append("@in_PrepareLogId,@in_BookId");
            sqlBuilder.Append(")");

            SQLiteParameter[] parameters = {
					new SQLiteParameter("@in_PrepareLogId", prepareLogId) ,
                    new SQLiteParameter("@in_BookId", bookId)
					};

            // Ids are bound as given, and nothing in this method checks them for null or empty.
            SQLiteHelper.ExecuteSql(sqlBuilder.ToString(), parameters);
        }

        /// <summary>
        /// 获取书籍Id
        /// </summary>
        /// <param name="prepareLogId"></param>
        /// <returns></returns>
        internal string GetBookId(string prepareLogId)
        {
            List<String> list = new List<string>();

            // A null or empty id is logged as an error and yields null without touching the
            // database.
            if (string.IsNullOrEmpty(prepareLogId))
            {

                Log.Write(Log.LogType.Error, "GetBookId is empty", "", "");
                return null;
            }
            StringBuilder sqlBuilder = new StringBuilder();

            sqlBuilder.Append("SELECT * FROM T_BOOKREF ");
            sqlBuilder.Append(" WHERE PrepareLogId = @in_PrepareLogId ");

            SQLiteParameter[] parameters = {
					new SQLiteParameter("@in_PrepareLogId",prepareLogId )	};


            try
            {

                using (DbDataReader dataReader = SQLiteHelper.ExecuteReader(sqlBuilder.ToString(), parameters))
                {
                    // Every matching row is collected, but only the first is returned. With no
                    // ORDER BY, the first row is whichever one SQLite yields first.
                    while (dataReader != null && dataReader.Read())
                    {

                        String bookId = ObjectConvertHelper.GetString(dataReader["BookId"]);
                        list.Add(bookId);
                    }
                    if (dataReader != null)
                    {
                        dataReader.Close();
                        dataReader.Dispose();
                    }

                }
                if (list.Any())
                {
                    return list[0];
                }

                // Null when no row matches. The catch below also turns any query or read failure
                // into a logged error and null, so callers cannot tell the two cases apart.
                return null;

            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "", "");
                return null;
            }
        }



        /// <summary>
        /// 删除书的引用关系
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="prepareLogId"></param>
        internal void  DeleteBookRef(string bookId, string prepareLogId){
            // If either id is null or empty the method returns silently, so it never deletes by
            // only one of the two columns.
            if (string.IsNullOrEmpty(bookId)||string.IsNullOrEmpty(prepareLogId))
            {
                return;
            }
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("DELETE FROM T_BOOKREF ");
            sqlBuilder.Append(" WHERE PrepareLogId = @in_PrepareLogId AND BookId = @in_BookId");

            SQLiteParameter[] parameters = {
					new SQLiteParameter("@in_PrepareLogId", prepareLogId) ,
                    new SQLiteParameter("@in_BookId", bookId)
					};

            SQLiteHelper.ExecuteSql(sqlBuilder.ToString(), parameters);
        }

    }
}
