/*
 * Keeps per-user string settings in one text file, with one line per account and portal URL laid
 * out as account,url,key:value,key:value. ReadUserDataFile looks up a key for the current login
 * user. When the file, the user's line or the key is missing, it calls WriteUserDataFile to record
 * the default and then returns that default. WriteUserDataFile reads all lines and rebuilds the
 * user's line so it ends with the new key:value pair, then writes the whole file back.
 */
using System;
using System.IO;
using System.Linq;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.ResourceCenter.Service;

namespace RalmeNix.ResourceCenter.Public
{
    /// <summary>
    /// 读写用户数据文件
    /// </summary>
    /*
     路径:\AiPlayer\Data\User\userData.dat
          1.按照 用户账户+Url+key+value 的形式进行
          一行对应一个配置
     */
    public class UserDataFileHelper
    {
        public const string NewPaperMode = "NewPaperMode";

        /// <summary>
        /// The file sits directly in SystemConstValue.USER_PATH, and each call reads it in full.
        /// </summary>
        private static readonly string _userDataFile = SystemConstValue.USER_PATH + @"\"+ "userData.dat";   //服务器地址和账户用于区分不同账户的操作


        /// <summary>
        /// 按照用户账户和ip+Key方式读取数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string ReadUserDataFile(string key, string defaultValue)
        {
            // The account and portal URL joined by a comma form the prefix that identifies the
            // current user's line. That line is found by a substring match on this prefix.
            string userAndIp = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount + ","
                + ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.PortalUrl;

            if (string.IsNullOrEmpty(userAndIp))
            {
                return defaultValue;
            }

            if (!File.Exists(_userDataFile))
            {
                WriteUserDataFile(key, defaultValue);  //如果文件不存在这里写入默认值
                return defaultValue;
            }

            //读取文件是否存在该key
            try
            {
                var linestr = new System.Collections.Generic.List<string>(File.ReadAllLines(_userDataFile));
                if (linestr.Count == 0)
                {
                    WriteUserDataFile(key, defaultValue); //写入默认值
                }
                else
                {
                    //查找匹配用户在本地客户端的userdata.dat文件中的对应行的位置
                    var linedata = linestr.FirstOrDefault(o => o.Contains(userAndIp));
                    // A hit needs the entry ",key:" on the user's line. For the line
                    // "acct,portal,NewPaperMode:1" and key NewPaperMode, the return below splits
                    // on commas, takes the first part containing the key, splits it on the colon
                    // and yields "1".
                    if (linedata == null || !linedata.Contains("," + key + ":"))
                    {
                        WriteUserDataFile(key, defaultValue);
                    }
                    else
                    {
                        //返回key对应的值
                        return linedata.Split(',').First(o => o.Contains(key)).Split(':')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // Read failures are logged and fall through to returning the default.
                Log.Write(Log.LogType.Error,ex,"读取是否展示指导提示页面配置文件失败!","");
            }
            return defaultValue;
        }

        /// <summary>
        /// 按照 用户账户+Url+key+value 的形式进行
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool WriteUserDataFile(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }
            try
            {
                string userAndIp = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount + ","
                    + ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.PortalUrl;

                if (!File.Exists(_userDataFile))
                {
                    var files = new FileInfo(_userDataFile);
                    // Creates an empty file and closes the handle at once, so ReadAllLines below
                    // can open it.
                    files.Create().Close();
                }

                var linestr = new System.Collections.Generic.List<string>(File.ReadAllLines(_userDataFile));
                var linedata = linestr.FirstOrDefault(o => o.Contains(userAndIp));
                if (linedata == null)
                {
                    linestr.Add(userAndIp + "," + key + ":" + value);
                }
                else
                {
                    // The old line is removed and the rebuilt one is appended, so the user's line
                    // moves to the end of the file.
                    linestr.Remove(linedata);
                    //如果找到对应的行存在该key，则替换重新组成该行数据，否则直接添加到最后
                    if (linedata.Contains("," + key + ":"))
                    {
                        // Drops every comma-separated part containing "key:" so the key appears
                        // once after the new pair is appended. For example, "acct,portal,A:1,B:2"
                        // with key A and value 3 becomes "acct,portal,B:2,A:3".
                        var list = linedata.Split(',').ToList();
                        list.RemoveAll(o => o.Contains(key + ":"));
                        linedata = string.Join(",", list.ToArray());
                    }
                    linedata = linedata + "," + key + ":" + value;

                    linestr.Add(linedata);
                }

                File.WriteAllLines(_userDataFile, linestr.ToArray());
            }
            catch (Exception ex)
            {
                // Any exception, including one from reading the login context, is logged and
                // reported as false.
                Log.Write(Log.LogType.Error, ex, " 写入是否展示指导提示页面配置文件失败!", "");
                return false;
            }
            return true;
        }
    }
}
