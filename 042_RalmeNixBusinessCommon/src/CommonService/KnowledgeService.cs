/*
 * Keeps a local XML copy of knowledge-point data in a separate file for each portal URL. Update
 * works out that file's path, reads the last update time from any existing file, and requests the
 * entries under parent id "0", passing that time when it has one. The reply arrives asynchronously
 * in Completed, which stamps it with the current local time and saves it as XML over the file.
 * GetKnowledgePath returns null until Update has run once in the process. GetKnowledgeInfos reads
 * records through KnowledgeDBAccess instead of this file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AddinService.Interface.BusinessCommon;
using AddinService.Model.Knowledge;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.Services;
using RalmeNix.JsonModel.Question.QuestionManager.GetAllKnowledgeInformationList;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.CommonService
{
    /// <summary>
    /// 知识点业务接口
    /// </summary>
    public class KnowledgeService : IKnowledgeService
    {
        #region Consts

        /// <summary>
        /// The leading backslash is there because the name is appended directly to a folder path.
        /// </summary>
        private const string KnowledgeName = @"\knowledge.xml";

        #endregion Consts

        #region Fields

        /// <summary>
        /// The field is static, so every instance shares the path set by the most recent Update.
        /// </summary>
        private static string _knowledgeNameFullPath;

        #endregion Fields

        #region Methods

        /// <summary>
        /// 更新知识点本地数据库
        /// </summary>
        public void Update()
        {
            _knowledgeNameFullPath = GetKnowledgeNameFullPath();

            string lastupdatetime = GetLastUpdateTime();

            GetKnowledgeReq getKnowledgeReqs = new GetKnowledgeReq()
            {
                parentknowledgeid = "0"
            };
            // With no existing file the time is null and is left off the request.
            if (!string.IsNullOrEmpty(lastupdatetime))
            {
                getKnowledgeReqs.time = lastupdatetime;
            }

            // The request is asynchronous, so Update returns before Completed has written the
            // file.
            new BusinessService<GetKnowledgeReq, GetKnowledgeResp>()
                .GetJsonData(getKnowledgeReqs, Completed, true);
        }

        /// <summary>
        /// 获取知识点数据文件路径
        /// </summary>
        /// <returns></returns>
        public string GetKnowledgePath()
        {
            return _knowledgeNameFullPath;
        }

        /// <summary>
        /// 获取知识点数据
        /// </summary>
        /// <returns></returns>
        public List<KnowledgeDBInfo> GetKnowledgeInfos(string parentId, string subjectId)
        {
            var dbAccess = new KnowledgeDBAccess();
            return dbAccess.GetKnowledgesDbInfos(ServerUriService.ConfigPortalUrl, parentId, subjectId);
        }

        #endregion Methods

        #region Other Methods

        /// <summary>
        /// 获取最后一次更新时间
        /// </summary>
        /// <returns></returns>
        private string GetLastUpdateTime()
        {
            // Returns null when there is no file and the updatetime element's text when present.
            // Every other case returns one fixed fallback timestamp: a parse error, a missing
            // knowledgelist element (First throws and is caught), or a list with or without
            // subjectid.
            if (File.Exists(_knowledgeNameFullPath))
            {
                try
                {
                    XElement root = XElement.Load(_knowledgeNameFullPath);

                    if (root.Element("updatetime") != null)
                    {
                        XElement lastup = root.Element("updatetime");

                        if (lastup != null)
                            return lastup.Value;
                    }
                    else
                    {
                        XElement knowledgeList = root.Elements("knowledgelist").First();
                        if (knowledgeList.Element("subjectid") == null)
                        {
                            return "2010-11-12 09:52:58";
                        }
                    }
                }
                catch (Exception)
                {
                    return "2010-11-12 09:52:58";
                }
                return "2010-11-12 09:52:58";
            }
            return null;
        }

        /// <summary>
        /// 获取知识点文件名称全路径
        /// </summary>
        /// <returns></returns>
        private string GetKnowledgeNameFullPath()
        {
            // The folder name is the MD5 of the portal URL, so each server gets its own file;
            // CreatePath makes sure the folder exists before the file is used.
            string knowledgeLocationPath = SystemConstValue.QuestionKnowledgePath + @"\"
                + StringUtils.ToMD5(ServerUriService.ConfigPortalUrl);
            FileUtils.CreatePath(knowledgeLocationPath);
            return knowledgeLocationPath + KnowledgeName;
        }
       
        /// <summary>
        /// The file is written only when the call succeeded and the result code is 0. A nonzero
        /// code is dropped silently, and only a failed call is logged.
        /// </summary>
        void Completed(bool isSuccess, GetKnowledgeResp resp, Exception exception)
        {
            if (isSuccess)
            {
                if (resp.serverResult.resultCode == 0)
                {
                    // The stamp uses the same text format that GetLastUpdateTime returns as the
                    // next request's time.
                    resp.updatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    JsonConvertUtils.JsonToXml(JsonConvertUtils.ObjToJson(resp, false), "root",false).Save(_knowledgeNameFullPath);
                }
            }
            else
            {
                Log.Write(Log.LogType.Error, @"知识点获取失败", "", "");
            }

        }

        #endregion Other Methods
    }
}
