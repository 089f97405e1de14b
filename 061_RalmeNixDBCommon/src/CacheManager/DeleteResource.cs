/*
 * Declared through SQLiteFunctionAttribute as a three-argument scalar function named
 * DeleteResource, callable from SQL as DeleteResource(account, resourceId, subContentType). Invoke
 * repeats the core of CacheAccess.DeleteResource. It deletes the T_RESOURCE row, gathers and
 * deletes the resource's T_FILEREF rows, then deletes T_FILE rows for md5 codes no remaining
 * reference names. It does no book cleanup and deletes no files from disk, only database rows.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace RalmeNix.DBCommon.CacheManager
{
    /// <summary>
    /// 删除函数
    /// </summary>
    [SQLiteFunction(Arguments = 3,Name = "DeleteResource",FuncType = FunctionType.Scalar)]
    public class DeleteResource : SQLiteFunction
    {
        /// <summary>
        /// 削除资源
        /// </summary>
        /// <param name="args">变化参数</param>
        /// <returns>削除结果</returns>
        public override object Invoke(object[] args)
        {
            // Arguments arrive in SQL call order: account, resource id, sub-content type. Each is
            // turned into text with ToString.
            string userAccount = args[0].ToString();
            string resourceId = args[1].ToString();
            string subContentType = args[2].ToString();



            StringBuilder sqlDelFile = new StringBuilder();
            sqlDelFile.Append("DELETE  FROM T_RESOURCE ");
            sqlDelFile.Append(" WHERE UserAccoount=@in_UserAccoount AND ResourceId = @in_ResourceId AND SubContentType=@in_SubContentType");
            SQLiteParameter[] param = {	
                                           new SQLiteParameter("@in_UserAccoount",userAccount),
                                           new SQLiteParameter("@in_ResourceId",resourceId), 
			                               new SQLiteParameter("@in_SubContentType",subContentType)	
						              };
            // The resource row is removed first; the md5 lookups below do not read T_RESOURCE.
            SQLiteHelper.ExecuteSql(sqlDelFile.ToString(), param);//执行删除SQL

            List<string> md5Codes = new List<string>();

            StringBuilder sqlFile = new StringBuilder();
            sqlFile.Append("SELECT Md5Code FROM T_FILEREF ");
            sqlFile.Append(@" WHERE  ResourceId = @in_ResourceId AND SubContentType=@in_SubContentType ");
            SQLiteParameter[] paraFile = {	
			                               new SQLiteParameter("@in_ResourceId",resourceId),	
                                            new SQLiteParameter("@in_SubContentType",subContentType)
						              };
            using (System.Data.DataSet ds = SQLiteHelper.Query(sqlFile.ToString(), paraFile))
            {
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Every referenced md5 is gathered so each file of the resource is checked for removal.
                    for (int r = 0; r < ds.Tables[0].Rows.Count; r++)
                    {
                        string md5 = ObjectConvertHelper.GetString(ds.Tables[0].Rows[r]["Md5Code"]);
                        // Unlike CacheAccess.DeleteResource, codes are de-duplicated here, so each
                        // md5 is counted and deleted at most once.
                        if (!string.IsNullOrEmpty(md5) && !md5Codes.Contains(md5))
                        {
                            md5Codes.Add(md5);
                        }
                    }
                }
            }


            StringBuilder sqlDelFile2 = new StringBuilder();
            sqlDelFile2.Append("DELETE  FROM T_FILEREF ");
            sqlDelFile2.Append(" WHERE  ResourceId = @in_ResourceId AND SubContentType=@in_SubContentType");
            SQLiteParameter[] param2 = {	
			                               new SQLiteParameter("@in_ResourceId",resourceId),	
                                           new SQLiteParameter("@in_SubContentType",subContentType)
						              };
            // The resource's own links are removed before counting, so the count sees only
            // references held by other resources.
            SQLiteHelper.ExecuteSql(sqlDelFile2.ToString(), param2);

            // One remaining-reference query is built per collected md5, and all of them are sent
            // in a single SQLiteHelper.Query call.
            Dictionary<HashSet<string>, SQLiteParameter[]> dicSQL = new Dictionary<HashSet<string>, SQLiteParameter[]>();
            foreach (string md5 in md5Codes)
            {
                StringBuilder sql2 = new StringBuilder();
                sql2.Append("SELECT Md5Code FROM T_FILEREF ");
                sql2.Append(" WHERE Md5Code = @in_Md5Code");
                SQLiteParameter[] parms = {
                                           new SQLiteParameter("@in_Md5Code",md5)	
                                      };
                HashSet<string> hashSql2 = new HashSet<string> { sql2.ToString() };
                dicSQL.Add(hashSql2, parms);
            }
            List<string> refMd5CodeList = new List<string>();
            List<System.Data.DataSet> delSqlResult = SQLiteHelper.Query(dicSQL);
            if (delSqlResult != null)
            {
                foreach (System.Data.DataSet ds in delSqlResult)
                {
                    if (ds.Tables.Count>0)
                    {
                        for (int r = 0; r < ds.Tables[0].Rows.Count; r++)
                        {
                            string md5 = ObjectConvertHelper.GetString(ds.Tables[0].Rows[r]["Md5Code"]);
                            if (!string.IsNullOrEmpty(md5))
                            {
                                refMd5CodeList.Add(md5);
                            }
                        }
                    }
                    ds.Dispose();
                }
            }
            Dictionary<HashSet<string>, SQLiteParameter[]> dicDelSQL = new Dictionary<HashSet<string>, SQLiteParameter[]>();

            // An md5 is deleted only when the remaining-reference list has no match. For example,
            // collected [A, B] with B still linked elsewhere leaves only A to delete.
            var md5RefStates = from md51 in md5Codes
                        select
                            new
                            {
                                md51,
                                isZero = refMd5CodeList.All(md52 => md51 != md52)
                            };
            var md5CodeDel = md5RefStates.Where(x => x.isZero == true).Select(x => x.md51).ToList<string>();
            foreach (string md5 in md5CodeDel)
            {
                StringBuilder sqlMd5 = new StringBuilder();
                sqlMd5.Append("DELETE  FROM T_FILE ");
                sqlMd5.Append(" WHERE Md5Code = @in_Md5Code");
                SQLiteParameter[] parms = {
                                           new SQLiteParameter("@in_Md5Code",md5)	
                                      };
                HashSet<string> hashSql2 = new HashSet<string> { sqlMd5.ToString() };
                dicDelSQL.Add(hashSql2, parms);
            }
            // Only T_FILE rows are deleted here. LocalPath is never read, so no file on disk is
            // removed by this function.
            SQLiteHelper.ExecuteSqlTran(dicDelSQL);
            // Returns null, so the SQL call carries no value and is used for its side effects.
            return null;
        }
    }
}
