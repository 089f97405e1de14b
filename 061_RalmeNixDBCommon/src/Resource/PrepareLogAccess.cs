/*
 * Reads prepare-log records for one user from the local SQLite table T_RESOURCE and returns them
 * as response models. The list query is built as parameterized SQL with appended search, scope,
 * order and paging clauses. Each list row points through JsonPath to a JSON file that holds the
 * full detail. Responses are serialized and deserialized into the caller's generic type, and each
 * returns false with a message when the user account is empty or the request has the wrong type.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using RalmeNix.DBCommon.Resource;
using RalmeNix.DBCommon.Resource.Condition;
using RalmeNix.DBCommon.Resource.Condition.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.PrepareLog;
using RalmeNix.JsonModel.PrepareLog.GetPreparelogDetailInfo;
using RalmeNix.JsonModel.PrepareLog.GetRecentPreparelogInfo;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.DBCommon.Resource
{
    internal class PrepareLogAccess
    {
        /// <summary>
        /// Builds the paged list query for QueryPrepareLogList. The user account goes in as the
        /// only parameter, and the other clauses are appended as text, so QueryPrepareLogList can
        /// later cut the text at " LIMIT " to build its count query.
        /// </summary>
        private void GetQueryPrepareLogSql(string userAccount, QueryPrepareLogListReq req, out string sql, out SQLiteParameter[] parms)
        {
            var strSql = new StringBuilder();
            strSql.Append("SELECT * FROM T_RESOURCE");
            strSql.Append(" WHERE UserAccoount=@in_UserAccoount AND IsCanQuery = '1'");
            strSql.Append(" AND SubContentType IN ('20002','20003','20005')");

            if (req.searchConditionList != null && req.searchConditionList.Any())
            {
                foreach (var item in req.searchConditionList)
                {
                    // Each search condition is turned into a SQL fragment by ConditionUtils and
                    // appended as it is, so every fragment must start its own AND clause.
                    var searchResourceCondition = ConditionUtils.GetQueryCondition(item, SearchResourceType.PrepareLog);
                    strSql.Append(searchResourceCondition);
                }
            }

            // The search type narrows the rows by share range or creator. A search type that
            // matches none of these three values adds no extra filter.
            if (req.searchType == searchTypeEnum.MY.EnumToString())
            {
                strSql.Append(" AND ShareRange='2'");
            }

            if (req.searchType == searchTypeEnum.RELATE.EnumToString())
            {
                strSql.Append(" AND CreatorId=@in_UserAccoount");
            }

            if (req.searchType == searchTypeEnum.REGION.EnumToString())
            {
                strSql.Append(" AND ShareRange='9'");
            }

            if (req.orderMethodList != null && req.orderMethodList.Any())
            {
                // Only the first order method is used. A field that ConditionKeyUtils cannot map,
                // or a method that is neither Asc nor Desc, leaves the rows unordered.
                var method = req.orderMethodList[0];
                var conditionKey = ConditionKeyUtils.GetConditionKey(method.field, SearchResourceType.PrepareLog);
                if (!string.IsNullOrEmpty(conditionKey))
                {
                    if (method.Method == OrderMethod.MethodEnum.Asc.EnumToString())
                    {
                        strSql.Append($" ORDER BY {conditionKey} ASC");
                    }
                    if (method.Method == OrderMethod.MethodEnum.Desc.EnumToString())
                    {
                        strSql.Append($" ORDER BY {conditionKey} DESC");
                    }
                }
            }

            var pageNo = 1;
            var pageNum = 20;
            if (req.pagination != null)
            {
                // Values that fail to parse fall back to page 1 and 20 rows. For example, pageNo
                // "3" with numPerPage "20" gives LIMIT 20 OFFSET 40.
                if (!int.TryParse(req.pagination.pageNo, out pageNo)) pageNo = 1;
                if (!int.TryParse(req.pagination.numPerPage, out pageNum)) pageNum = 20;
            }
            strSql.Append($" LIMIT {pageNum} OFFSET {(pageNo - 1) * pageNum}");
            parms = new[]
            {
                new SQLiteParameter("@in_UserAccoount", userAccount)
            };
            sql = strSql.ToString();
        }

        /// <summary>
        /// Returns the single most recently modified prepare log of the account. When isOnline is
        /// true, only rows with UnSyncTimes &gt; 0 are considered.
        /// </summary>
        internal bool GetRecentPreparelogInfo<T>(string userAccount, out T resp, out string returnMsg, bool isOnline)
        {
            if (string.IsNullOrEmpty(userAccount))
            {
                resp = default(T);
                returnMsg = "userAccount is empty";
                return false;
            }
            var strSql = new StringBuilder();
            strSql.Append("SELECT * FROM T_RESOURCE");
            strSql.Append(" WHERE UserAccoount=@in_UserAccoount AND IsCanQuery='1'");
            if (isOnline)
            {
                strSql.Append(" AND UnSyncTimes > 0");
            }
            strSql.Append(@" AND (SubContentType='20002' 
                                                OR SubContentType='20003' 
                                                OR SubContentType='20005')");
            strSql.Append(" ORDER BY LastModifyTime DESC limit 1");
            var parms = new[]
            {
                new SQLiteParameter("@in_UserAccoount", userAccount)
            };
            var dbResp = new GetRecentPreparelogInfoResp();
            dbResp.prepareLogInfo=new PrepareLogInfo();
            using (var dr = SQLiteHelper.ExecuteReader(strSql.ToString(), parms))
            {
                // With limit 1 the loop runs at most once, and the fields stay unset when no row
                // matches.
                while (dr != null && dr.Read())
                {
                    dbResp.prepareLogInfo.preparelogId = ObjectConvertHelper.GetString(dr["ResourceId"]);
                    dbResp.prepareLogInfo.preparelogName = ObjectConvertHelper.GetString(dr["ResourceName"]);
                    dbResp.prepareLogInfo.subContentType = ObjectConvertHelper.GetString(dr["SubContentType"]);
                    dbResp.prepareLogInfo.lastUpdateTime = ObjectConvertHelper.GetString(dr["LastModifyTime"]);
                }
                dr?.Close();
                dr?.Dispose();
            }
            // An empty id means no row was read, so prepareLogInfo becomes null instead of an
            // empty object. The call still reports success with resultCode 0.
            if (string.IsNullOrEmpty(dbResp.prepareLogInfo.preparelogId))
            {
                dbResp.prepareLogInfo = null;
            }

            dbResp.serverResult = new ServerResult
            {
                resultCode = 0
            };

            // The model is sent through JSON so that it can be handed back as the caller's generic
            // type T.
            var dbRespJson = dbResp.ObjToJson();
            resp = dbRespJson.JsonToObject<T>();
            returnMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// Returns one page of prepare logs plus the total number of matching rows. Any request
        /// that is not a QueryPrepareLogListReq gives false with "req is wrong".
        /// </summary>
        internal bool QueryPrepareLogList<TReq, TResp>(string userAccount, TReq req, out TResp resp, out string returnMsg)
        {
            if (string.IsNullOrEmpty(userAccount))
            {
                resp = default(TResp);
                returnMsg = "userAccount is empty";
                return false;
            }
            var listReq = req as QueryPrepareLogListReq;
            if (listReq != null)
            {
                var dbResp = new QueryPrepareLogListResp();
                dbResp.prepareLogList = new List<PrepareLogInfo>();
                var strSql = string.Empty;
                SQLiteParameter[] parms;
                GetQueryPrepareLogSql(userAccount, listReq, out strSql, out parms);
                using (var dr = SQLiteHelper.ExecuteReader(strSql, parms))
                {
                    while (dr != null && dr.Read())
                    {
                        var jsonPath = ObjectConvertHelper.GetString(dr["JsonPath"]);
                        // Rows whose JSON file is missing, or cannot be read into a detail
                        // response, are skipped. So the page can hold fewer entries than the row
                        // count, while totalNum still counts those rows.
                        if (System.IO.File.Exists(jsonPath))
                        {
                            var preparelogDetailResp = JsonHelper.ReadObject<GetPreparelogDetailInfoResp>(jsonPath);
                            if (preparelogDetailResp != null)
                            {
                                var preparelogInfo = preparelogDetailResp.prepareLogInfo;
                                dbResp.prepareLogList.Add(preparelogInfo);
                            }
                        }
                    }
                    dr?.Close();
                    dr?.Dispose();
                }
                // Cuts the query text at its last " LIMIT " and wraps it in COUNT(*), so the total
                // counts every matching row across all pages, ordered or not.
                var countSql = $"SELECT COUNT(*) FROM ({strSql.Substring(0, strSql.LastIndexOf(" LIMIT "))})";
                var totalNum = 0;
                // The count query needs its own parameter array with the same @in_UserAccoount
                // name, since the inner SQL still refers to it.
                using (var dr = SQLiteHelper.ExecuteReader(countSql, new[] { new SQLiteParameter("@in_UserAccoount", userAccount) }))
                {
                    if (dr != null && dr.Read())
                    {
                        totalNum = Convert.ToInt32(dr[0]);
                    }
                    dr?.Close();
                }
                dbResp.totalNum = totalNum;
                dbResp.serverResult = new ServerResult
                {
                    resultCode = 0
                };
                var dbRespJson = dbResp.ObjToJson();
                resp = dbRespJson.JsonToObject<TResp>();
                returnMsg = string.Empty;
                return true;
            }
            resp = default(TResp);
            returnMsg = "req is wrong";
            return false;
        }


        /// <summary>
        /// Returns the JsonPath of the first row matching the account and resource id, or null when
        /// none matches. Unlike the list queries, it also accepts SubContentType '20004'.
        /// </summary>
        internal string GetPreparelogDetail(string prepareId,string userAccount)
        {
            var strSql = new StringBuilder();
            strSql.Append("SELECT JsonPath FROM T_RESOURCE");
            strSql.Append(" WHERE UserAccoount=@in_UserAccoount AND ResourceId=@in_ResourceId");
            strSql.Append(" AND SubContentType IN ('20002','20003','20004','20005')");
            var parms = new[]
            {
                new SQLiteParameter("@in_UserAccoount", userAccount),
                new SQLiteParameter("@in_ResourceId", prepareId),
            };
            using (var ds = SQLiteHelper.Query(strSql.ToString(), parms))
            {
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    return ObjectConvertHelper.GetString(ds.Tables[0].Rows[0]["JsonPath"]);
                }
            }
           
            return null;
        }

        
    }
}
