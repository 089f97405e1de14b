/*
 * Request that sends a whole task in its save shape, CourseTaskInfoSave, under the addOrUpdateTask
 * portal name.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Task.CommonModel;

namespace RalmeNix.JsonModel.Task.AddTask
{
    [Portal(ProtalName = "addOrUpdateTask")]
    public class AddOrUpdateTaskReq:IReqBase
    {
        public CourseTaskInfoSave courseTask { get; set; }
    }
}
