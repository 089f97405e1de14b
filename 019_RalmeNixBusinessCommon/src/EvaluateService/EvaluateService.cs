/*
 * Gives one shared instance that fetches evaluation settings from the server through the JSON data
 * service. The three mode properties query the server on every read, each with its own screen
 * type, and return null when the request fails. EvaluateItemList is fetched on first read.
 * RefreshEvaluateItemList stores the reply, then points the display images of URL-type items at
 * cached files or starts downloading the missing ones into the same folder.
 */
using System;
using System.IO;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.TaskRecord.getTeacherResourceType;
using MelroRex.LaunchUtils;
using RalmeNix.Utils;

namespace RalmeNix.BusinessCommon.EvaluateService
{
    class EvaluateService : IEvaluateService
    {
        private EvaluateService() { }

        private static EvaluateService _instance;

        public static EvaluateService GetInstance()
        {
            return _instance ?? (_instance = new EvaluateService());
        }

        private GetEvaluateItemListResp _evaluateItemList;

        public string PrepareLessonEvaluateMode
        {
            get { return GetEvaluateType("1"); }
            // Setters here discard their value; every read goes back to the server.
            set { }
        }

        public string PaperEvaluateMode
        {
            get { return GetEvaluateType("2"); }
            set { }
        }

        public string TopicEvaluateMode
        {
            get { return GetEvaluateType("3"); }
            set { }
        }

        public string GetEvaluateType(string screentype)
        {
            string resultDesc;
            getTeacherResourceTypeReq req = new getTeacherResourceTypeReq { ScreenType = screentype };
            getTeacherResourceTypeResp resp;
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getTeacherResourceTypeReq, getTeacherResourceTypeResp>().GetJsonData(req, out resp, out resultDesc, true))
            {
                return null;
            }

            return resp.evaluateType;
        }

        public GetEvaluateItemListResp EvaluateItemList
        {
            get
            {
                // A failed fetch leaves the field null, so each later read tries again and may
                // still return null.
                if (_evaluateItemList == null)
                {
                    RefreshEvaluateItemList();
                }
                return _evaluateItemList;
            }
            set { }
        }

        public void RefreshEvaluateItemList()
        {
            string resultDesc;
            GetEvaluateItemListReq req = new GetEvaluateItemListReq();
            GetEvaluateItemListResp resp;
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetEvaluateItemListReq, GetEvaluateItemListResp>().GetJsonData(req, out resp, out resultDesc, true))
            {
                // Clearing the field keeps an earlier list from being returned after a failed
                // refresh.
                _evaluateItemList = null;
                Log.Write(Log.LogType.Fatal, resultDesc, "评分获取错误");
                return;
            }
            _evaluateItemList = resp;
            IDownloadService iDownloadService = BusinessFactory.GetInstance().GetDownloadService();
            foreach (EvaluateModule evaluateTypeModule in _evaluateItemList.evaluateTypeList)
            {
                // Only types flagged isUrl "1" with at least one item have their images resolved;
                // the others keep displayUI as received.
                if (!string.IsNullOrEmpty(evaluateTypeModule.isUrl) && evaluateTypeModule.evaluateSectionItemList != null
                    && evaluateTypeModule.evaluateSectionItemList.Count >= 1 && evaluateTypeModule.isUrl.Equals("1"))
                {
                    foreach (EvaluateItem evaluateSectionItemModule in evaluateTypeModule.evaluateSectionItemList)
                    {
                        string extFileName = FileUtils.GetFileExt(evaluateSectionItemModule.displayUI);
                        // The local file name is the item id, a dot and the extension
                        // FileUtils.GetFileExt gives for displayUI, placed in PREPAREHOTLIST_PATH.
                        string fileName = evaluateSectionItemModule.itemId + "." + extFileName;
                        string path = SystemConstValue.PREPAREHOTLIST_PATH + "\\" + fileName;
                        if (System.IO.File.Exists(path))
                        {
                            // A cached file replaces displayUI with the local path; when a
                            // download is started instead, displayUI keeps its server value for
                            // this refresh.
                            evaluateSectionItemModule.displayUI = path;
                        }
                        else
                        {
                            // The callback is reassigned on the shared download service before
                            // each download and only logs failures, naming the path captured for
                            // this item.
                            iDownloadService.OnReturnComplete = (b, s, arg3) =>
                            {
                                if (!b)
                                {
                                    Log.Write(Log.LogType.Fatal, path, "下载评价项图片失败");
                                }
                            };
                            string serurl = ServerUriService.GetServerUriByRelativePathOrFileId(evaluateSectionItemModule.displayUI, null);
                            iDownloadService.DownFile(serurl, path, null, null, null, "0", false);
                        }
                    }
                }
            }
        }
    }
}
