/*
 * Supplies fixed user-facing message strings in English or Chinese, choosing the language afresh
 * on every property read. Each getter asks the launch factory's singleton for its language service
 * and compares the current language type with en_US; any other value yields the Chinese text.
 * Nothing is cached, so the text always follows the current setting. INotifyPropertyChanged lets
 * holders of an instance tell listeners to re-read after a switch.
 */
using System.ComponentModel;
using RalmeNix.BusinessCommon;
using AddinService.Enum;

namespace RalmeNix.Bootstrap.Language
{
    /// <summary>
    /// Holds no fields of its own; every property is read-only and computed on demand, so the only
    /// state involved is the language setting reached through the factory.
    /// </summary>
    public class StringKey : INotifyPropertyChanged
    {
        #region Property Changed function
        /// <summary>
        /// The class itself never raises this event, since none of its properties has a setter;
        /// outside code must call OnPropertyChanged to make listeners re-read the texts, for
        /// instance after the language changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Passes the given args through unchanged with this instance as sender, and does nothing
        /// when no handler is attached; args with a null or empty property name are the usual way
        /// to signal that every property may have changed.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion

        /// <summary>
        /// Same pattern as every property below: the check runs on each get, so two reads on either
        /// side of a language change return different texts.
        /// </summary>
        public string Bootstrap_SystemError
        {
            get
            {
                // GetInstance and GetLanguageService are called on every read rather than kept, so
                // the getter reflects whichever language service the factory returns at that
                // moment.
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    return "Sorry, but the system will restart as something has gone wrong";
                }
                else
                {
                    // Any language type other than en_US lands here, so Chinese is the fallback
                    // for every property in this class.
                    return "教学中心遇到问题需要重启，我们对此引起的不便表示抱歉。";
                }
            }
        }

        public string Bootstrap_UserOrPasswordMistake
        {
            get
            {
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    return "User or password mistake!";
                }
                else
                {
                    return "用户或密码错误！";
                }
            }
        }

        public string Bootstrap_LocalAccountHasExpired
        {
            get
            {
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    return "Local account has expired, you cannot login offline";
                }
                else
                {
                    return "您本地账号已过期，无法离线登录";
                }
            }
        }

        public string Bootstrap_SystemError_InputUserName
        {
            get
            {
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    return "Type your user name";
                }
                else
                {
                    return "请输入用户名!";
                }
            }

        }

        public string Bootstrap_InputPassword
        {
            get
            {

                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    return "Type your password";
                }
                else
                {
                    return "请输入密码!";
                }
            }
        }

        public string Bootstrap_UserNameCanNotInputChinese
        {
            get
            {
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    return "User name cannot include Chinese characters";
                }
                else
                {
                    return "用户名不能包含中文字符！";
                }
            }
        }

        public string Bootstrap_RightIdentify
        {
            get
            {
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    return "Please type the captcha correctly";
                }
                else
                {
                    return "请填写正确的验证码！";
                }
            }

        }

        public string Bootstrap_loginfailed
        {
            get
            {
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    return "Failed to get the user information";
                }
                else
                {
                    return "获取用户信息失败";
                }
            }
        }

        public string Bootstrap_upgradeTipBefore
        {
            get
            {
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    // A composite format string whose {0} the caller fills, e.g.
                    // string.Format(text, "2.1") gives "New version: 2.1," in English; the
                    // trailing comma is part of the text in both languages.
                    return "New version: {0},";
                }
                else
                {
                    return "新版本：{0}，";
                }

            }

        }

        public string Bootstrap_upgradeTipAfter
        {
            get
            {
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    // Also takes one format argument for {0}; reading it without formatting leaves
                    // the literal placeholder in the message.
                    return "Client version does not match with server version , Please install the version number as a RalmeNix for {0}";
                }
                else
                {
                    return "您当前使用的教学中心版本与服务器版本不匹配，请您安装版本号为{0}的教学中心";
                }
            }

        }

        public string Bootstrap_IpError
        {
            get
            {
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    return "Cannot connect to the server you filled in. Please check";
                }
                else
                {
                    return "无法连接至您填写的服务器，请检查输入。";
                }
            }
        }

        public string Bootstrap_ModifySuccess
        {
            get
            {
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    return "Modified successfully";
                }
                else
                {
                    return "修改成功!";
                }
            }
        }

        public string Bootstrap_ConfigurationIsUsing
        {
            get
            {
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    return "System is using the configuration, delete will not be able to use.Click ok to delete";
                }
                else
                {
                    return "当前系统正在使用该配置，删除后将无法使用。点击确定删除";
                }
            }
        }

        public string Bootstrap_Warning
        {
            get
            {
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    return "Warning";
                }
                else
                {
                    return "警告";
                }
            }
        }

        /// <summary>
        /// Unlike Bootstrap_IpError, this text has no request to check the input and no
        /// placeholder, so it can be shown as returned.
        /// </summary>
        public string Bootstrap_ConnectServerFailed
        {
            get
            {
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    return "Unable to connect to the server";
                }
                else
                {
                    return "无法连接至服务器";
                }
            }
        }

        public string Bootstrap_EditUserPassword
        {
            get
            {
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    return "Modifying password";
                }
                else
                {
                    return "修改密码";
                }
            }
        }

        /// <summary>
        /// Last of the read-only texts; adding another means repeating the same en_US check, since
        /// this class has no shared lookup table or resource file.
        /// </summary>
        public string Bootstrap_EditUserInfo
        {
            get
            {
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    return "Modifying user information";
                }
                else
                {
                    return "修改用户信息";
                }
            }
        }
    }
}
