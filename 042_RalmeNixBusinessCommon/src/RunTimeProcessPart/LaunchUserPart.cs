/*
 * Sets up and tears down user session data. Login loads the user's teaching records into the
 * context, copies the first record into the current teaching info, and refreshes the knowledge
 * service; any exception fails the step with its message. Logout submits a class usage record,
 * prepares the login service for logout, and empties the temporary data folder by deleting and
 * recreating it. Logout logs errors instead of failing.
 */
using AddinService.Enum;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.BusinessCommon.UserServices;
using RalmeNix.BusinessCommon.ConstValue;

using MelroRex.LaunchUtils;
using System;
using System.IO;
using System.Linq;
using RalmeNix.BusinessCommon.RecordCommonServices;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    /// <summary>
    /// 用户相关初始化
    /// </summary>
    class LaunchUserPart : LauchPartBase,ILoginPart,ILoginOutPart
    {
        #region ILoginPart 成员

        public JobsPriority LoginPriority
        {
            get
            {
                return JobsPriority.Higher;
            }
            set
            {
                
            }
        }

        public bool PartLogin(AddinService.Interface.Context.IContext context, out string errorString)
        {
            try
            {
                errorString = string.Empty;
                //初始化用户信息
                context.UserTeachingInfos = new UserInfoService().GetTeachInfos();
                // With a null or empty list, the previous UserTeachingInfo is left unchanged.
                // Otherwise the record at index 0 supplies the subject, grade, term and paragraph.
                if (context.UserTeachingInfos != null && context.UserTeachingInfos.Any())
                {
                    context.UserTeachingInfo = new GetUserInfoResp()
                                                   {
                                                       subjectid = context.UserTeachingInfos[0].subjectId,
                                                       grade = context.UserTeachingInfos[0].grade,
                                                       term = context.UserTeachingInfos[0].term,
                                                       paragraphid = context.UserTeachingInfos[0].paragraphId
                                                   };
                }


                // Runs after the teaching info is set. An exception here also reaches the catch,
                // which makes the step return false.
                BusinessLaunchCommonFactory.GetInstance().GetKnowledgeService().Update();

                return true;
            }
            catch(Exception ex)
            {
                 errorString = ex.Message;
                 return false;
            }


        }

        #endregion

        #region ILoginOutPart 成员

        public JobsPriority LoginOutPriority
        {
            get
            {
                return JobsPriority.Higher;
            }
            set
            {
               
            }
        }

        public bool PartLoginOut(AddinService.Interface.Context.IContext context, out string errorMessage)
        {

            errorMessage = string.Empty;

            //上传包含上课时间的日志
            try
            {
                // These steps share one try. If the record submit or PrepareLogOut throws, the
                // temp folder is not cleaned on this logout.
                new RecordCommonService().SubmitRecordCommon(RecordCommonType.上课_下课, null);
                // PrepareLogOut may write errorMessage, but the method still returns true.
                BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().PrepareLogOut(context, out errorMessage);

                //清除临时文件.
                string temppath = SystemConstValue.TEMP_DATA_PATH;
                if (Directory.Exists(temppath))
                {
                    // Read-only attributes are cleared first because Directory.Delete fails on
                    // read-only files.
                    DirectoryTraval(temppath);
                    Directory.Delete(temppath, true);
                }
                // Runs whether or not the folder existed, so logout leaves an empty folder unless
                // an earlier step threw.
                Directory.CreateDirectory(temppath);
            }
            catch (Exception ex)
            {
                var error = "临时文件清理错误!可能是文件被占用无法删除!" + ex;
                Log.Write(Log.LogType.Error, error, "", "ApplicationHelper.CheckDirectory");
            }
            // Always true: cleanup errors are only logged.
            return true;
        }

        /// <summary>
        /// 遍历删除文件
        /// </summary>
        /// <param name="temppath"></param>
        private static void DirectoryTraval(string temppath)
        {
            // A recursive walk that only changes file attributes; the caller does the deleting.
            DirectoryInfo root = new DirectoryInfo(temppath);

            FileInfo[] files = root.GetFiles();
            foreach (FileInfo file in files)
            {
                // Flags text such as "ReadOnly, Archive" contains ReadOnly. Setting Normal then
                // clears every attribute of that file, not just ReadOnly. Directories keep their
                // own attributes.
                if (file.Attributes.ToString().IndexOf("ReadOnly") != -1)
                {
                    file.Attributes = FileAttributes.Normal;
                }
            }

            DirectoryInfo[] dirs = root.GetDirectories();
            foreach (var dir in dirs)
            {
                DirectoryTraval(dir.FullName);
            }
        }

        #endregion

        public void Dispose()
        {
        }
    }
}
