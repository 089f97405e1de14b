/*
 * Keeps per-user cached data for a few portals, keyed by the logged-in account from
 * CurrentContext. ServerToCache stores server results: user init info goes through
 * UserTeachInfoAccess, while function configuration and class lists go to a JSON file named after
 * the account. GetCache serves the same sources back and applies theme changes locally.
 * VisualToCache records local writes, redirecting an inserted function configuration into the
 * queryFunctionConfig file so a later query returns it. All three methods branch on the portal
 * name, so a new portal must be added to each method that should handle it.
 */
using System;
using System.IO;
using RalmeNix.BusinessFramework.Core;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.DBCommon.UserTeachInfo;
using RalmeNix.BusinessFramework.Interface.Cache;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using MelroRex.LaunchUtils;
using RalmeNix.DBCommon;
using RalmeNix.JsonModel.System.queryFunctionConfig;
using RalmeNix.JsonModel.System.insertFunctionConfig;
using RalmeNix.JsonModel.Public;

using RalmeNix.JsonModel.System;
using RalmeNix.DBCommon.User;
using RalmeNix.JsonModel.System.Converters;
namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    internal class UserCache:IServerToCache, IVisualToCache, ICacheProvider
    {
        public void ServerToCache(string portalName, System.Object resp, System.Object req = null, bool isBookCache = false)
        {
            // Init info is saved through the database layer, not to a file. A response of another
            // type is ignored, and any exception is logged and swallowed, so the caller never sees
            // a failed save.
            if (portalName == "getUserInitInfo")
            {
                try
                {
                    UserTeachInfoAccess userTeachInfoAccess = new UserTeachInfoAccess();
                    GetUserInitInfoResp respNew = resp as GetUserInitInfoResp;
                    if (respNew != null)
                    {
                        userTeachInfoAccess.SaveUserInits(respNew, CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount);
                    }
                              
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex);
                }
            }
            else if (portalName == "queryFunctionConfig"||portalName=="getAllClassList")
            {
                string currBaseDir = JsonUtils.GetJsonDir() + portalName + @"\";
                if (!Directory.Exists(currBaseDir))
                {
                    Directory.CreateDirectory(currBaseDir);
                }

                // There is one file per account, so different users keep separate copies.
                string currFile = currBaseDir + CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount + ".json";
                // Only queryFunctionConfig checks freshness; getAllClassList always overwrites the
                // file.
                if (FileUtils.Exists(currFile) && portalName == "queryFunctionConfig")
                {
                    QueryFunctionConfigResp respOld = JsonHelper.ReadObject<QueryFunctionConfigResp>(currFile);
                    QueryFunctionConfigResp respNew = resp as QueryFunctionConfigResp;

                    // When DateTimeUtils.Compare of the stored and the new lastupdatetime is
                    // positive, the stored file is kept and the new response is dropped. If either
                    // object is null, the new response is written.
                    if (respOld != null && respNew != null && DateTimeUtils.Compare(respOld.lastupdatetime, respNew.lastupdatetime) > 0)
                    {
                        return;
                    }
                }

                JsonHelper.SaveObject(currFile, resp);
            }
        }


        public bool GetCache<TReq, TResp>(TReq req, out TResp resp, out string returnMsg) where TResp : class
        {
            string portalName = BusinessCore.ReqTypes[req.GetType()].PortalName;
            if (portalName == "getUserInitInfo")
            {
                try
                {
                    string respJson = string.Empty;

                    // succeeded is returned unchanged, but respJson is converted either way. So on
                    // failure, resp depends on whatever GetUserInits left in respJson.
                    var succeeded = new UserTeachInfoAccess().GetUserInits(CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount
                        , out respJson, out returnMsg);
                    resp = JsonConvertUtils.JsonToObject<TResp>(respJson);
                    return succeeded;
                }
                catch (Exception ex)
                {
                    resp = default(TResp);
                    returnMsg = ex.Message;
                    return false;
                }
            }
            else if (portalName == "changeThemeInfo")
            {
                // A theme change is applied locally and answered with SuccessCode without
                // contacting the server. A request of another type skips the update but still
                // reports success.
                try
                {
                    ChangeThemeInfoReq changeReq = req as ChangeThemeInfoReq;
                    UserAccess userMg = new UserAccess();
                    if (changeReq != null)
                    {
                        userMg.UpdateThemeInfo(CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, changeReq.themeId);
                    }
                    ChangeThemeInfoResp respObject = new ChangeThemeInfoResp
                    {
                        serverResult = new ServerResult
                        {
                            resultCode = ResultCodeEnum.SuccessCode
                        }
                    };
                    returnMsg = string.Empty;
                    resp = respObject as TResp;
                    return true;
                }
                catch (Exception ex)
                {
                    resp = default(TResp);
                    returnMsg = ex.Message;
                    return false;
                }
            }

            #region  配置项接口读取缓存
            else if (portalName == "queryFunctionConfig"||portalName=="getAllClassList")
            {
                // The folder is created even on a read, so an empty folder can appear for a user
                // with no cache yet.
                string currBaseDir = JsonUtils.GetJsonDir() + portalName + @"\";
                if (!Directory.Exists(currBaseDir))
                {
                    Directory.CreateDirectory(currBaseDir);
                }

                string currFile = currBaseDir + CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount + ".json";
                if (File.Exists(currFile))
                {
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

                resp = default(TResp);
                // This message names queryFunctionConfig even when the miss is for
                // getAllClassList.
                returnMsg = "cache file: queryFunctionConfig not exist";
                return false;
            }
            #endregion
            else
            {
                // Portals not handled above return false with a message naming the portal.
                resp = default(TResp);
                returnMsg = "portalName: " + portalName + "  not support";
                return false;
            }
        }

        public bool VisualToCache<TReq, TResp>(TReq req, out TResp resp, out string returnMsg)
            where TReq : RalmeNix.JsonModel.Interface.IReqBase
            where TResp : class, RalmeNix.JsonModel.Interface.IRespBase
        {
            string portalName = BusinessCore.ReqTypes[req.GetType()].PortalName;
            object jsoninDetail = null;
            resp = default(TResp);
            returnMsg = string.Empty;
            // The inserted configuration is stored under the queryFunctionConfig folder, so the
            // next GetCache for queryFunctionConfig returns it.
            if (portalName == "insertFunctionConfig")
            {
                // 将可视化对象写入json文件，供查询接口使用
                portalName = "queryFunctionConfig";
                // It is this converted detail, not the request, that is written to the file below.
                jsoninDetail=FunctionConfigConverter.AddToDetail(req as InsertFunctionConfigReq);
              
                InsertFunctionConfigResp respObject = new InsertFunctionConfigResp { serverResult = new ServerResult { resultCode = ResultCodeEnum.SuccessCode } };
                resp = respObject as TResp;
            }

            else if (portalName == "changeThemeInfo")
            {
                ChangeThemeInfoReq changeReq = req as ChangeThemeInfoReq;
                UserAccess userMg = new UserAccess();
                if (changeReq != null)
                {
                    userMg.UpdateThemeInfo(CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount,changeReq.themeId);
                }
                ChangeThemeInfoResp respObject = new ChangeThemeInfoResp 
                { 
                    serverResult = new ServerResult 
                    { 
                        resultCode = ResultCodeEnum.SuccessCode 
                    } 
                };
                resp = respObject as TResp;
            }

            // This write runs for every portal name. jsoninDetail is set only on the
            // insertFunctionConfig path, so on every other path SaveObject receives null. resp
            // also stays null for portals other than the two handled above.
            string currBaseDir = JsonUtils.GetJsonDir() + portalName + @"\";
            if (!Directory.Exists(currBaseDir))
            {
                Directory.CreateDirectory(currBaseDir);
            }
             
            JsonHelper.SaveObject(
                currBaseDir + CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount + ".json",
                 jsoninDetail);
            // Every path that reaches this line returns true. Errors from creating the directory
            // are not caught here.
            return true;

        }
    }
}
