/*
 * Holds the server's reply to a question modification, with the resulting question ids and a
 * ServerResult, plus an offline hook that fills in the ids locally.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion
{
    /// <summary>
    /// 修改试题响应
    /// </summary>
    [Portal(ProtalName ="modifyQuestion",Module=ModuleEnum.QuestionCenter,IsFilterWhenPreviewTeach=false)]
    public class ModifyQuestionResp:IRespBase,IOfflineResp
    {
        public List<String> questionIdList { get; set; }

        public ServerResult serverResult { get; set; }

        /// <summary>
        /// Copies idList into a new questionIdList and keeps the passed list itself as
        /// BeforeSyncIdList, so the two start equal but are separate lists; a null idList throws in
        /// the loop.
        /// </summary>
        public void OfflineResp(List<string> idList)
        {
            this.questionIdList = new List<string>();
            foreach(String item in idList)
            {
                this.questionIdList.Add(item);
            }
            this.BeforeSyncIdList = idList;
        }

        public List<string> BeforeSyncIdList { get; private set; }

        /// <summary>
        /// Returns questionIdList itself, so replacing that list later changes this value.
        /// </summary>
        public List<string> AfterSyncIdList
        {
            get { return this.questionIdList; }
        }


        public List<string> ResourceCodeList { get; set; }
        public String SubContent
        {
            get { return EnumUtils.EnumToString(RalmeNix.JsonModel.Public.Enum.SubContentTypeEnum.Question); }
        }
    }
}
