/*
 * Lists the resources of one theme, lets the user open, drag or reference them, and raises a
 * bubbling BackEvent for the hosting page. A drag or a button press turns the item's
 * resourceObjectInfo into a resource, sets the icon path and cross-reference flag, broadcasts
 * MSG_RESOURCEREF through the core messenger and hooks the global mouse. On load the control
 * registers for MSG_APPMOUSEUP, whose handler clears the drag flag, frees the hook and resets the
 * cursor. MSG_REFUSHRESOURCE reloads the list through the SpecialLibraryViewModel in DataContext,
 * which also serves paging, double-click opening and the catalogue popup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.JsonModel.ResourceOperate.getResourceForTheme;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourceCenter.Controls;
using RalmeNix.ResourceCenter.ViewModel;
using RalmeNix.ResourceCenter.ViewModel.MaterialLibrary;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.ResourceCenter.View.MaterialLibrary
{
    /// <summary>
    /// SpecialResourceList.xaml 的交互逻辑
    /// </summary>
    public partial class SpecialResourceList : UserControl
    {
        /// <summary>
        /// Registered with bubbling routing, so raising it on this control reaches handlers
        /// attached here through BackEventHandler.
        /// </summary>
        public static RoutedEvent BackEvent =
            EventManager.RegisterRoutedEvent("BackEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler),
                typeof(CommonUIControl.MarkControl.StarRatingControl));

        /// <summary>
        /// Set when a drag reference starts and cleared only in DragResourceComplate, which runs on
        /// MSG_APPMOUSEUP; while it is set, further mouse moves start no new reference.
        /// </summary>
        private bool _isMouseQuote = false;

        public SpecialResourceList()
        {
            InitializeComponent();
        }

        private void MoreDataControl_OnEventPaging(EventShowMoreArg e)
        {
            // Each paging event from the more-data control calls LoadFileList on the view model.
            var controlModel = DataContext as SpecialLibraryViewModel;
            if (controlModel != null)
            {
                controlModel.LoadFileList();
            }
        }

        private void UIElement_OnMouseMove(object sender, MouseEventArgs e)
        {
            // Moves without the left button held are ignored, so only a press-and-drag over an
            // item starts a reference.
            if (Mouse.LeftButton != MouseButtonState.Pressed)
                return;
            ResourceItemControl_OnQuoteResource(sender, e);
        }

        public event RoutedEventHandler BackEventHandler
        {
            add { AddHandler(BackEvent, value); }
            remove { RemoveHandler(BackEvent, value); }
        }

        /// <summary>
        /// 跳转返回
        /// </summary>
        private void Back_OnClick(object sender, RoutedEventArgs e)
        {
            // The clicked element becomes the event source; SpecialPageView listens through
            // BackEventHandler to restore its index page.
            var newRoutedEventArgs = new RoutedEventArgs(BackEvent, sender);
            RaiseEvent(newRoutedEventArgs);
        }

        private void Catalogue_OnClick(object sender, RoutedEventArgs e)
        {
            var controlModel = DataContext as SpecialLibraryViewModel;
            if (controlModel != null)
            {
                // The catalogue control shares this list's view model, so what it does acts on the
                // list shown here; the popup is owned by this control's window and takes its title
                // from the language table.
                var view = new ThematicCatalogueControl();
                view.DataContext = controlModel;
                AiPopupWin.Show(Window.GetWindow(this), view,RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("ResourceCenter_SpecialCatalog"), ModelStatus.Free, true, true, false, false, false, true, true);
            }
        }

        #region 开始拖资源

        private void ResourceItemControl_OnQuoteResource(object sender, RoutedEventArgs e)
        {
            // The flag is set before any check, so a press-and-drag sends at most one
            // MSG_RESOURCEREF until the mouse-up message clears it.
            if (!_isMouseQuote)
            {
                _isMouseQuote = true;
                var frameworkElement = sender as FrameworkElement;
                if (frameworkElement == null)
                {
                    return;
                }
                var resourceObject = frameworkElement.DataContext as resourceObjectInfo;
                // Items whose IsAllowUse is false are not referenced by dragging.
                if (resourceObject == null || !resourceObject.IsAllowUse)
                {
                    return;
                }
                // The icon path and the cross-reference flag are set before the message goes out,
                // and the global mouse hook is set last.
                BusinessFactory.GetInstance().GetResourceIconService().SetCurPathFromType(resourceObject.subContentType, resourceObject.format);
                ResourceCenterFactory.ResourceCenterService.SetIsCrossRef(false);
                var newResource = ResourceObjectInfoToResource(resourceObject);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_RESOURCEREF, newResource);
                ResourceCenter.ViewModel.MouseHook.SetGlobalMouse();
            }
        }

        /// <summary>
        /// Button route to the same reference as dragging; it checks neither IsAllowUse nor the
        /// drag flag, and it sets the mouse hook before broadcasting.
        /// </summary>
        private void CbButtonCombox_OnOnLeftBtnClick(object sender, RoutedEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement == null || frameworkElement.DataContext == null)
            {
                return;
            }
            var resourceObject = frameworkElement.DataContext as resourceObjectInfo;
            if (resourceObject == null)
            {
                return;
            }

			BusinessFactory.GetInstance().GetResourceIconService().SetCurPathFromType(resourceObject.subContentType, resourceObject.format);
			ResourceCenter.ViewModel.MouseHook.SetGlobalMouse();
			ResourceCenterFactory.ResourceCenterService.SetIsCrossRef(false);
            var newResource = ResourceObjectInfoToResource(resourceObject);
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_RESOURCEREF, newResource);
        }


        /// <summary>
        /// 主题库资源对象转资源对象
        /// </summary>
        /// <param name="resourceObjectInfo"></param>
        /// <returns></returns>
        private resource ResourceObjectInfoToResource(resourceObjectInfo resourceObjectInfo)
        {
            // A field-by-field copy: resourcetype fills both resourcesType and contentType,
            // termName becomes CreatorName, and localPath becomes fileUrl.
            return new resource()
            {
                CreatorName = resourceObjectInfo.termName,
                isEncrypt = resourceObjectInfo.isEncrypt,
                contentKey = resourceObjectInfo.contentKey,
                resourcesId = resourceObjectInfo.resourceObjectId,
                contentNo = resourceObjectInfo.fileCode,
                resourcesName = resourceObjectInfo.resourceObjectName,
                resourcesType = resourceObjectInfo.resourcetype,
                resourcesTypeName = resourceObjectInfo.typeName,
                contentType = resourceObjectInfo.resourcetype,
                subContentType = resourceObjectInfo.subContentType,
                mediaformat = resourceObjectInfo.mediaFormat,
                createTime = resourceObjectInfo.createtime,
                format = resourceObjectInfo.format,
				fileUrl = resourceObjectInfo.localPath
            };
        }


        #endregion

        private void Bg_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click opens the resource through OpenResourceCommand; a single press
            // is marked handled, so it stops routing further up.
            if (e.ClickCount == 2)
            {
                var frameworkElement = sender as Grid;
                if (frameworkElement == null || frameworkElement.DataContext == null)
                {
                    return;
                }
                var resourceObject = frameworkElement.DataContext as resourceObjectInfo;
                if (resourceObject == null)
                {
                    return;
                }

                var controlModel = DataContext as SpecialLibraryViewModel;
                if (controlModel != null)
                {
                    controlModel.OpenResourceCommand.Execute(resourceObject);
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same tab number as SpecialPageView, which places this list in its container.
        /// </summary>
        public string GetTabItemNo { get { return "2"; } }
		
		private void SpecialResourceList_OnLoaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as SpecialLibraryViewModel;
            if (viewModel != null)
            {
                viewModel.OwnWindowService = new GetOwnWindowService(this);
            }

            /* 原来是在过滤里面进行注册，修改为在这里注册，防止过滤按钮没可用资源的时候不能点击后并不能进行刷新 */
            var messangerService = CoreFactory.GetInstance().GetMessangerService();
            // Unregistering before registering keeps one handler per message for this control even
            // when Loaded fires more than once, for example after the control is removed from the
            // tree and added again.
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_REFUSHRESOURCE, this);
            messangerService.GetMessanger().Register(SystemMsg.MSG_REFUSHRESOURCE,
                () =>
                {
                    RefushResource();
                }, this);
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_APPMOUSEUP, this);
            messangerService.GetMessanger().Register(SystemMsg.MSG_APPMOUSEUP,
                () =>
                {
                    DragResourceComplate();
                }, this);
        }

        private void DragResourceComplate()
        {
            // Resetting the flag lets the next drag start a new reference; the hook set at drag
            // start is freed and any override cursor is cleared.
            this._isMouseQuote = false;
            ResourceCenter.ViewModel.MouseHook.FreeGlobalMouse();
            Mouse.OverrideCursor = null;
        }

        private void RefushResource()
        {
            // Reading DataContext and calling FlashFileList happen inside DispatcherUtils.Invoke
            // rather than directly in the messenger callback; nothing happens if DataContext is
            // not a SpecialLibraryViewModel.
            DispatcherUtils.Invoke(() =>
            {
                var controlModel = DataContext as SpecialLibraryViewModel;
                if (controlModel != null)
                {
                    controlModel.FlashFileList();
                }
            });
        }
    }
}
