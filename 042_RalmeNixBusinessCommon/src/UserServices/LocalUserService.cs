/*
 * Manages the users who have signed in on this machine and their head pictures. Current records go
 * through UserDBAccess: listing, soft deletion, clearing the remember-password flag, and
 * ChangeUser. ChangeUser stamps the login choices and, when online, downloads the portrait into
 * the user face folder before saving. Older records come from an XML user file:
 * GetOldLocalUserInfos reads it, decrypting stored passwords with the Key constant, and
 * DeleteOldLocalUserByName prunes it. Download results arrive through a callback, which also
 * broadcasts SystemMsg.MSG_REFRESHUSERHEAD with the chosen face path.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using AddinService.Enum;
using AddinService.Interface.BusinessCommon;
using AddinService.Message;
using AddinService.Model.BusinessModel;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.Other.PrepareLogin;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.UserServices
{
    class LocalUserService : ILocalUserService
    {
        /// <summary>
        /// Passed as the DES key when decrypting passwords from the older XML user file.
        /// </summary>
        private const string Key = "CHANGEME";

        /// <summary>
        /// The setter ignores any value, so this property always yields the packaged default head
        /// image URI.
        /// </summary>
        public string DefaultFacePath
        {
            get { return @"/RalmeNix.UIResources;component/Resources/Images/HeadDefault.png"; }
            set { }
        }

        /// <summary>
        /// An empty URL fails at once through callBack(false, "", null). Otherwise the face folder
        /// is created if needed, and DownFileBiz reports success, message and data to callBack when
        /// the download ends.
        /// </summary>
        public void SaveUserFace(string portraitUrl, string savePath, System.Action<bool, string, object> callBack)
        {
            if (string.IsNullOrEmpty(portraitUrl))
            {
                callBack(false, "", null);
                return;
            }
            //判断目录是否存在
            if (!System.IO.Directory.Exists(SystemConstValue.USER_FacePATH))
            {
                System.IO.Directory.CreateDirectory(SystemConstValue.USER_FacePATH);
            }

            var downFileBiz = new DownFileBiz()
            {
                OnReturnComplete=callBack
            };
           
            downFileBiz.DownFile(portraitUrl, savePath, null, null,
                null, "0", false);
        }

        /// <summary>
        /// 获取本地第一个用户账号
        /// </summary>
        /// <returns>本地第一个用户账号</returns>
        public string GetLocalFirstName()
        {
            var users = UserDBAccess.GetLocalUserInfos();
            //为空直接返回默认
            if (users != null && users.Any())
            {
                // Despite "first" in the name, this returns the account with the latest
                // lastLogTime; ties keep database order because OrderByDescending is stable. An
                // empty string means there are no local users.
                return users.OrderByDescending(u=>u.lastLogTime).ToList()[0].loginAccount;
            }
            return "";
        }

      

        /// <summary>
        /// 获取当前本地用户信息
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<UserInfo> GetLocalUserInfos()
        {
            return UserDBAccess.GetLocalUserInfos().ToObservableCollection();
        }

        public void DeleteUser(UserInfo user)
        {
            if (user != null)
            {
                // A soft delete: the record is flagged and saved rather than removed, and a null
                // user is ignored.
                user.IsDeleted = true;
                UserDBAccess.SaveLocalUser(user);
            }
        }

        /// <summary>
        /// 清除保存密码
        /// </summary>
        /// <param name="user"></param>
        public void ClearPassword(UserInfo user)
        {
            if (user != null)
            {
                user.IsRemeberPass = false;
                UserDBAccess.SaveLocalUser(user);
            }
        }

        /// <summary>
        /// 切换用户
        /// </summary>
        /// <param name="user"></param>
        public void ChangeUser(LoginResp user, string currentUser, bool isSavePassWord, bool isAutoLogin,bool needSaveLocal = true)
        {
            // The account, remember-password, auto-login and current local time are written onto
            // the response's UserInfo before the offline check. The caller's object is therefore
            // updated even in offline mode.
            if(user==null || user.UserInfo==null)
            {
                return;
            }
            user.UserInfo.loginAccount=currentUser;
            user.UserInfo.IsRemeberPass = isSavePassWord;
            user.UserInfo.IsAutoLogin = isAutoLogin;
            user.UserInfo.lastLogTime = System.DateTime.Now;

            // Offline mode returns before any save or download, so none of these changes reach the
            // local store.
            if (CurrentContext.Value.RunType == RunType.Offline)
            {
                return;
            }

            // Without a portrait URL, the default face is used and the record is saved at once
            // when needSaveLocal is set; no download is tried.
            if (user.UserInfo.portraitUrl == null)
            {
                user.UserInfo.faceLocalPath = DefaultFacePath;
                if (needSaveLocal)
                {
                    UserDBAccess.SaveLocalUser(user.UserInfo);
                } return;
            }

            // The server's portrait path is appended directly to ApacheUrl, and the local file
            // takes the URL's file name inside the face folder.
            var portraitUrl =ServerConfig.ServerUriService.ApacheUrl + user.UserInfo.portraitUrl;
            var faceFileName = FileUtils.GetFileName(portraitUrl);
            var savePath = SystemConstValue.USER_FacePATH + @"\"+faceFileName;
            //下载用户头像
            SaveUserFace(portraitUrl, savePath, (b, s, obj) =>
            {
                // On success, the saved path and its MD5 are recorded; on failure, the default
                // image is used. In both cases the refresh message is sent, and the save happens
                // only after the download reports back.
                if(b)
                {
                    user.UserInfo.faceLocalPath = savePath;
                    user.UserInfo.faceMd5Code = FileUtils.GetMd5HashFromFile(savePath);
                }
                else
                {
                    user.UserInfo.faceLocalPath = DefaultFacePath;
                }

                //发送命令更新头像
                var serviceFactory = Core.CoreFactory.GetInstance();
                var messager = serviceFactory.GetMessangerService().GetMessanger();
                messager.NotifyColleagues(SystemMsg.MSG_REFRESHUSERHEAD, user.UserInfo.faceLocalPath);
                if (needSaveLocal)
                {
                    UserDBAccess.SaveLocalUser(user.UserInfo);
                }
            });
        }

        /// <summary>
        /// 退出用户
        /// </summary>
        public void Logout()
        {
            //退出需要，取消自动登录
            var loginInfo = CurrentContext.Value.CurrentLoginUser;
            // Only auto-login is cleared for the current user; the remembered-password flag and
            // other fields keep their saved values.
            loginInfo.UserInfo.IsAutoLogin = false;
            UserDBAccess.SaveLocalUser(loginInfo.UserInfo);
        }

        //只有获取老用户信息时，才执行的函数
        public void DeleteOldLocalUserByName(string userName)
        {
            // Scans every child of the root. If several share the name, the last match is the one
            // removed, and the file is rewritten only when some entry matched.
            var doc = XElement.Load(SystemConstValue.USERINFO_FILE);
            XElement removeUser = null;

            foreach (var userInfo in doc.Elements())
            {
                var nameEle = userInfo.Element("Name");
                if (nameEle != null && nameEle.Value == userName)
                    removeUser = userInfo;
            }
            if (removeUser != null)
            {
                removeUser.Remove();
                doc.Save(SystemConstValue.USERINFO_FILE);
            }
        }

        public ObservableCollection<LocalUserInfo> GetOldLocalUserInfos()
        {
            var userInfos = new ObservableCollection<LocalUserInfo>();
            var xmlDocRoot = XElement.Load(SystemConstValue.USERINFO_FILE);

            foreach (var userInfo in xmlDocRoot.Elements())
            {
                try
                {
                    var user = new LocalUserInfo();
                    var userNameEle = userInfo.Element("Name");
                    if (userNameEle != null)
                    {
                        // A name already collected is skipped, so the first entry with a given
                        // name wins here, unlike DeleteOldLocalUserByName.
                        if (userInfos.Any(user1 => user1.Name == userNameEle.Value))
                        {
                            continue;
                        }
                        user.Name = userNameEle.Value;
                    }

                    var passWordEle = userInfo.Element("Password");
                    if (passWordEle != null)
                    {
                        try
                        {
                            // Trailing NUL padding is trimmed from the decrypted text. A
                            // decryption failure is swallowed and leaves Password unset, so the
                            // user still loads.
                            user.Password = DesUtils.DecryptDes(passWordEle.Value, Key).TrimEnd('\0');
                        }
                        catch { }
                    }
                    var faceEle = userInfo.Element("UserFace");
                    // A missing UserFace falls back to the default image. Missing section,
                    // subject, grade and term become empty strings, while SkinKey and ExitType
                    // stay unset.
                    user.UserFacePath = faceEle != null ? faceEle.Value : DefaultFacePath;

                    var skinKeyEle = userInfo.Element("SkinKey");
                    if (skinKeyEle != null)
                    {
                        user.SkinKey = skinKeyEle.Value;
                    }
                    var sectionEle = userInfo.Element("LastSelectedSection");
                    user.LastSelectedSection = sectionEle == null ? string.Empty : sectionEle.Value;
                    var subjectEle = userInfo.Element("LastSelectedSubject");
                    user.LastSelectedSubject = subjectEle == null ? string.Empty : subjectEle.Value;
                    var gradeEle = userInfo.Element("LastSelectedGrade");
                    user.LastSelectedGrade = gradeEle == null ? string.Empty : gradeEle.Value;
                    var termEle = userInfo.Element("LastSelectedTerm");
                    user.LastSelectedTerm = termEle == null ? string.Empty : termEle.Value;
                    var exitTypeEle = userInfo.Element("ExitType");
                    if (exitTypeEle != null)
                    {
                        user.ExitType = exitTypeEle.Value;
                    }
                    userInfos.Add(user);

                }
                catch (System.Exception ex)
                {
                    var logNameEle = userInfo.Element("Name");
                    Log.Write(Log.LogType.Error, ex, "载入历史用户信息失败,用户信息为" + (logNameEle != null ? logNameEle.Value : string.Empty), "LocalUserLoad");
                    // Any other failure in an entry logs that entry's name and returns null for
                    // the whole call, discarding the users gathered so far.
                    return null;
                }
            }
            return userInfos;
        }

    }
}
