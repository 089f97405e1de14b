/*
 * Acts as the works-library panel's view model and is registered twice, once for each of two hot
 * types with its own environment and show position. It holds the current sort order and the two
 * child views, personal and class, as bindable properties. The host gives it a ResourceInfo
 * through SetResourceInfo, which must happen before closing or asking for a layer key means
 * anything. Closing clears both views, which notifies bindings, and then closes the stored
 * resource.
 */
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Resource;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.WorksLibrary.Enums;
using RalmeNix.WorksLibrary.Language;
using RalmeNix.WorksLibrary.View;
using RalmeNix.WorksLibrary.ViewModel;

namespace RalmeNix.WorksLibrary.ViewModel
{
    /// <summary>
    /// Each attribute pairs a hot type with a usage environment and show position, so the same
    /// class serves both contexts with different placement.
    /// </summary>
    [ResourceContract(TypeHot = HotType.WorksLibrary, UsageEnvironment = ResourceEnvironment.Remote, ShowType = ResourceShowType.Center)]
    [ResourceContract(TypeHot = HotType.DistinctResource, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Middle)]
    public class WorksLibraryViewModel : ViewModelBase, IResourceViewModel
    {
        /// <summary>
        /// New instances sort by last-modified time, newest first, until the setter is used.
        /// </summary>
        private SortOrderEnums _sortOrder = SortOrderEnums.LastModifyTimeDesc;


        /// <summary>
        /// 排序条件
        /// </summary>
        public SortOrderEnums SortOrder
        {
            get { return _sortOrder; }
            set
            {
                _sortOrder = value;
                // Change is raised on every set, even when the value is unchanged.
                RaisePropertyChanged(()=> SortOrder);
            }
        }


        private MyWorksLibraryView _myWorksLibraryView;

        public MyWorksLibraryView MyWorksLibraryView
        {
            get { return _myWorksLibraryView; }
            set
            {
                _myWorksLibraryView = value;
                RaisePropertyChanged(()=> MyWorksLibraryView);
            }
        }

        private ClassWorksLibraryView _classWorksLibraryView;

        public ClassWorksLibraryView ClassWorksLibraryView
        {
            get
            {
                return _classWorksLibraryView;
            }
            set
            {
                _classWorksLibraryView = value;
                RaisePropertyChanged(()=> ClassWorksLibraryView);
            }
        }


        private ICommand _closeCommand;

        public ICommand CloseCommand
        {
            get
            {
                // The command is built on first read and the same instance is returned afterwards.
                return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommand_Execute));
            }
        }

        private ICommand _openClassWorksLibraryCommand;

        public ICommand OpenClassWorksLibraryCommand
        {
            get
            {
                return _openClassWorksLibraryCommand ?? (_openClassWorksLibraryCommand = new RelayCommand(OpenClassWorksLibraryCommandExecute));
            }
        }

        private void OpenClassWorksLibraryCommandExecute()
        {
            
        }

        private void CloseCommand_Execute()
        {
            // Both views are cleared first so bound hosts drop them. ResourceInfo.Close is then
            // called without a null check, so SetResourceInfo must already have run.
            ClassWorksLibraryView = null;
            MyWorksLibraryView = null;
            ResourceInfo.Close();
        }

        public ResourceInfo ResourceInfo { get; set; }

        /// <summary>
        /// 设置资源信息
        /// </summary>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // The title is written onto the caller's object before it is stored, so the caller's
            // instance also carries the localized title.
            resourceInfo.Title = LanguageFactory.GetStringByKey("GlobalLanguage_WorksLibrary");
            ResourceInfo = resourceInfo;
        }

        /// <summary>
        /// 获取缓冲池键值
        /// </summary>
        /// <returns>缓冲池键值</returns>
        public string GetLayerKey(bool bRemote = false, string pushId = "")
        {
            // Returns an empty string until SetResourceInfo has run. After that the key is built
            // by the stored ResourceInfo from the remote flag and push id.
            return ResourceInfo == null ? string.Empty : ResourceInfo.GetKey(bRemote, pushId);
        }

        /// <summary>
        /// 是否需要缓存资源
        /// </summary>
        /// <returns></returns>
        public bool IsNeedDownload()
        {
            return false;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            base.Dispose();
        }
    }
}
