/*
 * Plays a FlashViewModel's Uri in a FlashControl placed in TopGrid and pauses it on the player's
 * pause message. The constructor subscribes Pause to MSG_PAUSEMEDIAPLAYER, and SetViewModel
 * creates the control once. Resum and Pause forward to the control while it exists. Dispose
 * unsubscribes, disposes the control and clears the field. Resource property changes mark a
 * PubViewModeBase DataContext as edited.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AddinService.Model.Resource;
using AddinService.EventArgs.Resource;
using RalmeNix.GlobalLanguage;
using RalmeNix.Core;
using AddinService.Enum.Resource;
using Microsoft.Win32;
using RalmeNix.GeneralFile.ViewModel.Public;
using RalmeNix.UIResources.Controls;
using AddinService.EventArgs;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using RalmeNix.LaunchMVVM;
using AddinService.Interface.Resource.Other;
using RalmeNix.GeneralFile.Control;

namespace RalmeNix.GeneralFile.View.Public
{
    /// <summary>
    /// FlashView.xaml 的交互逻辑
    /// </summary>
    public partial class FlashView : UserControl, IResourceView, IMedia
    {
        #region var
        private FlashControl _flashControl;
        #endregion
        /// <summary>
        /// 构造方法
        /// </summary>
        public FlashView()
        {
            InitializeComponent();
            RegisterMsg();
        }

        #region interface

        /// <summary>
        /// 注册消息
        /// </summary>
        private void RegisterMsg()
        {
            var messangerService = Core.CoreFactory.GetInstance().GetMessangerService();
            // Unregistering this instance first clears any earlier subscription it holds for the
            // message before Pause is registered again.
            messangerService.GetMessanger().UnRegister(AddinService.Message.ResourcePlayerMsg.MSG_PAUSEMEDIAPLAYER, this);
            messangerService.GetMessanger().Register(AddinService.Message.ResourcePlayerMsg.MSG_PAUSEMEDIAPLAYER, Pause, this);
        }

        /// <summary>
        /// 取消注册消息
        /// </summary>
        private void UnregisterMsg()
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(AddinService.Message.ResourcePlayerMsg.MSG_PAUSEMEDIAPLAYER, this);
        }

        public void Dispose()
        {
            // The control field is the only guard: without a control, Dispose returns before
            // unregistering, and after a first Dispose a second call does nothing.
            if (this._flashControl == null)
            {
                return;
            }
            UnregisterMsg();
            this._flashControl.Dispose();
            this._flashControl = null;
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            FlashViewModel viewModeBase = viewModel as FlashViewModel;
            if (viewModeBase == null)
            {
                return;
            }
            // A control already exists after the first accepted view model, so later calls change
            // nothing, not even the DataContext.
            if (this._flashControl != null)
            {
                return;
            }
            this.DataContext = viewModeBase;
            // Built from the Uri at bind time; nothing here rebuilds the control if the model's
            // Uri changes later.
            _flashControl = new FlashControl(viewModeBase.Uri);
            TopGrid.Children.Add(_flashControl);
            if (viewModeBase != null && !viewModeBase.PropertiesCanEdit)
            {
                ResourcePro.IsEditable = false;
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        /// <summary>
        /// Resum and Pause do nothing before SetViewModel and after Dispose, when the control is
        /// null.
        /// </summary>
        public void Resum()
        {
            if (_flashControl != null)
            {
                _flashControl.Play();
            }
        }

        public void Pause()
        {
            if (_flashControl != null)
            {
                _flashControl.Pause();
            }
        }

        /// <summary>
        /// Required by IMedia and left empty, so the enable flag has no effect on this view.
        /// </summary>
        public void SetBigPlayEnable(bool enable)
        {

        }

        #endregion
        private void ResourcePro_ResourcePropertyChanged(object sender, RoutedPropertyChangedEventArgs<AddinService.EventArgs.Resource.ResourcePropertyChangedEventArgs> e)
        {
            if (this.DataContext is RalmeNix.GeneralFile.ViewModel.Public.PubViewModeBase)
            {
                (this.DataContext as RalmeNix.GeneralFile.ViewModel.Public.PubViewModeBase).HaveEdit = true;
            }
        }
    }

}
