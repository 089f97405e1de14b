/*
 * One synchronous query that returns success and gives student statuses through an out list. An
 * out parameter must be assigned, possibly to null, even when the call returns false.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Schoolbag.GetStudentStatus;

namespace AddinService.Interface.TeachCenter
{
    public interface IPollingService
    {
        /// <summary>
        /// 同步获取学生状态
        /// </summary>
        /// <param name="listStudentStatus">学生状态</param>
        /// <param name="bRealTime">是否要求返回实时数据，会降低获取速度</param>
        bool GetStudentStatus(out List<StudentStatus> listStudentStatus, bool bRealTime = false);
    }
}
