/*
 * Request and response models for the "monitorPushMindMap" portal call, both tagged with
 * IsFilterJsonLog on the Portal attribute. The request starts with a pagination of page "1" and
 * "10000" rows, so a caller that sets only search and order lists still asks for one large page.
 * The response carries a student count, a published count, students both grouped and as a flat
 * list, grid dimensions and the server result. Only publishOkNum raises a change notice among the
 * response's own properties. groupInfo is a bindable group whose student list is created on first
 * read and whose selection, open and visibility flags raise notices for the view.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.MindMap.monitorPushMindMap
{
    [Portal(ProtalName = "monitorPushMindMap", IsFilterJsonLog = true)]
    public class MonitorPushMindMapReq : IReqBase
    {
        /// <summary>
        /// Both paging values are strings, and a caller can still replace the whole object through
        /// the setter.
        /// </summary>
        private Pagination _pagination = new Pagination() { numPerPage = "10000", pageNo = "1" };
        public Pagination pagination
        {
            get
            {
                return _pagination;
            }
            set
            {
                _pagination = value;
            }
        }
        public List<SearchCondition> searchConditionList { get; set; }
        public List<OrderMethod> orderMethodList { get; set; }
    }

    [Portal(ProtalName = "monitorPushMindMap", IsFilterJsonLog = true)]
    public class MonitorPushMindMapResp : ModelBase, IRespBase
    {
        /// <summary>
        /// Plain auto-property with no notice, so a binding to studentNum does not refresh when it
        /// is set later; publishOkNum below is the one that notifies.
        /// </summary>
        public string studentNum { get; set; }
        private string _publishOkNum;
        public string publishOkNum
        {
            get { return _publishOkNum; }
            set
            {
                _publishOkNum = value;
                RaisePropertyChanged("publishOkNum");
            }
        }
        /// <summary>
        /// 已学生分组列表
        /// </summary>
        public List<groupInfo> groupsListOfStu { set; get; }

        public List<Student> studentList { set; get; }

        /// <summary>
        /// totalColumn and totalRow are bytes, so they can only hold 0 to 255.
        /// </summary>
        public byte totalColumn { set; get; }

        public byte totalRow { set; get; }

        public ServerResult serverResult { set; get; }
    }


    public class groupInfo : ModelBase
    {
        private List<Student> _studentList;
        /// <summary>
        /// 组学员
        /// </summary>
        public List<Student> studentList
        {
            // The getter creates an empty list on first read, so it never returns null. If null is
            // assigned, the next read silently creates a new list without raising a notice.
            get { return _studentList ?? (_studentList = new List<Student>()); }
            // Raises the notice under the property's own name, so bindings to studentList refresh.
            set { UpdateProper(ref _studentList, value, "studentList"); }
        }

        public string groupId { set; get; }
        public string groupName { set; get; }

        /// <summary>
        /// 分组编号
        /// </summary>
        public string groupNo { set; get; }

        private bool _isSelectedAll = false;
        /// <summary>
        /// 是否全选
        /// </summary>
        public bool IsSelectedAll
        {
            get { return _isSelectedAll; }
            set { _isSelectedAll = value; RaisePropertyChanged("IsSelectedAll"); }
        }

        private bool _isOpen = false;
        /// <summary>
        /// 是否展开
        /// </summary>
        public bool IsOpen
        {
            get { return _isOpen; }
            set { _isOpen = value; RaisePropertyChanged("IsOpen"); }
        }

        private bool _isVisiable;
        public bool IsVisiable
        {
            get { return _isVisiable; }
            set { _isVisiable = value; RaisePropertyChanged("IsVisiable"); }
        }

        /// <summary>
        /// IsOpen is set through its property, so a notice fires during construction. Groups start
        /// expanded, while IsSelectedAll and IsVisiable keep their default of false.
        /// </summary>
        public groupInfo()
        {
            this.IsOpen = true;
        }
    }
}
