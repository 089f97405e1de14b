using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Question.QuestionManager.AddQuestion
{
    [Portal(ProtalName = "batchAddQuestion", Module = ModuleEnum.QuestionCenter, IsFilterWhenPreviewTeach = false)]
    public class GetQuestionAddResp : IOfflineResp, IRespBase, ISyncResp
    {
        /// <summary>
        /// Null until AfterSyncIdList is first read, then fixed for the life of the object.
        /// </summary>
        private List<string> _afterSyncIdList;

        private List<string> _resourceCodeList;
        /// <summary>
        /// 返回添加的题目
        /// </summary>
        public List<Question> questionList { get; set; }

        /// <summary>
        /// 返回服务器响应信息
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// Replaces questionList with one Question per id, each holding only questionid and an
        /// empty child list. For example, ["a","b"] gives two entries. BeforeSyncIdList is given
        /// the same list object that was passed in, not a copy. A null idList throws in the
        /// foreach, while an empty one gives an empty questionList.
        /// </summary>
        public void OfflineResp(List<string> idList)
        {
            questionList = new List<Question>();
            foreach (var id in idList)
            {
                questionList.Add(new Question() { questionid = id });
            }
            BeforeSyncIdList = idList;
        }

        public List<string> BeforeSyncIdList { get; private set; }

        /// <summary>
        /// If this is read before questionList is set, it caches an empty list and keeps returning
        /// it afterwards. Read it only once questionList is final.
        /// </summary>
        public List<string> AfterSyncIdList
        {
            get
            {
                if (_afterSyncIdList == null)
                {
                    _afterSyncIdList = new List<string>();
                    if (questionList != null)
                    {
                        foreach (var question in questionList)
                        {
                            _afterSyncIdList.Add(question.questionid);
                        }
                    }
                }
                return _afterSyncIdList;
            }
        }

        /// <summary>
        /// Collects questionid values, not codes, into a separate list instance with the same
        /// caching rule as AfterSyncIdList.
        /// </summary>
        public List<string> ResourceCodeList
        {
            get
            {
                if (_resourceCodeList == null)
                {
                    _resourceCodeList = new List<string>();
                    if (questionList != null)
                    {
                        foreach (var resourceCodeDic in questionList)
                        {
                            _resourceCodeList.Add(resourceCodeDic.questionid);
                        }
                    }
                }
                return _resourceCodeList;
            }
        }

        /// <summary>
        /// Always the Question member of SubContentTypeEnum, converted by EnumToString.
        /// </summary>
        public string SubContent
        {
            get
            {
                return SubContentTypeEnum.Question.EnumToString();
            }

        }
    }

    /// <summary>
    /// 返回的问题
    /// </summary>
    public class Question
    {
        /// <summary>
        /// 问题编号
        /// </summary>
        public string questionid { get; set; }

        /// <summary>
        /// 子问题的唯一标识列表
        /// </summary>
        public List<Childquestion> childQuestionList
        {
            get { return m_childQuestionList; }
            set { m_childQuestionList = value; }
        }
        /// <summary>
        /// Initialized here so a Question created in code, for example by OfflineResp, has an empty
        /// list rather than null.
        /// </summary>
        private List<Childquestion> m_childQuestionList = new List<Childquestion>();

    }

    /// <summary>
    /// One child question in the reply, giving its new id, its sort position and its score.
    /// </summary>
    public class Childquestion
    {
        /// <summary>
        /// 子题的唯一标识
        /// </summary>
        public string childid { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int questionsequence { get; set; }

        /// <summary>
        /// 得分
        /// </summary>
        public double defaultscore { get; set; }
    }
}
