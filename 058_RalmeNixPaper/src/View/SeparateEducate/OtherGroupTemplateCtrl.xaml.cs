/*
 * Lets the user attach one dragged resource to the SettingInfo bound as this control's
 * DataContext, and also remove that attachment or preview it. On load, three messenger handlers
 * are registered. One caches each announced drag object in _objRef. One answers the app-wide
 * mouse-up by waiting 10 ms and then running TopicEditView_Drop. One passes cloud-disk references
 * to OnCloudDiskResourceRef. TopicEditView_Drop checks drag permission and that the pointer is
 * over this control, then re-broadcasts cloud file info or hands the cached resource to
 * OnDrapResouce. OnDrapResouce clears the cache, rejects unwanted drops, stores the resource as
 * the single list entry and swaps the hint and list visibilities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddinService;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using static AddinService.Interface.CoreService;
using AddinService.Interface.BusinessCommon;
using AddinService.Enum;
using RalmeNix.JsonModel.ResourceOperate;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.Paper.ViewModel.SeparateEducateViewModel;
using RalmeNix.JsonModel.Paper.MantainAutoGroup;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.CloudFile.getFileList;
using getResourceList = RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources;
using RalmeNix.GlobalLanguage;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.Paper.View.SeparateEducate
{
    /// <summary>
    /// OtherGroupTemplateCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class OtherGroupTemplateCtrl : UserControl
    {
        /// <summary>
        /// 资源对象
        /// </summary>
        private Object _objRef;

        public OtherGroupTemplateCtrl()
        {
            InitializeComponent();
            // Handlers are registered on Loaded rather than in the constructor, with the control
            // itself passed as the recipient of each registration.
            this.Loaded += OtherGroupTemplateCtrl_Loaded;
        }

        private void OtherGroupTemplateCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            // The MSG_RESOURCEREF handler only remembers the dragged object, and nothing is
            // attached yet. The drop is decided later on mouse-up, so _objRef holds the last
            // announced object until OnDrapResouce clears it.
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            //资源拖拽引用
            messangerService.GetMessanger().Register<Object>(AddinService.Message.SystemMsg.MSG_RESOURCEREF, o => { _objRef = o; }, this);

            //app鼠标Up消息
            messangerService.GetMessanger().Register(AddinService.Message.SystemMsg.MSG_APPMOUSEUP, () =>
            {
                //如果当前控件不可见，则退出
                if (Visibility != Visibility.Visible)
                {
                    return;
                }

                //防止接收到的消息比其他view控件的Drop消息快，直接延时10ms，排在其他View消息后
                var time = new System.Timers.Timer(10);
                // Elapsed is raised on a timer thread, so the drop logic is dispatched back to the
                // UI thread. The tm != time guard ignores any sender other than this handler's own
                // timer.
                time.Elapsed += (tm, args) =>
                {
                    if (tm != time)
                    {
                        return;
                    }
                    time.Stop();

                    DispatcherUtils.Invoke(TopicEditView_Drop);
                };
                // AutoReset false makes each mouse-up's timer fire once, and setting Enabled
                // starts the 10 ms countdown. A new timer is created on every visible mouse-up.
                time.AutoReset = false;
                time.Enabled = true;
            }, this);

            messangerService.GetMessanger().Register<Object>(AddinService.Message.CloudDiskMsg.MSG_REFCLOUDDISKFILE, (Object obj) =>
            {
                // Cloud-disk references are dispatched to the UI thread before
                // OnCloudDiskResourceRef reads the DataContext and visual tree.
                DispatcherUtils<object>.Invoke(OnCloudDiskResourceRef, obj);

            }, this);
        }

        /// <summary>
        /// Returns true only when the resource center allows dragging into this window, the control
        /// is attached to a presentation source, and the cursor lies inside the control's on-screen
        /// rectangle.
        /// </summary>
        public bool IsDragReceiveRange()
        {
            if (!AddinService.Interface.CoreService.ResourceCenterFactory.ResourceCenterService.CanDragResource(Window.GetWindow(this)))
            {
                return false;
            }

            // PointToScreen throws when the visual has no presentation source, so a detached
            // control answers false before any coordinate conversion.
            if (PresentationSource.FromVisual(this) == null)
            {
                return false;
            }
            var mousePosition = Mouse.GetPosition(this);
            // The cursor and the control's origin are both converted to screen pixels so they can
            // be compared in one coordinate space.
            mousePosition = PointToScreen(mousePosition);


            var controlScreenLocation = PointToScreen(new Point(0, 0));

            // Logical ActualWidth and ActualHeight are scaled by the system DPI factor to match
            // screen pixels, and one pixel is subtracted from each. Example: a 200×100 control at
            // factor 1.5 gives a 299×149 rectangle.
            System.Windows.Size controlSize = new System.Windows.Size(ActualWidth * UIResources.UIHelper.VisualHelper.SystemDpiSize - 1, ActualHeight * UIResources.UIHelper.VisualHelper.SystemDpiSize - 1);
            Rect controlRect = new Rect(controlScreenLocation, controlSize);
            if (controlRect.Contains(mousePosition))
            {
                return true;
            }

            return false;

        }


        /// <summary>
        /// 云盘资源拖拽引用
        /// </summary>
        /// <param name="obj"></param>
        private void OnCloudDiskResourceRef(Object obj)
        {
            // Only resource-list entries are attached from the cloud disk, and any other payload
            // is ignored.
            if (!(obj is getResourceList.resource))
            {
                return;
            }

            getResourceList.resource resource = obj as getResourceList.resource;
            OnDrapResouce(resource);



        }

        #region Control Event

        /// <summary>
        /// View Drop Function
        /// </summary>
        private void TopicEditView_Drop()
        {
            DispatcherUtils.Invoke(() =>
            {
                // Any exception from the checks or from OnDrapResouce is logged under this
                // method's name and shown as a generic system-busy popup instead of propagating.
                try
                {
                    if (!AddinService.Interface.CoreService.ResourceCenterFactory.ResourceCenterService.CanDragResource(Window.GetWindow(this)))
                    {
                        return;
                    }

                    if (!IsDragReceiveRange())
                    {
                        return;
                    }

                    // With nothing cached, the mouse-up did not end a resource drag, so there is
                    // nothing to attach.
                    if (_objRef == null)
                    {
                        return;
                    }

                    // Cloud files are not attached here. They are sent out again as
                    // MSG_CLOUDDISKFILEDOREF for other handlers.
                    if (_objRef is CloudFileInfo)
                    {
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.CloudDiskMsg.MSG_CLOUDDISKFILEDOREF, _objRef);
                        return;
                    }

                    // Any other object type becomes null here, and OnDrapResouce then returns at
                    // its null check.
                    getResourceList.resource resource = _objRef as getResourceList.resource;
                    OnDrapResouce(resource);
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex.ToString(), "分层教学添加附件", "TopicEditView_Drop");
                    DispatcherUtils.Invoke(()=> 
                    {
                        RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SystemBusy"), "", ShowModes.Popup);
                    });
                }
            });
        }

        /// <summary>
        /// The parameter has the same name as the field, so this._objRef below refers to the field.
        /// </summary>
        public void OnDrapResouce(object _objRef)
        {
            if (_objRef == null)
            {
                return;
            }

            // The cached field is cleared before processing, so a later mouse-up finds nothing and
            // cannot attach the same drag twice. The result of ObjectUtils.Copy is null-checked
            // again before use.
            Object objRef = ObjectUtils.Copy(_objRef);
            this._objRef = null;

            if (objRef == null)
            {
                return;
            }

            if (objRef is getResourceList.resource)
            {
                getResourceList.resource resource = objRef as getResourceList.resource;

                object dataContext = this.DataContext;
                // Only a SettingInfo DataContext is handled. Any other context ignores the drop
                // without a message.
                if (dataContext is SettingInfo)
                {
                    SettingInfo settingInfo = dataContext as SettingInfo;

                    // Each setting holds at most one resource. A non-empty list shows
                    // Paper_AlertMsg132 and stays unchanged.
                    if (settingInfo.settingResourceList != null && settingInfo.settingResourceList.Count > 0)
                    {
                        RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg132"), MsgButton.OK, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,ShowModes.Popup);
                        return;
                    }

                    // The ancestor named "CretaeAutoGroupCtrl" must exist, or nothing is attached.
                    // Its view model supplies the resource code of the group being edited.
                    UserControl createAutoGroupView = VisualTreeUtils.GetParentObject<UserControl>(this, "CretaeAutoGroupCtrl");
                    if (createAutoGroupView == null)
                    {
                        return;
                    }

                    CreateAutoGroupViewModel createAutoGroupViewModel = createAutoGroupView.DataContext as CreateAutoGroupViewModel;
                    if (createAutoGroupViewModel != null)
                    {
                        var bussinessService = RalmeNix.BusinessCommon.BusinessFactory.GetInstance();
                        var resourceHotType= bussinessService.GetResourceTypeService();
                        // The hot type comes from subContentType when present and otherwise from
                        // resourcesType. A Test whose resourceCode equals the view model's
                        // ResourceCode is refused with Paper_AlertMsg119. This check is skipped
                        // when the view model is null.
                        var flatType = string.IsNullOrEmpty(resource.subContentType)
                            ? resourceHotType.FromPrepareLessonHotConverHotType(resource.resourcesType)
                            : resourceHotType.GetHotTypeBySubContentType(resource.subContentType);
                        if (flatType == HotType.Test && resource.resourceCode.Equals(createAutoGroupViewModel.ResourceCode))
                        {
                            RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg119"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Popup);
                            return;
                        }
                    }
                    // An swf format, compared case-insensitively after trimming, only triggers a
                    // warning popup. The attachment still goes ahead.
                    if (!string.IsNullOrEmpty(resource.format) && resource.format.ToLower().Trim() == "swf")
                    {
                        RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_IOSNotSupportted"),true);
                    }
                    

                    // A new collection replaces the old one, so the entry is always the only item.
                    // It gets orderNo 1 and keeps the raw dragged resource in dropResource.
                    settingInfo.settingResourceList = new ObservableCollection<Resource>();
                    Resource resourceData = new Resource();
                    resourceData.resourceId = resource.resourcesId;
                    resourceData.resourceType = resource.resourcesType;
                    resourceData.contentName = resource.resourcesName;
                    resourceData.encryptStatus = resource.isEncrypt;
                    resourceData.fileUrl = resource.fileUrl;
                    resourceData.orderNo = 1;
                    resourceData.dropResource = resource;

                    // Hiding the drop hint and showing the list is reversed in BtnDel_OnMouseDown
                    // once the list empties.
                    settingInfo.DropResourceToolTipVisibility = Visibility.Collapsed;
                    settingInfo.ResourceListControlVisibility = Visibility.Visible;
                    settingInfo.settingResourceList.Add(resourceData);
                }
            }
        }

        #endregion
        #region 按钮事件
        /// <summary>
        /// 鼠标移入指定范围事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GdResource_OnMouseMove(object sender, MouseEventArgs e)
        {
            // The delete icon named BtnDel inside the hovered element is shown on mouse move and
            // collapsed again in GdResource_OnMouseLeave.
            Path path = VisualTreeUtils.GetChildObject<Path>(sender as FrameworkElement, "BtnDel");
            if (path != null)
            {
                path.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 鼠标移出指定范围事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GdResource_OnMouseLeave(object sender, MouseEventArgs e)
        {
            Path path = VisualTreeUtils.GetChildObject<Path>(sender as FrameworkElement, "BtnDel");
            if (path != null)
            {
                path.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 删除资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDel_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            
            Path path = sender as Path;
            if (path == null)
            {
                return;
            }
            // Each delete icon's DataContext is the list entry it belongs to, so that entry is
            // what gets removed.
            JsonModel.Paper.MantainAutoGroup.Resource resourceInfo =path.DataContext as JsonModel.Paper.MantainAutoGroup.Resource;
            if (resourceInfo == null)
            {
                return;
            }
            object dataContext = this.DataContext;
            if (dataContext is SettingInfo)
            {
                SettingInfo settingInfo = dataContext as SettingInfo;
                if (settingInfo.settingResourceList == null)
                {
                    return;
                }

                settingInfo.settingResourceList.Remove(resourceInfo);
                // When the last entry is removed, the drop hint returns and the list hides. The
                // empty list lets OnDrapResouce accept a new drop.
                if (settingInfo.settingResourceList.Count <= 0)
                {
                    settingInfo.DropResourceToolTipVisibility = Visibility.Visible;
                    settingInfo.ResourceListControlVisibility = Visibility.Collapsed;
                }
            }

        }

        /// <summary>
        /// 预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgIcon_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            AiIcon aiIcon = sender as AiIcon;
            if (aiIcon == null)
            {
                return;
            }

            // The icon's DataContext is the entry to preview.
            JsonModel.Paper.MantainAutoGroup.Resource resource = aiIcon.DataContext as JsonModel.Paper.MantainAutoGroup.Resource;
            if (resource == null)
            {
                return;
            }
            //打开资源
            AddinService.Interface.CoreService.PlayerFactory.GetResourceLoader(resource, ResourceEnvironment.PrepareCenter, ResourceShowType.Default, null, ResourceFlowEnum.TeachTest).ShowAsDialog(Window.GetWindow(this), ResourceJoint.PreviewGroup);
        }

        #endregion
    }
}
