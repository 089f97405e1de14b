/*
 * Saves, lists and clears per-user mappings from old to new resource ids in the SQLite table
 * T_RESOURCEIDRELATION, with IdRelationItem holding each pair. Every method is scoped by the user
 * account, so clearing one account leaves the rows of other accounts intact.
 */
using MelroRex.LaunchUtils;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace RalmeNix.DBCommon.BuninessQueue
{
    public class ResourceIdRelationAccess
    {
        /// <summary>
        /// 保存ID的对应关系
        /// </summary>
        internal void Add(IdRelationItem idRelationItem,string userAccount) {
            // An empty old id or account means nothing is saved, but an empty NewResourceId is
            // still stored.
            if (string.IsNullOrEmpty(idRelationItem.OldResourceId)||string.IsNullOrEmpty(userAccount))
            {
                return;
            }
            StringBuilder sqlBuilder = new StringBuilder();
            // OR IGNORE makes SQLite skip a row that breaks a table constraint instead of failing,
            // so an existing mapping is kept rather than overwritten.
            sqlBuilder.Append("INSERT OR IGNORE INTO T_RESOURCEIDRELATION( OldResourceId,NewResourceId,UserAccoount) VALUES (@in_OldResourceId,@in_NewResourceId,@in_UserAccoount);");

            SQLiteParameter[] parameters = {
					new SQLiteParameter("@in_OldResourceId", idRelationItem.OldResourceId),
                    new SQLiteParameter("@in_NewResourceId", idRelationItem.NewResourceId),
                    new SQLiteParameter("@in_UserAccoount", userAccount)
					};


            SQLiteHelper.ExecuteSql(sqlBuilder.ToString(), parameters);
        }

        /// <summary>
        /// 清空表
        /// </summary>
        /// <param name="userAccount"></param>
        internal void Clear(string userAccount)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            // Deletes only this account's rows, not the whole table.
            sqlBuilder.Append("DELETE FROM  T_RESOURCEIDRELATION WHERE UserAccoount=@in_UserAccoount");

            SQLiteParameter[] parameters = {
					new SQLiteParameter("@in_UserAccoount", userAccount)
				};

            SQLiteHelper.ExecuteSql(sqlBuilder.ToString(), parameters);
        }
        /// <summary>
        /// 获取IDS
        /// </summary>
        /// <param name="userAccoount"></param>
        /// <returns></returns>
        internal IList<IdRelationItem> GetList(string userAccoount)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select * FROM T_RESOURCEIDRELATION Where UserAccoount = @in_UserAccoount");

            SQLiteParameter[] parameters = {
                    new SQLiteParameter("@in_UserAccoount", userAccoount) };



            using (DataSet dataSet = SQLiteHelper.Query(sqlBuilder.ToString(), parameters))
            {
                // Null only when no table comes back. Otherwise the first table's rows are mapped
                // to IdRelationItem objects.
                if (dataSet.Tables.Count > 0)
                {
                    return dataSet.DataSetToEntityList<IdRelationItem>(0);
                }
            }

            return null;
        }


    }
}
