/*
 * Backs a works-library tab opened as a standalone console window, offering a date-range filter
 * combo whose five choices are built in the constructor. Picking a date type through SelectedDate
 * broadcasts it over the shared messenger as a class-scoped or personal-scoped refresh message,
 * chosen by IsClass. The host's ResourceInfo is stored with a localized title and supplies the
 * layer key.
 */
using System.Collections.ObjectModel;
using System.Windows;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.WorksLibrary.Language;

namespace RalmeNix.WorksLibrary.ViewModel
{
    /// <summary>
    /// 作品库标页视图
    /// </summary>
    [ResourceContract(TypeHot = HotType.WorksLibrary, UsageEnvironment = ResourceEnvironment.控制台, ShowType = ResourceShowType.独立窗口)]
    public class WorkTabLibraryViewModel : ViewModelBase, IResourceViewModel
    {
        /// <summary>
        /// Defaults to true, so selections made before anything sets IsClass go out as class-scoped
        /// refresh messages.
        /// </summary>
        private bool _isClass = true;
        private CommboDataModel _selectedDate = null;
        private ObservableCollection<CommboDataModel> _dateTypeList = new ObservableCollection<CommboDataModel>();

        public bool IsClass
        {
            get { return _isClass; }
            set { _isClass = value; RaisePropertyChanged("IsClass"); }
        }

        /// <summary>
        /// 时间类型
        /// </summary>
        public CommboDataModel SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                _selectedDate = value;
                // The messenger is fetched on every set, and the message goes out even when the
                // same item is picked again, before the change notification is raised.
                Messanger msg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                // IsClass is read at the moment of selection; changing it later does not resend
                // the current selection under the other message.
                if (IsClass)
                    msg.NotifyColleagues(WorksLibraryMsg.MSG_REFRESHDATETYPECLASS, _selectedDate);
                else
                    msg.NotifyColleagues(WorksLibraryMsg.MSG_REFRESHDATETYPEPERSONL, _selectedDate);
                RaisePropertyChanged("SelectedDate");
            }
        }

        public ObservableCollection<CommboDataModel> DateTypeList
        {
            get { return _dateTypeList; }
            set
            {
                _dateTypeList = value;

                if (_dateTypeList != null && _dateTypeList.Count > 0)
                {
                    // Index 3 is the fourth entry of the list built in GetDateTypeComboList (本周内,
                    // 本月内, 本学期, 全部, 自定义), so the default is 全部; a list of four or fewer items
                    // with a non-zero count would throw here. The backing field is set directly,
                    // so no refresh message is sent and no SelectedDate change is raised for the
                    // default.
                    _selectedDate = _dateTypeList[3];
                }

                RaisePropertyChanged("DateTypeList");
            }
        }

        /// <summary>
        /// 资源数据
        /// </summary>
        public AddinService.Model.Resource.ResourceInfo ResourceInfo { get; set; }

        public WorkTabLibraryViewModel()
        {
            // Runs during construction, so the combo is populated and its default selection is in
            // place before anything binds to it.
            GetDateTypeComboList();
        }

        /// <summary>
        /// 资源信息设置
        /// </summary>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // The caller's object is modified: whatever title it arrived with is replaced by the
            // localized works-library name before it is kept.
            resourceInfo.Title = LanguageFactory.GetStringByKey("GlobalLanguage_WorksLibrary");
            ResourceInfo = resourceInfo;
        }

        /// <summary>
        /// 获取资源名称
        /// </summary>
        public string GetLayerKey(bool bRemote = false, string pushId = "")
        {
            // Before SetResourceInfo has run there is no resource, so an empty string is returned
            // instead of calling GetKey.
            return ResourceInfo == null ? string.Empty : ResourceInfo.GetKey(bRemote, pushId);
        }

        /// <summary>
        /// 是否需要下载到本地
        /// </summary>
        public bool IsNeedDownload()
        {
            // Always false, so this tab never asks for a local download.
            return false;
        }


        /// <summary>
        /// Declared with new, so it hides the base Dispose; a call made through a ViewModelBase
        /// reference does not reach this method.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
        }
        /// <summary>
        /// 初始化日期类型
        /// </summary>
        private void GetDateTypeComboList()
        {
            // Label is the enum member's name, Value its numeric value as a string, and GroupName
            // the fixed enum name.
            ObservableCollection<CommboDataModel> tempList = new ObservableCollection<CommboDataModel>
                {
                    new CommboDataModel
                    {
                        Label = GetDataDateType.本周内.ToString(),
                        Value = ((int)GetDataDateType.本周内).ToString(),
                        GroupName = "GetDataDateType"
                    },
                    new CommboDataModel
                    {
                        Label = GetDataDateType.本月内.ToString(),
                        Value = ((int)GetDataDateType.本月内).ToString(),
                        GroupName = "GetDataDateType"
                    },
                        new CommboDataModel
                    {
                        Label = GetDataDateType.本学期.ToString(),
                        Value = ((int)GetDataDateType.本学期).ToString(),
                        GroupName = "GetDataDateType"
                    },
                      new CommboDataModel 
                    {
                        Label = GetDataDateType.全部.ToString(),
                        Value = ((int)GetDataDateType.全部).ToString(),
                        GroupName = "GetDataDateType"
                    },
                     new CommboDataModel
                    {
                        Label = GetDataDateType.自定义.ToString(),
                        Value = ((int)GetDataDateType.自定义).ToString(),
                        GroupName = "GetDataDateType"
                    }
                };
            // Assigning through the property rather than the field applies the default
            // fourth-entry selection and raises DateTypeList, without sending any refresh message.
            DateTypeList = tempList;
        }
    }
}
