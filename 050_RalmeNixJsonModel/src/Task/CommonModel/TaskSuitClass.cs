/*
 * Per-class view row of a task; only taskView raises a change notification, so bindings on the
 * other fields keep the values as loaded.
 */
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.Task.CommonModel
{
    public class TaskSuitClass : ModelBase
    {
        private string _taskView;

        public string classId { get; set; }
        public string taskView { get { return _taskView; } set { _taskView = value; RaisePropertyChanged("taskView"); } }
        public string isGroup { get; set; }
        public string className { get; set; }
        public string schedule { get; set; }
        public string courseTaskId { get; set; }
    }
}
