/*
 * Caches paper responses and the questions inside them locally, and rebuilds paper details from
 * local data. ServerToCache stores a GetPaperInfoResp through the base ResourceCache. It then
 * flattens every question from the chapter and level lists and saves each as its own question
 * resource, through a batch DB save plus one JSON file per question. GetCache reads back the JSON
 * file recorded for the request's resource id and sub content type, and accepts only a paper
 * response with at least one paper. VisualToCache sends uploads to the base class and other
 * operations to VisualCacheResource, with AfterGetDetailResp swapping each question for its
 * locally stored detail.
 */
using RalmeNix.BusinessFramework.Interface.Cache;
using RalmeNix.DBCommon.Resource;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Question;
using RalmeNix.JsonModel.Question.QuestionManager.Converters;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.RemoteHelps;
using File = System.IO.File;
using RalmeNix.DBCommon;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Question.QuestionManager;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    class PaperCache : ResourceCache
    {
        /// <summary>
        /// 缓存试题
        /// </summary>
        /// <param name="question"></param>
        private void CacheQuestion(PaperQuestionList question)
        {
            // Wraps one converted question as a successful getQuestionInfo reply keyed by the
            // question's ParentQuestionId. The base cache then stores it the same way as a live
            // question detail response.
            GetQuestionDetailResp.Question questionModel = QuestionModelConverter.PublishConvertQuestion(question);
            GetQuestionDetailReq req = new GetQuestionDetailReq()
            {
                questionid = questionModel.ParentQuestionId
            };
            GetQuestionDetailResp resp = new GetQuestionDetailResp
            {
                question = questionModel,
                serverResult = new ServerResult()
                {
                    resultCode = ResultCodeEnum.SuccessCode
                }
            };
            base.ServerToCache("getQuestionInfo", resp, req, false);
        }

        /// <summary>
        /// 缓存试题
        /// </summary>
        /// <param name="question"></param>
        private void CacheQuestion(List<PaperQuestionList> question, string portalName)
        {
            // An empty list does nothing: no directory is created and no save is made. The whole
            // batch is stored under the current user's account and the given portal name.
            if (question.Count > 0)
            {
                string userAccount = CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount;
                List<IResourceCache> entitys = new List<IResourceCache>();
                List<IResourceCache> replaceEntitys = new List<IResourceCache>();
                //cache head
                ResourceAccess da = new ResourceAccess();
                for (int i = 0; i < question.Count; i++)
                {
                    var questionModel = QuestionModelConverter.PublishConvertQuestion(question[i]);
                    GetQuestionDetailReq req = new GetQuestionDetailReq();
                    req.questionid = questionModel.ParentQuestionId;
                    GetQuestionDetailResp resp = new GetQuestionDetailResp
                    {
                        question = questionModel,
                        serverResult = new ServerResult()
                        {
                            resultCode = ResultCodeEnum.SuccessCode
                        }
                    };
                    // The converted question is itself the resource entity. Only its empty
                    // creator, share range and update time fields are filled in before saving.
                    IResourceCache entity = questionModel;
                    SetDefaultValue(entity, true, portalName);
                    entitys.Add(entity);
                }
                // The entities returned here, not the ones passed in, are the ones given JSON
                // files and saved below.
                replaceEntitys = da.BatchNonEssentialSaveBack(entitys, userAccount, portalName);
                entitys = null;
                // Files go in a subfolder named after the portal inside the JSON root. The
                // directory is created if missing so SaveObject has somewhere to write.
                string jsonDir = JsonUtils.GetJsonDir() + portalName + "\\";
                if (!Directory.Exists(jsonDir))
                {
                    Directory.CreateDirectory(jsonDir);
                }
                //save json
                for (int i = 0; i < replaceEntitys.Count; i++)
                {
                    // The file name joins resource id and sub content type with no separator; for
                    // example, id q1 and sub content type x give q1x.json in that folder. The path
                    // is set on the entity before ExecuteBatchSaveResource, so the saved record
                    // points at the file.
                    replaceEntitys[i].jsonPath = jsonDir + replaceEntitys[i].resourcesId + replaceEntitys[i].subContentType + ".json";
                    GetQuestionDetailResp respSave = new GetQuestionDetailResp
                    {
                        question = replaceEntitys[i] as GetQuestionDetailResp.Question,
                        serverResult = new ServerResult()
                        {
                            resultCode = ResultCodeEnum.SuccessCode
                        }
                    };
                    JsonHelper.SaveObject(replaceEntitys[i].jsonPath, respSave); 
                }
                da.ExecuteBatchSaveResource(replaceEntitys, userAccount, portalName);
                replaceEntitys = null;
            }

        }

        /// <summary>
        /// Fills only fields that are null or empty and keeps any value already on the entity.
        /// Creator id and name come from the logged-in user, and share range defaults to full
        /// sharing.
        /// </summary>
        private void SetDefaultValue(IResourceCache resourceCache,bool serverToCacheQuery=false,string portalName=null)
        {
            if (string.IsNullOrEmpty(resourceCache.creatorId))
            {
                resourceCache.creatorId = CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount;                
            }
            if(string.IsNullOrEmpty(resourceCache.CreatorName))
            {
                resourceCache.CreatorName = CurrentContext.Value.CurrentLoginUser.UserInfo.userName;
            }
            if (string.IsNullOrEmpty(resourceCache.shareRange))
            {
                resourceCache.shareRange = EnumUtils.EnumToString(RalmeNix.JsonModel.Public.Enum.ShareingEnum.fullShare);
            }
            if(string.IsNullOrEmpty(resourceCache.lastUpdateTime))
            {
                // For a server-to-cache save under either of these two portal names, the update
                // time is set to a fixed timestamp literal. Otherwise it is the current local time
                // in year-month-day hour:minute:second form. CacheQuestion passes getQuestionInfo,
                // so its questions get the current time.
                if(serverToCacheQuery&&(portalName=="getStorageResourcesList"||portalName=="getBookHotList"))
                {
                    resourceCache.lastUpdateTime = "1700-01-01 01:01:01";
                }
                else
                resourceCache.lastUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            
        }

        /// <summary>
        /// 缓存试题
        /// </summary>
        /// <param name="getQuestionDetailReq"></param>
        /// <param name="getQuestionDetailResp"></param>
        public void CacheQuestion(GetQuestionDetailReq getQuestionDetailReq, GetQuestionDetailResp getQuestionDetailResp)
        {
            base.ServerToCache("getQuestionInfo", getQuestionDetailResp, getQuestionDetailReq, false);
        }

        /// <summary>
        /// Only GetPaperInfoResp is handled. Any other response, and a paper response with a null
        /// or empty paperList, is not cached by this override.
        /// </summary>
        public override void ServerToCache(string portalName, object resp, object req, bool isBookCache = false)
        {
            if(resp is GetPaperInfoResp)
            {
                GetPaperInfoResp getPaperInfoResp = resp as GetPaperInfoResp;
                if(getPaperInfoResp.paperList!=null&&getPaperInfoResp.paperList.Count>0)
                {                  
                    // If any paper carries a non-empty gameId, nothing is cached for the whole
                    // response, neither the paper nor its questions.
                    if (getPaperInfoResp.paperList.Any(o => !string.IsNullOrEmpty(o.gameId)))
                        return;
                    base.ServerToCache(portalName, resp, req, false);
                    //单条试题缓存
                    List<PaperQuestionList> questions = new List<PaperQuestionList>();
                    // Questions are taken both from each paper's direct chapters and from the
                    // chapters under each level. Null chapter and question lists are skipped.
                    foreach (var item in getPaperInfoResp.paperList)
                    {
                        if(item.paperChapterList!=null)
                        {
                            foreach (var chapter in item.paperChapterList)
                            {
                                if (chapter.paperQuestionList != null)
                                {
                                    foreach (var question in chapter.paperQuestionList)
                                    {
                                        questions.Add(question);
                                    }
                                }
                            }
                        }
                        if(item.paperLevelList!=null)
                        {
                            foreach (var level in item.paperLevelList)
                            {
                                foreach (var childItem in level.paperChapterList)
                                {
                                    if (childItem.paperQuestionList != null)
                                    {
                                        foreach (var question in childItem.paperQuestionList)
                                        {
                                            questions.Add(question);
                                        }
                                    }
                                }
                            }
                        }                      
                    }
                    // All collected questions are saved in one batch under the getQuestionInfo
                    // portal name.
                    CacheQuestion(questions, "getQuestionInfo");
                }
                

            }
        }

        public override bool GetCache<TReq, TResp>(TReq req, out TResp resp, out string returnMsg)
        {
            string resourceId, subContentType;
            // Looks up by the resource id and sub content type taken from the request. The lookup
            // must succeed and the recorded file must exist.
            GetReqIdAndSubContentTypes(req, out resourceId, out subContentType);
            string jsonPath;
            if (new ResourceAccess().GetJsonByResourceIdAndSubContentTypes(resourceId, subContentType, CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, out jsonPath, out returnMsg, true))
            {
                if (File.Exists(jsonPath))
                {
                    resp = JsonHelper.ReadObject<TResp>(jsonPath);
                    // A file that deserializes to anything other than a paper response with at
                    // least one paper counts as a miss, giving a null response and NotCache.
                    if (resp is GetPaperInfoResp)
                    {
                        GetPaperInfoResp getPaperInfoResp = resp as GetPaperInfoResp;
                        if (getPaperInfoResp.paperList != null && getPaperInfoResp.paperList.Count > 0)
                        {
                            resp = JsonHelper.ReadObject<TResp>(jsonPath);
                            return true;
                        }
                    }
                }
            }
            resp = null;
            returnMsg = NotCache;
            return false;
        }

        public override bool VisualToCache<TReq, TResp>(TReq req, out TResp resp, out string returnMsg)
        {
            //试卷需要替换旧版试题结构
            PortalAttribute portalAttr = this.IsLegal<TReq,TResp>(req,out resp,out returnMsg);
            if (portalAttr == null)
                return false;
            // Uploads go straight to the base class. Every other operation builds the response
            // from local data and then runs AfterGetDetailResp on it, so stored question details
            // replace the ones in the paper.
            if (portalAttr.OperateType == RalmeNix.JsonModel.Enum.ResourceOperateType.Upload)
            {
                return base.VisualToCache<TReq, TResp>(req, out resp, out returnMsg);
            }
            else
                return this.VisualCacheResource<TReq, TResp>(req, out resp, portalAttr, out returnMsg,AfterGetDetailResp);
        }

        /// <summary>
        /// Does nothing unless the response is a paper response. Questions with no entry in the
        /// dictionary from QuestionAccess are left unchanged.
        /// </summary>
        private void AfterGetDetailResp(IRespBase respBase)
        {
            GetPaperInfoResp paperResp = respBase as GetPaperInfoResp;
            if (paperResp == null)
                return;
            List<PaperList> paperList = paperResp.paperList;
            //1、取得循环机制里面的试题Id
            List<string> questionIdLst = GetQuestionList(paperList);
            //2、根据试题ids，在db里面取得试题的详情
            Dictionary<string,GetQuestionDetailResp.Question> questionDictionary= new QuestionAccess().GetQuestionList(CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, questionIdLst);
            //3、替换循环机制里面的试题
            ReplaceQuestionDetails(paperList, questionDictionary);
        }

        /// <summary>
        /// Collects question ids in the same order ServerToCache walks them: for each paper, direct
        /// chapters first, then level chapters. A question that appears twice yields its id twice.
        /// </summary>
        private List<string> GetQuestionList(IEnumerable<PaperList> paperList)
        {
            List<string> questionIds = new List<string>();
            if (paperList != null)
            {
                foreach (var item in paperList)
                {
                    if (item.paperChapterList != null)
                    {
                        foreach (var chapter in item.paperChapterList)
                        {
                            if (chapter.paperQuestionList == null)
                                continue;
                            foreach (var question in chapter.paperQuestionList)
                            {
                                questionIds.Add(question.questionId);
                            }
                        }
                    }
                    if (item.paperLevelList != null)
                    {
                        foreach (var level in item.paperLevelList)
                        {
                            foreach (var childItem in level.paperChapterList)
                            {
                                if (childItem.paperQuestionList != null)
                                {
                                    foreach (var questionItem in childItem.paperQuestionList)
                                    {
                                        questionIds.Add(questionItem.questionId);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return questionIds;
        }

        /// <summary>
        /// Replaces list items in place, so the caller's paper objects are changed. Every
        /// occurrence of a found id is replaced with the stored question converted back to paper
        /// question form; for example, ids a and b with only a stored leaves b as it was.
        /// </summary>
        private void ReplaceQuestionDetails(IEnumerable<PaperList> paperList, Dictionary<string, GetQuestionDetailResp.Question> questionDictionary)
        {
            if (paperList != null)
            {
                foreach (var item in paperList)
                {
                    if (item.paperChapterList != null)
                    {
                        foreach (var chapter in item.paperChapterList)
                        {
                            if (chapter.paperQuestionList == null)
                                continue;
                            for (int i = 0; i < chapter.paperQuestionList.Count; i++)
                            {
                                var quesId = chapter.paperQuestionList[i].questionId;
                                if (questionDictionary.ContainsKey(quesId))
                                {
                                    chapter.paperQuestionList[i] = QuestionModelConverter.QuestionConvertPublish(questionDictionary[quesId]);
                                }
                            }
                        }
                    }
                    if (item.paperLevelList != null)
                    {
                        foreach (var level in item.paperLevelList)
                        {
                            foreach (var childItem in level.paperChapterList)
                            {
                                if (childItem.paperQuestionList == null)
                                    continue;
                                for (int i = 0; i < childItem.paperQuestionList.Count; i++)
                                {
                                    var quesId = childItem.paperQuestionList[i].questionId;
                                    if (questionDictionary.ContainsKey(quesId))
                                    {
                                        childItem.paperQuestionList[i] = QuestionModelConverter.QuestionConvertPublish(questionDictionary[quesId]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
