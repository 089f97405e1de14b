/*
 * Drives the bottom bar of the resource player in the teaching area. It hosts an external
 * title-bar element as MyContent and exposes push, font-size and save services that callers assign
 * through properties. Close and full-screen commands only raise events for the owner to handle,
 * while push and font-size commands call the assigned services directly. CanPush and CanFullScreen
 * decide eligibility from the current resource's type info, and the visibility properties are set
 * by callers. Dispose detaches every subscriber from both events.
 */
using System;
using System.Windows;
using System.Windows.Input;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Component.Bottom;
using AddinService.Interface.ResourcePlayer.Service;
using AddinService.Model.Resource;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourcePlayer.Interface.Internal;
using RalmeNix.BusinessCommon;

namespace RalmeNix.ResourcePlayer.ViewModel.Bottom
{
    /// <summary>
    /// 授课区包含主题下部ViewModel类
    /// </summary>
    public class ResourceBottomForTeachViewModel : ViewModelBase, IResourceBottomViewModel
    {
        #region 属性

        /// <summary>
        /// Set only by SetResourceInfo. CanPush, CanFullScreen and the push command read it.
        /// </summary>
        private ResourceInfo _resourceInfo;

        private FrameworkElement _myContent;
        /// <summary>
        /// Raises change notification so the view can host whatever title-bar element SetMyContent
        /// supplies.
        /// </summary>
        public FrameworkElement MyContent
        {
            get { return _myContent; }
            set
            {
                _myContent = value;
                RaisePropertyChanged("MyContent");
            }
        }

        #region 服务

        private ISaveAndLocalDownloadService _saveAndLocalDownloadService;

        public ISaveAndLocalDownloadService SaveAndLocalDownloadService
        {
            get { return _saveAndLocalDownloadService; }
            set
            {
                _saveAndLocalDownloadService = value;
                RaisePropertyChanged("SaveAndLocalDownloadService");
            }
        }

        /// <summary>
        /// Must be assigned before PushCommand runs, because PushCommand_Execute calls it directly.
        /// </summary>
        private IPushService _pushService;
        public IPushService PushService
        {
            get { return _pushService; }
            set
            {
                _pushService = value;
                RaisePropertyChanged("PushService");
            }
        }

        /// <summary>
        /// Must be assigned before FontSizeChangeCommand runs.
        /// </summary>
        private IFontSizeChangeService _fontSizeChangeService;
        public IFontSizeChangeService FontSizeChangeService
        {
            get { return _fontSizeChangeService; }
            set { _fontSizeChangeService = value; RaisePropertyChanged("FontSizeChangeService"); }
        }
        #endregion

        #region 显示相关
        /// <summary>
        /// Not computed in this class; the owner sets both button visibilities.
        /// </summary>
        private Visibility _pushButtonVisibility;
        public Visibility PushButtonVisibility
        {
            get { return _pushButtonVisibility; }
            set
            {
                _pushButtonVisibility = value;
                RaisePropertyChanged("PushButtonVisibility");
            }
        }

        private Visibility _fullScreenButtonVisibility;
        public Visibility FullScreenButtonVisibility
        {
            get { return _fullScreenButtonVisibility; }
            set
            {
                _fullScreenButtonVisibility = value;
                RaisePropertyChanged("FullScreenButtonVisibility");
            }
        }
        #endregion
        #endregion 属性


        #region 命令

        private ICommand _closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                // Commands are created on first access and cached.
                return _closeCommand ?? (_closeCommand
                       = new RelayCommand(CloseCommand_Execute));
            }
        }

        private ICommand _fullScreenCommand;
        public ICommand FullScreenCommand
        {
            get
            {
                return _fullScreenCommand ?? (_fullScreenCommand
                       = new RelayCommand(FullScreenCommand_Execute));
            }
        }

        private ICommand _pushCommand;
        public ICommand PushCommand
        {
            get
            {
                // The typed RelayCommand passes the button's command parameter string through to
                // PushCommand_Execute.
                return _pushCommand ?? (_pushCommand
                       = new RelayCommand<string>(PushCommand_Execute));
            }
        }
        private ICommand _fontSizeChangeCommand;
        public ICommand FontSizeChangeCommand
        {
            get
            {
                return _fontSizeChangeCommand ?? (_fontSizeChangeCommand
                       = new RelayCommand(FontSizeChangeCommand_Execute));
            }
        }
        #endregion 命令


        #region 事件

        /// <summary>
        /// 全屏事件
        /// </summary>
        public event FullScreenHandler FullScreenEvent;

        #region Event raising methods
        protected virtual void OnFullScreenEvent()
        {
            // With no subscribers the call does nothing. The view model passes itself as the
            // argument.
            if (FullScreenEvent != null) FullScreenEvent(this);
        }

        protected void OnClose(object sender)
        {
            // CloseCommand supplies this view model as the sender.
            if (Close != null) Close(sender);
        }
        #endregion
        #endregion 事件


        #region 方法
        #region 显示

        /// <summary>
        /// 能否允许推送
        /// </summary>  
        /// <returns></returns>
        public bool CanPush()
        {
            // 资源是文件,并且加载在PPT或者Word ,其他情况不显示;本身就是PPT不显示
            if (_resourceInfo.TypeInfo.TypeFile != AddinService.Enum.Resource.FormatType.Ppt
                &&
                _resourceInfo.Level != AddinService.Enum.ResourcePlayer.ResourceLevel.Own
                &&
                _resourceInfo.TypeInfo.TypeHot != AddinService.Enum.Resource.HotType.PPT编辑工具)
            {
                // Reached only when all three hold: the file type is not Ppt, the level is not
                // Own, and the hot type is not PPT编辑工具. For example, a Word file at any level
                // other than Own returns true.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 能否允许全屏
        /// </summary>
        /// <returns></returns>
        public bool CanFullScreen()
        {
            // A missing resource or type info reports no full screen instead of failing.
            if (_resourceInfo == null || _resourceInfo.TypeInfo == null)
                return false;
            // Ppt and Other file types are excluded. Every other FormatType allows full screen.
            if (_resourceInfo.TypeInfo.TypeFile == AddinService.Enum.Resource.FormatType.Ppt || _resourceInfo.TypeInfo.TypeFile == AddinService.Enum.Resource.FormatType.Other)
            {
                return false;
            }
            return true;
        }

        #endregion
        #endregion 方法

        #region 接口实现

        #region IResourcePart

        #region Implementation of IResourcePart
        public bool ResourceIsLoaded { get; set; }
        public event CloseEventHandler Close;
        public AddinService.Enum.ResourcePlayer.ResourceEnvironment GetEnvironment()
        {
            // This bottom bar always reports the teaching-center environment.
            return AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter;
        }

        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Only stores the resource. Visibility is not recomputed here, unlike the
            // preparation-area variant.
            _resourceInfo = resourceInfo;
        }

        public void SetMyContent(FrameworkElement myTitleBarView)
        {
            // Goes through the MyContent property so the view is notified of the new element.
            MyContent = myTitleBarView;
        }

        #endregion Implementation of IResourcePart

        #region 销毁
        public new void Dispose()
        {
            // Clearing both events drops every subscriber. Because the method is declared with
            // new, base Dispose is not called here.
            FullScreenEvent = null;
            Close = null;
        }
        #endregion

        #endregion
        #endregion 接口实现

        #region 命令实现函数

        private void CloseCommand_Execute()
        {
            OnClose(this);
        }

        private void FullScreenCommand_Execute()
        {
            OnFullScreenEvent();
        }

        private void PushCommand_Execute(string needGroup)
        {
            // Grouping is wanted only when the command parameter equals the string form of
            // BooleanEnum.False ("0", the advanced push button); "1" (push to all) or any other
            // parameter pushes without grouping.
            PushService.Push(_resourceInfo, needGroup == MelroRex.LaunchUtils.EnumUtils.EnumToString(BooleanEnum.False));
        }
        private void FontSizeChangeCommand_Execute()
        {
            // Delegates entirely to the assigned service; this view model keeps no font-size
            // state.
            this.FontSizeChangeService.Excute();
        }
        #endregion 命令实现函数
    }
}
