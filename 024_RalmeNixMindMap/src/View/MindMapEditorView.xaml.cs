/*
 * Hosts the mind-map editor with a floating toolbar that stays inside the editor grid and can be
 * dragged. A press that moves less than 10 pixels still runs the command of the gallery or button
 * under the pointer. In the Launch environment, loading registers for resource-selection,
 * cloud-disk and app-wide mouse-up messages. On a mouse-up, after a short delay, the last selected
 * resource becomes a mind-map attachment through the view model if the pointer is over this view.
 * Cloud-disk files take an extra round trip, where a reference request is sent and the reply
 * message is what gets attached. SetViewModel starts size tracking, and Dispose undoes the
 * registrations.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventArgs.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.CloudFile.getFileList;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.MindMap.Service;
using RalmeNix.MindMap.ViewModel;
using RalmeNix.BusinessCommon;
using RalmeNix.UIResources;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.UIHelper;
using MelroRex.LaunchUtils;
using DispatcherTimer = System.Windows.Threading.DispatcherTimer;
using RalmeNix.Core.Interface.Message;
using AddinService.Enum.TeachTask;
using static AddinService.Interface.CoreService;
using System.Collections.Generic;

namespace RalmeNix.MindMap.View
{
    /// <summary>
    /// MindMapEditorView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.Player, ShowType = ResourceShowType.Panel)]
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.Player, ShowType = ResourceShowType.Main)]
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Top)]
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.MasterViceDesk, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.classPlayer, ShowType = ResourceShowType.None)]
    [ResourceContract(TypeHot = HotType.HotControl, UsageEnvironment = ResourceEnvironment.tool, ShowType = ResourceShowType.CommonView)]
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.弹出窗口)]
    public partial class MindMapEditorView : UserControl, IResourceView, IWinFormHostable, IResourcePart, IDisposable
    {
        #region private data

        /// <summary>
        /// Last object reported by a selection message. OnDrapResouce consumes it and clears it, so
        /// one selection yields at most one attachment.
        /// </summary>
        private object _objRef;
        /// <summary>
        /// Set while a cloud-disk reference request is outstanding, so OnCloudDiskResourceRef
        /// accepts only the reply to a request this view sent.
        /// </summary>
        private bool _isWaitforRefMelrilinCloudResource; 
        
        /// <summary>
        /// Pointer position relative to this view at the last applied drag step. Moves are measured
        /// from here.
        /// </summary>
        private Point _position;
        /// <summary>
        /// True from a left press on the toolbar until the button is released or a move arrives
        /// without the left button down.
        /// </summary>
        private bool _dragging;
        /// <summary>
        /// Becomes true once the pointer has moved 10 pixels on either axis during a press. The
        /// button-up handler then treats the gesture as a drag and not as a click.
        /// </summary>
        private bool _isDraged;

        #endregion

        public MindMapEditorView()
        {
            InitializeComponent();
            // Placement needs measured sizes, which only exist after Loaded.
            this.Loaded += MindMapEditorView_Loaded;
        }

        private void MindMapEditorView_Loaded(object sender, RoutedEventArgs e)
        {
            // 设置工具栏的初始位置 居中并在最下方
            double v = GdMain.ActualHeight - EditorToolbar.ActualHeight - 20;
            // Centres the toolbar in the first grid column, 20 pixels above the bottom. For
            // example, a 600-high grid, a 60-high toolbar, an 800-wide column and a 300-wide
            // toolbar give margins left 250 and top 520.
            double h = (GdMain.ColumnDefinitions[0].ActualWidth - EditorToolbar.ActualWidth) / 2;

            EditorToolbar.Margin = new Thickness(h, v, 0, 0);

            // Only Launch wires up scene switching and the three message registrations. They are
            // registered with this view as recipient, so Dispose can remove them by the same key.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Launch)
            {
                // 课堂活动Launch
                List<TeachTaskType> taskTypes = new List<TeachTaskType>()
                { TeachTaskType.TeachingActivity };
                // Picks the resource-center joint for teaching-activity tasks and switches the
                // resource center to that scene.
                var joint1 = BusinessFactory.GetInstance().GetResourceTypeService().GetResourceCenterJointByTaskType(taskTypes);
                ResourceCenterFactory.ResourceCenterService.ChangeCurrentScene(joint1, null);
                // 消息初始化
                IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
                // 资源选中消息
                messangerService.GetMessanger().Register<object>(SystemMsg.MSG_RESOURCEREF, OnResourceRef, this);
                // 网盘文件选中消息
                messangerService.GetMessanger().Register<object>(CloudDiskMsg.MSG_REFCLOUDDISKFILE, OnCloudDiskResourceRef, this);

                //鼠标松开
                messangerService.GetMessanger().Register(SystemMsg.MSG_APPMOUSEUP, OnMouseUp, this);
            }
        }

        #region 尺寸变化和拖动相关

        // 当编辑器的大小发生变化的时候 重新计算工具栏的位置 防止工具栏被挡住
        private void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            // Checks whether the toolbar top plus 80 would pass the grid bottom. If so, the
            // toolbar is lifted to 80 above the bottom and keeps its left offset. For example, a
            // top of 550 in a grid shrunk to 600 gives 630 > 600, so the top becomes 520.
            double v = EditorToolbar.Margin.Top + 80;
            
            if (v > GdMain.ActualHeight)
            {
                double h = EditorToolbar.Margin.Left;
                v = GdMain.ActualHeight - 80;

                EditorToolbar.Margin = new Thickness(h, v, 0, 0);
            }
        }

        // 工具栏拖动控制
        private void ToolbarOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragging = true;
            // Starting point for the drag delta, in this view's coordinates, matching the later
            // move readings.
            _position = e.GetPosition(this);
            // Capture keeps move and up events arriving at the toolbar even when the pointer
            // leaves it during the drag.
            Mouse.Capture(EditorToolbar);
        }

        private void ToolbarOnOnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A move without the left button down ends the drag in the else branch. This covers a
            // release that the up handler did not see.
            if (_dragging && e.LeftButton == MouseButtonState.Pressed)
            {
                Point p = e.GetPosition(this);

                // A 10-pixel dead zone on each axis. Below it nothing moves and _position is not
                // updated, so small motions add up until one axis reaches the threshold.
                if (Math.Abs(_position.X-p.X)>=10 || Math.Abs(p.Y - _position.Y)>=10)
                {
                    _isDraged = true;
                    // Both new offsets are the current margins shifted by the pointer delta since
                    // the last applied step.
                    double h = EditorToolbar.Margin.Left + p.X - _position.X;
                    double v = EditorToolbar.Margin.Top + p.Y - _position.Y;

                    // The left offset is applied only if it stays positive and leaves more than 80
                    // pixels of the first column to its right. Otherwise the old left offset
                    // remains.
                    if ((GdMain.ColumnDefinitions[0].ActualWidth - 80 - h) > 0 && h > 0)
                    {
                        EditorToolbar.Margin = new Thickness(h, EditorToolbar.Margin.Top, 0, 0);
                    }

                    // The top offset is applied only if it stays positive and the whole toolbar
                    // stays above the grid bottom.
                    if ((GdMain.ActualHeight - EditorToolbar.ActualHeight - v) > 0 && v > 0)
                    {
                        EditorToolbar.Margin = new Thickness(EditorToolbar.Margin.Left, v, 0, 0);
                    }

                    // Uses the computed v, even when the previous check rejected it. Any drag that
                    // would bring the top to 5 or less docks the toolbar across both columns, and
                    // the editor moves down by the toolbar height.
                    if (v <= 5.0)
                    {
                        Grid.SetColumnSpan(EditorToolbar, 2);
                        EditorToolbar.Margin = new Thickness(0);
                        EditorToolbar.HorizontalAlignment = HorizontalAlignment.Stretch;
                        Editor.Margin = new Thickness(0, EditorToolbar.ActualHeight, 0, 0);
                    }
                    else
                    {
                        // Dragging away from the top undoes the docked layout, but only when it is
                        // currently docked.
                        if (EditorToolbar.HorizontalAlignment == HorizontalAlignment.Stretch)
                        {
                            EditorToolbar.HorizontalAlignment = HorizontalAlignment.Left;
                            Editor.Margin = new Thickness(0);
                            Grid.SetColumnSpan(EditorToolbar, 1);
                        }
                    }
                    // Updated only after a step past the dead zone, so the next delta is measured
                    // from the last applied position.
                    _position = p;
                }
            }
            else
            {
                _dragging = false;
                EditorToolbar.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// 工具栏拖动后激活操作
        /// </summary>
        private void ToolbarOnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _dragging = false;
            EditorToolbar.ReleaseMouseCapture();

            // The gesture is treated as a click. The command of the first enabled gallery under
            // the pointer is run directly, and failing that, the command of the first such button.
            if (!_isDraged)
            {
                foreach (var gallery in VisualTreeUtils.GetChildObjects<RibbonControl.RibbonGallery>(EditorToolbar))
                {
                    if (gallery.IsEnabled && gallery.IsMouseOver && gallery.Command != null)
                    {
                        // 触发消息
                        gallery.Command.Execute(gallery.CommandParameter);

                        // 额外需要将下拉选面板打开
                        gallery.IsDropDownOpen = true;

                        // Reset before returning, so the next press again starts as a click.
                        _isDraged = false;
                        return;
                    }
                }

                foreach (var button in VisualTreeUtils.GetChildObjects<AiButton>(EditorToolbar))
                {
                    if (button.IsEnabled && button.IsMouseOver && button.Command != null)
                    {
                        // 触发消息
                        button.Command.Execute(button.CommandParameter);

                        _isDraged = false;
                        return;
                    }
                }

            }
            // Reset after every release, whether or not a command ran.
            _isDraged = false;
        }

        #endregion

        #region IResourceView 实现

        /// <summary>
        /// Anything that is not a ViewModelBase is ignored, leaving DataContext and size tracking
        /// unchanged.
        /// </summary>
        public void SetViewModel(object viewModel)
        {
            ViewModelBase vm = viewModel as ViewModelBase;
            if (vm == null)
            {
                return;
            }
            // 设置UserControl 所属window 
            vm.OwnWindowService = new GetOwnWindowService(this);
            // The window service is assigned before binding, so the view model can find its owning
            // window as soon as it becomes the DataContext.
            DataContext = vm;
            // Editor size tracking starts only here, so OnSizeChanged never runs before a view
            // model is set.
            Editor.SizeChanged += OnSizeChanged;
        }
        #endregion

        #region IDisabled 实现

        /// <summary>
        /// Disposes the view model, removes the three message registrations, detaches the size
        /// handler and disposes the toolbar. The unregistration runs in every environment,
        /// including those where Loaded registered nothing.
        /// </summary>
        public void Dispose()
        {
            var viewModel = DataContext as ViewModelBase;
            if (viewModel != null)
            {
                viewModel.Dispose();
            }

            //消息反注册
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_RESOURCEREF, this);
            messangerService.GetMessanger().UnRegister(CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_APPMOUSEUP, this);

            Editor.SizeChanged -= OnSizeChanged;

            EditorToolbar.Dispose();
        }
        #endregion

        #region IWinFormHostable 实现

        /// <summary>
        /// Reports that this view is not WinForms-hostable. GetUIObject returns the control itself
        /// for hosting.
        /// </summary>
        public bool IsWinFormHostable()
        {
            return false;
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        /// <summary>
        /// Forwards property-control changes only when the DataContext is a MindMapEditorViewModel.
        /// Otherwise the change is dropped.
        /// </summary>
        private void ResourcePropertyControl_OnResourcePropertyChanged(object sender, RoutedPropertyChangedEventArgs<ResourcePropertyChangedEventArgs> e)
        {
            MindMapEditorViewModel vm = DataContext as MindMapEditorViewModel;
            if (vm != null)
            {
                vm.ResourcePropertyChanged(sender, e);
            }
        }
        #endregion
        /// <summary>
        /// Re-centres the toolbar whenever the grid resizes, replacing any offset from a drag. An
        /// unmeasured toolbar (height within 0.1 of zero) uses 72 in place of its height. For
        /// example, a 600-high grid gives 600 − 72 − 20 = 508 as the top.
        /// </summary>
        private void MGrid_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            double v;

            if (Math.Abs(EditorToolbar.ActualHeight - 0) < 0.1)
            {
                v = GdMain.ActualHeight - 72 - 20;
            }else
            {
                v = GdMain.ActualHeight - EditorToolbar.ActualHeight - 20;
            }

            double h = (GdMain.ColumnDefinitions[0].ActualWidth - EditorToolbar.ActualWidth) / 2;
            EditorToolbar.Margin = new Thickness(h, v, 0, 20);
        }

        #region 消息中心维护

        /// <summary>
        /// Hidden instances ignore the app-wide mouse-up, so only a visible editor handles drops.
        /// </summary>
        private void OnMouseUp()
        {
            if (Visibility != Visibility.Visible)
            {
                return;
            }

            //鼠标松开 延迟之后获取具体的状态
            System.Timers.Timer time = new System.Timers.Timer(10);
            // A 10 ms System.Timers.Timer raises Elapsed off the UI thread, so the drop check is
            // sent back to the dispatcher. The sender check keeps the handler bound to this timer
            // instance.
            time.Elapsed += (tm, args) =>
            {
                if (tm == time)
                {
                    time.Stop();
                    DispatcherUtils.Invoke(OnResourceDrop);
                }
            };
            // With AutoReset off, Elapsed fires once. Setting Enabled starts the countdown.
            time.AutoReset = false;
            time.Enabled = true;
        }
        // 资源中心拖放事件
        private void OnResourceDrop()
        {
            // Three guards run in order: the resource center must allow dragging into this window,
            // the pointer must be inside this view, and a selection must exist.
            DispatcherUtils.Invoke(() =>
            {
                if (!ResourceCenterFactory.ResourceCenterService.CanDragResource(
                        System.Windows.Window.GetWindow(this)))
                {
                    return;
                }

                if (!IsDragReceiveRange())
                {
                    return;
                }
                if (_objRef == null)
                {
                    return;
                }
                // 针对网盘的特殊处理
                if (_objRef as CloudFileInfo != null)
                {
                    // A cloud-disk file is not attached yet. Its reference is requested, and the
                    // reply arrives as MSG_REFCLOUDDISKFILE in OnCloudDiskResourceRef, which
                    // replaces _objRef.
                    _isWaitforRefMelrilinCloudResource = true;
                    // 发送消息到网盘资源，获取引用关系
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.CloudDiskMsg.MSG_CLOUDDISKFILEDOREF, _objRef);
                }
                else
                {
                    // 针对普通资源的处理
                    OnDrapResouce();
                }
            });
        }

        /// <summary>
        /// 判断媒体格子其他资源是否可以拖进来
        /// </summary>
        /// <returns>true拖放 false不托</returns>
        private bool IsDragReceiveRange()
        {
            // A view not connected to a presentation source cannot map points to the screen, so it
            // never accepts a drop.
            if (PresentationSource.FromVisual(this) == null) return false;

            //当前桌面鼠标的位置
            System.Windows.Point p = System.Windows.Input.Mouse.GetPosition(this);
            // Mouse position and view origin are both converted to screen coordinates. The view
            // size is scaled by VisualHelper.SystemDpiSize and reduced by 1. For example, with a
            // factor of 1.5 a 400×300 view gives a 599×449 rectangle.
            p = PointToScreen(p);
            System.Windows.Point visualPoint = PointToScreen(new System.Windows.Point(0, 0));
            System.Windows.Size visualSize = new System.Windows.Size(ActualWidth * VisualHelper.SystemDpiSize - 1,
                ActualHeight * VisualHelper.SystemDpiSize - 1);
            System.Windows.Rect visual = new System.Windows.Rect(visualPoint, visualSize);
            if (visual.Contains(p))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only a resource reply, and only while a request is outstanding, is accepted. Clearing
        /// the flag first makes a repeated reply a no-op.
        /// </summary>
        private void OnCloudDiskResourceRef(object obj)
        {
            if (!(obj is resource))
            {
                return;
            }

            if (!_isWaitforRefMelrilinCloudResource)
            {
                return;
            }
            _isWaitforRefMelrilinCloudResource = false;
            _objRef = obj;

            OnDrapResouce();
        }

        /// <summary>
        /// Stores any selection without checking its type. The next mouse-up decides whether and
        /// how it is used.
        /// </summary>
        private void OnResourceRef(object obj)
        {
            _objRef = obj;
        }

        /// <summary>
        /// Works on a copy and clears _objRef first, so the same selection cannot be added twice. A
        /// resource copy becomes an attachment on the UI thread. Any other non-null type shows the
        /// not-supported prompt, and a null copy does nothing.
        /// </summary>
        private void OnDrapResouce()
        {
            if (null == _objRef)
            {
                return;
            }

            var result = ObjectUtils.Copy(_objRef);
            _objRef = null;
            if (result == null)
            {
                return;
            }
            if (result is resource)
            {
                var attachment = result as resource;
                DispatcherUtils.Invoke(() =>
                {
                    MindMapEditorViewModel viewModel = DataContext as MindMapEditorViewModel;
                    //添加附件到思维导图中
                    if (viewModel != null)
                    {
                        viewModel.AddAttachment(attachment);
                    }
                });
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ResourceTypeNotSupported"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.PopDialog);
                });
            }
        }
        #endregion
    }
}
