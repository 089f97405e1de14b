/*
 * Holds one lesson package for a list view: descriptive fields set from outside, its attachment
 * collection, and a command that forwards list-item operations to the IListOperates service behind
 * a weak reference. Only publishStatus, PublishRange, isFavorite and courseRecordOfTeacherList
 * raise PropertyChanged, so they are the only values a bound view picks up when changed later. The
 * other properties are plain auto-properties, and a view is not refreshed when they are set after
 * binding. ItemOperateCmd resolves the service each time it runs and does nothing when the service
 * is gone.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using AddinService.Interface.BusinessFramework;
using RalmeNix.CommonUIControl.MainItemsControl;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.PrepareCenter.Language;

namespace RalmeNix.PrepareCenter.Models
{
    /// <summary>
    /// 学案
    /// </summary>
    public class LocalLessonPackageModel : ModelBase
    {
        #region 属性

        /// <summary>
        /// 负责数据处理的服务对象（处理收藏，编辑等命令应该是一样的）
        /// </summary>
        public WeakReference BussinessService { get; set; }

        /// <summary>
        /// 资源所在页面的“使用场景”，这是统一处理操作按钮的依据区分编辑
        /// </summary>
        public UsageEnvironmentEnum UsageEnvironment { get; set; }

        /// <summary>
        /// 资源对象
        /// </summary>
        public object PrimaryObject { get; set; }

        /// <summary>
        /// 学案封面地址
        /// </summary>
        public string createName { get; set; }

        /// <summary>
        /// 学案创建时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 学案创建者
        /// </summary>
        public string creator { get; set; }

        /// <summary>
        /// 是否推荐  （0：否  1：是）
        /// </summary>
        public string isRecommend { get; set; }

        /// <summary>
        /// 最近更新时间
        /// </summary>
        public string lastUpdateTime { get; set; }

        /// <summary>
        /// 学案ID
        /// </summary>
        public string resourcesId { get; set; }

        /// <summary>
        /// 学案名称
        /// </summary>
        public string resourcesName { get; set; }

        /// <summary>
        /// 学案类型编码
        /// </summary>
        public string resourcesType { get; set; }

        /// <summary>
        /// 学案类型编码
        /// </summary>
        public string resourcesTypeName { get; set; }

        /// <summary>
        /// 发布范围
        /// </summary>
        public string shareRange { get; set; }

        /// <summary>
        /// 发布范围名称
        /// </summary>
        public string shareRangeName { get; set; }

        /// <summary>
        /// 状态 （1：正常  0：删除）
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 状态名称 （正常。  已删除）
        /// </summary>
        public string statusName { get; set; }

        /// <summary>
        /// 引用次数
        /// </summary>
        public string referTimes { get; set; }

        /// <summary>
        /// 点击次数 注 （此次数记录由点击课包图标产生）
        /// </summary>
        public string clickTimes { get; set; }

        /// <summary>
        /// 学科ID
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 学科名称
        /// </summary>
        public string subjectName { get; set; }

        private string _publishStatus;        
        /// <summary>
        /// 发布状态（1：已发布 0：未发布）
        /// </summary>
        public string publishStatus
        {
            get { return _publishStatus; }
            set
            {
                _publishStatus = value;
                // The notifying properties raise PropertyChanged with the exact name string given,
                // so renaming one of them means renaming that string too, or bindings stop
                // updating.
                RaisePropertyChanged("publishStatus");
            }
        }

        private string _publishRange;
        /// <summary>
        /// 发布范围
        /// </summary>
        public string PublishRange
        {
            get { return _publishRange; }
            set
            {
                _publishRange = value;
                RaisePropertyChanged("PublishRange");
            }
        }

        private string _isFavorite;
        /// <summary>
        /// 当前学案操作用：是否被用户收藏  （0：否  1：是）
        /// </summary>
        public string isFavorite
        {
            get { return _isFavorite; }
            set
            {
                _isFavorite = value;
                RaisePropertyChanged("isFavorite");
            }
        }

        /// <summary>
        /// Declared as a private auto-property that serves as the backing store. Only replacing the
        /// whole collection through courseRecordOfTeacherList raises PropertyChanged here; adding
        /// or removing attachments relies on the collection's own change events.
        /// </summary>
        private ObservableCollection<LocalLessonPackageAttachment> _courseRecordOfTeacherList { get; set; }
        /// <summary>
        /// 附件信息
        /// </summary>
        public ObservableCollection<LocalLessonPackageAttachment> courseRecordOfTeacherList
        {
            get { return _courseRecordOfTeacherList; }
            set
            {
                _courseRecordOfTeacherList = value;
                RaisePropertyChanged("courseRecordOfTeacherList");
            }
        }

        private ICommand _itemOperateCmd;
        /// <summary>
        /// 列表项相关操作
        /// </summary>
        public ICommand ItemOperateCmd
        {
            get
            {
                // Created on first read and reused afterwards, so all bindings share one command.
                return _itemOperateCmd ?? (_itemOperateCmd = new RelayCommand<object>(ItemOperateCmdExec));
            }
        }
        private void ItemOperateCmdExec(object obj)
        {
            // Resolved on every execution, so the command keeps no strong reference to the
            // service.
            IListOperates ioperate = GetBussinessService();
            if (ioperate != null)
            {
                ioperate.ItemOperate(obj);
            }
        }

        #endregion

        #region 方法
        /// <summary>
        /// 获取业务服务对象
        /// </summary>
        /// <returns></returns>
        private IListOperates GetBussinessService()
        {
            // Returns null when the reference is unset, its target has been collected, or the
            // target does not implement IListOperates; the caller then skips the operation.
            if (BussinessService != null && BussinessService.Target != null)
            {
                return BussinessService.Target as IListOperates;
            }
            return null;
        }
        #endregion

    }
}
