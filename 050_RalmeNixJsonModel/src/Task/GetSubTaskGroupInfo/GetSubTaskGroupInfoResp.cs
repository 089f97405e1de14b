/*
 * Reply listing classes in the save shape, TaskSaveClass, so each class arrives with its groupList
 * of TaskGroup, together with their students and resources.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Task.CommonModel;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Task.GetSubTaskGroupInfo
{
    /// <summary>
    /// 获取子任务分组信息
    /// </summary>
    [Portal(ProtalName = "getSubTaskGroupInfo")]
    public class GetSubTaskGroupInfoResp:IRespBase
    {

        public List<TaskSaveClass> classList { get; set; }
        public ServerResult serverResult { get; set; }
    }
}
