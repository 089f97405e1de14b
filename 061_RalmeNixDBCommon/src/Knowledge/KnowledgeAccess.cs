/*
 * Stores knowledge-point records for one portal in the local SQLite table T_KNOWLEDGE and reads
 * them back. SaveKnowledgeInfos first fills in each incoming item. It then asks
 * GetSaveKnowledgeInfoSql for a parameterized REPLACE statement per item and hands all the
 * statements to SQLiteHelper.ExecuteSqlTran in one call. GetKnowledgesDbInfos builds a SELECT
 * filtered by portal and, when given, by parent id and subject id, and maps each row back into a
 * KnowledgeDBInfo. Both public paths do nothing when the portal is empty, so every stored and
 * every queried row is tied to one portal.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using AddinService.Model.Knowledge;
using RalmeNix.JsonModel.Question.QuestionManager.GetAllKnowledgeInformationList;

namespace RalmeNix.DBCommon.Knowledge
{
    /// <summary>
    /// Has no fields; every method builds its own SQL text and parameter array on each call.
    /// </summary>
    class KnowledgeAccess
    {
        /// <summary>
        /// 保存知识点信息到本地数据库
        /// </summary>
        /// <param name="respKnowledgelist"></param>
        public void SaveKnowledgeInfos(KnowledgeInformationList[] respKnowledgelist, string portal)
        {
            // A null or empty list writes nothing, and ExecuteSqlTran is never reached.
            if (respKnowledgelist == null || respKnowledgelist.Length == 0)
            {
                return;
            }

            // Without a portal no row is written, since Portal is stored with every record and
            // every lookup filters on it.
            if (string.IsNullOrEmpty(portal))
            {
                return;
            }

            string strSql;
            SQLiteParameter[] parameters;
            // Each statement gets a new HashSet as its key. HashSet does not override equality, so
            // keys compare by reference, and identical SQL text for different items never collides
            // in Add.
            Dictionary<HashSet<string>, SQLiteParameter[]> dicSql = new Dictionary<HashSet<string>, SQLiteParameter[]>();
            foreach (KnowledgeInformationList item in respKnowledgelist)
            {
                KnowledgeDBInfo knowledge = new KnowledgeDBInfo();
                knowledge.Portal = portal;
                knowledge.KnowledgeId = item.knowledgeid;
                // Optional text fields are stored as empty strings instead of null, so these
                // columns read back as empty values. KnowledgeId is copied exactly as received.
                knowledge.ParentKnowledgeId = string.IsNullOrEmpty(item.parentknowledgeid) ? string.Empty : item.parentknowledgeid;
                knowledge.KnowledgeName = string.IsNullOrEmpty(item.name) ? string.Empty : item.name;
                knowledge.SubjectId = string.IsNullOrEmpty(item.subjectid) ? string.Empty : item.subjectid;
                knowledge.IsLeaf = string.IsNullOrEmpty(item.isleaf) ? string.Empty : item.isleaf;
                

                // GetSaveKnowledgeInfoSql always returns true, so each item adds exactly one
                // statement; for example, three items give three REPLACE statements in the
                // dictionary.
                if (GetSaveKnowledgeInfoSql(knowledge, out strSql, out parameters))
                {
                    HashSet<string> set = new HashSet<string>{strSql};
                    dicSql.Add(set, parameters);
                }
            }

            // All collected statements go to ExecuteSqlTran together in this single call rather
            // than one call per item.
            SQLiteHelper.ExecuteSqlTran(dicSql);
        }

        /// <summary>
        /// 保存知识点信息到数据库语句
        /// </summary>
        /// <param name="knowledge"></param>
        /// <param name="strSql"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private bool GetSaveKnowledgeInfoSql(KnowledgeDBInfo knowledge, out string strSql, out SQLiteParameter[] parameters)
        {
            // Produces a fixed REPLACE INTO statement over six columns, with a matching array of
            // six named parameters. With REPLACE, SQLite deletes any existing row that conflicts
            // on a unique or primary key before inserting, so saving the same knowledge point
            // again overwrites it instead of failing.
            strSql = string.Empty;

            StringBuilder strSqlBuilder = new StringBuilder();
            strSqlBuilder.Append("REPLACE INTO T_KNOWLEDGE(");
            strSqlBuilder.Append("Portal,KnowledgeId,ParentKnowledgeId,KnowledgeName,SubjectId,IsLeaf");
            strSqlBuilder.Append(")");
            strSqlBuilder.Append(" VALUES (");
            strSqlBuilder.Append("@in_Portal,@in_KnowledgeId,@in_ParentKnowledgeId,@in_KnowledgeName,@in_SubjectId,@in_IsLeaf");
            strSqlBuilder.Append(")");

            // The parameter names must match the placeholders built above one for one. The values
            // are bound as parameters, not written into the SQL text.
            parameters = new SQLiteParameter[6];
            parameters[0] = new SQLiteParameter("@in_Portal", knowledge.Portal);
            parameters[1] = new SQLiteParameter("@in_KnowledgeId", knowledge.KnowledgeId);
            parameters[2] = new SQLiteParameter("@in_ParentKnowledgeId", knowledge.ParentKnowledgeId);
            parameters[3] = new SQLiteParameter("@in_KnowledgeName", knowledge.KnowledgeName);
            parameters[4] = new SQLiteParameter("@in_SubjectId", knowledge.SubjectId);
            parameters[5] = new SQLiteParameter("@in_IsLeaf", knowledge.IsLeaf);

            strSql = strSqlBuilder.ToString();

            return true;
        }

        /// <summary>
        /// 获得知识点信息列表
        /// </summary>
        /// <param name="portal">平台</param>
        /// <param name="parentKnowledgeId">大于等于0，为父知识点ID</param>
        /// <returns></returns>
        internal List<KnowledgeDBInfo> GetKnowledgesDbInfos(string portal, string parentKnowledgeId,string subjectId)
        {
            // The list is created before any check, so every exit, including the empty-portal and
            // error paths, returns a non-null list.
            List<KnowledgeDBInfo> knowledgeInfoList = new List<KnowledgeDBInfo>();

            if (string.IsNullOrEmpty(portal))
            {
                return knowledgeInfoList;
            }

            StringBuilder strSqlBuilder = new StringBuilder();
            strSqlBuilder.Append("SELECT * FROM T_KNOWLEDGE ");
            strSqlBuilder.Append(" WHERE ");
            strSqlBuilder.Append("Portal=@in_Portal");

            // paraLength counts the parameters the WHERE clause needs: always one for Portal, plus
            // one for each optional filter that is present.
            int paraLength = 1;

            // An empty parentKnowledgeId adds no parent filter at all, so rows with any parent are
            // returned.
            if (!string.IsNullOrEmpty(parentKnowledgeId))
            {
                paraLength++;
                strSqlBuilder.Append(" AND ");
                strSqlBuilder.Append("ParentKnowledgeId=@in_ParentKnowledgeId");
            }

            if (!string.IsNullOrEmpty(subjectId))
            {
                strSqlBuilder.Append(" AND ");
                strSqlBuilder.Append("SubjectId=@in_SubjectId");
                paraLength++;
            }
           
           
            // Slot 0 is Portal, the parent id takes slot 1 when present, and the subject id always
            // takes the last slot. For example, portal and subject alone give length 2 with the
            // subject at index 1, while all three give length 3 with the parent at 1 and the
            // subject at 2.
            SQLiteParameter[] parameters = new SQLiteParameter[paraLength];
            parameters[0] = new SQLiteParameter("@in_Portal", portal);

            if (!string.IsNullOrEmpty(parentKnowledgeId))
            {
                parameters[1] = new SQLiteParameter("@in_ParentKnowledgeId", parentKnowledgeId);
            }
            if (!string.IsNullOrEmpty(subjectId))
            {
                parameters[paraLength - 1] = new SQLiteParameter("@in_SubjectId", subjectId);
            }
            
            try
            {
                // Each row is mapped column by column through ObjectConvertHelper.GetString; the
                // loop condition also guards against a null reader.
                using (DbDataReader dataReader = SQLiteHelper.ExecuteReader(strSqlBuilder.ToString(), parameters))
                {
                    while (null != dataReader && dataReader.Read())
                    {
                        KnowledgeDBInfo tempKnowledgeInfo = new KnowledgeDBInfo();
                        tempKnowledgeInfo.Portal = ObjectConvertHelper.GetString(dataReader["Portal"]);
                        tempKnowledgeInfo.KnowledgeId = ObjectConvertHelper.GetString(dataReader["KnowledgeId"]);
                        tempKnowledgeInfo.ParentKnowledgeId = ObjectConvertHelper.GetString(dataReader["ParentKnowledgeId"]);
                        tempKnowledgeInfo.KnowledgeName = ObjectConvertHelper.GetString(dataReader["KnowledgeName"]);
                        tempKnowledgeInfo.SubjectId = ObjectConvertHelper.GetString(dataReader["SubjectId"]);
                        tempKnowledgeInfo.IsLeaf = ObjectConvertHelper.GetString(dataReader["IsLeaf"]);
                        knowledgeInfoList.Add(tempKnowledgeInfo);
                    }

                    if (null != dataReader)
                    {
                        dataReader.Close();
                        dataReader.Dispose();
                    }
                }

                return knowledgeInfoList;
            }
            catch (Exception e)
            {
                // Errors are logged, and the method returns the rows read before the failure,
                // possibly none, instead of rethrowing.
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error,e);
                return knowledgeInfoList;
            }
        }
    }
}
