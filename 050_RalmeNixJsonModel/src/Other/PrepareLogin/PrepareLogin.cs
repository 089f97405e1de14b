/*
 * Plain data classes for a logged-in user's profile. Neither class derives from ModelBase, so none
 * of their properties raise change notices. UserInfo gathers account and login details, the
 * organization, school and its server addresses, class and subject, member counts as strings,
 * theme and face image data, and local flags such as last login time, remember-password and
 * auto-login. Only userIntegral and userIntegralRank contain logic: their getters return "0"
 * whenever the stored value is null or empty. Section pairs an id with a name, and UserInfo keeps
 * a list of them.
 */
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Other.PrepareLogin
{
    public class UserInfo
    {
        public string userAccount
        {
            get;
            set;
        }

        public string userName
        {
            get;
            set;
        }

        public string gender
        {
            get;
            set;
        }

        private string _userIntegral;
        /// <summary>
        /// The setter stores any value unchanged, but the getter turns null or "" into "0". A
        /// profile missing this value therefore still shows a number, and setting "" then reading
        /// it back returns "0".
        /// </summary>
        public string userIntegral
        {
            get
            {
                if (!string.IsNullOrEmpty(_userIntegral))
                {
                    return _userIntegral;
                }
                return "0";
            }
            set
            {
                _userIntegral = value;
            }
        }

        private string _userIntegralRank;
        /// <summary>
        /// Uses the same fallback as userIntegral: null or empty reads as "0", and any other text
        /// is returned as stored.
        /// </summary>
        public string userIntegralRank
        {
            get
            {
                if (!string.IsNullOrEmpty(_userIntegralRank))
                {
                    return _userIntegralRank;
                }
                return "0";
            }
            set
            {
                _userIntegralRank = value;
            }
        }

        /// <summary>
        /// 登录用户类型
        /// </summary>
        public string userType
        {
            get;
            set;
        }

        /// <summary>
        /// 登录机构Id
        /// </summary>
        public string orgId
        {
            set;
            get;
        }

        /// <summary>
        /// 登录机构Type
        /// </summary>
        public string orgType
        {
            set;
            get;
        }

        /// <summary>
        /// 登录机构是否是区域性机构
        /// </summary>
        public bool isParentOrgTypeDistrict
        {
            // A bool with no initializer, so it reads false until it is set.
            set;
            get;
        }

        /// <summary>
        /// Has no initializer and stays null until assigned, so iterating it needs a null check.
        /// </summary>
        public List<Section> sectionList
        {
            set;
            get;
        }

        public string schoolId
        {
            get;
            set;
        }

        public string topOrgId
        {
            get;
            set;
        }

        /// <summary>
        /// 所属学校名称
        /// </summary>
        public string schoolName
        {
            get;
            set;
        }

        public string schoolDls
        {
            get;
            set;
        }

        public string schoolDlsRedirect
        {
            get;
            set;
        }

        public string schoolHttp
        {
            get;
            set;
        }

        public string schoolRtmp
        {
            get;
            set;
        }

        public string schoolApi
        {
            get;
            set;
        }
        
        public string schoolApiEnable
        {
            get;
            set;
        }
        
        public string classId
        {
            get;
            set;
        }

        public string className
        {
            get;
            set;
        }

        public string portraitUrl
        {
            get;
            set;
        }

        /// <summary>
        /// These counts are kept as text, so any arithmetic on them needs a parse first.
        /// </summary>
        public string studentAmount
        {
            get;
            set;
        }

        public string parentAmount
        {
            get;
            set;
        }

        public string teacherAmount
        {
            get;
            set;
        }

        /// <summary>
        /// 课表Id
        /// </summary>
        public string scheduleId
        {
            get;
            set;
        }

        public string subjecteId
        {
            get;
            set;
        }

        public string subjectName
        {
            get;
            set;
        }

        public string userPass
        {
            get;
            set;
        }

        public string loginMobile
        {
            get;
            set;
        }

        public string loginName
        {
            get;
            set;
        }

        /// <summary>
        /// 皮肤Id
        /// </summary>
        public string themeId
        {
            get;
            set;
        }

        public string faceLocalPath
        {
            get;
            set;
        }

        public string faceMd5Code
        {
            get;
            set;
        }

        public string loginAccount
        {
            get;
            set;
        }

        /// <summary>
        /// When this is never set, it holds DateTime.MinValue.
        /// </summary>
        public DateTime lastLogTime
        {
            get;
            set;
        }

        /// <summary>
        /// These bool flags all default to false, so a fresh UserInfo neither remembers a password
        /// nor logs in automatically.
        /// </summary>
        public bool IsDeleted
        {
            get;
            set;
        }

        public bool IsRemeberPass
        {
            get;
            set;
        }

        public bool IsAutoLogin
        {
            get;
            set;
        }
        
        public string PortalUrl
        {
            get;
            set;
        }
        
        public string PortalUrl_WAN
        {
            get;
            set;
        }

        public bool IsOld
        {
            set;
            get;
        }
    }

    /// <summary>
    /// A plain id and name pair with no notices and no defaults.
    /// </summary>
    public class Section
    {
        public string sectionId
        {
            get;
            set;
        }
        public string sectionName
        {
            get;
            set;
        }
    }
}
