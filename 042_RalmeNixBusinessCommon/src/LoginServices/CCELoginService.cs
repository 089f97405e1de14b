/*
 * Runs the client's platform login and logout through one shared instance. A normal login first
 * fetches the server time and a login id, retrying on failure, and then sends a login request. Its
 * fields are DES-encrypted with a seed from that time, or, on the third-party path, sent with
 * login type "1". A successful reply's login id is stored for GetPrepareLogId and PrepareLogOut. A
 * messenger subscription marks the server config as changed so that later logins reload it.
 * ChangeRunType performs a one-time reinitialization until Offline clears it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessCommon.UserServices;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.BusinessFramework.Services;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Other.GetCurrentTime;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.Other.PrepareLogout;
using MelroRex.LaunchUtils;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Context;
using AddinService.Message;
using RalmeNix.Core;

namespace RalmeNix.BusinessCommon.LoginServices
{
    /// <summary>
    /// Holds the login state shared across calls: the stored login id and the two change flags.
    /// Callers should reach it only through GetInstance.
    /// </summary>
    internal class CCELoginService : ICCELoginService
    {
        #region 单实例模式
        private static CCELoginService _instance;

       

       

        #endregion

      

        #region 成员变量

        /// <summary>
        /// Login id from the last successful login reply on the prepare paths. It stays null until
        /// one succeeds and is sent with the logout request.
        /// </summary>
        private string _preparelogid;
        /// <summary>
        /// Static and volatile; it makes ChangeRunType run its reinitialization at most once until
        /// Offline sets it back to false.
        /// </summary>
        private static volatile bool _allConfigChanged;
        /// <summary>
        /// Set by the server-config-changed message. Once true, every PrepareLogin,
        /// ThirdPrepareLogin and OffLineLogin reloads the server config first, and nothing in this
        /// class sets it back.
        /// </summary>
        private bool _serverconfigChanged;
        #endregion

        /// <summary>
        /// CCELoginService
        /// </summary>
        /// <returns></returns>
        public static CCELoginService GetInstance()
        {
            // Created on first call and returned on every later call, so the messenger
            // subscription in the constructor is set up once for that instance.
            return _instance ?? (_instance = new CCELoginService());
        }

        private CCELoginService()
        {
             // Removes any earlier registration for this instance before adding ChangeServerConfig
             // as the handler, so afterwards each server-config-changed message sets
             // _serverconfigChanged.
             CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(SystemMsg.MSG_SERVERCONFIGCHANGED, this);
             CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(SystemMsg.MSG_SERVERCONFIGCHANGED, ChangeServerConfig, this);
        }
        
        /// <summary>
        /// Returns true, meaning the versions are treated as matching, when the platform version
        /// cannot be read or is empty, or when the client string has an empty leading segment.
        /// Otherwise it compares the text before the first '_' in clientVision with the whole
        /// platform version through ComporeVision.
        /// </summary>
        public bool ComporeVisionToPlat(string clientVision, out string localV, out string strV)
        {
            strV = string.Empty;
            localV = string.Empty;
            try
            {
                strV = AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.PlatformVersion, false);

            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Exception, ex);
                Log.Write(Log.LogType.Info, "获取平台版本号失败");

            }

            if (string.IsNullOrEmpty(strV))
            {
                Log.Write(Log.LogType.Info, "获取平台版本号失败");
                return true;
            }
            Log.Write(Log.LogType.Info, strV, "获取平台版本号");

            string[] strClientV = clientVision.Split('_');
            if (strClientV.Length == 0 || string.IsNullOrEmpty(strClientV[0]))
            {
                return true;
            }
            localV = strClientV[0];
             return ComporeVision(localV, strV);
        }

        /// <summary>
        /// 封装进入主界面的调用步骤
        /// </summary>
        /// <param name="useName"></param>
        /// <param name="passWord"></param>
        /// <param name="loginId"></param>
        /// <param name="orgId"></param>
        /// <param name="callBack"></param>
        public void AutoLogin(string useName, string passWord, string loginId, string orgId, Action<LoginResp, Exception> callBack)
        {
            // Sends the credentials and loginId exactly as given, without the time-seeded DES
            // step, and does not store the reply's login id.
            LoginReq req = new LoginReq();
            req.loginId = loginId;
            req.userId = useName;//用户名
            req.staticPassword = passWord;//用户密码
            req.orgId = orgId;
            req.ip = NetWorkUtils.CurrentIPAddressClearText;

            BusinessService<LoginReq, LoginResp> business = new BusinessService<LoginReq, LoginResp>();
            LoginResp resp = null;
            string msg = string.Empty;
            bool isSuccess = false;
            // The first delegate performs the blocking request. The second receives the thrown
            // exception, or null, and reports the result to callBack.
            AsyncInvokeUtils.Invoke(() =>
            {
                isSuccess = business.GetJsonData(req, out resp, out msg, true);
            }, (exLogin) =>
            {
                // Three outcomes reach callBack: (null, exception) when the request threw, (resp,
                // null) on success, and (resp, an Exception carrying the server message) on a
                // failed reply.
                if (exLogin != null)
                {
                    //处理结果
                    callBack(null, exLogin);
                }
                else
                {
                    if (isSuccess)
                    {
                        LoginResp result = resp;
                        //处理结果
                        callBack(result, null);
                    }
                    else
                    {
                        //处理结果
                        callBack(resp, new Exception(msg));
                    }
                }
            });
        }

        /// <summary>
        /// 学生端登陆，第三方登陆，云认证登陆
        /// </summary>
        /// <param name="useName">用户名</param>
        /// <param name="passWord">密码</param>
        public void PrepareLogin(string useName, string passWord, string orgId, Action<LoginResp, Exception> callBack, int tick = 0)
        {
            //如果是快速切换平台，则先读取配置文件。
            if (_serverconfigChanged)
            {
                // Reloads the server config before contacting the server, so a quick platform
                // switch takes effect. Because the flag stays set, retries reload it again too.
                AppConfigBiz.InitServerConfig();
            }
            bool isSuccess = false;
            string msg;
            GetCurrentTimeReq req = new GetCurrentTimeReq();
            GetCurrentTimeResp resp = null;
            BusinessService<GetCurrentTimeReq, GetCurrentTimeResp> business = new BusinessService<GetCurrentTimeReq, GetCurrentTimeResp>();
            AsyncInvokeUtils.Invoke(() =>
            {
                isSuccess = business.GetJsonData(req, out resp, out msg, true);
            }, (exCurrentTime) =>
            {
                if (exCurrentTime != null)
                {
                    //如果超时，则重新请求
                    if (tick < 3)
                    {
                        PrepareLogin(useName, passWord, orgId, callBack, ++tick);
                        return;
                    }
                    else
                    {
                        //处理结果
                        callBack(null, exCurrentTime);
                    }
                }
                else
                {
                    if (isSuccess)
                    {
                        GetCurrentTimeResp result = resp;
                        if (result != null)
                        {
                            // Hands the server time and login id to the encrypting overload, which
                            // sends the actual login request.
                            GetCurrentTimeCompeleted(useName, passWord, orgId, result.currentTime, result.loginId, callBack);
                        }
                    }
                    else
                    {
                        //如果超时，则重新请求
                        if (tick < 3)
                        {
                            PrepareLogin(useName, passWord, orgId, callBack, ++tick);
                            return;
                        }
                        else
                        {
                            //处理结果
                            callBack(null, new Exception("获取服务器时间失败"));
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 学生端登陆，第三方登陆，云认证登陆
        /// </summary>
        /// <param name="useName">用户名</param>
        /// <param name="passWord">密码</param>
        public void ThirdPrepareLogin(string useName, string passWord, string orgId, Action<LoginResp, Exception> callBack, int tick = 0)
        {
            //如果是快速切换平台，则先读取配置文件。
            if (_serverconfigChanged)
            {
                // Same reload rule as PrepareLogin, since this path also contacts the server.
                AppConfigBiz.InitServerConfig();
            }
            bool isSuccess = false;
            string msg;
            GetCurrentTimeReq req = new GetCurrentTimeReq();
            GetCurrentTimeResp resp = null;
            BusinessService<GetCurrentTimeReq, GetCurrentTimeResp> business = new BusinessService<GetCurrentTimeReq, GetCurrentTimeResp>();
            AsyncInvokeUtils.Invoke(() =>
            {
                isSuccess = business.GetJsonData(req, out resp, out msg, true);
            }, (exCurrentTime) =>
            {
                if (exCurrentTime != null)
                {
                    //如果超时，则重新请求
                    if (tick < 3)
                    {
                        ThirdPrepareLogin(useName, passWord, orgId, callBack, ++tick);
                        return;
                    }
                    else
                    {
                        //处理结果
                        callBack(null, exCurrentTime);
                    }
                }
                else
                {
                    if (isSuccess)
                    {
                        GetCurrentTimeResp result = resp;
                        if (result != null)
                        {
                            // Calls the overload that takes a type, which sends the login with
                            // loginType "1" and without the DES encryption of the fields.
                            GetCurrentTimeCompeleted(useName, passWord, orgId, result.currentTime, result.loginId, "1", callBack);
                        }
                    }
                    else
                    {
                        //如果超时，则重新请求
                        if (tick < 3)
                        {
                            ThirdPrepareLogin(useName, passWord, orgId, callBack, ++tick);
                            return;
                        }
                        else
                        {
                            //处理结果
                            callBack(null, new Exception("获取服务器时间失败"));
                        }
                    }
                }
            });
        }


        /// <summary>
        /// 获取旧的登陆Id
        /// </summary>
        /// <returns></returns>
        public string GetPrepareLogId()
        {
            // Returns null until a prepare login has succeeded with a non-null reply.
            return _preparelogid;
        }

        /// <summary>
        /// Builds a reply from locally held user data with no server call. The loginId is taken
        /// from the user's loginAccount, and callBack runs on the calling thread, only when it is
        /// not null.
        /// </summary>
        public void OffLineLogin(UserInfo user, Action<LoginResp, Exception> callBack)
        {
            var resp = new LoginResp();
            resp.loginId = user.loginAccount;
            resp.UserInfo = user;

            //如果是快速切换平台，则先读取配置文件。
            if (_serverconfigChanged)
            {
                AppConfigBiz.InitServerConfig();
            }
            if (callBack != null)
                callBack(resp, null);

        }

        /// <summary>
        /// 获取当前登陆用户信息
        /// </summary>
        /// <returns></returns>
        public UserInfo GetCurrentLoginUser()
        {
            // Returns null when there is no current context instead of throwing.
            return CurrentContext.Value != null ? CurrentContext.Value.CurrentLoginUser.UserInfo : null;
        }

        #region 私有方法

        /// <summary>
        /// 判断平台版本和客户端版本是否一致
        /// <para>1.客户端<plat>版本格式：0.0.0.0_plat_XX自定义</para>
        /// <para>2.平台端<plat>版本格式: 0.0.0.0_plat</para>
        /// </summary>
        /// <returns></returns>
        private static bool ComporeVision(string localV, string platV)
        {
            // Missing versions count as compatible. Both strings are lower-cased first, so the
            // comparison ignores case.
            if (string.IsNullOrEmpty(localV) || string.IsNullOrEmpty(platV))
            {
                return true;
            }
            string clienv = localV.ToLower();
            string platv = platV.ToLower();
            int clientlen = clienv.Length;
            int platlen = platv.Length;
            // Versions shorter than 11 characters are logged as errors and rejected.
            if (clientlen < 11 || platlen < 11)
            {
                Log.Write(Log.LogType.Exception, "版本号出错");
                return false;
            }
            string c1 = clienv.Substring(0, 11);
            string p1 = platv.Substring(0, 11);
            if (clientlen == 14 && platlen == 14)
            {
                if (string.Compare(c1, p1, StringComparison.Ordinal) != 0)
                {
                    return false;
                }
                return true;
            }
            else if (clientlen == 14 && platlen != 14)
            {
                    return false;
            }
            else if (clientlen != 14 && platlen == 14)
            {
                    return false;
            }
            else
            {
                if (string.Compare(c1, p1, StringComparison.Ordinal) != 0)
                {
                    return false;
                }
                string c2 = clienv.Substring(clienv.IndexOf('p')+1,2);
                string p2 = platv.Substring(platv.IndexOf('p') + 1, 2);
                if (string.Compare(c2, p2, StringComparison.Ordinal) != 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 当前时间获取完成
        /// </summary>
        /// <param name="time">时间</param>
        /// <param name="useName">用户名</param>
        /// <param name="passWord">密码</param>
        /// <param name="loginId">唯一标识</param>
        private void GetCurrentTimeCompeleted(string useName, string passWord, string orgId, string time, string loginId, Action<LoginResp,Exception> callBack)
        {
            // Used by PrepareLogin. The server time is the encryption seed shared with the server.
            if (loginId == null || time == null)
            {
                return;
            }
            // The seed is the server time as day, hour, minute and second. A time on day 05 at
            // 14:07:09 gives "05140709". Convert.ToDateTime uses the current culture and throws
            // FormatException on text it cannot parse.
            string strSeed = Convert.ToDateTime(time).ToString("ddHHmmss");
            // All four identity fields are encrypted with the same seed, so the server must derive
            // the seed from the same time it sent.
            loginId = DesUtils.EncryptDes(loginId, strSeed);
            useName = DesUtils.EncryptDes(useName, strSeed);
            passWord = DesUtils.EncryptDes(passWord, strSeed);
            orgId = DesUtils.EncryptDes(orgId, strSeed);
            LoginReq req = new LoginReq();
            req.loginId = loginId;
            req.userId = useName;//用户名
            req.staticPassword = passWord;//用户密码
            req.orgId = orgId;
            req.ip = NetWorkUtils.CurrentIPAddressClearText;

            LoginResp resp = null;
            bool isSuccess = false;
            string msg = string.Empty;
            BusinessService<LoginReq, LoginResp> business = new BusinessService<LoginReq, LoginResp>();
            AsyncInvokeUtils.Invoke(() => {
                isSuccess = business.GetJsonData(req, out resp, out msg, true);
            }, (exLogin) => {
                if (exLogin != null)
                {
                    //处理结果
                    callBack(null,exLogin); 
                }
                else 
                {
                    if (isSuccess)
                    {
                        //获取成功，记录前置登陆id
                        if (resp != null)
                        {
                            // Keeps the login id only when a successful reply carries a body. A
                            // failed attempt leaves the earlier value untouched.
                            _preparelogid = resp.loginId;
                        }
                        //处理结果
                        callBack(resp, null);
                    }
                    else 
                    {
                        //处理结果
                        callBack(resp, new Exception(msg)); 
                    }
                }
            });
        }

        private void GetCurrentTimeCompeleted(string useName, string passWord, string orgId, string time, string loginId, string type, Action<LoginResp, Exception> callBack)
        {
            if (loginId == null || time == null)
            {
                return;
            }
            string strSeed = Convert.ToDateTime(time).ToString("ddHHmmss");
            LoginReq req = new LoginReq();
            req.loginId = loginId;
            // The user name is trimmed and, like the password and orgId, is sent without DesUtils
            // encryption. loginType carries the caller's type, "1" on the third-party path.
            req.userId = useName.Trim();//用户名
            req.staticPassword = passWord;//用户密码
            req.orgId = orgId;
            req.loginType = type;
            req.ip = NetWorkUtils.CurrentIPAddressClearText;

            LoginResp resp = null;
            bool isSuccess = false;
            string msg = string.Empty;
            BusinessService<LoginReq, LoginResp> business = new BusinessService<LoginReq, LoginResp>();
            AsyncInvokeUtils.Invoke(() => {
                isSuccess = business.GetJsonData(req, out resp, out msg, true);
            }, (exLogin) => {
                if (exLogin != null) {
                    //处理结果
                    callBack(null, exLogin); 
                }
                else {
                    if (isSuccess) {
                        //获取成功，记录前置登陆id
                        if (resp != null) {
                            // Stores the reply's login id the same way as the encrypting overload,
                            // so PrepareLogOut works after either path.
                            _preparelogid = resp.loginId;
                        }
                        //处理结果
                        callBack(resp, null);
                    }
                    else {
                        //处理结果
                        callBack(resp, new Exception(msg)); 
                    }
                }
            });
        }
        #region 退出平台
        /// <summary>
        /// 预登出
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="errorMessage">登出成功错误信息</param>
        /// <returns></returns>
        public bool PrepareLogOut(IContext context, out string errorMessage)
        {
            // Sends the logout synchronously on the calling thread using the stored login id. That
            // id is null if no prepare login succeeded.
            BusinessService<LogoutReq, LogoutResp> business = new BusinessService<LogoutReq, LogoutResp>();

            var req = new LogoutReq();
            req.loginId = _preparelogid;

            LogoutResp resp;
            string msg;
            // The reply and message are discarded. Whenever this call returns, the method reports
            // success with an empty errorMessage.
            business.GetJsonData(req, out resp, out msg, true);
            errorMessage = string.Empty;

            return true;
        }
        #endregion

        
        public void Offline()
        {
            // Clears the guard so that the next ChangeRunType performs the full reinitialization
            // again.
            _allConfigChanged = false;
        }

        public void ChangeRunType()
        {
            // The flag is set before any work, so a concurrent or repeated call returns at once. A
            // failure in the steps below still leaves it set until Offline is called.
            if (_allConfigChanged)
                return;

            _allConfigChanged = true;

            // Dictionary constants and server config load first and are not wrapped in try. An
            // exception here propagates to the caller and stops the teacher and function-config
            // steps.
            DictionaryConstValueService.GetInstance().InitDictionaryConst(CurrentContext.Value);

            AppConfigBiz.InitServerConfig();

            try
            {
                // Failures in fetching teacher info are only logged, so the knowledge and
                // function-config refresh below still runs.
                List<UserInitInfo> teacherinfos = new UserInfoService().GetTeachInfos();
                ContextManager.Instance.UpdateUserTeachInfos(teacherinfos);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Exception, ex.Message);
            }


            try
            {

                // Refreshes knowledge data and function config in one block. The first failure is
                // logged and skips the remaining steps of this block, including
                // UpdateSystemConfig.
                BusinessLaunchCommonFactory.GetInstance().GetKnowledgeService().Update();
                var service = FunctionConfigService.GetInstance();
                service.QueryFunctionConfig();
                ContextManager.Instance.UpdateSystemConfig(service.GetSystemConfig());

            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Exception, ex.Message);
            }
        }

        private void ChangeServerConfig()
        {
            // Message handler; it only sets the flag that makes later logins reload the server
            // config.
            _serverconfigChanged = true;
        }

        #endregion
    }
}
