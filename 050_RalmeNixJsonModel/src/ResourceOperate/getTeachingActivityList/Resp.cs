/*
 * Response for getTeachingActivityList: a page of Content entries with totalRecord and the
 * ServerResult. Content derives from ModelBase, and only courseRecordOfTeacherList raises a
 * property-change notification when set. The other properties are plain auto-properties, so
 * bindings do not see them change after load.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.getTeachingActivityList
{
    [Portal(ProtalName = "getTeachingActivityList")]
    public class GetTeachingActivityListResp : IRespBase
    {
        public List<Content> contentList { get; set; }
        /// <summary>
        /// 总记录数
        /// </summary>
        public int totalRecord { get; set; }

        public ServerResult serverResult
        {
            get;
            set;
        }
    }

    public class Content : ModelBase
    {
        /// <summary>
        /// 资源名称
        /// </summary>
        public string contentName { get; set; }

        /// <summary>
        /// 资源ID
        /// </summary>
        public string contentId { get; set; }            
       
        /// <summary>
        /// 资源类型
        /// </summary>
        public string contentType { get; set; }

        /// <summary>
        /// 格式
        /// </summary>
        public string format { get; set; }

        /// <summary>
        /// 资源类型名称
        /// </summary>
        public string contentTypeName { get; set; }

        /// <summary>
        /// 创建者ID
        /// </summary>
        public string createUserId { get; set; }

        /// <summary>
        /// 创建者名称
        /// </summary>
        public string createUserName { get; set; }

        /// <summary>
        /// Backing field that lets the setter raise the notification; it starts null.
        /// </summary>
        private List<OutdatedCourseRecord> _courseRecordOfTeacherList;

        public List<OutdatedCourseRecord> courseRecordOfTeacherList
        {
            get { return this._courseRecordOfTeacherList; }
            // The string passed must match the property name for bindings keyed on that name to
            // refresh. Renaming one without the other silently stops updates.
            set { this._courseRecordOfTeacherList = value; this.RaisePropertyChanged("courseRecordOfTeacherList"); }
        }
    }
}
