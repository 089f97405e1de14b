/*
 * Hosts the epub2 book control for the teaching centre and prepare views and links it to messenger
 * traffic. SetViewModel binds an Epub2ForTeachcenterViewModel and also publishes it through the
 * static ViewModelLocator, whose Resource.ExtendKey serves as this view's resource key. On load
 * the view runs LoadedCommand and registers three messages: pad-sync page turns, layer page turns
 * applied only while this resource is the top layer, and top-layer changes that drive
 * IsThisTopMost. Unloading and finishing class both unregister these, and finishing class also
 * clears the locator entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.Courseware.Controls.ViewModel;
using RalmeNix.Courseware.ViewModel;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.Core;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using MelroRex.LaunchUtils;
using RalmeNix.Courseware.Controls.View;
using RalmeNix.Courseware.Service;

namespace RalmeNix.Courseware.View
{
    /// <summary>
    /// Epub2教师端视图
    /// </summary>
    [ResourceContract(TypeHot = HotType.epubAnimation, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Interact)]
    [ResourceContract(TypeHot = HotType.NormalBook, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Full)]
    public partial class Epub2ForTeachcenterView : UserControlPartBase, IResourceView, IFinishClassPart
    {
        /// <summary>
        /// Starts true, so the switch-book notification in the setter needs a change to false and
        /// back before it can fire.
        /// </summary>
        private bool _isThisTopMost = true;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Epub2ForTeachcenterView()
        {
            InitializeComponent();
        }

        #region IResourceView 实现

        /// <summary>
        /// 释放对象
        /// </summary>
        public void Dispose()
        {
            // Releases only the embedded book control; message registrations are removed on unload
            // or class finish.
            Epub2BookControl.Dispose();
        }

        /// <summary>
        /// 获取是否宿主于WinForm
        /// </summary>
        /// <returns></returns>
        public bool IsWinFormHostable()
        {
            return false;
        }

        /// <summary>
        /// 设置视图模型
        /// </summary>
        /// <param name="viewModel"></param>
        public void SetViewModel(object viewModel)
        {
            // Any other view model type is ignored, leaving DataContext and the locator as they
            // were.
            Epub2ForTeachcenterViewModel vm = viewModel as Epub2ForTeachcenterViewModel;
            if (vm != null)
            {
                this.DataContext = vm;
                // GetResourceKey reads from this static entry, so the last view model set here
                // decides which top layer counts as this view.
                ViewModelLocator.Epub2ForTeacherCenterViewModel = vm;
            }
        }

        /// <summary>
        /// 获取UI对象
        /// </summary>
        /// <returns></returns>
        public UserControl GetUIObject()
        {
            return this;
        }

        #endregion IResourceView 实现

        #region 内部方法定义
        /// <summary>
        /// 载入事件回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Epub2ForTeachcenterView_OnLoaded(object sender, RoutedEventArgs e)
        {
            Epub2ForTeachcenterViewModel vm = DataContext as Epub2ForTeachcenterViewModel;
            if (vm != null)
            {
                // Registration runs only when a matching view model is bound; without one the view
                // never receives turn-page or layer messages.
                vm.LoadedCommand.Execute(null);
                RegisterTurnpageMsg();
            }
        }

        /// <summary>
        /// 同步锁
        /// </summary>
        private object SyncRoot
        {
            // Locks on the control instance itself, guarding reads and writes of _isThisTopMost.
            get { return this; }
        }

        /// <summary>
        /// 当前资源是否置顶
        /// </summary>
        public bool IsThisTopMost
        {
            get
            {
                lock (SyncRoot)
                {
                    return _isThisTopMost;
                }
            }
            private set
            {
                lock (SyncRoot)
                {
                    // Unchanged values return early, so the notification below fires only on a
                    // change from false to true.
                    if (value == _isThisTopMost) return;
                    _isThisTopMost = value;
                    if (_isThisTopMost)
                    {
                        Epub2ForTeachcenterViewModel viewModel = DataContext as Epub2ForTeachcenterViewModel;
                        // The switch-book prompt is requested only while CurrentBookId is empty
                        // and BookClosed is false.
                        if (viewModel != null && string.IsNullOrEmpty(viewModel.CurrentBookId) && !viewModel.BookClosed)
                        {
                            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                            messanger.NotifyColleagues(TeachCenterBookMsg.MSG_AUTOSHOWSWITCHBOOK);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null or empty key means no layer is on top, so this view is not topmost. Otherwise it
        /// is topmost only when the key equals GetResourceKey, which is empty when the locator has
        /// no view model or resource.
        /// </summary>
        private void TeachTopLayerChangedCallback(string layerKey)
        {
            if (string.IsNullOrEmpty(layerKey))
            {
                IsThisTopMost = false;
            }
            else
            {
                IsThisTopMost = layerKey == GetResourceKey();
            }
        }

        /// <summary>
        /// 获取资源键值
        /// </summary>
        /// <returns></returns>
        public string GetResourceKey()
        {
            if (ViewModelLocator.Epub2ForTeacherCenterViewModel == null || ViewModelLocator.Epub2ForTeacherCenterViewModel.Resource == null) return string.Empty;
            return ViewModelLocator.Epub2ForTeacherCenterViewModel.Resource.ExtendKey;
        }

        /// <summary>
        /// 注册消息
        /// </summary>
        private void RegisterTurnpageMsg()
        {
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Registering with this as owner lets UnregisterTurnPageMsg remove all three by
            // message key and owner.
            messanger.Register<string>(TeachCenterBookMsg.MSG_SYNCPADTURNPAGE, TurnPage,this); //老师同步学生端翻页
            messanger.Register<string>(TeachCenterBookMsg.MSG_LAYERTURNPAGE, LayerTurnPage,this); //教学区域那边翻页
            messanger.Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TeachTopLayerChangedCallback,this);//教学区域最顶上的资源变更
        }
        /// <summary>
        /// 取消注册消息
        /// </summary>
        private void UnregisterTurnPageMsg()
        {
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(TeachCenterBookMsg.MSG_SYNCPADTURNPAGE, this);
            messanger.UnRegister(TeachCenterBookMsg.MSG_LAYERTURNPAGE, this);
            messanger.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
        }
        #endregion 内部方法定义       

        /// <summary>
        /// 翻页
        /// </summary>
        /// <param name="turnPageFlag">-1:上一页 0:贴图翻页 1:下一页</param>
        private void TurnPage(string turnPageFlag)
        {
            // Unlike LayerTurnPage, pad-sync turns apply whether or not this view is topmost, and
            // they run on the thread the message arrives on.
            Epub2BookControl.TurnPage(turnPageFlag);
        }


        /// <summary>
        /// 教学区域那边翻页
        /// </summary>
        /// <param name="turnPageFlag"></param>
        private void LayerTurnPage(string turnPageFlag)
        {
            // Layer turns reach every registered book view, so only the topmost one acts, and it
            // runs the turn through DispatcherUtils.Invoke.
            if (IsThisTopMost)
            {
                DispatcherUtils.Invoke(() =>
                {
                    Epub2BookControl.TurnPage(turnPageFlag);
                });
            }
        }

        private void Epub2ForTeachcenterView_OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnregisterTurnPageMsg();
        }
        #region IFinishClassPart 实现

        /// <summary>
        /// 下课环节的优先级
        /// </summary>
        public AddinService.Enum.JobsPriority FinishClassPriority
        {
            get { return AddinService.Enum.JobsPriority.knockoffFinish; }
            // The setter discards the value, so the priority always reads knockoffFinish.
            set { return;}
        }

        /// <summary>
        /// 下课处理逻辑
        /// </summary>
        /// <param name="context"></param>
        /// <param name="errorMessage"></param>
        public bool PartFinishClass(AddinService.Interface.Context.IContext context, out string errorMessage)
        {
            // Unregisters, clears the shared locator so GetResourceKey returns empty afterwards,
            // and reports success with an empty error message.
            UnregisterTurnPageMsg();
            errorMessage = string.Empty;
            ViewModelLocator.Epub2ForTeacherCenterViewModel = null;
            return true;
        }

        #endregion IFinishClassPart 实现
    }
}
