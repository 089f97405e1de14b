/*
 * Hosts the add-online-resource form as a user control inside a parent window. On Loaded it
 * creates a ResOnlineViewModel, binds it to newResCtrl, registers for a close message on the
 * shared messenger and caches the hosting window. The Save, Cancel and Release buttons branch on
 * whether rdoOnline or rdoNet is checked: the online path works on newResCtrl's view model, and
 * the network path runs WebFileViewModel's import command. Closing always goes through CloseWin,
 * which finds the window to close. Dispose frees the embedded browser control and clears both data
 * contexts.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using AddinService;

using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.ResourceOnline.Control;
using RalmeNix.ResourceOnline.FunctionClass;
using RalmeNix.ResourceOnline.Service;
using RalmeNix.ResourceOnline.ViewModel;
using MelroRex.LaunchUtils;
using Xilium.CefGlue;
using AddinService.Enum;
using AddinService.Message;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.ResourceOnline.View
{
    /// <summary>
    /// WebResourceView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.微课资源, UsageEnvironment = ResourceEnvironment.在线资源,ShowType = ResourceShowType.主窗体加载资源)]
    public partial class WebResourceView : IResourceClose, IDisposable
    {
        /// <summary>
        /// Cached on Loaded so that CloseWin can still close the host after the control has left
        /// that window's visual tree.
        /// </summary>
        private Window ownerWin;
        public WebResourceView()
        {
            InitializeComponent();
            // Setup waits for Loaded because Window.GetWindow only finds a host once the control
            // sits in a window's tree.
            this.Loaded += WebResourceView_Loaded;
        }

        void WebResourceView_Loaded(object sender, RoutedEventArgs e)
        {
            // Registered with this control as the recipient, and the callback is marshalled
            // through DispatcherUtils.Invoke so Close runs on the UI thread whatever thread sends
            // the message.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(WebResourceMsg.MSG_CLOSEWEBRESCONTROL, (Action) (() => {DispatcherUtils.Invoke(new Action(Close));}), this);
            ownerWin = Window.GetWindow(this);

            // A new view model is built on every Loaded, seeded through AddOnlineRes with its own
            // Title, and bound to newResCtrl. The handlers below read it back from
            // newResCtrl.DataContext rather than from this property.
            resOnlineViewModel = new ResOnlineViewModel();
            resOnlineViewModel.AddOnlineRes(resOnlineViewModel.Title);
            this.newResCtrl.DataContext = resOnlineViewModel;
            // In read-only run mode only the release button is disabled; Save and Cancel stay
            // usable.
            if (ContextService.AddInDataCtx.RunType == RunType.只读)
            {
                btnRelease.IsEnabled = false;
            }
        }

        private void Close()
        {
        }

        
        public  ResOnlineViewModel resOnlineViewModel { get; set; }
       
        /// <summary>
        /// Creates and binds a view model only while resOnlineViewModel is still null, that is,
        /// before Loaded has run. That model is never stored in the property, so it is replaced
        /// once Loaded fires.
        /// </summary>
        private void rdoOnline_Checked(object sender, RoutedEventArgs e)
        {
            if (resOnlineViewModel == null)
            {
                ResOnlineViewModel vModel = new ResOnlineViewModel();
                vModel.AddOnlineRes(vModel.Title);
                newResCtrl.DataContext = vModel;
            }
        }
        /// <summary>
        /// Closes the hosting window. If the control is detached, Window.GetWindow returns null and
        /// the window cached at Loaded is closed instead; the second lookup closes the current host
        /// when there is one.
        /// </summary>
        private void CloseWin()
        {
            if (Window.GetWindow(this) == null)
            {
                ownerWin.Close();
            }
            Window winHandle = Window.GetWindow(this);
            if (winHandle !=null)
            {
                winHandle.Close();
            }
        }
         /// <summary>
         /// Called through the explicit IDisposable.Dispose below. It disposes the browser control
         /// first and then clears the data contexts, so bindings no longer reach the disposed view
         /// models.
         /// </summary>
         private void Dispose()
         {
             if (newResCtrl != null)
             {
                 if (newResCtrl.webkitCtrl != null)
                 {
                     newResCtrl.webkitCtrl.Dispose();
                 }
             }
             if (newResCtrl != null)
             {
                 newResCtrl.DataContext = null;
             }
             addWebFile.DataContext = null;
         }
        /// <summary>
        ///  按钮的保存事件处理
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            ///当选中在线媒体的时候
            if (this.rdoOnline.IsChecked == true)
            {

                OnlineResSave();
            }
            //当选中本地媒体的时候
            else if (this.rdoNet.IsChecked == true)
            {
                // Only a WebFileViewModel context is imported, with a null command parameter; any
                // other context makes Save do nothing.
                if (this.addWebFile.DataContext is WebFileViewModel)
                {
                    var item = addWebFile.DataContext as WebFileViewModel;
                    item.ImportCommand.Execute(null);
                }
            }
        }
        /// <summary>
        ///在线资源的保存
        /// </summary>
        private void OnlineResSave()
        {
            // An empty OnlineUrl shows an alert and returns before JudgeCanSave runs. Save is
            // called only when JudgeCanSave returns true.
            if (this.newResCtrl.DataContext is ResOnlineViewModel)
            {
                var item = newResCtrl.DataContext as ResOnlineViewModel;
                if (string.IsNullOrEmpty(item.OnlineUrl))
                {
                    RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("ResourceOnline_InternetIsNullMsg"),
                      RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),ShowModes.Alerter);
                    return;
                }
                if ( item.JudgeCanSave())
                {
                    item.Save();
                }


            }
        }

        /// <summary>
        /// 取消按钮的响应事件
        /// </summary>
         private void Cance_Click(object sender, RoutedEventArgs e)
        {
            if (this.rdoOnline.IsChecked == true)
            {

                if (this.newResCtrl.DataContext is ResOnlineViewModel)
                {
                    var item = this.newResCtrl.DataContext as ResOnlineViewModel;

                    // With no edits, the view model is disposed and the window closes without
                    // asking.
                    if (item.EditFlag == false)
                    {
                        this.OnlineClose(item);

                    }
                    else
                    {
                        // Asks whether to save the changes, with Yes, No and Cancel buttons.
                        switch (RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("ResourceOnline_SaveNetworkMsg"), MsgButton.YesNoCancel,
                            RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),ShowModes.Alerter))
                        {
                            // Cancel marks the event handled and leaves the form open.
                            case RalmeNix.UIResources.Enums.MsgResult.Cancel:
                                e.Handled = true;
                                break;
                            // No discards the edits and closes.
                            case RalmeNix.UIResources.Enums.MsgResult.No:
                            this.OnlineClose(item);
                                break;
                            // Yes and any other result save first. The event stays handled unless
                            // the save allows closing, and an empty URL shows an alert and stops
                            // before Save.
                            default:
                                e.Handled = true;
                                if (string.IsNullOrEmpty(item.OnlineUrl))
                                {
                                    RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("ResourceOnline_InternetIsNullMsg"),
                                      RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Alerter);
                                    return;
                                }

                                item.Save();
                                // CanClose is read after Save, so a save that fails or is rejected
                                // keeps the form open.
                                if (!item.CanClose)
                                {
                                    break;
                                }
                                else
                                {
                                    e.Handled = false;
                                    this.OnlineClose(item);
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // A data context of another type closes the window without prompting.
                    this.CloseWin();
                }
            }
            else
            {
                // In the rdoNet mode, Cancel closes at once without a save prompt.
                this.CloseWin();
            }
        }

        /// <summary>
        /// The view model is disposed before the window closes.
        /// </summary>
        private void OnlineClose(ResOnlineViewModel resViewModel)
        {
            resViewModel.Dispose();
            this.CloseWin();
        }

        private void rdoNet_Click(object sender, RoutedEventArgs e)
        {

        }

        #region IResourceClose 成员

        /// <summary>
        /// 容器关闭的时候触发的事件
        /// </summary>
        public event CloseEventHandler CloseEvent;


        public void Closing(object sender, CancelEventArgs e)
        {
        }

        #endregion

        #region IDisposable 成员

        void IDisposable.Dispose()
        {
            Dispose();
        }

        #endregion

        /// <summary>
        /// Acts only in rdoOnline mode with a ResOnlineViewModel context, and an empty URL stops it
        /// with an alert. When CanSaveExecute is true, the push runs in the completion callback of
        /// the asynchronous save, so CurResDetails is pushed only after saving. Otherwise the
        /// current details are pushed at once.
        /// </summary>
        private void btnRelease_Click(object sender, RoutedEventArgs e)
        {
            if (this.rdoOnline.IsChecked == true)
            {

                if (this.newResCtrl.DataContext is ResOnlineViewModel)
                {
                    var resViewModel = this.newResCtrl.DataContext as ResOnlineViewModel;
                    if (string.IsNullOrEmpty(resViewModel.OnlineUrl))
                    {
                       RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("ResourceOnline_InternetIsNullMsg"),
                            RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Alerter);
                        return;
                    }
                    if (resViewModel.CanSaveExecute())
                    {
                        //保存处理
                        resViewModel.AsynBeginSaveOnlineRes(null,()=>{
                            var pus = new PushOnlineRes();
                            pus.Push(resViewModel.CurResDetails);
                        });
                    }
                    else
                    {
                        var pus = new PushOnlineRes();
                        pus.Push(resViewModel.CurResDetails);
                    }
                }
            }
        }
       

    }
}
