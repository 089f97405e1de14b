/*
 * Data for the mantainAutoGroup call, sent as a GroupRecord; GetMantainAutoGroupResp returns the
 * same type. A GroupRecord holds a group's settings, and each SettingInfo holds a min/max score
 * pair and a list of Resource entries. Each Resource can carry a getResourceList resource as
 * dropResource. Most editable members raise PropertyChanged so bindings refresh, and SettingInfo
 * adds two Visibility values for the drop tooltip and the resource list control.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.ObjectModel;
using System.Windows;

namespace RalmeNix.JsonModel.Paper.MantainAutoGroup
{
    #region getMantainAutoGroup接口定义
    [Portal(ProtalName = "mantainAutoGroup")]
    public class GetMantainAutoGroupReq : IReqBase
    {
        #region 请求字段
        public GroupRecord groupRecord { get; set; }
        #endregion
    }

    /// <summary>
    /// The id, name, code and type strings are plain auto-properties that raise no change events.
    /// Only settingList, questionCount, totalScore and selectQuestionInfo notify bindings.
    /// </summary>
    public class GroupRecord:ModelBase
    {
        #region 请求需要字段
        public string autoGroupId { get; set; }

        public string autoGroupName { get; set; }

        public string resourceCode { get; set; }

        public string resourceType { get; set; }
        private ObservableCollection<SettingInfo> _settingList;
        public ObservableCollection<SettingInfo> settingList
        {
            get { return _settingList; }
            // Setters raise PropertyChanged on every assignment, even when the value is unchanged.
            // They pass the property name as a string literal, so renaming a property without
            // updating that string stops its bindings from refreshing.
            set { _settingList = value; RaisePropertyChanged("settingList"); }
        }

        private int _questionCount;
        /// <summary>
        /// questionCount and totalScore are stored exactly as assigned. Nothing here recomputes
        /// them from settingList, so they change only when callers set them.
        /// </summary>
        public int questionCount
        {
            get { return _questionCount; }
            set { _questionCount = value; RaisePropertyChanged("questionCount"); }

        }

        private double _totalScore;
        public double totalScore
        {
            get { return _totalScore; }
            set { _totalScore = value; RaisePropertyChanged("totalScore"); }
        }

        private string _selectQuestionInfo;
        public string selectQuestionInfo
        {
            get { return _selectQuestionInfo; }
            set { _selectQuestionInfo = value; RaisePropertyChanged("selectQuestionInfo"); }
        }
        #endregion
    }

    public class SettingInfo:ModelBase
    {
        #region 请求字段
        private string _settingName;
        public string settingName
        {
            get { return _settingName; }
            set { _settingName = value; RaisePropertyChanged("settingName"); }
        }

        /// <summary>
        /// orderNo is a plain auto-property, so reordering settings does not notify bindings.
        /// </summary>
        public int orderNo { get; set; }

        private int _minScore;
        /// <summary>
        /// Any int is accepted here, and no ordering between minScore and maxScore is enforced.
        /// </summary>
        public int minScore
        {
            get { return _minScore; }
            set { _minScore = value; RaisePropertyChanged("minScore"); }
        }

        private int _maxScore;
        public int maxScore
        {
            get { return _maxScore; }
            set { _maxScore = value; RaisePropertyChanged("maxScore"); }
        }

        private ObservableCollection<Resource> _settingResourceList;
        public ObservableCollection<Resource> settingResourceList
        {
            get { return _settingResourceList; }
            set { _settingResourceList = value; RaisePropertyChanged("settingResourceList"); }
        }
        /// <summary>
        /// 手写答题模块是否提交过(2,3代表已经提交，4表提交的答案被驳回,1代表未答题)
        /// </summary>
        public string TmeplateStatus { get; set; }
        #endregion
        #region  新需求添加（设置拖拽框是否可见）
        /// <summary>
        /// Left unset, this field holds default(Visibility), which is Visible, while
        /// ResourceListControlVisibility starts as Collapsed. A new SettingInfo therefore shows the
        /// drop tooltip and hides the resource list until something assigns them.
        /// </summary>
        private Visibility _dropResourceToolTipVisibility;
        public Visibility DropResourceToolTipVisibility
        {
            set
            {
                _dropResourceToolTipVisibility = value;
                RaisePropertyChanged("DropResourceToolTipVisibility");
            }
            get{
                return _dropResourceToolTipVisibility;
            }
        }
        private Visibility _resourceListControlVisibility = Visibility.Collapsed;
        public Visibility ResourceListControlVisibility
        {
            set
            {
                _resourceListControlVisibility = value;
                RaisePropertyChanged("ResourceListControlVisibility");
            }
            get {
                return _resourceListControlVisibility;
            }
        }
        #endregion
    }

    /// <summary>
    /// Resource is a plain class without change notification. dropResource keeps a
    /// getResourceList.resource next to this entry's own id, type, name and URL fields.
    /// </summary>
    public class Resource
    {
        #region 请求需要字段
        public string resourceId { get; set; }

        public string resourceType { get; set; }

        public int orderNo { get; set; }

        public string contentName { get; set; }

        public string encryptStatus { get; set; }
        public string fileUrl { get; set; }
        public ResourceOperate.getResourceList.resource dropResource { get; set; }
        #endregion
    }
    #endregion

}
