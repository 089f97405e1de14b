/*
 * Code-behind for an upload-works panel hosted in a pop-up window. The constructor creates an
 * UploadWorksViewModel for a catalog id and name and binds it. It also subscribes to the shared
 * messenger, so a hide message minimizes the panel through the view model. On Loaded it runs the
 * view model's loaded command, gives the view model its window, and hooks the parent AiPopWin's
 * before-close event. Both the close button and that event go through CloseWin, which unsubscribes
 * from the messenger and lets the view model decide whether closing may proceed. Mouse handlers
 * open a listed resource on double-click or show import errors.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Message;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.CommonUIControl.UpLoadResourceModel;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.UIResources.Controls;
using RalmeNix.WorksLibrary.ViewModel;

namespace RalmeNix.WorksLibrary.View
{
    /// <summary>
    /// UploadWorksView.xaml
    /// </summary>
    public partial class UploadWorksView
    {
        private readonly UploadWorksViewModel ViewModel;

        public UploadWorksView(string catalogId,string name)
        {
            InitializeComponent();
            ViewModel = new UploadWorksViewModel(catalogId, name);
            DataContext = ViewModel;
            this.Loaded += UploadWorksView_Loaded;
            //窗体隐藏信息
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // This view is passed as the subscriber, and CloseWin uses it again to unregister.
            messanger.Register(ResourceSearchMsg.MSG_UPLOADVIEWHIDDEN, MinimizeWin, this);
            
        }
        /// <summary>
        /// 窗体的
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UploadWorksView_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.LoadedCommand.Execute(null);
            // The window is assigned after the loaded command has run, so that command executes
            // before OwerWind is set.
            ViewModel.OwerWind = Window.GetWindow(this);

            if (Window.GetWindow(this) is AiPopWin parentWindow)
            {
                // Removing before adding keeps a single subscription even if Loaded fires more
                // than once.
                parentWindow.OnBeforeClose -= parent_OnBeforeClose;
                parentWindow.OnBeforeClose += parent_OnBeforeClose;
            }
        }

        /// <summary>
        /// 关闭窗体事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void parent_OnBeforeClose(object sender, CancelEventArgs e)
        {
            // Passes the event args so that a refusal from the view model can cancel the pending
            // close.
            CloseWin(e);
        }
        /// <summary>
        /// 窗体隐藏
        /// </summary>
        private void MinimizeWin()
        {            
            // Goes through DataContext rather than the field, so nothing happens if the
            // DataContext has been replaced by another type.
            if (DataContext is UploadWorksViewModel vm)
            {
               vm.MinimizeWin();
            }

        }
        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="eventArgs">需要关闭时取消关闭</param>
        /// <param name="isUploadBook">导入成功是否刷新作品库</param>
        private void CloseWin(CancelEventArgs eventArgs,  bool isUploadBook = false)
        {
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Unregistration happens before the view model is consulted, so it takes place whether
            // or not the close then proceeds.
            messanger.UnRegister(ResourceSearchMsg.MSG_UPLOADVIEWHIDDEN, this);
            if (DataContext is UploadWorksViewModel vm)
            {            
                // The view model's answer decides the outcome. isUploadBook is false for both
                // callers here.
                var ok = vm.CloseWin(isUploadBook);
                if (ok)
                {
                    // Uploads are cancelled only after the view model agrees to close. The handler
                    // is then detached and the parent window is closed directly.
                    vm.CanceUpData();
                    if (Window.GetWindow(this) is AiPopWin parentWindow)
                    {
                        parentWindow.OnBeforeClose -= parent_OnBeforeClose;
                        (parentWindow).Close();
                    }
                }
                else
                {
                    // From the close button the args are null, so a refusal simply leaves the
                    // window open. From OnBeforeClose it cancels the window's close.
                    if (eventArgs != null)
                        eventArgs.Cancel = true;
                }
            }
        }
        /// <summary>
        /// 选择文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A left-button release on the element opens file selection through the view model
            // command.
            ViewModel.SelectFilesCommand.Execute(null);
        }
        /// <summary>
        /// 分页事件处理（界面由提示文本改成加载数据）
        /// </summary>
        /// <param name="e"></param>
        private void MoreDataControl_OnEventPaging(EventShowMoreArg e)
        {
            
        }
        /// <summary>
        /// 关闭处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // No event args exist for a button click, so a refusal cannot cancel anything and only
            // keeps the window open.
            CloseWin(null);
        }

      
        
        /// <summary>
        /// 打开资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the second click of a double-click acts. Single clicks are ignored.
            if (e.ClickCount == 2)
            {
                var child = sender as FrameworkElement;
                if (child == null)
                    return;
                // The row's DataContext must be a BatchResourceData. Anything else is ignored.
                var version = child.DataContext as BatchResourceData;
                if (version != null)
                {
                    ViewModel.OpenResource(version);
                }
            }
        }

        /// <summary>
        /// 查看不能导入的原因
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBlock textBlock)
            {
                // Matches the trimmed displayed text against the localized import-failed string,
                // so only a failed row's status text opens the error view.
                if (textBlock.Text.Trim()== GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed)
                {
                    var version = this.DataContext as UploadWorksViewModel;
                    if (version!=null)
                    {
                        version.OpenError();
                    }
                }
            }
        }
        /// <summary>
        /// 双击资源名称，打开资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResxTitleOnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Same resource-opening path as the double-click in UIElement_OnMouseDown, without a
            // click count check.
            var child = sender as FrameworkElement;
            if (child == null)
                return;
            var version = child.DataContext as BatchResourceData;
            if (version != null)
            {
                ViewModel.OpenResource(version);
            }
        }
    }
}
