/*
 * Thin business layer over KnowledgeAccess: it saves a knowledge list received for a portal and
 * reads stored knowledge records by portal, parent knowledge id and subject.
 */
using System.Collections.Generic;
using AddinService.Model.Knowledge;
using RalmeNix.DBCommon.Knowledge;
using RalmeNix.JsonModel.Question.QuestionManager.GetAllKnowledgeInformationList;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    internal class KnowledgeDBAccess
    {
       internal void UpDateKnowlege(GetKnowledgeResp resp,string portal)
        {
            if (string.IsNullOrEmpty(portal))
            {
                return;
            }
            // A missing or empty list is ignored, so this method never clears stored data.
            if (resp==null||resp.knowledgelist==null||resp.knowledgelist.Length==0)
            {
                return;
            }
            new KnowledgeAccess().SaveKnowledgeInfos(resp.knowledgelist, portal);

        }

        internal List<KnowledgeDBInfo> GetKnowledgesDbInfos(string portal, string parentKnowledgeId,string subjectId)
        {
           return new KnowledgeAccess().GetKnowledgesDbInfos(portal, parentKnowledgeId,subjectId);
        }
    }
}
