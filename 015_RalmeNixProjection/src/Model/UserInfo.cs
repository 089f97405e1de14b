/*
 * Represents one projection participant and converts it to and from underscore-separated text.
 * InitByPrepareProjection parses a payload decoded with the system default code page into either a
 * two-field control message or a three-field response, and the ToString variants build those
 * layouts back. GetUserName separately reads an id and a name from UTF-8 text.
 */
using System;
using System.Net.Sockets;
using System.Text;
using RalmeNix.Projection.Enum;
using MelroRex.LaunchUtils;
using RalmeNix.Projection;

namespace RalmeNix.Projection.Model
{
    /// <summary>
    /// 投影的用户信息，老师和学生的信息
    /// </summary>
    public class UserInfo
    {
        #region 属性
        public string UserId { get; set; }              //老师的ID
        public string ScreenPosition { get; set; }      //投影的位置
        public string ProjectionStatus { get; set; }    //投影的状态
        public Socket SocketObj { get; set; }           //头影的Socket对象
        public UserInfoTypeEnum InfoTypeEnum { get; set; }    //此信息的类型
        public string IsSuccess { get; set; }               //判断消息是否成功
        public string UserName { get; set; }//学生姓名

        /// <summary>
        /// 以byte[]类型来初始化msg
        /// </summary>
        /// <param name="content"></param>
        public int InitByPrepareProjection(byte[] content)
        {
            // A negative return means failure; GetUserInfoByByte turns it into null.
            if (null == content || 0 == content.Length)
            {
                InfoTypeEnum = UserInfoTypeEnum.None;
                Log.Write(Log.LogType.High, "UserInfo.InitByPrepareProjection", "content 为空或者长度为0", "");
                return -1;
            }

            string userInfo = Encoding.Default.GetString(content);
            string[] einfos = userInfo.Split(Separator);

            if (einfos.Length < 2)
            {
                InfoTypeEnum = UserInfoTypeEnum.None;
                Log.Write(Log.LogType.High, "UserInfo.InitByPrepareProjection", "投影用户信息错误" + userInfo, "");
                return -1;
            }
            // Two fields, e.g. "abc_2": UserId "abc", ScreenPosition "2", a Control message.
            if (2 == einfos.Length)
            {
                UserId = einfos[0];
                ScreenPosition = einfos[1];
                ProjectionStatus = Fail;
                InfoTypeEnum = UserInfoTypeEnum.Control;

                return 0;
            }
            // Three fields, e.g. "1_abc_2": IsSuccess "1", UserId "abc", ScreenPosition "2", a
            // Response. Both layouts set ProjectionStatus to Fail.
            if (3 == einfos.Length)
            {
                IsSuccess = einfos[0];
                UserId = einfos[1];
                ScreenPosition = einfos[2];
                ProjectionStatus = Fail;
                InfoTypeEnum = UserInfoTypeEnum.Response;

                return 0;
            }

            // Four or more fields return -1 without touching InfoTypeEnum, so it keeps whatever
            // value it had.
            return -1;
        }

        /// <summary>
        /// 成为字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Gives UserId_ScreenPosition_ProjectionStatus, e.g. "abc_2_0".
            return UserId + StringSeparator + ScreenPosition + StringSeparator + ProjectionStatus;
        }

        /// <summary>
        /// 成为字符串（不包含状态）
        /// </summary>
        /// <returns></returns>
        public string ToStringWithOutStatus()
        {
            return UserId + StringSeparator + ScreenPosition;
        }

        /// <summary>
        /// 组装消息响应（不含状态）
        /// </summary>
        /// <returns></returns>
        public string ToStringWithOutStatus(bool success)
        {
            // Prefixes "1" or "0", producing the three-field layout InitByPrepareProjection reads
            // as a Response; true gives "1_abc_2".
            if (success)
            {
                return Success + StringSeparator + UserId + StringSeparator + ScreenPosition;
            }
            else
            {
                return Fail + StringSeparator + UserId + StringSeparator + ScreenPosition;
            }
        }

        #endregion

        #region 静态方法
        /// <summary>
        /// StringSeparator and Separator must stay the same character, because messages are built
        /// with the string and parsed with the char.
        /// </summary>
        public const string StringSeparator = "_";
        public const char Separator = '_';
        public const string Success = "1";
        public const string Fail = "0";
        /// <summary>
        /// Built from Fail, so its value is "0@".
        /// </summary>
        public const string KillFailHearder = Fail + "@";
        public const string UserInfoSeparator = ",";
        public const string ZoomIn = "1";
        public const string ZoomOut = "0";
        /// <summary>
        /// 获取UserInfo对象
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static UserInfo GetUserInfoByByte(byte[] content)
        {
            // The new instance is returned only when parsing succeeds; any failure gives null.
            UserInfo retUserInfo = new UserInfo();
            if (retUserInfo.InitByPrepareProjection(content) < 0)
                return null;

            return retUserInfo;
        }

        /// <summary>
        /// 获取学生姓名
        /// </summary>
        /// <param name="content"></param>
        /// <param name="userId"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static bool GetUserName(byte[] content, out string userId, out string userName)
        {
            if (null == content || 0 == content.Length)
            {
                Log.Write(Log.LogType.High, "UserInfo.GetUserName", "content 为空或者长度为0", "");
                userId = "";
                userName = "";
                return false;
            }

            // Decodes as UTF-8, unlike InitByPrepareProjection; only the first two fields are
            // used, so "id_name_x" gives userId "id" and userName "name".
            string userInfo = Encoding.UTF8.GetString(content);
            string[] einfos = userInfo.Split(Separator);

            // On failure both outputs are set to empty strings, so callers never receive null from
            // them.
            if (einfos.Length < 2)
            {
                userId = "";
                userName = "";
                Log.Write(Log.LogType.High, "UserInfo.GetUserName", "投影用户信息错误" + userInfo, "");
                return false;
            }
            userId = einfos[0];
            userName = einfos[1];
            return true;

        }
        #endregion
    }
}
