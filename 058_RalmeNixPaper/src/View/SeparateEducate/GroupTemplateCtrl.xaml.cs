/*
 * Hosts one grouping setting entry. It accepts a single dragged resource, shows it with hover
 * delete and click preview, keeps the minimum and maximum score boxes numeric, and can delete the
 * whole setting from the parent view model. On Loaded it registers messenger handlers.
 * MSG_RESOURCEREF records the dragged object in _objRef, and an application mouse-up schedules
 * GroupTemplateCtrl_Drop on the UI thread. The drop either forwards a cloud file by message or
 * calls OnDrapResouce. OnDrapResouce copies the object, clears _objRef and writes one Resource
 * into the SettingInfo held in DataContext.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

using MelroRex.LaunchUtils;
using AddinService;
using AddinService.Interface;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using AddinService.Interface.BusinessCommon;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.ResourceFlow;

using RalmeNix.Paper.ViewModel.SeparateEducateViewModel;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.JsonModel.Paper.MantainAutoGroup;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.GlobalLanguage;

using RalmeNix.UIResources.UIHelper;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;


using RalmeNix.BusinessCommon;
using Microsoft.Win32;

using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.CloudFile.getFileList;

using RalmeNix.BusinessCommon.MsgBoxService;

namespace RalmeNix.Paper.View.SeparateEducate
{
    /// <summary>
    /// GroupTemplateCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class GroupTemplateCtrl : UserControl
    {
        /// <summary>
        /// Messenger handlers are registered in the Loaded handler, not here; each registration
        /// passes this control as its last argument.
        /// </summary>
        public GroupTemplateCtrl()
        {
            InitializeComponent();
            this.Loaded += GroupTemplateCtrl_Loaded;
        }

        private void GroupTemplateCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            IMessangerService msgService = CoreFactory.GetInstance().GetMessangerService();
            // This only records what is being dragged. Nothing is added until a mouse-up lands
            // inside this control's bounds.
            msgService.GetMessanger().Register<object>(SystemMsg.MSG_RESOURCEREF, (obj) => {
                _objRef = obj;
            }, this);

            msgService.GetMessanger().Register(SystemMsg.MSG_APPMOUSEUP, () =>
            {
                // A hidden control ignores the mouse-up, so only visible setting entries react to
                // a release.
                if (this.Visibility != System.Windows.Visibility.Visible)
                {
                    return;
                }
                // The drop runs from a one-shot 10 ms System.Timers.Timer rather than inline. That
                // timer raises Elapsed on a thread-pool thread, so the drop is marshalled back
                // through DispatcherUtils.Invoke.
                System.Timers.Timer time = new System.Timers.Timer(10);
                time.Elapsed += (tm, args) => {
                    // tm is the timer that raised the event; any event from another instance is
                    // ignored.
                    if (tm != time)
                    {
                        return;
                    }
                    time.Stop();
                    DispatcherUtils.Invoke(GroupTemplateCtrl_Drop);

                };
                // AutoReset false, together with the Stop call above, makes each mouse-up produce
                // at most one drop attempt.
                time.AutoReset = false;
                time.Enabled = true;
            }, this);

            // A cloud-disk file forwarded by GroupTemplateCtrl_Drop comes back here as a resource
            // and is handled on the UI thread.
            msgService.GetMessanger().Register<object>(CloudDiskMsg.MSG_REFCLOUDDISKFILE, (obj) =>
            {
                DispatcherUtils<object>.Invoke((p) => OnCloudDiskResourceRef(p), obj);
            }, this);
        }

        /// <summary>
        /// Reports whether the cursor is over this control in screen coordinates. It returns false
        /// when dragging is not allowed for the owning window, or when the control has no
        /// PresentationSource; PointToScreen throws when the control is not connected to one.
        /// </summary>
        public bool IsDragReceiveRange()
        {  
            if (!AddinService.Interface.CoreService.ResourceCenterFactory.ResourceCenterService.CanDragResource(Window.GetWindow(this)))
            {
                return false;
            }
            System.Windows.PresentationSource source = System.Windows.PresentationSource.FromVisual(this);
            if (source == null)
            {
                return false;
            }
            System.Windows.Point point = Mouse.GetPosition(this);
            point = this.PointToScreen(point);
            Point topLeft = this.PointToScreen(new Point(0, 0));
            // PointToScreen yields device pixels while ActualWidth and ActualHeight are in
            // device-independent units, so both are scaled. For example, width 200 at a factor of
            // 1.5 gives 299; the minus one keeps the far edge out, since Rect.Contains includes
            // its boundary.
            Size size = new Size(this.ActualWidth * VisualHelper.SystemDpiSize - 1, this.ActualHeight * VisualHelper.SystemDpiSize - 1);
            Rect rect = new Rect(topLeft, size);
            return rect.Contains(point);
        }

        private void OnCloudDiskResourceRef(object obj)
        {
            // Anything other than a resource is ignored.
            if (!(obj is resource))
            {
                return;
            }
            resource tempInfo = obj as resource;
            OnDrapResouce(tempInfo);
        }

        /// <summary>
        /// Last dragged object reported by MSG_RESOURCEREF; null means no drag is pending.
        /// OnDrapResouce sets it back to null.
        /// </summary>
        private object _objRef = null;
        /// <summary>
        /// Checks run in order: drag allowed, cursor inside the control, then something pending.
        /// Each failed check quietly ends the drop.
        /// </summary>
        private void GroupTemplateCtrl_Drop()
        {            
            DispatcherUtils.Invoke(() =>
            {
                try
                {
                    if (!AddinService.Interface.CoreService.ResourceCenterFactory.ResourceCenterService.CanDragResource(Window.GetWindow(this)))
                    {
                        return;
                    }
                    //判断鼠标是否为拖拽流程,通过截图的方式不进行右侧容器拖拽
                    if (!IsDragReceiveRange())
                    {
                        return;
                    }

                    if (_objRef == null)
                    {
                        return;
                    }

                    // Cloud files are not added here. They are sent out with
                    // MSG_CLOUDDISKFILEDOREF and return through MSG_REFCLOUDDISKFILE as a
                    // resource; _objRef stays set on this path.
                    if (_objRef is RalmeNix.JsonModel.CloudFile.getFileList.CloudFileInfo)
                    {
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_CLOUDDISKFILEDOREF, _objRef);
                        return;
                    }

                    // For any other type the cast gives null, and OnDrapResouce returns at once.
                    JsonModel.ResourceOperate.getResourceList.resource resourceInfo = _objRef as JsonModel.ResourceOperate.getResourceList.resource;
                    OnDrapResouce(resourceInfo);
                }
                catch (Exception ex)
                {
                    // Any exception is logged with this context and the user sees a system-busy
                    // dialog instead of an unhandled error.
                    Log.Write(Log.LogType.Exception, ex.ToString(), "分层教学添加附件", "GroupTemplateCtrl_Drop");
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_SystemBusy, "", ShowModes.Dialog);
                    });
                }
            });
        }

        /// <summary>
        /// The parameter shadows the field of the same name, so this._objRef below refers to the
        /// field. A drop is kept only if DataContext is a SettingInfo, its list is still empty, and
        /// the control sits under the named parent control.
        /// </summary>
        public void OnDrapResouce(object _objRef)
        {
            if (_objRef == null)
            {
                return;
            }

            //复制下拖拽资源，避免被复用
            object tempObj = ObjectUtils.Copy(_objRef);
            // The pending field is cleared before any check can return, so a later mouse-up cannot
            // add the same drag again.
            this._objRef = null;
            if (tempObj == null)
            {
                return;
            }

            // Only the resource type is handled; any other copied object is dropped without
            // notice.
            if (tempObj is JsonModel.ResourceOperate.getResourceList.resource)
            {
                JsonModel.ResourceOperate.getResourceList.resource resourceInfo = tempObj as JsonModel.ResourceOperate.getResourceList.resource;
                object context = this.DataContext;
                if (context is SettingInfo)
                {
                    SettingInfo info = context as SettingInfo;
                    // A setting holds at most one resource, so a second drop is refused with a
                    // prompt and the existing item is kept.
                    if (info.settingResourceList != null && info.settingResourceList.Count > 0)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg132"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Dialog);
                        return;
                    }
                    // The ancestor is looked up by the name as written, "CretaeAutoGroupCtrl".
                    // Without it the drop stops here, before anything is added.
                    var parent = VisualTreeUtils.GetParentObject<UserControl>(this, "CretaeAutoGroupCtrl");
                    if (parent == null)
                    {
                        return;
                    }
                    var model = parent.DataContext as CreateAutoGroupViewModel;
                    if (model != null)
                    {
                        IResourceTypeService resourceTypeService = BusinessFactory.GetInstance().GetResourceTypeService();
                        //判断拖拽的资源是什么类型
                        var hotType = String.IsNullOrEmpty(resourceInfo.subContentType) ? resourceTypeService.FromPrepareLessonHotConverHotType(resourceInfo.resourcesType) : resourceTypeService.GetHotTypeBySubContentType(resourceInfo.subContentType);
                        // resourceCode is compared by calling Equals on it, so a learning task
                        // dropped with no resource code skips this comparison.
                        if (hotType == HotType.learnTask && resourceInfo.resourceCode != null && resourceInfo.resourceCode.Equals(model.ResourceCode))
                        {
                            MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg119"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Dialog);
                            return;
                        }
                    }
                    // An swf resource only triggers a popup notice; it is still added below.
                    if (!string.IsNullOrEmpty(resourceInfo.format) && resourceInfo.format.ToLower().Trim() == "swf")
                    {
                        MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_IOSNotSupportted"), true);
                    }
                    // The dropped item is mapped into a new Resource, with orderNo 1 because the
                    // list will hold only this item. The full drop record is kept in dropResource.
                    Resource tempResource = new Resource();
                    tempResource.resourceId = resourceInfo.resourcesId;
                    tempResource.resourceType = resourceInfo.resourcesType;
                    tempResource.contentName = resourceInfo.resourcesName;
                    tempResource.encryptStatus = resourceInfo.isEncrypt;
                    tempResource.fileUrl = resourceInfo.fileUrl;
                    tempResource.orderNo = 1;
                    tempResource.dropResource = resourceInfo;
                    // The drop hint is hidden and the resource list shown. BtnDel_OnMouseDown
                    // reverses this when the list empties.
                    info.DropResourceToolTipVisibility = System.Windows.Visibility.Collapsed;
                    info.ResourceListControlVisibility = System.Windows.Visibility.Visible;
                    // A new collection replaces the list rather than reusing the old one.
                    info.settingResourceList = new ObservableCollection<Resource>();
                    info.settingResourceList.Clear();
                    info.settingResourceList.Add(tempResource);
                }
            }
        }

        #region 教学目标主题资源
        private void GdResource_OnMouseMove(object sender, MouseEventArgs e)
        {
            // Hovering over an item reveals the path named BtnDel inside it; mouse leave hides it
            // again.
            var image = VisualTreeUtils.GetChildObject<System.Windows.Shapes.Path>(sender as FrameworkElement, "BtnDel");
            if (image != null)
            {
                image.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void GdResource_OnMouseLeave(object sender, MouseEventArgs e)
        {
            var image = VisualTreeUtils.GetChildObject<System.Windows.Shapes.Path>(sender as FrameworkElement, "BtnDel");
            if (image != null)
            {
                image.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Removes the clicked resource from the setting's list, found through the delete path's
        /// DataContext.
        /// </summary>
        void BtnDel_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var image = sender as System.Windows.Shapes.Path;
            if (image == null)
            {
                return;
            }
            var info = image.DataContext as Resource;
            if (info == null)
            {
                return;
            }
            object context = this.DataContext;
            if (context is SettingInfo)
            {
                SettingInfo groupInfo = context as SettingInfo;
                if (groupInfo.settingResourceList == null)
                {
                    return;
                }
                groupInfo.settingResourceList.Remove(info);
                // Once the list is empty, the drop hint returns and the list is hidden, so a new
                // resource can be dropped.
                if (groupInfo.settingResourceList.Count <= 0)
                {
                    groupInfo.DropResourceToolTipVisibility = System.Windows.Visibility.Visible;
                    groupInfo.ResourceListControlVisibility = System.Windows.Visibility.Collapsed;
                }
            }
        }
        #endregion

        /// <summary>
        /// 输入过程中限制只能输入整数
        /// </summary>
        private void TxtMinScore_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Text that StringUtils.isNumberic accepts is parsed into minScore; numeric text that
            // int.TryParse rejects stores 0. Other text reverts to the last stored value with the
            // caret at the end: with minScore 12, typing "12a" gives "12" and caret 2. Setting
            // Text raises this handler again. Empty text leaves minScore unchanged until focus is
            // lost.
            var txtBox = sender as AiTextBox;
            if (txtBox == null)
            {
                return;
            }
            var data = txtBox.DataContext as SettingInfo;
            if (data == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(txtBox.Text))
            {                
                return;                
            }
            if (StringUtils.isNumberic(txtBox.Text))
            {
                int score = 0;
                int.TryParse(txtBox.Text, out score);
                data.minScore = score;
                return;
            }
            txtBox.Text = data.minScore.ToString();
            txtBox.SelectionStart = txtBox.Text.Length;
        }

        private void TxtMinScore_OnLostFocus(object sender, RoutedEventArgs e)
        {
            var txtBox = sender as AiTextBox;
            if (txtBox == null)
            {
                return;
            }
            var data = txtBox.DataContext as SettingInfo;
            if (data == null)
            {
                return;
            }
            // An emptied box becomes 0 both in the model and on screen once focus leaves.
            if (string.IsNullOrEmpty(txtBox.Text))
            {
                data.minScore = 0;
                txtBox.Text = "0";
            }
        }

        /// <summary>
        /// Same rules as the minimum score handler, applied to maxScore.
        /// </summary>
        private void TxtMaxScore_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var txtBox = sender as AiTextBox;
            if (txtBox == null)
            {
                return;
            }
            var data = txtBox.DataContext as SettingInfo;
            if (data == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(txtBox.Text))
            {
                return;
            }
            if (StringUtils.isNumberic(txtBox.Text))
            {
                int score = 0;
                int.TryParse(txtBox.Text, out score);
                data.maxScore = score;
                return;
            }
            txtBox.Text = data.maxScore.ToString();
            txtBox.SelectionStart = txtBox.Text.Length;
        }

        private void TxtMaxScore_OnLostFocus(object sender, RoutedEventArgs e)
        {
            var txtBox = sender as AiTextBox;
            if (txtBox == null)
            {
                return;
            }
            var data = txtBox.DataContext as SettingInfo;
            if (data == null)
            {
                return;
            }
            // Mirrors the minimum box: an empty maximum becomes 0 when focus leaves.
            if (string.IsNullOrEmpty(txtBox.Text))
            {
                txtBox.Text = "0";
                data.maxScore = 0;
            }
        }

        #region 教学目标删除
        /// <summary>
        /// Asks for confirmation first. Then it removes this SettingInfo from the parent view
        /// model's GroupRecordInfo.settingList; any missing link in that chain ends the method
        /// without a change.
        /// </summary>
        private void BtnDelete_OnClick(object sender, RoutedEventArgs e)
        {
            ///弹出提示
            if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg122"), MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Dialog) != MsgResult.OK)
            {
                return;
            }
            var btn = sender as AiButton;
            if (btn == null)
            {
                return;
            }
            var data = btn.DataContext as SettingInfo;
            if (data == null)
            {
                return;
            }
            var parent = VisualTreeUtils.GetParentObject<UserControl>(btn, "CretaeAutoGroupCtrl");
            if (parent == null)
            {
                return;
            }
            var model = parent.DataContext as CreateAutoGroupViewModel;
            if (model == null || model.GroupRecordInfo == null || model.GroupRecordInfo.settingList == null)
            {
                return;
            }
            model.GroupRecordInfo.settingList.Remove(data);
        }
        #endregion

        #region 预览资源
        /// <summary>
        /// Clicking a resource icon opens it as a modal dialog owned by this control's window.
        /// </summary>
        private void ImgIcon_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var btn = sender as AiIcon;
            if (btn == null)
            {
                return;
            }
            var data = btn.DataContext as Resource;
            if (data == null)
            {
                return;
            }
            // The loader is set up for viewing with preview and download in the SeparateEducate
            // flow; null is passed as its fourth argument.
            PlayerFactory.GetResourceLoader(
                        data,
                        ResourceEnvironment.ViewResource,
                        ResourceShowType.PreviewAndDownLoad,
                        null,
                        ResourceFlowEnum.SeparateEducate
                        )
                        .ShowAsDialog(Window.GetWindow(this), ResourceJoint.InOutDetailWithListProperty, ResourceLevel.Default, true);
        }
        #endregion
    }
}
