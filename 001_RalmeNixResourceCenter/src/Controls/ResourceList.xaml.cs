/*
 * Code-behind for a resource grid that turns item interactions into messenger notifications and
 * view-model commands. On Loaded it subscribes this control to six messenger messages, and on
 * Unloaded it drops the same six, so the handlers only run while the control is in the tree.
 * Quoting an item sets the icon path from the resource's type, clears the cross-reference flag,
 * publishes MSG_RESOURCEREF and captures the global mouse. The later MSG_APPMOUSEUP releases the
 * mouse and allows quoting again. Refresh, scene-change and search messages drive the
 * NewResourceViewModel found in DataContext, and a one-shot timer hides the search loading
 * indicator.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.Core;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.ResourceCenter.Service;
using RalmeNix.ResourceCenter.ViewModel;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;
using resource = RalmeNix.JsonModel.ResourceOperate.getResourceList.resource;
using StringUtils = MelroRex.LaunchUtils.StringUtils;

namespace RalmeNix.ResourceCenter.Controls
{
    /// <summary>
    /// 资源格子
    /// </summary>
    public partial class ResourceList
    {
        /// <summary>
        /// One-shot timer created on the first ShowLoading and reused afterwards; it hides the
        /// loading indicator 1500 ms after it is started.
        /// </summary>
        private Timer _timer;
        #region 依赖属性
        /// <summary>
        /// Identifies which tab this grid belongs to; RefushResource compares it with the add-in's
        /// selected tab. It defaults to an empty string.
        /// </summary>
        public static readonly DependencyProperty ItemTabNoProperty =DependencyProperty.Register("ItemTabNo", typeof(string), typeof(ResourceList), new PropertyMetadata(""));

        public string ItemTabNo
        {
            get { return (string) GetValue(ItemTabNoProperty); }
            set { SetValue(ItemTabNoProperty, value); }
        }
        #endregion
        //处理一次鼠标点击导致引用多次资源
        
        //处理 QuoteResourceClick 加 OnQuoteResource的一次鼠标点击调用两次
        private bool _isMouseQuote = false;
        public ResourceList()
        {
            InitializeComponent();
            // Subscriptions follow the control's time in the visual tree rather than its
            // construction, so a control that is unloaded and loaded again registers again.
            Loaded+=ResourceList_Loaded;
            Unloaded+=ResourceList_Unloaded;
        }

        private void ResourceList_Loaded(object sender,RoutedEventArgs e)
        {
            RegisteMsg();
        }

        private void ResourceList_Unloaded(object sender, RoutedEventArgs e)
        {
            // This list must mirror the one in RegisteMsg; a message registered there but missing
            // here would keep being delivered to this control after it leaves the tree.
            var messangerService = CoreFactory.GetInstance().GetMessangerService();
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_APPMOUSEUP, this);
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_REFUSHRESOURCE, this);
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_RESOURCESCENE_CHANGE, this);
            messangerService.GetMessanger().UnRegister(CloudDiskMsg.MSG_SEARCHINGRESOURCE, this);
            messangerService.GetMessanger().UnRegister(CloudDiskMsg.MSG_SEARCHEDRESOURCE, this);
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_QUOTEREFUSHRESOURCE, this);
        }


        /// <summary>
        /// 加载更多
        /// </summary>
        /// <param name="e"></param>
        private void MoreDataControl_OnEventPaging(EventShowMoreArg e)
        {
            // Paging is handed entirely to the view model; with any other DataContext the request
            // is dropped.
            var viewModel = DataContext as NewResourceViewModel;
            if (viewModel != null) viewModel.LoadMoreCommand.Execute(null);
        }

        private void ResourceItemControl_OnQuoteResource(object sender, RoutedEventArgs e)
        {
            // The flag is set here and cleared only by DragResourceComplate on mouse-up. Until the
            // mouse is released, every further quote event is ignored, and this holds even after
            // one of the early returns below.
            if (!_isMouseQuote)
            {
                _isMouseQuote = true;
                var controll = sender as Control;
                if (controll != null)
                {
                    var res = controll.DataContext as resource;
                    // Only resources allowed for use whose isDownloaded is the string "1" may be
                    // quoted; any other value, including null, returns here without capturing the
                    // mouse.
                    if (res==null||!res.IsAllowUse||!"1".Equals(res.isDownloaded))
                    {
                        return;
                    }
                    // The icon path and the cross-reference flag are set before MSG_RESOURCEREF is
                    // published, so listeners see them already in place.
                    BusinessFactory.GetInstance().GetResourceIconService()
                        .SetCurPathFromType(res.subContentType, res.format);
                    AddinService.Interface.CoreService.ResourceCenterFactory.ResourceCenterService.SetIsCrossRef(false);
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                        SystemMsg.MSG_RESOURCEREF, res);
                }

                // This capture is paired with MouseHook.FreeGlobalMouse in DragResourceComplate,
                // which runs on MSG_APPMOUSEUP. It is also reached when the sender is not a
                // Control.
                MouseHook.SetGlobalMouse();
            }
        }

        /// <summary>
        /// 点击引用事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResourceItemControl_OnQuoteResourceClick(object sender, RoutedEventArgs e)
        {
            var fe = sender as FrameworkElement;
            resource err;
            // Unlike OnQuoteResource, this path has no IsAllowUse or download check and no
            // _isMouseQuote gate, and it captures the mouse before publishing.
            if (fe == null || fe.DataContext == null || (err = fe.DataContext as resource) == null)
            {
                return;
            }
            BusinessFactory.GetInstance().GetResourceIconService().SetCurPathFromType(err.subContentType, err.format);
            MouseHook.SetGlobalMouse();
            AddinService.Interface.CoreService.ResourceCenterFactory.ResourceCenterService.SetIsCrossRef(false);
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                SystemMsg.MSG_RESOURCEREF, err);
        }

        /// <summary>
        /// 消息注册
        /// </summary>
        private void RegisteMsg()
        {
            var messangerService = CoreFactory.GetInstance().GetMessangerService();
            //全局鼠标事件
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_APPMOUSEUP, this);
            messangerService.GetMessanger().Register(SystemMsg.MSG_APPMOUSEUP, DragResourceComplate, this);
            //刷新资源
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_REFUSHRESOURCE, this);
            messangerService.GetMessanger().Register(SystemMsg.MSG_REFUSHRESOURCE, RefushResource, this);
            //场景改变刷新
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_RESOURCESCENE_CHANGE, this);
            messangerService.GetMessanger().Register(SystemMsg.MSG_RESOURCESCENE_CHANGE, ResourceSceneChange, this);
            //监听云盘正在查找
            messangerService.GetMessanger().UnRegister(CloudDiskMsg.MSG_SEARCHINGRESOURCE, this);
            // The searching message carries the text shown in the loading indicator; the searched
            // message takes no payload.
            messangerService.GetMessanger().Register<string>(CloudDiskMsg.MSG_SEARCHINGRESOURCE, ShowLoading, this);
            //监听云盘查找成功
            messangerService.GetMessanger().UnRegister(CloudDiskMsg.MSG_SEARCHEDRESOURCE, this);
            messangerService.GetMessanger().Register(CloudDiskMsg.MSG_SEARCHEDRESOURCE, HiddleLoading, this);
            //消息刷新资源项数据
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_QUOTEREFUSHRESOURCE, this);
            messangerService.GetMessanger().Register<object>(SystemMsg.MSG_QUOTEREFUSHRESOURCE,QuoteRefushResource, this);
            
        }

        /// <summary>
        /// 开桌子显示loading
        /// </summary>
        private void ShowLoading(string showText)
        {
            // The timer is created once, with AutoReset off so it fires one time per Start.
            // System.Timers.Timer raises Elapsed on a thread-pool thread, and HiddleLoading routes
            // its control updates through DispatcherUtils.Invoke.
            DispatcherUtils.Invoke(() =>
            {
                Loading.Message = showText;
                Loading.IsActive = true;
                if (_timer == null)
                {
                    _timer = new Timer(1500);
                    _timer.Elapsed += (sender, args) =>
                    {
                        HiddleLoading();
                      
                    };
                    _timer.AutoReset = false;
                }
                if (_timer != null)
                {
                    _timer.Start();
                }

            });
        }
        private void HiddleLoading()
        {
            // Reached both from MSG_SEARCHEDRESOURCE and from the timer, whichever comes first;
            // stopping the timer keeps a pending tick from hiding the indicator again later.
            DispatcherUtils.Invoke(() =>
            {
                if (_timer != null)
                {
                    _timer.Stop();
                }
                Loading.IsActive = false;
            });
        }

        #region MessageMethod
        /// <summary>
        /// 场景改变后刷新顺序
        /// </summary>
        private void ResourceSceneChange()
        {
            // A scene change re-runs the search on each loaded grid regardless of its tab, unlike
            // RefushResource.
            DispatcherUtils.Invoke(() =>
            {
                var viewModel = DataContext as NewResourceViewModel;
            if (viewModel != null) viewModel.SearchCommand.Execute(null);    
            });
                
        }
        /// <summary>
        /// 文件收藏刷新资源
        /// </summary>
        private void RefushResource()
        {
            DispatcherUtils.Invoke(() =>
           {
               // Only the grid whose ItemTabNo matches the selected tab re-runs its search; the
               // other loaded grids ignore the message.
               if (ItemTabNo.Equals(ContextService.AddInDataCtx._selectTabItem))
               {
                   var viewModel = DataContext as NewResourceViewModel;
                   if (viewModel != null) viewModel.SearchCommand.Execute(null);
               }
           });
        }
        /// <summary>
        /// 从引用页跳转回来的刷新资源列表
        /// </summary>
        /// <param name="obj"></param>
        private void QuoteRefushResource(object obj)
        {
            // Finds the first item in the current list with the same resourcesId and adds one to
            // its referTimes, which is held as a string: "5" becomes "6". Matching is by id, and
            // the loop stops at the first hit.
            var resource = obj as resource;
            if (resource==null)
            {
                return;
            }
            if (DataContext!=null&&DataContext is NewResourceViewModel&&resource!=null)
            {
                foreach (var res in ((NewResourceViewModel)DataContext).ResourceList)
                {
                    if (res.resourcesId == resource.resourcesId)
                    {
                        res.referTimes = ((StringUtils.ToInt(res.referTimes)) + 1).ToString();
                        return;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// 拽拽完成后
        /// </summary>
        private void DragResourceComplate()
        {
            // Re-arms OnQuoteResource and releases the mouse captured when quoting began; this
            // runs on every application mouse-up, whether or not a quote was in progress.
            _isMouseQuote = false; 
            MouseHook.FreeGlobalMouse();
            Mouse.OverrideCursor = null;//为了解决按住一个资源后adorner延迟问题
        }

        /// <summary>
        /// 鼠标双击打开资源;
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Control_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // GetType() is compared exactly, so only an AiSplitButton itself is excluded, not a
            // subclass of it.
            if (e.OriginalSource.GetType() == typeof(AiSplitButton)) return; //修复分割按钮双击后打开多个资源的问题
            FrameworkElement controll = sender as FrameworkElement;
            if (controll != null)
            {
                resource res = controll.DataContext as resource;
                // Opening goes through the view model's OpenResourceCommand with the item's
                // resource as its parameter; double-clicks on items without a resource DataContext
                // do nothing.
                if (DataContext != null && DataContext is NewResourceViewModel && res != null)
                {
                    ((NewResourceViewModel)DataContext).OpenResourceCommand.Execute(res);
                }

            }
        }
    }
}
