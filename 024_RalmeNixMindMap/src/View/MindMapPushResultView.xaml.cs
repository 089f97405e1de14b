/*
 * Code-behind that ties this control to a MindMapPushResultViewModel and to the host's
 * IResourceClose contract. Loading hands the view model a window service wrapping this control,
 * button clicks and Close only raise CloseEvent, and the host's Closing callback disposes the view
 * model.
 */
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.MindMap.ViewModel;

namespace RalmeNix.MindMap.View
{
    /// <summary>
    /// 说明:云推结果展示界面
    /// 运行环境:.NET 4.0
    /// </summary>
    public partial class MindMapPushResultView : UserControl, IResourceClose, IDisposable
    {
        public MindMapPushResultView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WPF can raise Loaded more than once, each time the control re-enters a tree, so the view
        /// model may get a new window service and a repeated Loaded call. If the DataContext is not
        /// this view model type, nothing runs.
        /// </summary>
        private void MindMapPushResultView_OnLoaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as MindMapPushResultViewModel;
            if (vm != null)
            {
                vm.OwnWindowService = new GetOwnWindowService(this);
                vm.Loaded();
            }
        }

        /// <summary>
        /// Several footer buttons share this handler, which closes the view; the teacher's OK and cancel also run their commands.
        /// </summary>
        private void BtnOnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }


        #region 实现IResourceClose接口
        /// <summary>
        /// With no CloseEvent subscriber, closing does nothing.
        /// </summary>
        public void Close()
        {
            OnCloseEvent();
        }

        public event CloseEventHandler CloseEvent;

        public void Closing(object sender, CancelEventArgs e)
        {
            var vm = DataContext as MindMapPushResultViewModel;
            if (vm != null) vm.Dispose();
        }

        protected virtual void OnCloseEvent()
        {
            CloseEvent?.Invoke(this);
        }
        #endregion 实现IResourceClose接口

        #region 实现IDisposable接口中的Dispose方法
        /// <summary>
        /// Left empty; the view model is released in Closing.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion 实现IDisposable接口中的Dispose方法
    }
}
