/*
 * View for cache synchronisation. The constructor gives it its own SyncCacheViewMode, and loading
 * calls LoadData outside the designer. Closing asks CloseEvent subscribers first and disposes the
 * view and its view model only if a subscriber agrees.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.GlobalLanguage;
using RalmeNix.PrepareCenter.ViewModel.Systems;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using System.ComponentModel;

namespace RalmeNix.PrepareCenter.View.Systems
{
    /// <summary>
    ///     SyncCache.xaml 的交互逻辑
    /// </summary>
    public partial class CacheSync : IResourceClose, IDisposable
    {
        #region Constructors

        public CacheSync()
        {
            InitializeComponent();
            DataContext = new SyncCacheViewMode();
        }

        #endregion Constructors

        #region Methods

        public void Dispose()
        {
            var dataContext = DataContext as SyncCacheViewMode;
            // DataContext is cleared before disposal so bindings no longer point at the view model
            // being disposed. A second Dispose then finds no context and does nothing.
            DataContext = null;
            if (null != dataContext)
            {
                dataContext.Dispose();
            }
        }

        /// <summary>
        ///     关闭消息事件
        /// </summary>
        public event CloseEventHandler CloseEvent;

        /// <summary>
        ///     关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        ///     关闭事件
        /// </summary>
        /// <returns></returns>
        protected virtual bool OnCloseEvent()
        {
            CloseEventHandler handler = CloseEvent;
            // With no subscriber this returns false, so Close leaves the view open and undisposed.
            return handler != null && handler(this);
        }

        private void Close()
        {
            if (OnCloseEvent())
            {
                Dispose();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CacheSync_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Returns early in the designer so that the design surface does not call LoadData.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            var syncCacheViewMode = DataContext as SyncCacheViewMode;
            if (syncCacheViewMode != null)
                syncCacheViewMode.LoadData();
        }
        #endregion Methods
    }
}
