/*
 * Reads and writes the T_RESOURCE SQLite table, which caches resource records for each user
 * account, by building parameterized SQL and handing it to SQLiteHelper. Single-record saves
 * insert a row and then overwrite it only when the incoming LastModifyTime is newer. The batch
 * variants return that same SQL with its parameters, so that many statements can be run in one
 * helper call. Other members rename ids, repoint JSON paths, adjust the UnSyncTimes counter, and
 * hard- or soft-delete rows. The page query and the count query build the same account,
 * IsCanQuery, online, search-condition and share-range filters, so a filter changed in one and not
 * the other makes totalCount disagree with the listed rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using RalmeNix.DBCommon.Resource.Condition;
using RalmeNix.DBCommon.Resource.Condition.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.ResourceOperate.getResourcesNumber;
using MelroRex.LaunchUtils;
using GetResourceListReq = RalmeNix.JsonModel.ResourceOperate.getResourceList.GetResourceListReq;
using GetResourceListResp = RalmeNix.JsonModel.ResourceOperate.getResourceList.GetResourceListResp;
using resourceNum = RalmeNix.JsonModel.ResourceOperate.getResourcesNumber.resourceNum;

namespace RalmeNix.DBCommon.Resource
{
    /// <summary>
    /// 资源表访问类
    /// </summary>
    internal class ResourceAccess
    {
        #region internal methods
    
        /// <summary>
        /// 保存资源记录
        /// </summary>
        /// <param name="resource">资源</param>
        /// <param name="userAccount">账户</param>
        /// <param name="portalName">方法</param>
        internal void SaveResource(IResourceCache resource, string userAccount, string portalName)
        {
            // A null resource or an empty account ends the call with nothing written and no error
            // reported to the caller.
            if (resource == null || string.IsNullOrEmpty(userAccount))
            {
                return;
            }

            var sql = new StringBuilder();
            // The statement is a two-part upsert run in one ExecuteSql call with one shared
            // parameter set. INSERT OR IGNORE adds the row unless a constraint conflict skips it,
            // and the UPDATE appended below then refreshes an existing row.
            sql.Append("INSERT OR IGNORE INTO T_RESOURCE(");
            sql.Append("ResourceId,ResourceVersion,ResourceCode,PortalName,ResourceName,ContentType,SubContentType,");
            sql.Append("Extension,SectionId,GradeId,SubjectId,TermId,QusetionType,TypeLevelLabelName,");
            sql.Append("JsonPath,RefrenceCount,LastModifyTime,SubmitState,ShareRange,CreatorId,IsCanQuery,UserAccoount,LastAccessTime,UnSyncTimes,Reserve,CreatorName");
            // LocalResourceId is written only when clientCode is non-empty. This test is repeated
            // for the column list, the VALUES list, the SET clause and the parameter array, and
            // all four must stay in step or a placeholder will lack its parameter.
            if(!string.IsNullOrEmpty(resource.clientCode)) {
                sql.Append(",LocalResourceId");
            }
            sql.Append(")");
            sql.Append(" VALUES (");
            sql.Append("@in_ResourceId,@in_ResourceVersion,@in_ResourceCode,@in_PortalName,@in_ResourceName,@in_ContentType,@in_SubContentType,");
            sql.Append("@in_Extension,@in_SectionId,@in_GradeId,@in_SubjectId,@in_TermId,@in_QusetionType,@in_TypeLevelLabelName,");
            sql.Append("@in_JsonPath,@in_RefrenceCount,@in_LastModifyTime,@in_SubmitState,@in_ShareRange,@in_CreatorId,@in_IsCanQuery,@in_UserAccoount,@in_LastAccessTime,@in_UnSyncTimes,@in_Reserve,@in_CreatorName");
            if (!string.IsNullOrEmpty(resource.clientCode))
            {
                sql.Append(",@in_LocalResourceId");
            }

            sql.Append(");");

            sql.Append(
                                "UPDATE T_RESOURCE SET ResourceId = @in_ResourceId,ResourceVersion=@in_ResourceVersion,ResourceCode=@in_ResourceCode,PortalName=@in_PortalName,ResourceName=@in_ResourceName,ContentType=@in_ContentType,SubContentType=@in_SubContentType,");
            sql.Append("Extension=@in_Extension,SectionId=@in_SectionId,GradeId=@in_GradeId,SubjectId=@in_SubjectId,TermId=@in_TermId,QusetionType=@in_QusetionType,TypeLevelLabelName=@in_TypeLevelLabelName,");
            sql.Append("JsonPath=@in_JsonPath,RefrenceCount=@in_RefrenceCount,LastModifyTime=@in_LastModifyTime,SubmitState=@in_SubmitState,ShareRange=@in_ShareRange,CreatorId=@in_CreatorId,IsCanQuery=@in_IsCanQuery,UserAccoount=@in_UserAccoount,LastAccessTime=@in_LastAccessTime,UnSyncTimes=@in_UnSyncTimes,Reserve=@in_Reserve,CreatorName=@in_CreatorName");

            if (!string.IsNullOrEmpty(resource.clientCode))
            {
                sql.Append(",LocalResourceId=@in_LocalResourceId");
            }

            // The UPDATE matches on ResourceId and SubContentType only, and it changes the row
            // only when the stored LastModifyTime is older than the incoming one. A row just
            // inserted carries the same time, so the UPDATE leaves it unchanged; a stored row that
            // is equal or newer is also left as is.
            sql.Append(" WHERE ResourceId = @in_ResourceId AND SubContentType=@in_SubContentType AND LastModifyTime < @in_LastModifyTime");
            // The array has 27 slots when LocalResourceId is bound at index 26, otherwise 26 slots
            // at indices 0 to 25.
            var parms = !string.IsNullOrEmpty(resource.clientCode)
                                    ? new SQLiteParameter[27]
                                        : new SQLiteParameter[26];
            // The extension is stored in lower case, so "PDF" becomes "pdf"; a null or empty
            // format is passed through unchanged.
            var format = !string.IsNullOrEmpty(resource.format) ? resource.format.ToLower() : resource.format;
            parms[0] = new SQLiteParameter("@in_ResourceId", resource.resourcesId);
            parms[1] = new SQLiteParameter("@in_ResourceVersion", resource.resourceVersion);
            parms[2] = new SQLiteParameter("@in_ResourceCode", resource.resourceCode);
            parms[3] = new SQLiteParameter("@in_PortalName", portalName);
            parms[4] = new SQLiteParameter("@in_ResourceName", resource.resourcesName);
            parms[5] = new SQLiteParameter("@in_ContentType", resource.contentType);
            parms[6] = new SQLiteParameter("@in_SubContentType", resource.subContentType);
            parms[7] = new SQLiteParameter("@in_Extension", format);
            parms[8] = new SQLiteParameter("@in_SectionId", resource.sectionId);
            parms[9] = new SQLiteParameter("@in_GradeId", resource.gradeId);
            parms[10] = new SQLiteParameter("@in_SubjectId", resource.subjectId);
            parms[11] = new SQLiteParameter("@in_TermId", resource.termId);
            parms[12] = new SQLiteParameter("@in_QusetionType", resource.questionType);
            parms[13] = new SQLiteParameter("@in_TypeLevelLabelName", resource.typeLevelLabelName);
            parms[14] = new SQLiteParameter("@in_JsonPath", resource.jsonPath);
            parms[15] = new SQLiteParameter("@in_RefrenceCount", resource.referTimes);
            // An empty or unparsable lastUpdateTime falls back to the current time. The incoming
            // record then counts as newer than any stored row with an earlier time, and the UPDATE
            // overwrites such rows.
            if (!string.IsNullOrEmpty(resource.lastUpdateTime))
            {
                DateTime lastModifyTime;
                var lastModifyTime2 = (DateTime.TryParse(resource.lastUpdateTime, out lastModifyTime)) ? lastModifyTime : DateTime.Now;
                parms[16] = new SQLiteParameter("@in_LastModifyTime", lastModifyTime2);
            }
            else
            {
                parms[16] = new SQLiteParameter("@in_LastModifyTime", DateTime.Now);
            }

            parms[17] = new SQLiteParameter("@in_SubmitState", resource.submitState);
            parms[18] = new SQLiteParameter("@in_ShareRange", resource.shareRange);
            parms[19] = new SQLiteParameter("@in_CreatorId", resource.creatorId);
            // The boolean is stored as an integer, 1 for true and 0 for false, which is the form
            // that the listing and count queries test with IsCanQuery = 1.
            var isCanQuery = 0;
            if (resource.isCanQuery)
            {
                isCanQuery = 1;
            }

            parms[20] = new SQLiteParameter("@in_IsCanQuery", isCanQuery);
            parms[21] = new SQLiteParameter("@in_UserAccoount", userAccount);
            // LastAccessTime is set to the current time on every save, whether the row is inserted
            // or updated.
            parms[22] = new SQLiteParameter("@in_LastAccessTime", DateTime.Now);
            parms[23] = new SQLiteParameter("@in_UnSyncTimes", resource.UnSyncTimes);
            parms[24] = new SQLiteParameter("@in_Reserve", resource.Reserve);
            parms[25] = new SQLiteParameter("@in_CreatorName", resource.CreatorName);
            if (!string.IsNullOrEmpty(resource.clientCode))
            {
                parms[26] = new SQLiteParameter("@in_LocalResourceId", resource.clientCode);
            }

            SQLiteHelper.ExecuteSql(sql.ToString(), parms);

        }    internal void BatchSaveResource(IResourceCache resource, string userAccount, string portalName,out HashSet<string> sqlHash,out SQLiteParameter[] parms)
        {
            // Produces the same upsert SQL and parameters as SaveResource but executes nothing.
            // The text is returned in a one-element set, so that ExecuteBatchSaveResource can use
            // it as a dictionary key beside its parameters.
            sqlHash = new HashSet<string>();
            if (resource == null || string.IsNullOrEmpty(userAccount))
            {
                // Both outputs are null on a null resource or an empty account, which is the
                // signal ExecuteBatchSaveResource checks before adding an entry.
                sqlHash = null;
                parms = null;
                return;
            }

            var sql = new StringBuilder();
            sql.Append("INSERT OR IGNORE INTO T_RESOURCE(");
            sql.Append("ResourceId,ResourceVersion,ResourceCode,PortalName,ResourceName,ContentType,SubContentType,");
            sql.Append("Extension,SectionId,GradeId,SubjectId,TermId,QusetionType,TypeLevelLabelName,");
            sql.Append("JsonPath,RefrenceCount,LastModifyTime,SubmitState,ShareRange,CreatorId,IsCanQuery,UserAccoount,LastAccessTime,UnSyncTimes,Reserve,CreatorName");
            if (!string.IsNullOrEmpty(resource.clientCode))
            {
                sql.Append(",LocalResourceId");
            }
            sql.Append(")");
            sql.Append(" VALUES (");
            sql.Append("@in_ResourceId,@in_ResourceVersion,@in_ResourceCode,@in_PortalName,@in_ResourceName,@in_ContentType,@in_SubContentType,");
            sql.Append("@in_Extension,@in_SectionId,@in_GradeId,@in_SubjectId,@in_TermId,@in_QusetionType,@in_TypeLevelLabelName,");
            sql.Append("@in_JsonPath,@in_RefrenceCount,@in_LastModifyTime,@in_SubmitState,@in_ShareRange,@in_CreatorId,@in_IsCanQuery,@in_UserAccoount,@in_LastAccessTime,@in_UnSyncTimes,@in_Reserve,@in_CreatorName");
            if (!string.IsNullOrEmpty(resource.clientCode))
            {
                sql.Append(",@in_LocalResourceId");
            }

            sql.Append(");");

            sql.Append(
                                "UPDATE T_RESOURCE SET ResourceId = @in_ResourceId,ResourceVersion=@in_ResourceVersion,ResourceCode=@in_ResourceCode,PortalName=@in_PortalName,ResourceName=@in_ResourceName,ContentType=@in_ContentType,SubContentType=@in_SubContentType,");
            sql.Append("Extension=@in_Extension,SectionId=@in_SectionId,GradeId=@in_GradeId,SubjectId=@in_SubjectId,TermId=@in_TermId,QusetionType=@in_QusetionType,TypeLevelLabelName=@in_TypeLevelLabelName,");
            sql.Append("JsonPath=@in_JsonPath,RefrenceCount=@in_RefrenceCount,LastModifyTime=@in_LastModifyTime,SubmitState=@in_SubmitState,ShareRange=@in_ShareRange,CreatorId=@in_CreatorId,IsCanQuery=@in_IsCanQuery,UserAccoount=@in_UserAccoount,LastAccessTime=@in_LastAccessTime,UnSyncTimes=@in_UnSyncTimes,Reserve=@in_Reserve,CreatorName=@in_CreatorName");

            if (!string.IsNullOrEmpty(resource.clientCode))
            {
                sql.Append(",LocalResourceId=@in_LocalResourceId");
            }

            sql.Append(" WHERE ResourceId = @in_ResourceId AND SubContentType=@in_SubContentType AND LastModifyTime < @in_LastModifyTime");


            // Sized as in SaveResource: 27 slots with a clientCode and 26 without, matching the
            // LocalResourceId column the SQL above adds under the same test.
            parms = !string.IsNullOrEmpty(resource.clientCode)
                                    ? new SQLiteParameter[27]
                                        : new SQLiteParameter[26];
            var format = !string.IsNullOrEmpty(resource.format) ? resource.format.ToLower() : resource.format;
            parms[0] = new SQLiteParameter("@in_ResourceId", resource.resourcesId);
            parms[1] = new SQLiteParameter("@in_ResourceVersion", resource.resourceVersion);
            parms[2] = new SQLiteParameter("@in_ResourceCode", resource.resourceCode);
            parms[3] = new SQLiteParameter("@in_PortalName", portalName);
            parms[4] = new SQLiteParameter("@in_ResourceName", resource.resourcesName);
            parms[5] = new SQLiteParameter("@in_ContentType", resource.contentType);
            parms[6] = new SQLiteParameter("@in_SubContentType", resource.subContentType);
            parms[7] = new SQLiteParameter("@in_Extension", format);
            parms[8] = new SQLiteParameter("@in_SectionId", resource.sectionId);
            parms[9] = new SQLiteParameter("@in_GradeId", resource.gradeId);
            parms[10] = new SQLiteParameter("@in_SubjectId", resource.subjectId);
            parms[11] = new SQLiteParameter("@in_TermId", resource.termId);
            parms[12] = new SQLiteParameter("@in_QusetionType", resource.questionType);
            parms[13] = new SQLiteParameter("@in_TypeLevelLabelName", resource.typeLevelLabelName);
            parms[14] = new SQLiteParameter("@in_JsonPath", resource.jsonPath);
            parms[15] = new SQLiteParameter("@in_RefrenceCount", resource.referTimes);
            if (!string.IsNullOrEmpty(resource.lastUpdateTime))
            {
                DateTime lastModifyTime;
                var lastModifyTime2 = (DateTime.TryParse(resource.lastUpdateTime, out lastModifyTime)) ? lastModifyTime : DateTime.Now;
                parms[16] = new SQLiteParameter("@in_LastModifyTime", lastModifyTime2);
            }
            else
            {
                parms[16] = new SQLiteParameter("@in_LastModifyTime", DateTime.Now);
            }

            parms[17] = new SQLiteParameter("@in_SubmitState", resource.submitState);
            parms[18] = new SQLiteParameter("@in_ShareRange", resource.shareRange);
            parms[19] = new SQLiteParameter("@in_CreatorId", resource.creatorId);
            var isCanQuery = 0;
            if (resource.isCanQuery)
            {
                isCanQuery = 1;
            }

            parms[20] = new SQLiteParameter("@in_IsCanQuery", isCanQuery);
            parms[21] = new SQLiteParameter("@in_UserAccoount", userAccount);
            parms[22] = new SQLiteParameter("@in_LastAccessTime", DateTime.Now);
            parms[23] = new SQLiteParameter("@in_UnSyncTimes", resource.UnSyncTimes);
            parms[24] = new SQLiteParameter("@in_Reserve", resource.Reserve);
            parms[25] = new SQLiteParameter("@in_CreatorName", resource.CreatorName);
            if (!string.IsNullOrEmpty(resource.clientCode))
            {
                parms[26] = new SQLiteParameter("@in_LocalResourceId", resource.clientCode);
            }

            // The set holds only this one statement text and serves as a per-resource dictionary
            // key.
            var sqlstring = sql.ToString();
            sqlHash.Add(sqlstring);
        }
        /// <summary>
        /// Runs a read-only check and returns true only when all of these hold for the account's
        /// stored row with the same ResourceId and SubContentType: its LastModifyTime is later than
        /// the incoming one, its UnSyncTimes is above zero, and its ResourceId is non-empty. For
        /// example, a newer stored row with UnSyncTimes 2 gives true, the same row with UnSyncTimes
        /// 0 gives false, and no newer row gives false.
        /// </summary>
        internal bool NonEssentialSaveResource(IResourceCache resource, string userAccount, string portalName)
        {
            if (resource == null || string.IsNullOrEmpty(userAccount))
            {
                return false;
            }

            var sql = new StringBuilder();
            sql.Append("SELECT  ResourceId,UnSyncTimes FROM T_RESOURCE WHERE  UserAccoount = @in_UserAccoount AND ResourceId = @in_ResourceId AND SubContentType=@in_SubContentType AND LastModifyTime > @in_LastModifyTime");


            var parms = new SQLiteParameter[4];
            parms[0] = new SQLiteParameter("@in_UserAccoount", userAccount);
            parms[1] = new SQLiteParameter("@in_ResourceId", resource.resourcesId);
            parms[2] = new SQLiteParameter("@in_SubContentType", resource.subContentType);
            // As in the save path, an empty or unparsable lastUpdateTime becomes the current time,
            // so only rows stamped later than now can match.
            if (!string.IsNullOrEmpty(resource.lastUpdateTime))
            {
                DateTime lastModifyTime;
                var lastModifyTime2 = (DateTime.TryParse(resource.lastUpdateTime, out lastModifyTime)) ? lastModifyTime : DateTime.Now;
                parms[3] = new SQLiteParameter("@in_LastModifyTime", lastModifyTime2);
            }
            else
            {
                parms[3] = new SQLiteParameter("@in_LastModifyTime", DateTime.Now);
            }

            using (var ds = SQLiteHelper.Query(sql.ToString(), parms))
            {
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Only the first returned row is examined, even when several rows match.
                    var oldResourceId = ds.Tables[0].Rows[0]["ResourceId"].GetString();
                    var unSyncTimes = ds.Tables[0].Rows[0]["UnSyncTimes"].GetLong();
                    if (unSyncTimes <= 0)
                    {
                        return false;
                    }

                    return !string.IsNullOrEmpty(oldResourceId);
                }
            }

            return false;

        }
        /// <summary>
        /// Builds the same newer-row SELECT and four parameters as NonEssentialSaveResource without
        /// running them. The text is returned in a one-element set that BatchNonEssentialSaveBack
        /// uses as a dictionary key.
        /// </summary>
        internal void BatchNonEssentialSaveResource(IResourceCache resource, string userAccount, string portalName, out HashSet<string> sqlhash, out SQLiteParameter[] parms)
        {
            if (resource == null && string.IsNullOrEmpty(userAccount))
            {
                sqlhash = null;
                parms = null;
                return;
            }

            sqlhash = new HashSet<string>();
           
            var sql = new StringBuilder();
            sql.Append("SELECT  ResourceId,UnSyncTimes FROM T_RESOURCE WHERE  UserAccoount = @in_UserAccoount AND ResourceId = @in_ResourceId AND SubContentType=@in_SubContentType AND LastModifyTime > @in_LastModifyTime");
            
            
            parms = new SQLiteParameter[4];
            parms[0] = new SQLiteParameter("@in_UserAccoount", userAccount);
            parms[1] = new SQLiteParameter("@in_ResourceId", resource.resourcesId);
            parms[2] = new SQLiteParameter("@in_SubContentType", resource.subContentType);
            if (!string.IsNullOrEmpty(resource.lastUpdateTime))
            {
                DateTime lastModifyTime;
                var lastModifyTime2 = (DateTime.TryParse(resource.lastUpdateTime, out lastModifyTime)) ? lastModifyTime : DateTime.Now;
                parms[3] = new SQLiteParameter("@in_LastModifyTime", lastModifyTime2);
            }
            else
            {
                parms[3] = new SQLiteParameter("@in_LastModifyTime", DateTime.Now);
            }
            
            var hash = new HashSet<string>();
            hash.Add(sql.ToString());
            sqlhash.Add(sql.ToString());
        }



        /// <summary>
        /// Filters the list down to the resources to keep by running one newer-row query per
        /// non-null entry through the multi-query SQLiteHelper.Query overload. A resource with no
        /// newer stored row is kept. A resource with a newer row is kept when that row has
        /// UnSyncTimes of zero or more, or a non-empty ResourceId. A null list or an empty account
        /// yields an empty list.
        /// </summary>
        internal List<IResourceCache> BatchNonEssentialSaveBack(List<IResourceCache> resourceList, string userAcount,
            string portalName)
        {
            var tempList = new List<IResourceCache>();
            // The keys are fresh HashSet instances, which a Dictionary compares by reference, so
            // identical SQL texts for different resources never collide on Add.
            var parmsRow= new Dictionary<HashSet<string>, SQLiteParameter[]>(); 
            var queriedList = new List<IResourceCache>();
            var access = new ResourceAccess();
            if (resourceList != null && !string.IsNullOrEmpty(userAcount))
            {
                for (var i = 0; i < resourceList.Count; i++)
                {
                    // Null entries are neither queried nor recorded, so when the list holds nulls,
                    // indices in queriedList differ from those in resourceList and the nulls never
                    // appear in the result.
                    if (resourceList[i] != null)
                    {
                        HashSet<string> sql;
                        SQLiteParameter[] parms;
                        BatchNonEssentialSaveResource(resourceList[i], userAcount, portalName, out sql, out parms);
                        parmsRow.Add(sql, parms);
                        queriedList.Add(resourceList[i]);
                    }
                }

                var dslist = SQLiteHelper.Query(parmsRow);
                // Result j is paired with queriedList[j], so the helper is expected to return one
                // DataSet per query, in the order the queries were added.
                for (var j = 0; j < dslist.Count; j++)
                {
                    var ds = dslist[j];
                    // An empty result means no newer row exists, and the else branch below keeps
                    // the resource in that case.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        var oldResourceId = ds.Tables[0].Rows[0]["ResourceId"].GetString();
                        var unSyncTimes = ds.Tables[0].Rows[0]["UnSyncTimes"].GetLong();
                        // For example, a newer row with UnSyncTimes 0 keeps the resource, while a
                        // newer row with UnSyncTimes -1 and an empty ResourceId drops it.
                        if (unSyncTimes >= 0 || !string.IsNullOrEmpty(oldResourceId))
                        {
                            tempList.Add(queriedList[j]);
                        }
                    }
                    else
                    {
                        tempList.Add(queriedList[j]);
                    }
                }
            }
            return tempList;
        }

        /// <summary>
        /// Builds an upsert for each entry with BatchSaveResource and leaves out null entries,
        /// whose outputs come back null. All collected statements and their parameters then go to
        /// SQLiteHelper.ExecuteSqlTran in a single call. A null list or an empty account sends
        /// nothing, while an empty list still makes the call with an empty dictionary.
        /// </summary>
        internal void ExecuteBatchSaveResource(List<IResourceCache> resourceList, string userAccount, string portalName)
        {
            var parmsRow = new Dictionary<HashSet<string>, SQLiteParameter[]>();
            var access = new ResourceAccess();
            if (resourceList != null && !string.IsNullOrEmpty(userAccount))
            {
                for (var i = 0; i < resourceList.Count; i++)
                {
                    HashSet<string> sql;
                    SQLiteParameter[] parms;
                    BatchSaveResource(resourceList[i], userAccount, portalName, out sql, out parms);
                    if (sql != null)
                    {
                        parmsRow.Add(sql, parms);
                    }
                }

                SQLiteHelper.ExecuteSqlTran(parmsRow);
            }
        }

        /// <summary>
        /// 根据resourceId逐级搜索文件路径
        /// </summary>
        /// <param name="id">资源ID</param>
        /// <param name="subContentType">资源子类型号</param>
        /// <param name="userAccount">账号</param>
        internal bool GetJsonByResourceIdAndSubContentTypes(string id, string subContentType,
            string userAccount, out string jsonPath, out string msg, bool isGetMaxVersion = true)
        {
            // Resolves the JSON file in up to two steps. It first takes the first row GetResources
            // finds. When that row has a ResourceCode and isGetMaxVersion is true, it switches to
            // the row with the highest ResourceVersion sharing that code and subtype. Success also
            // requires the chosen path to exist on disk.
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(subContentType)
                || string.IsNullOrEmpty(userAccount))
            {
                jsonPath = string.Empty;
                msg = "search info wrong";
                return false;
            }
            try
            {
                var fileNames = GetResources(id, subContentType, userAccount);
                if (fileNames != null && fileNames.Any())
                {
                    // Only the first match is used, and GetResources adds no ORDER BY, so with
                    // several matches the pick follows the order in which SQLite returns rows.
                    IResourceCache resourceCache = fileNames[0];
                    if (!string.IsNullOrEmpty(fileNames[0].resourceCode) & isGetMaxVersion)
                    {
                        resourceCache = GetMaxVersionByCode(userAccount, fileNames[0].resourceCode, subContentType);
                    }
                    if (resourceCache != null)
                    {
                        if (System.IO.File.Exists(resourceCache.jsonPath))
                        {
                            jsonPath = resourceCache.jsonPath;
                            msg = "";
                            return true;
                        }
                        // A row whose file is missing still hands back its path with false and
                        // "json file not exist", so callers can tell a missing file from a missing
                        // row.
                        jsonPath = resourceCache.jsonPath;
                        msg = "json file not exist";
                        return false;
                    }
                }
                

                // This point is reached when no row matches or the max-version lookup returns
                // null; false with an empty message separates this case from the missing-file
                // case.
                jsonPath = string.Empty;
                msg = string.Empty;
                return false;
            }
            catch (Exception e)
            {
                // Any exception, from the database or from the file check, becomes false with its
                // message instead of propagating.
                jsonPath = string.Empty;
                msg = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Physically removes the matching rows for every account, since no UserAccoount filter is
        /// applied; an empty id or subtype does nothing.
        /// </summary>
        internal void DeleteResource(string id, string subContentType)
        {
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(subContentType))
            {
                return;
            }
            var sql = new StringBuilder();
            sql.Append("DELETE FROM T_RESOURCE");
            sql.Append(" WHERE ResourceId=@in_ResourceId");
            sql.Append(" AND SubContentType=@in_SubContentType");

            var parms = new SQLiteParameter[2];
            parms[0] = new SQLiteParameter("@in_ResourceId", id);
            parms[1] = new SQLiteParameter("@in_SubContentType", subContentType);

            SQLiteHelper.ExecuteSql(sql.ToString(), parms);
        }

        /// <summary>
        /// Hides the row instead of removing it. IsCanQuery = 0 drops it from GetQueryResourceSql
        /// and GetCountByResourceType, which both require IsCanQuery = 1, while GetResources still
        /// returns it because it never tests that column. Like DeleteResource, it matches every
        /// account.
        /// </summary>
        internal void SoftDeleteResource(string id, string subContentType)
        {
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(subContentType))
            {
                return;
            }
            var sql = new StringBuilder();
            sql.Append("UPDATE  T_RESOURCE SET IsCanQuery = 0 WHERE ResourceId=@in_ResourceId");
            sql.Append(" AND SubContentType=@in_SubContentType");

            var parms = new SQLiteParameter[2];
            parms[0] = new SQLiteParameter("@in_ResourceId", id);
            parms[1] = new SQLiteParameter("@in_SubContentType", subContentType);

            SQLiteHelper.ExecuteSql(sql.ToString(), parms);

        }

        /// <summary>
        /// Rewrites the ResourceId of the row whose current ResourceId equals oldResourceId for
        /// this subtype and account, and also sets ResourceCode when one is given. For subtype
        /// "10001" the code is written as the id, so with resouceCode "C7", ResourceId becomes "C7"
        /// whatever resouceId held.
        /// </summary>
        internal void UpdateResourceId(string oldResourceId, string subContentType, string resouceCode, string resouceId, string userAccoount)
        {
            if (string.IsNullOrEmpty(resouceId) || string.IsNullOrEmpty(subContentType))
            {
                return;
            }

            if (subContentType == "10001")
            {
                resouceId = resouceCode;
            }

            var sql = new StringBuilder();
            sql.Append("UPDATE  T_RESOURCE SET ResourceId = @in_ResourceId ");
            if (!string.IsNullOrEmpty(resouceCode))
            {
                sql.Append(",ResourceCode = @in_ResourceCode");
            }

            sql.Append(" WHERE ResourceId=@in_LocalResourceId AND SubContentType=@in_SubContentType AND UserAccoount=@in_UserAccoount ");
            
            // There are five parameters when ResourceCode is in the SET clause and four otherwise;
            // this condition must match the SQL built above.
            var parms = !string.IsNullOrEmpty(resouceCode) 
                ? new SQLiteParameter[5] 
                : new SQLiteParameter[4];
            parms[0] = new SQLiteParameter("@in_ResourceId", resouceId);
            parms[1] = new SQLiteParameter("@in_LocalResourceId", oldResourceId);
            parms[2] = new SQLiteParameter("@in_SubContentType", subContentType);
            parms[3] = new SQLiteParameter("@in_UserAccoount", userAccoount);
            if (!string.IsNullOrEmpty(resouceCode))
            {
                parms[4] = new SQLiteParameter("@in_ResourceCode", resouceCode);
            }
            SQLiteHelper.ExecuteSql(sql.ToString(), parms);
        }

        /// <summary>
        /// Points a row at a new JsonPath, and also gives it a new ResourceId and ResourceCode when
        /// both newResourceId and newResourceCode are non-empty. It returns the JsonPath that was
        /// stored before the change, or null when no row matched the SELECT.
        /// </summary>
        internal string UpdateJsonCache(string subContentType, string resouceId,
            string userAccoount, string jsonPath, string newResourceId, string newResourceCode)
        {
            if (string.IsNullOrEmpty(resouceId) || string.IsNullOrEmpty(subContentType))
            {
                return null;
            }

            var haveNewResourceId = !string.IsNullOrEmpty(newResourceId)
                                    && !string.IsNullOrEmpty(newResourceCode);
            var sql = new StringBuilder();
            // The SELECT runs before the UPDATE in the same command, so the path it reads is the
            // pre-update value. Its text always matches on ResourceId, even when the UPDATE below
            // matches on LocalResourceId.
            sql.Append("SELECT JsonPath FROM  T_RESOURCE WHERE ResourceId=@in_ResourceId AND SubContentType=@in_SubContentType AND UserAccoount=@in_UserAccoount;");
            sql.Append("UPDATE  T_RESOURCE SET JsonPath = @in_JsonPath ");
            if (haveNewResourceId)
            {
                sql.Append(",ResourceId=@in_NewResourceId,ResourceCode=@in_ResourceCode");
            }
            // An id recognised by LocalResourceUtils.IsLocalResource is matched against the
            // LocalResourceId column, and any other id against ResourceId.
            if (LocalResourceUtils.IsLocalResource(resouceId))
            {
                sql.Append(" WHERE LocalResourceId=@in_ResourceId AND SubContentType=@in_SubContentType AND UserAccoount=@in_UserAccoount ");
            }
            else
            {
                sql.Append(" WHERE ResourceId=@in_ResourceId AND SubContentType=@in_SubContentType AND UserAccoount=@in_UserAccoount ");
            }
            
            // Six slots when the new id and code are bound at indices 4 and 5, otherwise four.
            var parms = haveNewResourceId 
                ? new SQLiteParameter[6] 
                : new SQLiteParameter[4];
            parms[0] = new SQLiteParameter("@in_ResourceId", resouceId);
            parms[1] = new SQLiteParameter("@in_JsonPath", jsonPath);
            parms[2] = new SQLiteParameter("@in_SubContentType", subContentType);
            parms[3] = new SQLiteParameter("@in_UserAccoount", userAccoount);
            if (haveNewResourceId)
            {
                parms[4] = new SQLiteParameter("@in_NewResourceId", newResourceId);
                parms[5] = new SQLiteParameter("@in_ResourceCode", newResourceCode);
            }
            using (var ds = SQLiteHelper.Query(sql.ToString(), parms))
            {
                // The first table read here holds the rows of the leading SELECT, not anything
                // from the UPDATE.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    return ds.Tables[0].Rows[0]["JsonPath"].GetString();
                }
            }

            return null;

        }

        /// <summary>
        /// Adds one to UnSyncTimes on the matching row. This counter drives the online filter
        /// UnSyncTimes &gt; 0 in the listing and count queries and the above-zero test in
        /// NonEssentialSaveResource. For example, starting at 0, two increments and one decrement
        /// leave 1, which makes the row visible online.
        /// </summary>
        internal void AddUnSyncTimers(string resouceId, string subContentType, string userAccoount)
        {
            if (string.IsNullOrEmpty(resouceId) || string.IsNullOrEmpty(subContentType))
            {
                return;
            }

            var sql = new StringBuilder();
            sql.Append("UPDATE  T_RESOURCE SET UnSyncTimes =  UnSyncTimes + 1 ");
            sql.Append(" WHERE ResourceId=@in_ResourceId AND SubContentType=@in_SubContentType AND UserAccoount=@in_UserAccoount ");

            var parms = new SQLiteParameter[3];
            parms[0] = new SQLiteParameter("@in_ResourceId", resouceId);
            parms[1] = new SQLiteParameter("@in_SubContentType", subContentType);
            parms[2] = new SQLiteParameter("@in_UserAccoount", userAccoount);
            SQLiteHelper.ExecuteSql(sql.ToString(), parms);
        }
        /// <summary>
        /// Subtracts one with no lower bound, so a row at 0 goes to -1 and stays out of online
        /// listings until it is raised above zero again.
        /// </summary>
        internal void ReduceUnSyncTimers(string resouceId, string subContentType, string userAccoount)
        {
            if (string.IsNullOrEmpty(resouceId) || string.IsNullOrEmpty(subContentType))
            {
                return;
            }

            var sql = new StringBuilder();
            sql.Append("UPDATE  T_RESOURCE SET UnSyncTimes =  UnSyncTimes - 1 ");
            sql.Append(" WHERE ResourceId=@in_ResourceId AND SubContentType=@in_SubContentType AND UserAccoount=@in_UserAccoount ");

            var parms = new SQLiteParameter[3];
            parms[0] = new SQLiteParameter("@in_ResourceId", resouceId);
            parms[1] = new SQLiteParameter("@in_SubContentType", subContentType);
            parms[2] = new SQLiteParameter("@in_UserAccoount", userAccoount);
            SQLiteHelper.ExecuteSql(sql.ToString(), parms);
        }

        /// <summary>
        /// Maps a local id to the ResourceId stored for this account. It returns the first match,
        /// or an empty string when the input is empty or nothing matches.
        /// </summary>
        internal string QueryResourceId(string localResourceId, string userAccoount)
        {
            if (string.IsNullOrEmpty(localResourceId))
            {
                return string.Empty;
            }

            var sql = new StringBuilder();
            sql.Append("Select ResourceId  FROM T_RESOURCE  WHERE LocalResourceId=@in_LocalResourceId");
            sql.Append(" AND UserAccoount=@in_UserAccoount");

            var parms = new SQLiteParameter[2];
            parms[0] = new SQLiteParameter("@in_LocalResourceId", localResourceId);
            parms[1] = new SQLiteParameter("@in_UserAccoount", userAccoount);
            using (var ds = SQLiteHelper.Query(sql.ToString(), parms))
            {
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    return ds.Tables[0].Rows[0]["ResourceId"].GetString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Same lookup as QueryResourceId, but it returns the ResourceCode column.
        /// </summary>
        internal string QueryResourceCode(string localResourceId, string userAccoount)
        {
            if (string.IsNullOrEmpty(localResourceId))
            {
                return string.Empty;
            }

            var sql = new StringBuilder();
            sql.Append("Select ResourceCode  FROM T_RESOURCE  WHERE LocalResourceId=@in_LocalResourceId");
            sql.Append(" AND UserAccoount=@in_UserAccoount");

            var parms = new SQLiteParameter[2];
            parms[0] = new SQLiteParameter("@in_LocalResourceId", localResourceId);
            parms[1] = new SQLiteParameter("@in_UserAccoount", userAccoount);
            using (var ds = SQLiteHelper.Query(sql.ToString(), parms))
            {
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    return ds.Tables[0].Rows[0]["ResourceCode"].GetString();
                }

            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null for an empty id or subtype but an empty string when no row matches, so a
        /// null test alone catches only the first case.
        /// </summary>
        internal string QueryJsonPath(string resouceId, string subContentType, string userAccoount)
        {
            if (string.IsNullOrEmpty(resouceId) || string.IsNullOrEmpty(subContentType))
            {
                return null;
            }

            var sql = new StringBuilder();
            sql.Append("SELECT  JsonPath FROM T_RESOURCE");
            sql.Append(" WHERE ResourceId=@in_ResourceId AND SubContentType=@in_SubContentType AND UserAccoount=@in_UserAccoount ");

            var parms = new SQLiteParameter[3];
            parms[0] = new SQLiteParameter("@in_ResourceId", resouceId);
            parms[1] = new SQLiteParameter("@in_SubContentType", subContentType);
            parms[2] = new SQLiteParameter("@in_UserAccoount", userAccoount);
            using (var ds = SQLiteHelper.Query(sql.ToString(), parms))
            {
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    return ds.Tables[0].Rows[0]["JsonPath"].GetString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 获取资源数量
        /// </summary>
        /// <param name="userAccount">登录的账户名</param>
        /// <param name="req">请求类</param>
        /// <param name="resp">响应类</param>
        /// <param name="returnMsg">返回信息</param>
        /// <returns>是否成功</returns>
        internal bool GetResourcesNumber<TReq, TResp>(string userAccount, TReq req, out TResp resp, out string returnMsg, bool isOnline)
            where TResp : class
        {
            // Builds one count entry per ResourceType value through GetCountByResourceType and
            // skips the values for which it returns null, which are Recent and Storage. A req that
            // is not a GetResourcesNumberReq fails with "req is wrong". The response is copied
            // with ObjectUtils.Copy and cast with as, so resp is null when the copy is not a
            // TResp, yet true is still returned.
            resp = default(TResp);
            var reqCopy = req as GetResourcesNumberReq;

            if (reqCopy == null)
            {
                returnMsg = "req is wrong";
                return false;
            }
            var searchResourceNumResp = new GetResourcesNumberResp
            {
                resourceNumList = new List<resourceNum>()
            };

            // Enum.GetValues yields the values sorted by their numeric value, and that order
            // becomes the order of resourceNumList.
            foreach (ResourceType resourceType in Enum.GetValues(typeof(ResourceType)))
            {
                var resourceNum = GetCountByResourceType(resourceType, reqCopy, userAccount, isOnline);
                if (resourceNum != null)
                {
                    searchResourceNumResp.resourceNumList.Add(resourceNum);
                }
            }

            searchResourceNumResp.serverResult = new ServerResult
            {
                resultCode = (int)ResultCode.success,
                resultMessage = ""
            };
            returnMsg = "";
            resp = ObjectUtils.Copy(searchResourceNumResp) as TResp;
            return true;
        }

        internal bool GetResourceList<TReq, TResp>(string userAccount, TReq req, out TResp resp,
            out string returnMsg, bool isOnline) where TResp : class
        {
            // Fills one page of resources plus totalCount. The total comes from the
            // ResourceType.Resource count, which applies the same search conditions, share range
            // and online filter but not resourceTypeList or paging.
            resp = default(TResp);
            var reqCopy = req as GetResourceListReq;

            if (reqCopy == null)
            {
                returnMsg = "req is wrong";
                return false;
            }

            var returnRespList = new GetResourceListResp() { resourceList = new ObservableCollection<resource>() };

            var totalCount = GetCountByResourceType(ResourceType.Resource, reqCopy.searchConditionList, reqCopy.shareRange, userAccount, isOnline);
            returnRespList.totalCount = totalCount.Num;
            var sql = string.Empty;
            SQLiteParameter[] parms;

            GetQueryResourceSql(userAccount, reqCopy, out sql, out parms, isOnline);
            using (var resReader = SQLiteHelper.ExecuteReader(sql, parms))
            {
                // Each row is mapped into a new resource by ResourceHelper.GetResourceCache; a
                // null reader leaves the list empty.
                while (resReader != null && resReader.Read())
                {
                    IResourceCache resourceCache = new resource();
                    ResourceHelper.GetResourceCache(ref resourceCache, resReader);
                    returnRespList.resourceList.Add(resourceCache as resource);
                }

                if (resReader != null)
                {
                    resReader.Close();
                    resReader.Dispose();
                }

            }

            returnMsg = "";
            resp = ObjectUtils.Copy(returnRespList) as TResp;
            return true;
        }

        private void GetQueryResourceSql(string userAccount, GetResourceListReq req, out string sql,
            out SQLiteParameter[] parms, bool isOnline)
        {
            var builder = new StringBuilder();
            // Grouping by GroupName with Max(ResourceVersion) returns one row per group. SQLite
            // takes the other, bare columns from the row holding that maximum, so each group shows
            // its highest version.
            builder.Append("SELECT *, Max(ResourceVersion) FROM (SELECT ResourceId,ResourceVersion, PortalName,ResourceCode,");
            // GroupName is ResourceCode, '_', SubContentType, or ResourceId in place of the code
            // when the code is null or empty; for example, code "C1" with subtype "S2" gives
            // "C1_S2".
            builder.Append(" CASE WHEN ResourceCode IS NULL or ResourceCode = '' THEN( ResourceId ||'_'|| SubContentType)ELSE (ResourceCode ||'_'|| SubContentType) END AS GroupName,");
            builder.Append(" ResourceName, ContentType, SubContentType, Extension, SectionId, GradeId,");
            builder.Append(" SubjectId, TermId, QusetionType, TypeLevelLabelName, JsonPath,  RefrenceCount,  LastModifyTime,");
            builder.Append(" SubmitState, ShareRange, IsCanQuery,  CreatorId,  UserAccoount,LocalResourceId,UnSyncTimes,Reserve,CreatorName");
            // Rows must belong to the account and have IsCanQuery = 1, and five fixed
            // SubContentType values are left out. GetCountByResourceType excludes the same five
            // for ResourceType.Resource, and the two lists need to stay identical.
            builder.Append(" FROM T_RESOURCE) WHERE UserAccoount=@in_UserAccoount AND SubContentType!='10001' AND SubContentType!='20004'AND SubContentType!='60001' AND SubContentType!='StorageResourceList' AND SubContentType!='BookHotList' AND IsCanQuery = 1");
            if (isOnline)
            {
                // In online mode, only rows whose UnSyncTimes is above zero are listed.
                builder.Append(" AND UnSyncTimes > 0");
            }
            if (req.searchConditionList != null && req.searchConditionList.Any())
            {
                foreach (var condition in req.searchConditionList)
                {
                    // Each condition fragment is appended exactly as ConditionUtils returns it,
                    // with no separator added here.
                    var conditionStr = ConditionUtils.GetQueryCondition(condition, SearchResourceType.Resource);
                    builder.Append(conditionStr);
                }
            }
            // shareRange "1" limits the list to rows created by the account, reusing the
            // @in_UserAccoount parameter. "2" and "9" match that ShareRange value, and the
            // ShareingEnum.ValviRa string matches 'tw'. Any other value adds no filter.
            if (req.shareRange == "1")
            {
                builder.Append(" AND CreatorId=@in_UserAccoount");
            }
            if (req.shareRange == "2")
            {
                builder.Append(" AND ShareRange='2'");
            }
            if (req.shareRange == "9")
            {
                builder.Append(" AND ShareRange='9'");
            }
            if (req.shareRange == EnumUtils.EnumToString(ShareingEnum.ValviRa))
            {
                builder.Append(" AND ShareRange='tw'");
            }
            if (req.resourceTypeList != null
                                && req.resourceTypeList.Any())
            {
                // The resource types are OR-ed inside one parenthesised group, so two types give
                // AND(t1 OR t2 ). The types widen each other but still sit under the account and
                // subtype filters.
                builder.Append(" AND(");
                for (var i = 0; i < req.resourceTypeList.Count; i++)
                {
                    if (i == 0)
                    {
                        builder.Append(ResourceHelper.GetResourceTypeInSql(req.resourceTypeList[i]));
                    }
                    else
                    {
                        builder.Append(string.Format(" OR {0}", ResourceHelper.GetResourceTypeInSql(req.resourceTypeList[i])));
                    }

                }

                builder.Append(" )");
            }

            builder.Append(" GROUP BY GroupName");
            if (req.orderMethodList != null && req.orderMethodList.Any())
            {
                // Only the first order method is used. If its field maps to no column, or Method
                // is neither Asc nor Desc, no ORDER BY is added at all, and the LastModifyTime
                // default is not applied either.
                var orderMethod = req.orderMethodList[0];
                var orderBy = ConditionKeyUtils.GetConditionKey(orderMethod.field, SearchResourceType.Resource);
                if (!string.IsNullOrEmpty(orderBy))
                {
                    if (orderMethod.Method == EnumUtils.EnumToString(OrderMethod.MethodEnum.Asc))
                    {
                        builder.Append(string.Format(" ORDER BY {0} ASC", orderBy));
                    }
                    if (orderMethod.Method == EnumUtils.EnumToString(OrderMethod.MethodEnum.Desc))
                    {
                        builder.Append(string.Format(" ORDER BY {0} DESC", orderBy));
                    }
                }
            }
            else
            {
                builder.Append(string.Format(" ORDER BY {0} DESC", "LastModifyTime"));
            }

            // The defaults are page 1 with 20 rows; a value that is missing or fails to parse
            // keeps the default.
            var pageNo = 1;
            var pageSize = 20;
            if (req.pagination != null)
            {
                if (!int.TryParse(req.pagination.pageNo, out pageNo)) pageNo = 1;
                if (!int.TryParse(req.pagination.numPerPage, out pageSize)) pageSize = 20;
            }

            // OFFSET is (pageNo - 1) * pageSize, so pageNo 3 with numPerPage 10 gives LIMIT 10
            // OFFSET 20. Both numbers are formatted into the text rather than bound as parameters.
            builder.Append(string.Format(" LIMIT {0} OFFSET {1}", pageSize, (pageNo - 1) * pageSize));

            // This one parameter serves every @in_UserAccoount occurrence, including the one added
            // for shareRange "1".
            parms = new SQLiteParameter[1];
            parms[0] = new SQLiteParameter("@in_UserAccoount", userAccount);
            sql = builder.ToString();
        }

       


        /// <summary>
        /// Counts distinct resources for one type. The inner query replaces a null or empty
        /// ResourceCode with ResourceId, '_', SubContentType and names the result ResourceCode, and
        /// the outer COUNT(DISTINCT) counts those values. Two versions sharing code "C1" count
        /// once, while two uncoded rows with ids "A" and "B" count twice.
        /// </summary>
        private resourceNum GetCountByResourceType(ResourceType resourceType, List<SearchCondition> searchConditionList, string shareRange, string userAccount, bool isOnline)
        {
            var tempResourceNum = new resourceNum();
            var strSql = new StringBuilder();
            strSql.Append("SELECT COUNT(DISTINCT ResourceCode)  FROM (");
            strSql.Append("SELECT CASE WHEN  ResourceCode IS NULL or ResourceCode = '' THEN(");
            strSql.Append(" ResourceId ||'_'|| SubContentType) ELSE ResourceCode");
            strSql.Append(" END AS ResourceCode FROM T_RESOURCE");
            strSql.Append(" WHERE UserAccoount=@in_UserAccoount AND IsCanQuery = 1");
            // The online, search-condition and share-range filters are built the same way as in
            // GetQueryResourceSql.
            if (isOnline)
            {
                strSql.Append(" AND UnSyncTimes > 0");
            }
            if (searchConditionList != null && searchConditionList.Any())
            {
                foreach (var condition in searchConditionList)
                {
                    var conditionStr = ConditionUtils.GetQueryCondition(condition, SearchResourceType.Resource);
                    strSql.Append(conditionStr);
                }
            }


            if (shareRange == "1")
            {
                strSql.Append(" AND CreatorId=@in_UserAccoount");
            }
            if (shareRange == "2")
            {
                strSql.Append(" AND ShareRange='2'");
            }
            if (shareRange == "9")
            {
                strSql.Append(" AND ShareRange='9'");
            }
            if (shareRange == EnumUtils.EnumToString(ShareingEnum.ValviRa))
            {
                strSql.Append(" AND ShareRange='tw'");
            }

            // Each non-null branch closes the inner query with ") TRESULT". Recent and Storage
            // return null before any query runs, and other types add the fragment from
            // ResourceHelper.GetResourceTypeInSql.
            switch (resourceType)
            {
                case ResourceType.Resource:
                    strSql.Append(" AND SubContentType!='10001' AND SubContentType!='20004' AND SubContentType!='60001' AND SubContentType!='StorageResourceList' AND SubContentType!='BookHotList') TRESULT");
                    break;
                case ResourceType.Recent:
                    return null;
                case ResourceType.Storage:
                    return null;
                default:
                    var resourceTypeInSql = ResourceHelper.GetResourceTypeInSql(resourceType);
                    strSql.Append(string.Format(" AND {0}) TRESULT", resourceTypeInSql));
                    break;
            }
            var parms = new SQLiteParameter[1];
            parms[0] = new SQLiteParameter("@in_UserAccoount", userAccount);
            // num starts at 0, so a query that yields no row reports zero.
            tempResourceNum.num = 0;
            using (var resReader = SQLiteHelper.ExecuteReader(strSql.ToString(), parms))
            {
                while (resReader != null && resReader.Read())
                {
                    // The column is read by its expression text, which SQLite uses as the name of
                    // an unaliased result column, so this string must match the SELECT character
                    // for character.
                    tempResourceNum.num = resReader["COUNT(DISTINCT ResourceCode)"].GetInt();
                }

                if (resReader != null)
                {
                    resReader.Close();
                    resReader.Dispose();
                }
            }
            tempResourceNum.resourceType = EnumUtils.EnumToString(resourceType);
            return tempResourceNum;
        }

        /// <summary>
        /// Passes the request's search conditions and share range to the main overload.
        /// </summary>
        private resourceNum GetCountByResourceType(ResourceType resourceType, GetResourcesNumberReq req,
            string userAccount, bool isOnline)
        {
            return GetCountByResourceType(resourceType, req.searchConditionList, req.shareRange,
                                          userAccount, isOnline);
        }

        /// <summary>
        /// 根据资源ID读取资源
        /// </summary>
        /// <param name="id">资源ID</param>
        /// <param name="subContentType">资源子类型号</param>
        /// <param name="userAccount">账号</param>
        /// <returns>资源清单</returns>
        internal List<IResourceCache> GetResources(string id, string subContentType, string userAccount)
        {
            // Returns an empty list, never null, when the account is empty or nothing matches;
            // IsCanQuery is not tested, so soft-deleted rows are included.
            var returnDataList = new List<IResourceCache>();
            if (string.IsNullOrEmpty(userAccount))
            {
                return returnDataList;
            }

            var sql = new StringBuilder();
            sql.Append("SELECT * FROM T_RESOURCE");
            sql.Append(" WHERE UserAccoount=@in_UserAccoount");
            // For the Book subtype, the search is narrowed to rows saved with PortalName
            // 'getBookAllPage', and this applies even when id is empty.
            if(subContentType== EnumUtils.EnumToString(SubContentTypeEnum.Book))	
            {	
            	sql.Append(" AND PortalName='getBookAllPage'");	
            }
            // With an empty id, neither the id nor the subtype is filtered, so all of the
            // account's rows are returned, apart from the Book narrowing. The parameter array
            // below is sized 3 or 1 by the same test.
            if (!string.IsNullOrEmpty(id))
            {
                // A local id is matched against LocalResourceId and any other id against
                // ResourceId. The same IsLocalResource test picks the parameter name below, and
                // the two must agree.
                if (LocalResourceUtils.IsLocalResource(id))
                {
                    sql.Append(" AND LocalResourceId=@in_LocalResourceId");
                }
                else
                {
                    sql.Append(" AND ResourceId=@in_ResourceId");
                }
                sql.Append(" AND SubContentType=@in_SubContentType");
            }

            SQLiteParameter[] parms;
            if (!string.IsNullOrEmpty(id))
            {
                parms = new SQLiteParameter[3];
                parms[0] = new SQLiteParameter("@in_UserAccoount", userAccount);
                if (LocalResourceUtils.IsLocalResource(id))
                {
                    parms[1] = new SQLiteParameter("@in_LocalResourceId", id);
                }
                else
                {
                    parms[1] = new SQLiteParameter("@in_ResourceId", id);
                }

                parms[2] = new SQLiteParameter("@in_SubContentType", subContentType);
            }
            else
            {
                parms = new SQLiteParameter[1];
                parms[0] = new SQLiteParameter("@in_UserAccoount", userAccount);
            }
            using (var resReader = SQLiteHelper.ExecuteReader(sql.ToString(), parms))
            {
                while (resReader != null && resReader.Read())
                {
                    IResourceCache resourceCache = new resource();
                    ResourceHelper.GetResourceCache(ref resourceCache, resReader);
                    returnDataList.Add(resourceCache);
                }

                if (resReader != null)
                {
                    resReader.Close();
                    resReader.Dispose();
                }

            }

            return returnDataList;
        }

        /// <summary>
        /// Without GROUP BY, the Max aggregate makes SQLite return a single row. Its bare columns
        /// come from the row with the highest ResourceVersion among the account's rows that have
        /// this code and subtype.
        /// </summary>
        private IResourceCache GetMaxVersionByCode(string userAccount, string resourceCode, string subContentType)
        {
            IResourceCache resourceCache = null;
            var sql = new StringBuilder();
            sql.Append("SELECT *, Max(ResourceVersion) FROM T_RESOURCE");
            sql.Append(" WHERE UserAccoount=@in_UserAccoount AND ResourceCode=@in_ResourceCode AND SubContentType=@in_SubContentType");

            var parms = new SQLiteParameter[3];
            parms[0] = new SQLiteParameter("@in_UserAccoount", userAccount);
            parms[1] = new SQLiteParameter("@in_ResourceCode", resourceCode);
            parms[2] = new SQLiteParameter("@in_SubContentType", subContentType);
            using (var resReader = SQLiteHelper.ExecuteReader(sql.ToString(), parms))
            {
                // The loop keeps the last row read; resourceCache stays null when the reader is
                // null or returns no row.
                while (resReader != null && resReader.Read())
                {
                    resourceCache = new resource();
                    ResourceHelper.GetResourceCache(ref resourceCache, resReader);

                }

                if (resReader != null)
                {
                    resReader.Close();
                    resReader.Dispose();
                }

            }

            return resourceCache;
        }
        #endregion
    }
}
