/*
 * Reads and prunes a local SQLite cache of lesson-preparation resources, working over the tables
 * T_RESOURCE, T_BOOKREF, T_FILEREF and T_FILE. The lookup methods build one parameterised query
 * per input key and send them all in one call through SQLiteHelper.Query. They then flatten the
 * first table of each returned DataSet into a list. GetResourceSurvey selects resources by
 * account, sync count, last-access window and cache type, using the WHERE fragment built by
 * GetDurationSql. Deletion runs from DeleteResource down to DeleteSelf: resource rows go first,
 * then file references, and a T_FILE row and its disk file are removed only once no T_FILEREF row
 * still names that md5.
 */
using RalmeNix.DBCommon.Resource;
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Enum;
using System.Data.Common;
using System.Data.SQLite;
using RalmeNix.JsonModel.Public.Enum;
namespace RalmeNix.DBCommon.CacheManager
{
    /// <summary>
    /// 缓存访问实体
    /// </summary>
    class CacheAccess
    {
        /// <summary>
        /// 获取绘本资源id信息
        /// </summary>
        /// <param name="resourcePrimaryKeys">备课资源标识</param>
        /// <returns>资源id集合</returns>
        internal List<ResourcePrimaryKey> GetBookInfoList(List<ResourcePrimaryKey> resourcePrimaryKeys)
        {
            // Each query gets a new HashSet as its key. HashSet does not override Equals or
            // GetHashCode, so keys compare by reference. Two inputs with the same ResourceId
            // therefore add two separate entries instead of making Add throw.
            Dictionary<HashSet<string>, SQLiteParameter[]> dicSQL = new Dictionary<HashSet<string>, SQLiteParameter[]>();
            // Tracks book ids already emitted, so a book linked from several prepare logs appears
            // once. For example, logs L1 and L2 both pointing at book B1 yield a single B1 key.
            Dictionary<string, ResourcePrimaryKey> dicBookId = new Dictionary<string, ResourcePrimaryKey>();
            List<ResourcePrimaryKey> bookResourcePrimaryKeys = new List<ResourcePrimaryKey>();
            foreach (ResourcePrimaryKey item in resourcePrimaryKeys)
            {
                StringBuilder sqlDelFile = new StringBuilder();
                sqlDelFile.Append("SELECT DISTINCT BookId FROM T_BOOKREF ");
                sqlDelFile.Append(" WHERE PrepareLogId = @in_PrepareLogId");
                SQLiteParameter[] param = {
                                           new SQLiteParameter("@in_PrepareLogId",item.ResourceId)	
                                      };
                HashSet<string> hashSql = new HashSet<string> { sqlDelFile.ToString() };
                dicSQL.Add(hashSql, param);
            }
            // All per-key queries go out in one call. A null result is treated as no rows, and the
            // method then returns an empty list.
            List<DataSet> delSqlResult = SQLiteHelper.Query(dicSQL);
            if (delSqlResult != null)
            {
                foreach (DataSet ds in delSqlResult)
                {
                    // Only the first table of each DataSet is read; any further tables are
                    // ignored.
                    if (ds.Tables.Count > 0)
                    {
                        for (int r = 0; r < ds.Tables[0].Rows.Count; r++)
                        {
                            string bookId = ObjectConvertHelper.GetString(ds.Tables[0].Rows[r]["BookId"]);
                            // Every key built here is tagged with the Book sub-content type. Of
                            // the input keys, only ResourceId is used, matched against
                            // PrepareLogId.
                            ResourcePrimaryKey primaryKey = new ResourcePrimaryKey()
                            {
                                SubContentType = EnumUtils.EnumToString(SubContentTypeEnum.Book),
                                ResourceId = bookId
                            };
                            if (!dicBookId.ContainsKey(bookId))
                            {
                                dicBookId.Add(bookId, primaryKey);
                                bookResourcePrimaryKeys.Add(primaryKey);
                            }
                        }
                    }
                    // Each DataSet is disposed as soon as its rows are read, whether or not it
                    // held a table.
                    ds.Dispose();
                }
            }
            dicBookId.Clear();
            return bookResourcePrimaryKeys;
        }
        /// <summary>
        /// 获取资源关联文件
        /// </summary>
        /// <param name="resourcePrimaryKeys">备课资源标识</param>
        /// <returns>资源id集合</returns>
        internal List<string> GetResourceFileList(List<ResourcePrimaryKey> resourcePrimaryKeys)
        {
            Dictionary<HashSet<string>, SQLiteParameter[]> dicSQL = new Dictionary<HashSet<string>, SQLiteParameter[]>();
            List<string> md5Codes = new List<string>();
            // Each query matches both ResourceId and SubContentType, because one id can be stored
            // under several sub-content types, as DeleteResource shows for TXT and PNG.
            foreach (ResourcePrimaryKey item in resourcePrimaryKeys)
            {
                StringBuilder sqlDelFile = new StringBuilder();
                sqlDelFile.Append("SELECT  Md5Code FROM T_FILEREF ");
                sqlDelFile.Append(" WHERE  ResourceId = @in_ResourceId AND SubContentType=@in_SubContentType");
                SQLiteParameter[] param = {
                                           new SQLiteParameter("@in_ResourceId",item.ResourceId), 	
                                           new SQLiteParameter("@in_SubContentType",item.SubContentType)
                                      };
                HashSet<string> hashSql = new HashSet<string> { sqlDelFile.ToString() };
                dicSQL.Add(hashSql, param);
            }
            // Md5 codes are not de-duplicated here. A file referenced twice, or by two of the
            // keys, appears once per reference.
            List<DataSet> delSqlResult = SQLiteHelper.Query(dicSQL);
            if (delSqlResult != null)
            {
                foreach (DataSet ds in delSqlResult)
                {
                    if (ds.Tables.Count > 0)
                    {
                        for (int r = 0; r < ds.Tables[0].Rows.Count; r++)
                        {
                            string bookId = ObjectConvertHelper.GetString(ds.Tables[0].Rows[r]["Md5Code"]);
                            md5Codes.Add(bookId);
                        }
                    }
                    ds.Dispose();
                }
            }
            return md5Codes;
        }
        /// <summary>
        /// 通过md5值获取文件大小
        /// </summary>
        /// <param name="md5List">md5码</param>
        /// <returns>文件大小</returns>
        internal List<string> GetResourceFileSizesByKB(List<string> md5List)
        {
            Dictionary<HashSet<string>, SQLiteParameter[]> dicSQL = new Dictionary<HashSet<string>, SQLiteParameter[]>();
            List<string> sizes = new List<string>();
            // One Size lookup is made per md5. Duplicate md5 values in the input each produce
            // their own query and their own result rows.
            foreach (string md5 in md5List)
            {
                StringBuilder sqlDelFile = new StringBuilder();
                sqlDelFile.Append("SELECT  Size FROM T_FILE ");
                sqlDelFile.Append(" WHERE  Md5Code = @in_Md5Code");
                SQLiteParameter[] param = {
                                           new SQLiteParameter("@in_Md5Code",md5) 	
                                      };
                HashSet<string> hashSql = new HashSet<string> { sqlDelFile.ToString() };
                dicSQL.Add(hashSql, param);
            }
            // Sizes are appended in the order the result sets come back, one per matching T_FILE
            // row. An md5 with no row adds nothing, so the returned list can be shorter than
            // md5List and its positions need not line up with it.
            List<DataSet> delSqlResult = SQLiteHelper.Query(dicSQL);
            if (delSqlResult != null)
            {
                foreach (DataSet ds in delSqlResult)
                {
                    if (ds.Tables.Count > 0)
                    {
                        for (int r = 0; r < ds.Tables[0].Rows.Count; r++)
                        {
                            // Size is returned as the string form of the stored value. No
                            // conversion or numeric parsing happens here.
                            string size = ObjectConvertHelper.GetString(ds.Tables[0].Rows[r]["Size"]);
                            sizes.Add(size);
                        }
                    }
                    ds.Dispose();
                }
            }
            return sizes;
        }
        /// <summary>
        /// 获取资源id信息
        /// </summary>
        /// <param name="userAccount">用户帐号</param>
        /// <param name="managedCacheType">管理缓存类型</param>
        /// <param name="durationEnum">未使用的时间长度</param>
        /// <returns>符合条件的资源标识集合</returns>
        internal List<ResourcePrimaryKey> GetResourceSurvey(string userAccount, ManagedCacheType managedCacheType, DurationEnum durationEnum)
        {
            List<ResourcePrimaryKey> resourcePrimaryKeys = new List<ResourcePrimaryKey>();
            // Cut-offs are relative to the local time now, one and three calendar months back.
            // AddMonths clamps the day, so one month back from the 31st lands on the last day of a
            // shorter month.
            DateTime lastmonth = DateTime.Now.AddMonths(-1);
            DateTime lastthreemonth = DateTime.Now.AddMonths(-3);
            StringBuilder sqlCondition = new StringBuilder();
            sqlCondition.Append(@"SELECT   ResourceId,SubContentType FROM T_RESOURCE ");
            // Only rows for this account whose UnSyncTimes is zero or negative are selected. The
            // column name UserAccoount must match the table as written.
            sqlCondition.Append(@" WHERE UserAccoount=@in_UserAccoount AND UnSyncTimes <= 0 ");
            // The fragment from GetDurationSql names @in_LastMonthAccessTime and/or
            // @in_LastThreeMonthAccessTime. The parameter array below must bind the names that
            // fragment uses, so both switches have to stay in step.
            string strDurationSql = GetDurationSql(durationEnum);
            sqlCondition.Append(strDurationSql);
            // The cache-type condition comes back as raw SQL text and is spliced in with
            // string.Format rather than bound as a parameter.
            string typeWhere = ManagedCacheUtils.GetManagedCacheTypeInSql(managedCacheType);
            sqlCondition.Append(string.Format(" AND {0} ", typeWhere));
            // LastMonth needs both cut-offs, so it gets three slots. Every other duration gets
            // two: the account plus one cut-off.
            SQLiteParameter[] parm = durationEnum == DurationEnum.LastMonth ? new SQLiteParameter[3] : new SQLiteParameter[2];
            parm[0] = new SQLiteParameter("@in_UserAccoount", userAccount);
            if (durationEnum == DurationEnum.LastMonth)
            {
                parm[1] = new SQLiteParameter("@in_LastMonthAccessTime", lastmonth);
                parm[2] = new SQLiteParameter("@in_LastThreeMonthAccessTime", lastthreemonth);
            }
            else if (durationEnum == DurationEnum.Lately)
            {
                // Lately binds only the one-month cut-off, matching its "newer than" fragment.
                parm[1] = new SQLiteParameter("@in_LastMonthAccessTime", lastmonth);
            }
            else
            {
                // Every duration other than LastMonth and Lately lands here and binds the
                // three-month cut-off, which the LastThreeMonth fragment uses.
                parm[1] = new SQLiteParameter("@in_LastThreeMonthAccessTime", lastthreemonth);
            }
            // A null reader is tolerated. The loop condition checks it, and using skips disposal
            // of null, so a null reader yields an empty list.
            using (DbDataReader dataReader = SQLiteHelper.ExecuteReader(sqlCondition.ToString(), parm))          
            {
                while (dataReader != null && dataReader.Read())
                {
                    ResourcePrimaryKey primaryKey = new ResourcePrimaryKey()
                    {
                        ResourceId = ObjectConvertHelper.GetString(dataReader["ResourceId"]),
                        SubContentType=ObjectConvertHelper.GetString(dataReader["SubContentType"])
                    };
                    resourcePrimaryKeys.Add(primaryKey);
                }
                // Close and Dispose are also called explicitly, and the using block disposes the
                // reader once more on exit.
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose(); 
                }
            }
            return resourcePrimaryKeys;
        }
        /// <summary>
        /// 获取未使用的时间长度SQL
        /// </summary>
        /// <param name="durationTimeEnum">未使用的时间长度</param>
        /// <returns>符合条件SQL</returns>
        internal string   GetDurationSql(DurationEnum durationTimeEnum)
        {
            StringBuilder result = new StringBuilder();
            // Lately keeps rows accessed after one month ago, and LastThreeMonth keeps rows older
            // than three months ago. LastMonth keeps rows strictly between the two cut-offs. All
            // bounds are strict, so a row exactly on a cut-off is excluded.
            switch (durationTimeEnum)
            {
                case DurationEnum.Lately:
                    result.Append(" AND LastAccessTime > @in_LastMonthAccessTime"); 
                    break;
                case DurationEnum.LastThreeMonth:
                    result.Append(" AND LastAccessTime < @in_LastThreeMonthAccessTime"); 
                    break;
                case DurationEnum.LastMonth:
                    result.Append(" AND LastAccessTime < @in_LastMonthAccessTime");
                    result.Append("  AND LastAccessTime > @in_LastThreeMonthAccessTime");      
                    break;
            }
            // A duration not handled by the switch returns an empty string and adds no time
            // condition.
            return result.ToString();
        }
        /// <summary>
        /// 删除资源
        /// </summary>
        /// <param name="userAccount">用户帐号</param>
        /// <param name="resourcePrimaryKeys">资源标识集合</param>
        internal void DeleteResource(string userAccount, List<ResourcePrimaryKey> resourcePrimaryKeys)
        {
            // Keys are deleted one at a time in list order, each through the full single-resource
            // cleanup. An exception on one key stops the remaining ones.
            foreach (ResourcePrimaryKey resourcePrimaryKey in resourcePrimaryKeys)
            {
                this.DeleteResource(userAccount,resourcePrimaryKey.ResourceId,resourcePrimaryKey.SubContentType);
            }
        }
        /// <summary>
        /// 删除自身资源资源
        /// </summary>
        /// <param name="userAccount">用户帐号</param>
        /// <param name="resourceId">资源id</param>
        /// <param name="subContentType">子资源标识</param> 
        internal void DeleteSelf(string userAccount, string resourceId, string subContentType)
        {
            ResourceAccess resourceAccess = new ResourceAccess();
            // The JSON path is fetched before the T_RESOURCE row is removed. The file at that path
            // is deleted only after the SQL delete has run.
            string path = resourceAccess.QueryJsonPath(resourceId, subContentType, userAccount);
         
            StringBuilder sqlDelFile = new StringBuilder();
            sqlDelFile.Append("DELETE  FROM T_RESOURCE ");
            // Removes only the T_RESOURCE row matching account, id and sub-content type. T_FILEREF
            // and T_FILE rows are left for DeleteResource to handle.
            sqlDelFile.Append(" WHERE UserAccoount=@in_UserAccoount AND ResourceId = @in_ResourceId AND SubContentType=@in_SubContentType");
            SQLiteParameter[] param = {	
                                           new SQLiteParameter("@in_UserAccoount",userAccount),
                                           new SQLiteParameter("@in_ResourceId",resourceId), 
			                               new SQLiteParameter("@in_SubContentType",subContentType)	
						              };
            SQLiteHelper.ExecuteSql(sqlDelFile.ToString(), param);//执行删除SQL
            //删除文件
            FileUtils.DeleteFile(path);
        }
        /// <summary>
        /// 删除资源
        /// </summary>
        /// <param name="userAccount">用户帐号</param>
        /// <param name="resourceId">资源id</param>
        /// <param name="subContentType">子资源标识</param> 
        internal void DeleteResource(string userAccount, string resourceId, string subContentType)
        {
            // The resource's own row and JSON file go first. Everything after this cleans up what
            // the resource referenced.
            DeleteSelf(userAccount, resourceId, subContentType);
            List<string> md5Codes = new List<string>();
            // Book cleanup runs only for these four sub-content types. Any other type goes
            // straight to its own file references below.
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.CHANGLING) ||
                subContentType == EnumUtils.EnumToString(SubContentTypeEnum.NONCHANGLING) ||
                subContentType == EnumUtils.EnumToString(SubContentTypeEnum.PRACTICE) ||
                subContentType == EnumUtils.EnumToString(SubContentTypeEnum.TEACHINGMATERIAL))
            {
                string bookId = string.Empty;
                //查询绘本
                StringBuilder sqlSelBook = new StringBuilder();
                sqlSelBook.Append("SELECT BookId FROM T_BOOKREF ");
                sqlSelBook.Append(" WHERE    PrepareLogId = @in_ResourceId ");
                SQLiteParameter[] sqlParam = {	
			                               new SQLiteParameter("@in_ResourceId",resourceId)	
						              };
                // Only the first T_BOOKREF row is read. If the prepare log links several books,
                // only that one book is considered for removal.
                using (DataSet ds = SQLiteHelper.Query(sqlSelBook.ToString(), sqlParam))
                {
                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count>0)
                    {
                        bookId = ObjectConvertHelper.GetString(ds.Tables[0].Rows[0]["BookId"]);
                    }
                }
                //删除绘本txt,png非图片资源
                this.DeleteSelf(userAccount, resourceId, EnumUtils.EnumToString(SubContentTypeEnum.TXT));
                // Like the TXT entry above, the PNG entry shares the prepare log's resource id and
                // is removed under its own sub-content type. DeleteSelf clears only T_RESOURCE
                // rows and JSON files, not the T_FILEREF rows of these entries.
                this.DeleteSelf(userAccount, resourceId, EnumUtils.EnumToString(SubContentTypeEnum.PNG));
                //删除绘本关联关系
                StringBuilder sqlDelBook = new StringBuilder();
                sqlDelBook.Append("DELETE  FROM T_BOOKREF ");
                sqlDelBook.Append(" WHERE    PrepareLogId = @in_ResourceId ");
                SQLiteParameter[] paramBook = {	
			                               new SQLiteParameter("@in_ResourceId",resourceId)	
						              };
                // This prepare log's links are deleted before the usage check. The check therefore
                // sees only other resources still pointing at the book.
                SQLiteHelper.ExecuteSql(sqlDelBook.ToString(), paramBook);

                // An empty bookId means no book link was found, and all book steps are skipped.
                if (!string.IsNullOrEmpty(bookId))
                {
                    bool isUsedBySomeone = false;
                    StringBuilder sqlSelBookRef = new StringBuilder();
                    sqlSelBookRef.Append("SELECT * FROM T_BOOKREF ");
                    sqlSelBookRef.Append(" WHERE  BookId = @in_BookId ");
                    SQLiteParameter[] paraRef = {	
			                                new SQLiteParameter("@in_BookId",bookId)	
						               };
                    using (DataSet ds = SQLiteHelper.Query(sqlSelBookRef.ToString(), paraRef))
                    {
                        // The book counts as in use when any T_BOOKREF row remains for it and the
                        // first such row has a non-empty BookId.
                        if (ds.Tables.Count > 0
                            && ds.Tables[0].Rows.Count > 0
                            && !string.IsNullOrEmpty(ObjectConvertHelper.GetString(ds.Tables[0].Rows[0]["BookId"])))
                        {
                            isUsedBySomeone = true;
                        }
                    }
                    //绘本无备课资源使用时才删除
                    if (!isUsedBySomeone)
                    {
                        //查询绘本文件引用  
                        StringBuilder sqlSelFile = new StringBuilder();
                        sqlSelFile.Append("SELECT Md5Code FROM T_FILEREF ");
                        sqlSelFile.Append(" WHERE    ResourceId = @in_ResourceId AND SubContentType=@in_SubContentType ");
                        SQLiteParameter[] paramFile = {	
			                               new SQLiteParameter("@in_ResourceId",bookId),	
                                           new SQLiteParameter("@in_SubContentType",EnumUtils.EnumToString(SubContentTypeEnum.Book))
						              };
                        // The book's md5 codes join md5Codes, so they pass through the same orphan
                        // check at the end as the resource's own files.
                        using (DataSet ds = SQLiteHelper.Query(sqlSelFile.ToString(), paramFile))
                        {
                            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                            {
                                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                                {
                                    string md5 = ObjectConvertHelper.GetString(ds.Tables[0].Rows[i]["Md5Code"]);
                                    if (!string.IsNullOrEmpty(md5))
                                    {
                                        md5Codes.Add(md5);
                                    }
                                }
                            }
                        }
                        //删除绘本文件引用
                        StringBuilder sqlDelFileB = new StringBuilder();
                        sqlDelFileB.Append("DELETE  FROM T_FILEREF ");
                        sqlDelFileB.Append(" WHERE  ResourceId = @in_ResourceId AND SubContentType=@in_SubContentType");
                        SQLiteParameter[] paramDelFileB = {	
			                               new SQLiteParameter("@in_ResourceId",bookId),	
                                           new SQLiteParameter("@in_SubContentType",EnumUtils.EnumToString(SubContentTypeEnum.Book))
						              };
                         // The book's file links are dropped before its resource row. The
                         // reference count later therefore no longer includes them.
                         SQLiteHelper.ExecuteSql(sqlDelFileB.ToString(), paramDelFileB);
                        //删除绘本资源
                         this.DeleteSelf(userAccount, bookId, EnumUtils.EnumToString(SubContentTypeEnum.Book));
                    }
                }
            }
            //获取要删除的MD5码
            StringBuilder sqlFile = new StringBuilder();
            sqlFile.Append("SELECT Md5Code FROM T_FILEREF ");
            sqlFile.Append(" WHERE    ResourceId = @in_ResourceId AND SubContentType=@in_SubContentType ");
            SQLiteParameter[] paraFile = {	
			                               new SQLiteParameter("@in_ResourceId",resourceId),	
                                            new SQLiteParameter("@in_SubContentType",subContentType)
						              };
            // The resource's md5 codes are gathered before its T_FILEREF rows are deleted, since
            // afterwards they could no longer be read.
            using (DataSet ds = SQLiteHelper.Query(sqlFile.ToString(), paraFile))
            {
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count>0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        string md5 = ObjectConvertHelper.GetString(ds.Tables[0].Rows[i]["Md5Code"]);
                        if (!string.IsNullOrEmpty(md5))
                        {
                            // There is no de-duplication here. A code already collected from the
                            // book, or listed twice, is added again. The later dictionaries accept
                            // this because each HashSet key is a distinct object.
                            md5Codes.Add(md5);
                        }
                    }
                } 
            }
 
            StringBuilder sqlDelFile = new StringBuilder();
            sqlDelFile.Append("DELETE  FROM T_FILEREF ");
            sqlDelFile.Append(" WHERE  ResourceId = @in_ResourceId AND SubContentType=@in_SubContentType");
            SQLiteParameter[] param = {	
			                               new SQLiteParameter("@in_ResourceId",resourceId),	
                                           new SQLiteParameter("@in_SubContentType",subContentType)
						              };
            // This resource's references are deleted first, so the count queries below find only
            // references held by other resources.
            SQLiteHelper.ExecuteSql(sqlDelFile.ToString(), param);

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
            // Collects every md5 that some T_FILEREF row still names. An empty or null result
            // leaves this list empty, which marks every collected code as unreferenced.
            List<DataSet> delSqlResult = SQLiteHelper.Query(dicSQL);
            if (delSqlResult != null)
            {
                foreach (DataSet ds in delSqlResult)
                {
                    if (ds.Tables.Count > 0)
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
          
            // Worked case: md5Codes = [A, B], and after the deletes another resource still links
            // B, so refMd5CodeList = [B]. A matches nothing and gets isZero true; B gets false and
            // is kept.
            var md5RefStates = from md51 in md5Codes
                        select
                            new
                            {
                                md51,
                                isZero = refMd5CodeList.All(md52 => md51 != md52)
                            };
            // md5CodeDel holds the orphaned codes. A code collected twice appears twice and is
            // looked up and deleted twice.
            var md5CodeDel = md5RefStates.Where(x => x.isZero == true).Select(x => x.md51).ToList<string>();

            // LocalPath is read while the T_FILE rows still exist; after the deletes below it
            // could no longer be found.
            foreach (string md5 in md5CodeDel)
            {
                StringBuilder sqlMd5 = new StringBuilder();
                sqlMd5.Append("SELECT LocalPath  FROM T_FILE ");
                sqlMd5.Append(" WHERE Md5Code = @in_Md5Code");
                SQLiteParameter[] parms = {
                                           new SQLiteParameter("@in_Md5Code",md5)	
                                      };
                HashSet<string> hashSql2 = new HashSet<string> { sqlMd5.ToString() };
                dicDelSQL.Add(hashSql2, parms);
            }
            List<string> paths = new List<string>();
            List<DataSet> result = SQLiteHelper.Query(dicDelSQL);
            if (result != null)
            {
                foreach (DataSet ds in result)
                {
                    if (ds.Tables.Count > 0)
                    {
                        for (int r = 0; r < ds.Tables[0].Rows.Count; r++)
                        {
                            string path = ObjectConvertHelper.GetString(ds.Tables[0].Rows[r]["LocalPath"]);
                            if (!string.IsNullOrEmpty(path))
                            {
                                paths.Add(path);
                            }
                        }
                    }
                    ds.Dispose();
                }
            }
            Dictionary<HashSet<string>, SQLiteParameter[]> dicSQLEnd = new Dictionary<HashSet<string>, SQLiteParameter[]>();
            foreach (string md5 in md5CodeDel)
            {
                StringBuilder sql3 = new StringBuilder();
                sql3.Append("DELETE  FROM T_FILE ");
                sql3.Append(" WHERE Md5Code = @in_Md5Code");
                SQLiteParameter[] parms = {	
			                             new SQLiteParameter("@in_Md5Code",md5)
						              };
                HashSet<string> hashSql2 = new HashSet<string> { sql3.ToString() };
                dicSQLEnd.Add(hashSql2, parms);
            }
            // All T_FILE deletes are handed over together through ExecuteSqlTran, before any file
            // on disk is touched.
            SQLiteHelper.ExecuteSqlTran(dicSQLEnd);
            //删除文件
            foreach (string path in paths)
            { 
                // Disk files are removed last, and only for md5 codes that no remaining reference
                // uses.
                FileUtils.DeleteFile(path);
            }
        }
    }


}
