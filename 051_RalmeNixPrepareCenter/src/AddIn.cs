/*
 * Connects the prepare-center module to the host. Start installs a media URL resolver on the
 * player, loads this module's language resources for the current language and registers a factory
 * for the prepare-center services. Dispose unregisters that factory. The resolver removes the RTMP
 * server prefix, sends the rest to a JSON data service as a file or a stream request, and returns
 * the redirected address or an empty string.
 */
using AddinService.Interface.PrepareCenter;
using RalmeNix.BusinessCommon;
using ServerConfig = RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.JsonModel.ResourceOperate.getRedirectStreamMedia;
using RalmeNix.PrepareCenter.Service;
using NorteTra.AiPlayer.AvCore;
using MelroRex.LaunchUtils;
using System;

namespace RalmeNix.PrepareCenter
{
    public class AddIn : IAddIn
    {
        /// <summary>
        /// 启动备课
        /// </summary>
        public void Start()
        {
            // The player calls this static resolver whenever it needs to reset a media URL.
            AvImpl.OnResetMediaUrlHandle = OnResetMediaUrlHandle;
            AddinService.Utils.LanguageUtils.LoadLanguage("RalmeNix.PrepareCenter", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            CoreFactory.GetInstance().RegisterServiceFactory<IPrepareCenterServiceFcatory>(() => new PrepareCenterServiceFactory());
        }

        /// <summary>
        /// 停止服务
        /// </summary>

        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<IPrepareCenterServiceFcatory>();
        }

        static string OnResetMediaUrlHandle(string mediaUrl)
        {
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetRedirectStreamMediaReq, GetRedirectStreamMediaResp>();
            // Only a leading RTMP server prefix is removed before sending the request, but Replace
            // also drops any later occurrence of the same text.
            if (mediaUrl.StartsWith(ServerConfig.ServerUriService.RTMP_URL))
            {
                mediaUrl = mediaUrl.Replace(ServerConfig.ServerUriService.RTMP_URL, "");
            }
            var req = new GetRedirectStreamMediaReq { fileUrl = mediaUrl };
            // A dot anywhere in the remaining text marks it as a file. For example,
            // "abc/lesson.mp4" is a file and "live123" is a stream.
            if (mediaUrl.Contains("."))
            {
                req.fileType = EnumUtils.EnumToString(GetRedirectStreamMediaReq.RedirectFileTypeEnum.File);
            }
            else
            {
                req.fileType = EnumUtils.EnumToString(GetRedirectStreamMediaReq.RedirectFileTypeEnum.stream);
            }
            GetRedirectStreamMediaResp data;
            string msg;
            // A successful call that returns an empty fileUrl is treated as a failure, so it is
            // logged and gives an empty string.
            if (service.GetJsonData(req, out data, out msg, true) && !string.IsNullOrEmpty(data.fileUrl))
            {
                return data.fileUrl;
            }
            Log.Write(Log.LogType.Warn, "获取流媒体地址错误", msg);
            return string.Empty;
        }
    }
}
