/*
 * Filters and paging for the teacher's task list. Every filter, including the time range, status
 * and orderType, is a string, and Pagination supplies the page.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Task.QueryTaskList
{
    /// <summary>
    /// 查询教师端作业列表
    /// </summary>
    [Portal(ProtalName = "queryTaskList")]
    public class QueryTaskListReq:IReqBase
    {
        public string catalogId { get; set; }//目录章节节点ID
        public string sectionType { get; set; } //章节节点类型
        public string classId { get; set; } //班级ID
        public string scheduleId { get; set; }//课表记录ID
        public string courseHourId { get; set; }//课时ID
        public string beginTime { get; set; }//开始时间
        public string endTime { get; set; }//结束时间
        public string status { get; set; }//作业状态
        public string orderType { get; set; }//作业排序方式
        public Pagination pagination { get; set; }//分页信息
    }
}
