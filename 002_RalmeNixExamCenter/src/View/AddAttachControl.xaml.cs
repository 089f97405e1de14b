/*
 * Lets the user pick one document resource to attach to an exam, either by dropping a referenced
 * resource onto the control or through a cloud disk reference. While loaded it listens on the
 * messenger: the latest MSG_RESOURCEREF object is kept in _objRef, and an application mouse-up
 * then turns it into a FileExt in FileList, while cloud disk references arrive as resources on
 * their own message. Both add paths run IsValidate and allow at most one entry. Confirm, remove
 * and new-paper actions raise AddAttachEvent with a collection as Source, and confirm, new paper
 * and cancel then raise CloseEvent.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using RalmeNix.Core;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Topic.GetTopicSuggestList;
using RalmeNix.ExamCenter.Service;
using RalmeNix.UIResources.Controls;
using static AddinService.Interface.CoreService;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.JsonModel.CloudFile.getFileList;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Public.Enum;

namespace RalmeNix.ExamCenter.View
{
    /// <summary>
    /// AddAttachControl.xaml 的交互逻辑
    /// </summary>
    public partial class AddAttachControl : UserControl, IResourceClose, IDisposable
    {
        /// <summary>
        /// Last object announced with MSG_RESOURCEREF; QuoteResource reads it on the next
        /// application mouse-up. Only the handler in Loaded assigns it, so a later mouse-up offers
        /// the same reference again, which the duplicate check in IsValidate then rejects.
        /// </summary>
        private object _objRef;

        /// <summary>
        /// Chosen attachments, bound to albAttach and passed as the Source of AddAttachEvent; both
        /// add paths keep it at no more than one item.
        /// </summary>
        public ObservableCollection<FileExt> FileList = new ObservableCollection<FileExt>();

        public AddAttachControl()
        {
            this.InitializeComponent();
            this.Loaded += AddAttachControl_Loaded;
            this.Unloaded += AddAttachControl_Unloaded;
            // Asks the host to show the resource panel as soon as the control is created; Closing
            // sends the matching restore message.
            RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_SHOWRESOURCEPANEL);
        }

        void AddAttachControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Drops the cloud disk subscription so references that arrive after unload are no
            // longer added to this list.
            RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(AddinService.Message.CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
        }

        void AddAttachControl_Loaded(object sender, RoutedEventArgs e)
        {
            Core.Interface.Message.IMessangerService service = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService();

            // Only stores the reference; the drop itself is detected by the mouse-up message
            // registered below.
            service.GetMessanger().Register<object>(AddinService.Message.SystemMsg.MSG_RESOURCEREF, (obj) =>
            {
                _objRef = obj;
            }, this);

            // A mouse-up anywhere in the application counts as a possible drop, but only while
            // this control is visible.
            service.GetMessanger().Register(AddinService.Message.SystemMsg.MSG_APPMOUSEUP, () =>
            {
                if (Visibility != System.Windows.Visibility.Visible)
                {
                    return;
                }

                // A one-shot 10 ms timer delays QuoteResource briefly past the mouse-up handling;
                // every mouse-up creates its own timer.
                var time = new System.Timers.Timer(10);

                time.Elapsed += (tm, args) =>
                {
                    // Ignores callbacks from any timer other than the one created for this
                    // mouse-up.
                    if (tm != time)
                    {
                        return;
                    }
                    time.Stop();

                    // System.Timers.Timer raises Elapsed on a thread-pool thread, so
                    // QuoteResource, which changes FileList and may show popups, is sent to the
                    // dispatcher.
                    DispatcherUtils.Invoke(QuoteResource);
                };
                // AutoReset false makes the timer fire once; setting Enabled starts it.
                time.AutoReset = false;
                time.Enabled = true;


            }, this);

            service.GetMessanger().Register<object>(AddinService.Message.CloudDiskMsg.MSG_REFCLOUDDISKFILE, (obj) =>
            {
                // Routes the reference through the dispatcher before OnCloudDiskResourceRef
                // changes FileList.
                DispatcherUtils<object>.Invoke(OnCloudDiskResourceRef, obj);
            }, this);
        }

        /// <summary>
        /// Direct routing means only handlers attached to this control receive the event; Source
        /// carries an attachment collection, not the control.
        /// </summary>
        public static readonly System.Windows.RoutedEvent AddAttachEvent = System.Windows.EventManager.RegisterRoutedEvent(
            "AddAttachEventHandle", System.Windows.RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(AddAttachControl));

        public event RoutedEventHandler AddAttachEventHandle
        {
            add { this.AddHandler(AddAttachEvent, value); }
            remove { this.RemoveHandler(AddAttachEvent, value); }
        }

        /// <summary>
        /// One Load 时 设置当前窗体的数据上下文 and 附件及数据上下文
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddAttachControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The control is its own data context and the list is bound to FileList itself, so
            // later Add and Remove calls show up in the view.
            DataContext = this;
            albAttach.ItemsSource = FileList;
        }

        /// <summary>
        /// 接收云盘推送过来的资源
        /// </summary>
        /// <param name="obj"></param>
        private void OnCloudDiskResourceRef(object obj)
        {
            // Anything that is not a resource, including null, is ignored.
            if (!(obj is resource))
            {
                return;
            }
            
            resource info = (obj as resource);

            if (!IsValidate(info))
            {
                return;
            }

            // Only one paper may be attached: with one entry already present the new one is
            // refused with a popup.
            if (FileList.Count >= 1)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("ExamCenter_OnePaperSelect"), true);
                return;
            }
            // Uses the resource's format when given, otherwise the lower-cased result of
            // GetFileExtNonePoint on fileUrl.
            string fileType = string.IsNullOrEmpty(info.format) ? MelroRex.LaunchUtils.FileUtils.GetFileExtNonePoint(info.fileUrl).ToLower() : info.format;

            // resourcesId fills both resourceId and fileId; fileId is what the duplicate check in
            // IsValidate compares.
            var fileEx = new FileExt()
            {
                resourceId = info.resourcesId,
                fileId = info.resourcesId,
                fileUrl = info.fileUrl,
                fileName = info.resourcesName,
                fileType = fileType,
                subContentType = info.subContentType,
                createTime = info.createTime,
                contentkey = info.contentKey
            };
            FileList.Add(fileEx);
        }

        private void QuoteResource()
        {
            // Nothing is added unless the resource center allows dragging into this control's
            // window.
            if (!ResourceCenterFactory.ResourceCenterService.CanDragResource(Window.GetWindow(this)))
            {
                return;
            }
            try
            {
                if (null == _objRef)
                {
                    return;
                }

                // Cloud disk files are not added here; they are forwarded with
                // MSG_CLOUDDISKFILEDOREF, and an entry is added only if a resource later arrives
                // on MSG_REFCLOUDDISKFILE.
                if (_objRef is CloudFileInfo)
                {
                    RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.CloudDiskMsg.MSG_CLOUDDISKFILEDOREF, _objRef);
                    return;
                }
                // Any other kind of reference is dropped without a message.
                resource resourceInfo = _objRef as resource;
                if (null == resourceInfo)
                {
                    return;
                }

                if (!IsValidate(resourceInfo))
                {
                    return;
                }

                if (FileList.Count >= 1)
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("ExamCenter_OnePaperSelect"), true);
                    return;
                }
                // Unlike the cloud disk path, no fileUrl or fileType is set; the location goes
                // into localPath through GetContentInfo, which picks the stream URL for stream
                // files.
                var fileEx = new FileExt()
                {
                    resourceId = resourceInfo.resourcesId,
                    fileId = resourceInfo.resourcesId,
                    fileName = resourceInfo.resourcesName,
                    subContentType = resourceInfo.subContentType,
                    createTime = resourceInfo.createTime,
                    isStreamFile = resourceInfo.isStreamFile,
                    localPath = GetContentInfo(resourceInfo),
                    contentkey = resourceInfo.contentKey
                };
                FileList.Add(fileEx);
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, ex.ToString());
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_AddAttachmentMsg3"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), RalmeNix.UIResources.Enums.ShowModes.Info);
            }
        }

        /// <summary>
        /// Checks in order: non-null, document type, encryption state, duplicate. Every failed
        /// check except null shows its own popup and returns false; callers apply the one-paper
        /// limit afterwards.
        /// </summary>
        private bool IsValidate(resource resourceInfo)
        {
            if (null == resourceInfo)
            {
                return false;
            }
            //判断资源类型
            if (!BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(resourceInfo.subContentType).Equals(AddinService.Enum.Resource.HotType.Doc))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("ExamCenter_AddAttachmentMsg8"), true);
                return false;
            }
            // A missing encryption state is only logged; such a resource still passes the
            // encryption check below.
            if (string.IsNullOrEmpty(resourceInfo.isEncrypt))
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "AddAttachControl 加密状态为空 resourceid =" +resourceInfo.resourcesId);
            }
            //判断加密
            if (!string.IsNullOrEmpty(resourceInfo.isEncrypt) && resourceInfo.isEncrypt != EnumUtils.EnumToString(EncryptStateEnum.NoEncrypt) && resourceInfo.isEncrypt != EnumUtils.EnumToString(EncryptStateEnum.Official))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_AddAttachmentErrMsg"), true);
                return false;
            }

            //判断重复
            if (FileList != null && FileList.Count > 0 && FileList.Any(p => p.fileId == resourceInfo.resourcesId))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_AddAttachmentMsg7"), true);
                return false;
            }
            return true;
        }



        /// <summary>
        /// Returns streamUrl when isStreamFile is exactly "1", otherwise fileUrl; a null resource
        /// gives an empty string.
        /// </summary>
        private string GetContentInfo(RalmeNix.JsonModel.ResourceOperate.getResourceList.resource resourceInfo)
        {
            string obj = string.Empty;
            if (null != resourceInfo)
            {
                if (resourceInfo.isStreamFile == "1")
                {
                    obj = resourceInfo.streamUrl;
                }
                else
                {
                    obj = resourceInfo.fileUrl;
                }
            }
            return obj;

        }

        /// <summary>
        /// Confirm: hands the current FileList to handlers of AddAttachEvent, then raises
        /// CloseEvent.
        /// </summary>
        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs args = new RoutedEventArgs();
            args.RoutedEvent = AddAttachEvent;
            args.Source = FileList;
            this.RaiseEvent(args);
            Close();
        }

        private void Close()
        {
            OnCloseEvent();
        }

        /// <summary>
        /// Removes the entry whose row was clicked, since the row's DataContext is its FileExt,
        /// then raises AddAttachEvent so handlers see the shorter list; the control stays open.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var iBtn = sender as Button;
            if (null != iBtn)
            {
                var tag = iBtn.DataContext as FileExt;
                if (null != tag)
                {
                    FileList.Remove(tag);
                }
            }

            RoutedEventArgs args = new RoutedEventArgs();
            args.RoutedEvent = AddAttachEvent;
            args.Source = FileList;
            this.RaiseEvent(args);
        }

        private void AiIcon_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AiIcon icon = sender as AiIcon;
            if (icon == null)
            {
                return;
            }

            FileExt fileInfo = icon.Tag as FileExt;

            if (null != fileInfo)
            {
                string fileExt = MelroRex.LaunchUtils.FileUtils.GetFileExtNonePoint(fileInfo.fileType);

                // Swf formats open in Studying mode and every other format in Preview; the
                // extension is taken from fileType through GetFileExtNonePoint before the lookup.
                AddinService.Enum.Resource.ResourceShowType showFileType = AddinService.Enum.Resource.ResourceShowType.Preview;
                if (BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(fileExt) == AddinService.Enum.Resource.FormatType.Swf)
                {
                    showFileType = AddinService.Enum.Resource.ResourceShowType.Studying;
                }

                // Opens the attachment in a modal player owned by the enclosing window and tagged
                // with the ExamCenter resource flow.
                var iRsLoad = PlayerFactory.GetResourceLoader(fileInfo, ContextService.AddInDataCtx.Environment, showFileType, null, AddinService.Enum.ResourceFlow.ResourceFlowEnum.ExamCenter);
                iRsLoad.ShowAsDialog(VisualTreeUtils.GetAncestor<Window>(this), AddinService.Enum.ResourcePlayer.ResourceJoint.UMP, AddinService.Enum.ResourcePlayer.ResourceLevel.PerformMode, true);
            }
        }
        #region 扩展接口实现
        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// Runs when the hosting container closes and asks the host to restore the resource panel
        /// that the constructor showed.
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
            RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_RESTORERESOURCEPANEL);
        }

        protected virtual void OnCloseEvent()
        {
            // Copying the delegate before the null check means a handler removed from another
            // thread between the check and the call cannot cause a null call.
            CloseEventHandler handler = CloseEvent;
            if (null != handler)
            {
                handler(this);
            }
        }
        #endregion

        public void Dispose()
        {

        }

        private void btnNewPaper_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs args = new RoutedEventArgs();
            args.RoutedEvent = AddAttachEvent;
            // New paper: handlers get an empty collection instead of FileList, so no attachment is
            // passed on, and the control then closes.
            args.Source = new ObservableCollection<FileExt>();
            this.RaiseEvent(args);
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel closes without raising AddAttachEvent.
            Close();
        }
    }
}
