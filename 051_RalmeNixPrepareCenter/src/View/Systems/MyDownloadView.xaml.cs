/*
 * Hosts the download list in a view whose view model is created in the constructor. On load it
 * gives the model a window service, initialises its data and marks the shared LocalDownloadManager
 * UI as open. On window closing it unregisters the model's messages and marks the UI closed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.PrepareCenter.Business;
using RalmeNix.PrepareCenter.ViewModel.Systems;

namespace RalmeNix.PrepareCenter.View.Systems
{
    public partial class MyDownloadView: IResourceClose, IDisposable
    {
        #region 构造函数

        public MyDownloadView()
        {
            InitializeComponent();
            var viewModel = new MyDownloadViewModel();
            DataContext = viewModel;
        }

        #endregion

        #region 释放资源

        public void Dispose()
        { }

        #endregion

        #region 实现IResourceClose接口事件 仅窗口形式事件

        public event CloseEventHandler CloseEvent;

       public void Closing(object sender, CancelEventArgs e)
        {
            if (DataContext is MyDownloadViewModel)
            {
                (DataContext as MyDownloadViewModel).
                    UnRegisterMessage();
            }
            // The flag is cleared even when the DataContext is not a MyDownloadViewModel, so
            // closing always reports the download UI as closed.
            LocalDownloadManager.GetInstance().IsUiOpen = false;
        }
        #endregion

        #region UI加载

        private void MyDownloadView_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is MyDownloadViewModel)
            {
                (DataContext as MyDownloadViewModel).OwnWindowService = new GetOwnWindowService(this);
                (DataContext as MyDownloadViewModel).InitData();
                LocalDownloadManager.GetInstance().IsUiOpen = true;
            }
        }

        #endregion
    }
}
