/*
 * Reads question resources for one user from the local SQLite table T_RESOURCE. For the list
 * request it counts questions per question type and then fetches one page of questions. Each row's
 * JsonPath file is loaded and converted into a list entry, and the database ids are written over
 * the values from the file. Rows are grouped by ResourceCode, so each code appears only once.
 * GetQuestionList instead returns full question details for given ids, keyed by resource id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using RalmeNix.DBCommon.Resource;
using RalmeNix.DBCommon.Resource.Condition;
using RalmeNix.DBCommon.Resource.Condition.Enum;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Question.QuestionManager.Converters;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.DBCommon.Resource
{
    internal class QuestionAccess
    {
        /// <summary>
        /// Counts distinct ResourceCode values, so several versions of one question count once,
        /// under the same search conditions as the list. It never returns null, and the count stays
        /// 0 when no row is read.
        /// </summary>
        private resourceNum  GetCountByQuestionType(QuestionLevelType questionType, GetQuestionResourceListReq req,string userAccount)
        {
            var resourceNum = new resourceNum();
            var strSql = new StringBuilder();
            strSql.Append("SELECT COUNT(DISTINCT ResourceCode), Max(ResourceVersion) FROM T_RESOURCE");
            strSql.Append(" WHERE UserAccoount=@in_UserAccoount");
            strSql.Append(" AND SubContentType='60001' AND IsCanQuery = 1");
            if (req.searchConditionList!=null && req.searchConditionList.Any())
            {
                foreach (var item in req.searchConditionList)
                {
                    var searchResourceCondition = ConditionUtils.GetQueryCondition(item, SearchResourceType.Question);
                    strSql.Append(searchResourceCondition);
                }
            }

            // All adds no type filter. Any other value is compared as its enum string against the
            // QusetionType column.
            if (questionType!=QuestionLevelType.All)
            {
                strSql.Append($" AND QusetionType='{questionType.EnumToString()}'");
            }

            var parms = new[]
            {
                new SQLiteParameter("@in_UserAccoount", userAccount),
            };

            resourceNum.num = 0;
            using (var dr = SQLiteHelper.ExecuteReader(strSql.ToString(), parms))
            {
                while (dr != null && dr.Read())
                {
                    // The reader column is looked up by the text of the aggregate expression, so
                    // this key must match the SELECT text exactly.
                    resourceNum.num = ObjectConvertHelper.GetInt(dr["COUNT(DISTINCT ResourceCode)"]);

                }
                dr?.Close();
                dr?.Dispose();
            }
            resourceNum.resourceTypeName = GetQuestionTypeNameByType(questionType);
            resourceNum.resourcetype = questionType.EnumToString();
           
            return resourceNum;
        }

        /// <summary>
        /// Builds the paged page query used by GetQuestionResourceList. The conditions must come
        /// before GROUP BY, because they are WHERE fragments and the ordering applies to the
        /// grouped rows.
        /// </summary>
        private void GetQueryQuestionSql(string userAccount, GetQuestionResourceListReq req, out string strSql, out SQLiteParameter[] parms)
        {
            var strSql1 = new StringBuilder();
            // With one max() aggregate, SQLite takes the bare columns from the row holding the
            // maximum, so each ResourceCode group returns its highest ResourceVersion row.
            strSql1.Append("SELECT *, Max(ResourceVersion) FROM T_RESOURCE");
            strSql1.Append(" WHERE UserAccoount=@in_UserAccoount AND SubContentType='60001' AND IsCanQuery = 1");

            if (req.searchConditionList != null && req.searchConditionList.Any())
            {
                foreach (var item in req.searchConditionList)
                {
                    var searchResourceCondition = ConditionUtils.GetQueryCondition(item, SearchResourceType.Question);
                    strSql1.Append(searchResourceCondition);
                }
            }

            strSql1.Append(" GROUP BY ResourceCode");

            if (req.orderMethodList != null && req.orderMethodList.Any())
            {
                var method = req.orderMethodList[0];
                var conditionKey = ConditionKeyUtils.GetConditionKey(method.field, SearchResourceType.Question);
                if (!string.IsNullOrEmpty(conditionKey))
                {
                    if (method.Method == OrderMethod.MethodEnum.Asc.EnumToString())
                    {
                        strSql1.Append($" ORDER BY {conditionKey} ASC");
                    }
                    if (method.Method == OrderMethod.MethodEnum.Desc.EnumToString())
                    {
                        strSql1.Append($" ORDER BY {conditionKey} DESC");
                    }
                }
            }

            // Values that fail to parse fall back to page 1 and 20 rows. For example, pageNo "2"
            // with numPerPage "10" gives LIMIT 10 OFFSET 10.
            var pageNo = 1;
            var pageNum = 20;
            if (req.pagination != null)
            {
                if (!int.TryParse(req.pagination.pageNo, out pageNo)) pageNo = 1;
                if (!int.TryParse(req.pagination.numPerPage, out pageNum)) pageNum = 20;
            }
            strSql1.Append($" LIMIT {pageNum} OFFSET {(pageNo - 1) * pageNum}");

            parms = new[]
            {
                new SQLiteParameter("@in_UserAccoount", userAccount)
            };
            strSql = strSql1.ToString();
        }

        /// <summary>
        /// Maps each question type to the display label stored in resourceNum.resourceTypeName.
        /// Values without a case get an empty string.
        /// </summary>
        private string GetQuestionTypeNameByType(QuestionLevelType questionType)
        {
            switch (questionType)
            {
                case QuestionLevelType.All:
                    return "全部数量";
                case QuestionLevelType.SingleChoose:
                    return "单选题数量";
                case QuestionLevelType.MultiChoose:
                    return "多选题数量";
                case QuestionLevelType.Judge:
                    return "判断题数量";
                case QuestionLevelType.Blank:
                    return "填空题数量";
                case QuestionLevelType.ShortAnswer:
                    return "简答题数量";
                case QuestionLevelType.Hearing:
                    return "听力题数量";
                case QuestionLevelType.Comprehensive:
                    return "综合题数量";
                case QuestionLevelType.Connection:
                    return "连线题数量";
                case QuestionLevelType.Repeat:
                    return "跟读题数量";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Fills resourceNumList with one count entry per QuestionLevelType value, including All,
        /// and then fills questionList with the requested page. A request of the wrong type leaves
        /// resp at its default and returns false.
        /// </summary>
        internal bool GetQuestionResourceList<TReq, TResp>(string userAccount,TReq req, out TResp resp, out string returnMsg)
        {
            resp = default(TResp);
            if (string.IsNullOrEmpty(userAccount))
            {
                resp = default(TResp);
                returnMsg = "userAccount is empty";
                return false;
            }
            var listReq = req as GetQuestionResourceListReq;
            if (listReq != null)
            {
               
                var dbResp = new GetQuestionResourceListResp()
                {
                    questionList = new ObservableCollection<question>(),
                    resourceNumList = new ObservableCollection<resourceNum>()
                };
                //题目 数量
                foreach (var t in Enum.GetValues(typeof(QuestionLevelType)))
                {
                    // Runs one COUNT query per enum value, so adding a QuestionLevelType value
                    // adds a query and an entry without any change here.
                    var resourceNum = GetCountByQuestionType((QuestionLevelType)t,listReq, userAccount);
                    if (resourceNum != null)
                    {
                        dbResp.resourceNumList.Add(resourceNum);
                    }
                }

                dbResp.serverResult = new ServerResult
                {
                    resultCode = 0,
                    resultMessage = ""
                };

                var strSql = string.Empty;
                SQLiteParameter[] parms;
                GetQueryQuestionSql(userAccount, listReq, out strSql, out parms);
                using (var dr2 = SQLiteHelper.ExecuteReader(strSql, parms))
                {
                    while (dr2 != null && dr2.Read())
                    {
                        IResourceCache resourceCache = new question();
                        // Copies the row's columns, such as jsonPath, ids and codes, into the
                        // cache object that is read below.
                        ResourceHelper.GetResourceCache(ref resourceCache, dr2);
                        var resp2 =  JsonConvertUtils.JsonFileToObject<GetQuestionDetailResp>(resourceCache.jsonPath);
                        if (resp2 != null)
                        {
                            // The row is dropped when its JSON file cannot be loaded. Otherwise
                            // the converted question gets the id, client code, code and sub type
                            // from the database row instead of from the file.
                            var question = QuestionModelConverter.QuestionDetailsConvertQuestionList(resp2.question);
                            question.questionId = resourceCache.resourcesId;
                            question.clientCode = resourceCache.clientCode;
                            question.questionCode = resourceCache.resourceCode;
                            question.subContentType = resourceCache.subContentType;
                            dbResp.questionList.Add(question);
                        }
                    }
                    dr2?.Close();
                    dr2?.Dispose();
                }
                returnMsg = "";
                var dbRespJson = dbResp.ObjToJson();
                resp = dbRespJson.JsonToObject<TResp>();
                return true;
            }
            returnMsg = "req is wrong";
            return false;
            
        }

        /// <summary>
        /// Loads full question details for the given ids. Each row's JSON file is read, and the
        /// result is keyed by resource id.
        /// </summary>
        internal Dictionary<string, GetQuestionDetailResp.Question> GetQuestionList(string userAccount, List<string> questionIdList)
        {
            var questionDic = new Dictionary<string, GetQuestionDetailResp.Question>();
            var subContentType = SubContentTypeEnum.Question.EnumToString();
            var strSql = new StringBuilder();
            strSql.Append("SELECT * FROM T_RESOURCE");
            strSql.Append(" WHERE UserAccoount=@in_UserAccoount AND SubContentType=@in_SubContentType AND ");
            // The ResourceId IN (...) fragment comes from CondtionOperatorUtils and closes the
            // WHERE clause that ends with AND above.
            var conditionStr = CondtionOperatorUtils.GetInSql("ResourceId", questionIdList);
            strSql.Append(conditionStr);
            var parms = new[]
            {
                new SQLiteParameter("@in_UserAccoount", userAccount),
                new SQLiteParameter("@in_SubContentType", subContentType),
            };

            using (var dr2 = SQLiteHelper.ExecuteReader(strSql.ToString(), parms))
            {
                while (dr2 != null && dr2.Read())
                {
                    IResourceCache resourceCache = new question();
                    ResourceHelper.GetResourceCache(ref resourceCache, dr2);
                    var resp2 =  JsonConvertUtils.JsonFileToObject<GetQuestionDetailResp>(resourceCache.jsonPath);
                    if (resp2 != null && resp2.question != null)
                    {
                        // Missing ids or codes in the file are filled from the database row, so
                        // the dictionary key is the file's id when it has one and the row's id
                        // otherwise.
                        if (string.IsNullOrEmpty(resp2.question.resourcesId))
                        {
                            resp2.question.resourcesId = resourceCache.resourcesId;
                        }
                        if (string.IsNullOrEmpty(resp2.question.resourceCode))
                        {
                            resp2.question.resourceCode = resourceCache.resourceCode;
                        }
                        // Dictionary.Add throws when two rows produce the same resource id.
                        questionDic.Add(resp2.question.resourcesId, resp2.question);
                    }
                }
                dr2?.Close();
                dr2?.Dispose();
            }
            return questionDic;
        }
    }
}
