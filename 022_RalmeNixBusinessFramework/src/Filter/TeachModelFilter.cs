using System.Collections.Generic;
using AddinService.Enum;
using RalmeNix.BusinessFramework.RemoteHelps;

namespace RalmeNix.BusinessFramework.Filter
{
    /// <summary>
    /// Lists the API function names that are blocked while a lesson is being previewed.
    /// </summary>
    internal class TeachModelFilter
    {
        /// <summary>
        ///预览禁止功能名字
        /// </summary>
        private static readonly List<string> FiltFuncName = new List<string>
        {
            //布置单元测试
            "assignPaper",
            "assignPaper",
            //提交课堂活动
            "submitTeachingProcess",
            //提交板书信息
            "submitBlackboard",
            //插入学科资源
            "recordContentUseInfo",
           //调课
            "modifyClassSchedule",
            //添加教学日志
            "addTeachingRecord",
             //提交教学日志
            "submitTeachingRecord",
            //修改本节课设置
            "modifyClassPC",
            //提交课堂笔记
            "submitClassRecord",
            //评价学生
            "submitAssessStudents",
            //讨论记录数积累
             "insertDiscussCnt",
            //发送课堂控制调度消息
            "sendControlMessage",
             //课堂退出
            "pcTeachingLogout",
            //发送课堂讨论
            "publishTopic"
        };

        /// <summary>
        /// While a lesson is previewed, a call of a blocked function is not sent: its reply is the
        /// 10086 one.
        /// </summary>
        internal static bool IsFilter(string portalName, out string returnJson)
        {
            returnJson = null;
            if (CurrentContext.Value == null || CurrentContext.Value.TeachModel != TeachModel.Preview || !FiltFuncName.Contains(portalName))
            {
                return false;
            }
            returnJson = GetReturnJson();
            return true;
        }

        /// <summary>
        /// 构造操作
        /// </summary>

        private static string GetReturnJson()
        {
            // The fixed reply returned in place of a blocked call, with result code 10086, meaning
            // the request was not sent because of preview mode.
            return @"{""serverResult"":{""resultCode"":10086,""resultMessage"":""Unable to send out the request while previewing""}}";
        }
    }
}
