/*
 * A user control bound to a new StudentSiteViewModel that closes itself by raising CloseEvent.
 * When it loads, it announces itself on the messenger with MSG_ANSWERLAYER_OPENED. In answer mode,
 * each instance also listens for that message and raises CloseEvent when a different view is
 * announced, so the view loaded last is the one left open. Closing disposes the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Message;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeacherCenter.ViewModel.ToolImpls;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeacherCenter.View.ToolImpls
{
    /// <summary>
    ///     StudentSiteView.xaml 的交互逻辑
    /// </summary>
    public partial class StudentSiteView : UserControl, IResourceClose, IDisposable, IAnswerView
    {
        /// <summary>
        /// Created in the constructor and used as DataContext, so XAML bindings resolve against
        /// this same instance; it is disposed in Closing.
        /// </summary>
        private readonly StudentSiteViewModel _studentSiteViewModel;

        public StudentSiteView()
        {
            InitializeComponent();
            this._studentSiteViewModel = new StudentSiteViewModel();
            this.DataContext = _studentSiteViewModel;
            //添加消息
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // The listener is registered only in answer mode; otherwise other views opening never
            // close this one.
            if (TeacherCenterBootstrapper.TeacherContext.IsAnweModel)
            {
                //添加课堂练习的时候打开的消息
                messanger.Register<object>(TeachLayerMsg.MSG_ANSWERLAYER_OPENED, AnswerViewOpened, this);
            }
        }

        /// <summary>
        /// The payload is compared with GetCurrentView, which returns this control, so the
        /// control's own broadcast from the Loaded handler is ignored and any other view's
        /// broadcast closes it.
        /// </summary>
        private void AnswerViewOpened(object o)
        {
            //当是其他的view打开的时候，自动关闭
            if (!Equals(o, GetCurrentView()))
            {
                DispatcherUtils.Invoke(new Action(() =>
                {
                    //自身被关闭
                    if (CloseEvent !=null)
                        CloseEvent(this);
                }));
            }
        }

        #region IResource

        /// <summary>
        /// The broadcast goes out before the view model is set up, so older answer views are asked
        /// to close before this one loads its data.
        /// </summary>
        private void StudentSiteView_OnLoaded(object sender, RoutedEventArgs e)
        {
            //通知所有的界面关掉上一个打开的界面，否者关掉当前界面，最后的界面必须是练习界面

            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                TeachLayerMsg.MSG_ANSWERLAYER_OPENED, GetCurrentView());

            // OwnWindowService is assigned before OnLoad is called.
            _studentSiteViewModel.OwnWindowService = new GetOwnWindowService(this);
            _studentSiteViewModel.OnLoad();
        }

        #region IResoure Members

        public void Dispose()
        {
            
        }
        #endregion
        #endregion

        /// <summary>
        /// With no subscriber to CloseEvent, the button does nothing.
        /// </summary>
        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            if (CloseEvent != null)
                CloseEvent(this);
        }

        #region IResource成员

        public event AddinService.EventHandler.Resource.CloseEventHandler CloseEvent;
        
        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _studentSiteViewModel.Dispose();
        }

        #endregion

        #region IAnswerView Members

        /// <summary>
        /// Returns the control itself, which serves as the identity carried in
        /// MSG_ANSWERLAYER_OPENED and compared in AnswerViewOpened.
        /// </summary>
        public object GetCurrentView()
        {
            return this;
        }

        #endregion
    }
}
