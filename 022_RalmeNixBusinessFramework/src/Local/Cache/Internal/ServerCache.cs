/*
 * Stores server responses as JSON files on disk and reads them back. ServerToCache finds the
 * intranet and WAN portal URIs, either inside a GetAppConfigInfoResp or from AppConfigBiz. It
 * writes the response once per URI under a folder named after the portal, then saves those URIs
 * through ServerAccess, keyed by PortalUriHelper.ConfigPortalUrl. GetCache loads that record and
 * reads only the file named for the intranet portal.
 */
using System;
using System.Linq;
using AddinService.Model.BusinessFramework;
using AddinService.Model.ServerConfig;
using RalmeNix.BusinessFramework.Interface.Cache;
using RalmeNix.BusinessFramework.Core;
using System.IO;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.Enum;
 
using RalmeNix.DBCommon;
using RalmeNix.DBCommon.Server;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.JsonModel.System.getAppConfigInfo;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    internal class ServerCache:IServerToCache, ICacheProvider
    {
        public void ServerToCache(string portalName, object resp, object req = null, bool isBookCache = false)
        {
            // A null response leaves both the cache files and the stored server record untouched.
            if (resp == null)
            {
                return;
            }
            // GetCache rebuilds this same folder path from the portal name registered for the
            // request type.
            string currBaseDir = JsonUtils.GetJsonDir() + portalName + @"\";
            Log.Write(Log.LogType.Debug, currBaseDir);
            #region 缓存文件
            string portal = string.Empty;
            string portalWAN = string.Empty;
            if (!Directory.Exists(currBaseDir))
            {
                Directory.CreateDirectory(currBaseDir);
            }

            // An app-config response carries the portal URIs in its own configList, so they are
            // read from the response rather than from AppConfigBiz.
            if (resp is GetAppConfigInfoResp)
            {
                GetAppConfigInfoResp.Config[] configs = (resp as GetAppConfigInfoResp).configList;
                if (configs != null)
                {
                    // Only keyId is lowercased, so a match needs EnumUtils.EnumToString to return
                    // an all-lowercase key. If no entry matches, portal stays empty and no file is
                    // written for it.
                    GetAppConfigInfoResp.Config config = configs.FirstOrDefault(c => c.keyId.ToLower() == (EnumUtils.EnumToString(ConfigKeyEnum.PortalUri)));
                    if (config != null)
                    {
                        portal = config.keyValue;
                    }
                    GetAppConfigInfoResp.Config configWan = configs.FirstOrDefault(c => c.keyId.ToLower() == (EnumUtils.EnumToString(ConfigKeyEnum.PortalUri_WAN)));
                    if (configWan != null)
                    {
                        portalWAN = configWan.keyValue;
                    }
                    
                }
            }
            else
            {
                // Each URI is read in its own try block, so a failure on the intranet value does
                // not stop the WAN lookup. A failure is logged and leaves that URI empty.
                try
                {
                    portal = AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.PortalUri, true);
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex, "内网portal没有配置");
                }

                try
                {
                    portalWAN = AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.PortalUri_WAN, true);
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex, "内网portal没有配置");
                }
            }

            // When both URIs are set, the same response is saved twice, once per URI. An empty URI
            // is skipped.
            if (!string.IsNullOrEmpty(portal))
            {

                string currFile = currBaseDir + JsonUtils.CreateServerCacheFileName(portal);
                Log.Write(Log.LogType.Debug, currFile);
                JsonHelper.SaveObject(currFile, resp);
            }
            if (!string.IsNullOrEmpty(portalWAN))
            {
                string currFile = currBaseDir + JsonUtils.CreateServerCacheFileName(portalWAN);
                Log.Write(Log.LogType.Debug, currFile);
                JsonHelper.SaveObject(currFile, resp);
            }
            #endregion
            // The server record is saved even when both URIs are empty. GetCache then finds an
            // empty Portal and reports no cache.
            ServerAccess bizCacheMg = new ServerAccess();


            ServerInfo sinfo = new ServerInfo();
            sinfo.ServerPortal = PortalUriHelper.ConfigPortalUrl;
            sinfo.Portal = portal;
            sinfo.Portal_WAN = portalWAN;
            bizCacheMg.SaveServerPortal(sinfo);//sever服务器文件
        }


        public bool GetCache<TReq, TResp>(TReq req, out TResp resp, out string returnMsg) where TResp : class
        {
            string currBaseDir = JsonUtils.GetJsonDir();
            string portalName = BusinessCore.ReqTypes[req.GetType()].PortalName;
            if (string.IsNullOrEmpty(portalName) || string.IsNullOrEmpty(currBaseDir))
            {
                resp = default(TResp);
                returnMsg = "potralname is null";
                return false;
            }
            // Requests for getTypeLevelLabelInfo are answered from the QueryTypeLevelInfo folder,
            // that is, from files written for that portal.
            if (portalName == "getTypeLevelLabelInfo")
            {
                portalName = "QueryTypeLevelInfo";
            }
            ServerAccess bizCacheMg = new ServerAccess();
            // Only the record's intranet Portal builds the file name below, so files written under
            // the WAN URI are never read here.
            ServerInfo currInfo = bizCacheMg.GetServerInfoByLocalPortal(PortalUriHelper.ConfigPortalUrl);//sever服务器文件，这个是班级那边的文件

            if (currInfo != null && !string.IsNullOrEmpty(currInfo.Portal))
            {
                string currFile = currBaseDir + portalName + @"\" + JsonUtils.CreateServerCacheFileName(currInfo.Portal);
                if (!File.Exists(currFile))
                {
                    resp = default(TResp);
                    returnMsg = "cache file not exist";
                    return false;
                }

                try
                {
                    resp = JsonHelper.ReadObject<TResp>(currFile);
                    returnMsg = string.Empty;
                    return true;
                }
                catch (Exception ex)
                {
                    resp = default(TResp);
                    returnMsg = ex.Message;
                    return false;
                }
            }

            // This covers both a missing server record and an empty Portal. It returns false with
            // an empty message, unlike the other misses, which set one.
            resp = default(TResp);
            returnMsg = string.Empty;
            return false;
        }
    }
}
