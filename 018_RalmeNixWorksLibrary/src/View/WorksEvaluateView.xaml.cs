/*
 * Code-behind for a work-evaluation view that the resource host shows as a child layer in teacher
 * mode. SetViewModel subscribes to the close-child-layer message, binds the view model and records
 * the current desk-teach state. The Loaded handler then gives the view model the host's title
 * callback and a window service and starts data loading. Until both of those are set, nothing is
 * loaded. Each UI handler forwards to the view model only while one is bound, and Dispose
 * unsubscribes and drops it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.WorksLibrary.ViewModel;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.CommonUIControl.MoreDataScrollView.TeacherCenter;

namespace RalmeNix.WorksLibrary.View
{
    /// <summary>
    ///     WorksEvaluateView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(UsageEnvironment = ResourceEnvironment.TeacherMode, TypeHot = HotType.WorksLibrary_Works_Evaluate_View, ShowType = ResourceShowType.ManagerChildrenLayer)]
    public partial class WorksEvaluateView : UserControl, IResourceView, IWinFormHostable, IResourcePart, IResourcePush, IResourceTitleAction
    {
        // NOTE : 用于校准判断是否处于远程答题中
        private bool _isOnDeskTeach;

        /// <summary>
        /// Set only by SetViewModel, and set back to null by Dispose, so every handler checks it
        /// before use.
        /// </summary>
        private WorksEvaluateViewModel _viewModel;
        /// <summary>
        /// Set true on each accepted group-name click and cleared by a one-second timer; while it
        /// is true, further clicks are ignored.
        /// </summary>
        private bool _clickStatus = false;//限制一秒内不能点击再次点击

        /// <summary>
        ///     基本构造函数
        /// </summary>
        public WorksEvaluateView()
        {
            InitializeComponent();
        }

        #region IResourcePart

        /// <summary>
        ///     释放资源
        /// </summary>
        public void Dispose()
        {
            // Removing this view's subscription stops close messages from reaching a disposed
            // view.
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(WorksLibraryMsg.MSG_CLOSECHILDRENLAYER, this);
            _viewModel = null;
        }

        #endregion

        #region IResourcePush

        /// <summary>
        ///     作品图片推送简介
        /// </summary>
        /// <param name="resourceInfo"></param>
        /// <param name="needGroup"></param>
        public void Push(ResourceInfo resourceInfo, bool needGroup)
        {
            if (_viewModel != null)
                _viewModel.PushWorks(needGroup);
        }

        #endregion

        #region IResourceView 成员

        /// <summary>
        ///     设置ViewModel
        /// </summary>
        /// <param name="viewModel"></param>
        public void SetViewModel(object viewModel)
        {
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Unregistering first means a repeated SetViewModel call leaves only one subscription,
            // so Close is never raised twice for one message.
            messanger.UnRegister(WorksLibraryMsg.MSG_CLOSECHILDRENLAYER, this);
            messanger.Register(WorksLibraryMsg.MSG_CLOSECHILDRENLAYER, TeachTopLayerChangedCallback, this);
            var evaluateViewModel = viewModel as WorksEvaluateViewModel;
            // The subscription above stays in place even when the argument is not a
            // WorksEvaluateViewModel; the view then just has nothing bound.
            if (evaluateViewModel == null)
            {
                return;
            }
            _viewModel = viewModel as WorksEvaluateViewModel;
            this.DataContext = _viewModel;

            // The recorded state is what TeachTopLayerChangedCallback compares against later; if
            // the teach-center service is absent, the field keeps false.
            if (CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>() != null) _isOnDeskTeach = CoreFactory.GetInstance()
                       .GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().IsOnDeskTeach;
        }

        /// <summary>
        ///     教学层最上层改变回调
        /// </summary>
        private void TeachTopLayerChangedCallback()
        {
            if (_viewModel != null)
            {
                var isOnDeskTeach = CoreFactory.GetInstance()
                       .GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().IsOnDeskTeach;
                // The view closes only when the desk-teach state matches the one recorded at
                // binding time. For example, if it was false when bound and is true when the
                // message arrives, the view stays open.
                if (isOnDeskTeach == _isOnDeskTeach)
                {
                    _viewModel.Close();
                }
            }
        }

        /// <summary>
        ///     获取UIObject
        /// </summary>
        /// <returns></returns>
        public UserControl GetUIObject()
        {
            return this;
        }

        /// <summary>
        ///     是否支持WinFormHost
        /// </summary>
        /// <returns></returns>
        public bool IsWinFormHostable()
        {
            return false;
        }

        #endregion

        private void ListPics_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_viewModel != null)
            {
                (ListPics).ScrollIntoView((ListPics).SelectedItem);
                _viewModel.currentSelectPictureChanged((ListPics).SelectedItem,(ListPics).SelectedIndex);
            }
        }

        private void CheckBoxGroupName_Click(object sender, RoutedEventArgs e)
        {
            // A click within one second of an accepted click is dropped here, so
            // SelfLikeClickStatusChange runs at most once per second.
            if(_clickStatus){
                return;
            }
            _clickStatus = true;
            System.Timers.Timer time = new System.Timers.Timer(1000);
            time.Elapsed += delegate(object s, System.Timers.ElapsedEventArgs args)
            {
                // Acts only when the event comes from this click's own timer.
                if (time == s)
                {
                    time.Stop();
                    _clickStatus = false;
                }
            };
            // One-shot: the timer fires once after 1000 ms and clears the flag.
            time.AutoReset = false;
            time.Enabled = true;
            if (_viewModel != null)
            {
                _viewModel.SelfLikeClickStatusChange();
            }   
        }

        private void AiImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_viewModel != null)
            {
                _viewModel.OpenWorksDetailPage();
            }
        }

        private void ExpandButton_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null)
            {
                // Flips the expanded state of the like list on each click.
                _viewModel.LikeClickExpand = !_viewModel.LikeClickExpand;
            }
        }

        private void AiMoreDataControl_EventPaging(EventShowMoreArg e)
        {
            if (_viewModel != null)
            {
                // Called when the list asks for more data; the view model fetches the next batch
                // of comments.
                _viewModel.GetMoreComments();
            }
        }

        /// <summary>
        /// Assigned by the host; it must be set before Loaded fires, or data loading never starts.
        /// </summary>
        public Action<string> UpdateTitleAction { get; set; }




        private void WorksRvaluate_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading needs both the title callback and a bound view model, so SetViewModel and
            // this property must both be set before the control loads.
            if (UpdateTitleAction != null && _viewModel != null)
            {
                _viewModel.UpdateTitleAction = UpdateTitleAction;
                _viewModel.OwnWindowService = new GetOwnWindowService(this);
                _viewModel.InitializeData();
                
            }
        }
    }
}
