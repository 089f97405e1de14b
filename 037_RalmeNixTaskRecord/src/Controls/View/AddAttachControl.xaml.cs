/*
 * Collects attachments for a task record into FileList, which is bound to albAttach once the
 * control loads. Resources arrive through the messenger: MSG_RESOURCEREF stores the pointed-at
 * item in _objRef, a later MSG_APPMOUSEUP quotes it through QuoteResource, and
 * MSG_REFCLOUDDISKFILE hands cloud-disk items to OnCloudDiskResourceRef. Both paths call
 * IsValidate, which applies the duplicate, type, format, encryption and per-type count rules. They
 * then add a FileExt while keeping _iTotalNum within MaxTotalNum. Deleting or confirming raises
 * AddAttachEvent with FileList as its source, and confirming also stores the list in Tag and
 * raises CloseEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.EventArgs.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.ResourceFlow;
using static AddinService.Interface.CoreService;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Interface.ResourcePlayer.Service;
using AddinService.Message;
using System.Timers;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.CloudFile;
using RalmeNix.JsonModel.CloudFile.getFileList;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.Topic.GetTopicSuggestList;
using RalmeNix.TaskRecord.Service;
using RalmeNix.UIResources.Controls;
using Log = MelroRex.LaunchUtils.Log;
using Thread = System.Threading.Thread;
using Timer = System.Timers.Timer;
using MelroRex.LaunchUtils;

namespace RalmeNix.TaskRecord.Controls.View
{
    /// <summary>
    /// 批量添加附件控件
    /// </summary>
    public partial class AddAttachControl : IResourceClose, IDisposable
    {
        /// <summary>
        /// Direct routing means only handlers attached to this control itself receive the event;
        /// the registered name matches the CLR wrapper below, and every raise in this class sets
        /// Source to FileList.
        /// </summary>
        public static readonly RoutedEvent AddAttachEvent = EventManager.RegisterRoutedEvent("AddAttachEventHandle", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(AddAttachControl));

        #region 路由事件
        //添加附件事件
        public event RoutedEventHandler AddAttachEventHandle
        {
            add { AddHandler(AddAttachEvent, value); }
            remove { RemoveHandler(AddAttachEvent, value); }
        }
        #endregion

        /// <summary>
        /// 是否设置追加文件最大数目
        /// </summary>
        private bool _bSetResMax;

        /// <summary>
        /// 列表文件总数
        /// </summary>
        private int _iTotalNum;

        /// <summary>
        /// 列表文件最大数目
        /// </summary>
        private readonly int MaxTotalNum = 5;

        /// <summary>
        /// 列表图片文件最大数目
        /// </summary>
        private readonly int MaxImgNum = 3;

        /// <summary>
        /// 列表已有图片数目
        /// </summary>
        private int _imgNum;

        /// <summary>
        /// 列表思维导图最大数目
        /// </summary>
        private readonly int MaxMapNum = 1;

        /// <summary>
        /// 列表已有思维导图数目
        /// </summary>
        private int _mindMapNum;

        /// <summary>
        /// 列表视频最大数目
        /// </summary>
        private readonly int MaxVideoNum = 1;

        /// <summary>
        /// 列表已有视频数目
        /// </summary>
        private int _videoNum;

        /// <summary>
        /// Holds the accepted attachments; it is the ItemsSource of albAttach, the list
        /// AjustEsistCount recounts, and the payload handed out through AddAttachEvent and Tag.
        /// </summary>
        public ObservableCollection<FileExt> FileList = new ObservableCollection<FileExt>();

        /// <summary>
        /// Last object reported by MSG_RESOURCEREF; it is never cleared here, so every later
        /// visible mouse-up tries to quote it again, and the duplicate check in IsValidate refuses
        /// a second copy of a resource already in FileList.
        /// </summary>
        private object _objRef;

        /// <summary>
        /// With bSetResMax false every limit becomes Int32.MaxValue, so the count checks never
        /// trigger, IsValidate skips the pad-format and audio/picture-only rules, and the count
        /// hint TbDragNumb is hidden; readonly limits can be reassigned here because a constructor
        /// may set readonly fields.
        /// </summary>
        public AddAttachControl(bool bSetResMax = true)
        {
            InitializeComponent();
            _bSetResMax = bSetResMax;
            if (_bSetResMax)
            {
                MaxTotalNum = 5;
                MaxImgNum = 3;
                MaxMapNum = 1;
                MaxVideoNum = 1;
            }
            else
            {
                MaxTotalNum = Int32.MaxValue;
                MaxImgNum = Int32.MaxValue;
                MaxMapNum = Int32.MaxValue;
                MaxVideoNum = Int32.MaxValue;
                TbDragNumb.Visibility = Visibility.Collapsed;
            }
            Loaded += AddAttachControl_Loaded;
            Unloaded += AddAttachControl_Unloaded;
        }

        private void AddAttachControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each Loaded rebinds the same collection, so items already added survive an unload
            // and reload.
            albAttach.ItemsSource = FileList;

            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            //添加附件弹窗打开监听
            messangerService.GetMessanger().NotifyColleagues(SystemMsg.MSG_SHOWRESOURCEPANEL);
            // Registrations use this control as the owner key, the same key UnRegister uses in
            // AddAttachControl_Unloaded.
            messangerService.GetMessanger().Register<object>(SystemMsg.MSG_RESOURCEREF, obj =>
            {
                _objRef = obj;
            }, this);
            //鼠标抬起时引用资源
            messangerService.GetMessanger().Register(SystemMsg.MSG_APPMOUSEUP, () =>
            {
                // Mouse-ups while the control is not visible are ignored, so a hidden panel never
                // quotes a resource.
                if (Visibility != Visibility.Visible)
                {
                    return;
                }
                // Each mouse-up creates its own 10 ms one-shot timer to defer the quote;
                // System.Timers.Timer raises Elapsed off the UI thread, which is why QuoteResource
                // is marshalled through DispatcherUtils.Invoke.
                Timer time = new Timer(10);
                time.Elapsed += (tm, args) => {
                    // Ensures the handler acts only for the timer it was attached to.
                    if (tm != time)
                    {
                        return;
                    }
                    time.Stop();
                    DispatcherUtils.Invoke(QuoteResource);
                };
                // AutoReset false together with Stop makes each timer fire at most once.
                time.AutoReset = false;
                time.Enabled = true;
            }, this);
            //云盘资源引用
            messangerService.GetMessanger().Register<object>(CloudDiskMsg.MSG_REFCLOUDDISKFILE, obj =>
            {
                // Run through the dispatcher so OnCloudDiskResourceRef changes FileList and shows
                // popups on the UI thread.
                DispatcherUtils<object>.Invoke(OnCloudDiskResourceRef, obj);
            }, this);
        }

        private void AddAttachControl_Unloaded(object sender, RoutedEventArgs e)
        {
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            // Stops cloud-disk references from reaching this control once it leaves the visual
            // tree.
            messangerService.GetMessanger().UnRegister(CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
        }

        private void OnCloudDiskResourceRef(object obj)
        {
            // Payloads that are not resource objects are dropped without a message.
            if (!(obj is resource))
            {
                return;
            }
            resource cloudFileInfo = obj as resource;
            bool bPadFormat;
            if (!IsValidate(cloudFileInfo, out bPadFormat))
            {
                return;
            }
            // IsValidate can return true with bPadFormat false when limits are on and the format
            // is not pad-supported; that case shows AddAttachmentMsg2 instead of adding.
            if (bPadFormat)
            {
                // The format field wins; when it is empty, the extension of fileUrl is used,
                // lowercased.
                string extNonePoint = string.IsNullOrEmpty(cloudFileInfo.format) ? cloudFileInfo.fileUrl.GetFileExtNonePoint().ToLower() : cloudFileInfo.format;
                FileExt fileExt = new FileExt()
                {
                    resourceId = cloudFileInfo.resourcesId,
                    fileId = cloudFileInfo.resourcesId,
                    fileUrl = cloudFileInfo.fileUrl,
                    fileName = cloudFileInfo.resourcesName,
                    fileType = extNonePoint,
                    subContentType = cloudFileInfo.subContentType,
                    createTime = cloudFileInfo.createTime,
                    sequenceNo = (_iTotalNum++).ToString(CultureInfo.InvariantCulture),
                    contentkey = cloudFileInfo.contentKey
                };

                // sequenceNo takes the total before it is incremented. With limit 5 and _iTotalNum
                // at 4, the item gets sequence 4 and the total becomes 5, which passes; the next
                // one would make it 6, so the increment is undone and AddAttachmentMsg1 shown. The
                // Count check also refuses once the list already holds the maximum.
                if (_iTotalNum > MaxTotalNum || this.FileList.Count >= MaxTotalNum)
                {
                    _iTotalNum--;
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_AddAttachmentMsg1"), true);
                    return;
                }
                this.FileList.Add(fileExt);
            }
            else
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_AddAttachmentMsg2"), true);
            }
        }

        private void QuoteResource()
        {
            // Quoting stops when the resource center refuses a drag into this control's window.
            if (!ResourceCenterFactory.ResourceCenterService.CanDragResource(Window.GetWindow(this)))
            {
                return;
            }
            try
            {
                IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
                // Nothing has been pointed at yet, so there is nothing to quote.
                if (_objRef == null)
                {
                    return;
                }
                // Cloud-disk items are not added here; they are forwarded on
                // MSG_CLOUDDISKFILEDOREF and this method ends.
                if (_objRef is CloudFileInfo)
                {
                    messangerService.GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_CLOUDDISKFILEDOREF, _objRef);
                    return;
                }
                // If _objRef is neither a CloudFileInfo nor a resource, resourceInfo is null and
                // IsValidate below returns false, so nothing is added.
                resource resourceInfo = _objRef as resource;
                if (resourceInfo != null)
                {
                    // A resource that already has a fileUrl uses it as relativePath, which becomes
                    // the fileUrl of the new FileExt.
                    if (!string.IsNullOrEmpty(resourceInfo.fileUrl))
                    {
                        resourceInfo.relativePath = resourceInfo.fileUrl;
                    }
                    else
                    {
                        //获取资源详情
                        CompletedEventArgs args = FlowFactory.GetResourceDetailsService().RunSync(_objRef);
                        // Details are fetched synchronously on the UI thread; if the lookup fails,
                        // fileUrl stays empty and the check after this block drops the quote.
                        if (args.IsSuccess && args.ResourceInfo != null)
                        {
                            resourceInfo.fileUrl = args.ResourceInfo.UriInfo.Uri;
                            var getContentInfoResp = args.ResourceInfo.ResourceDetails as GetContentInfoResp;
                            if (getContentInfoResp != null)
                            {
                                if (getContentInfoResp.content == null || getContentInfoResp.content.fileList == null)
                                {
                                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_AddAttachmentMsg2"), true);
                                    return;
                                }
                                // Takes the first file entry whose type is "1"; if there is none,
                                // the quote ends without a message.
                                var contentInfo = getContentInfoResp.content.fileList.FirstOrDefault(o => "1".Equals(o.type));
                                if (contentInfo == null)
                                {
                                    return;
                                }
                                resourceInfo.format = contentInfo.format;
                                if (StreamFileEnum.Stream.EnumToString().Equals(contentInfo.isStreamFile))
                                {
                                    resourceInfo.relativePath = contentInfo.localPath;
                                }
                                else
                                {
                                    resourceInfo.relativePath = contentInfo.streamUrl;
                                }
                            }
                        }
                    }
                    // With still no url after the lookup, the resource cannot be attached and is
                    // dropped silently.
                    if (string.IsNullOrEmpty(resourceInfo.fileUrl))
                    {
                        return;
                    }

                }
                bool bPadFormat;
                if (!IsValidate(resourceInfo, out bPadFormat))
                {
                    return;
                }
                if (bPadFormat)
                {
                    string extNonePoint = string.IsNullOrEmpty(resourceInfo.format) ? resourceInfo.fileUrl.GetFileExtNonePoint().ToLower() : resourceInfo.format;
                    FileExt fileExt = new FileExt()
                    {
                        resourceId = resourceInfo.resourcesId,
                        fileId = resourceInfo.resourcesId,
                        fileUrl = resourceInfo.relativePath,
                        fileName = resourceInfo.resourcesName,
                        fileType = extNonePoint,
                        subContentType = resourceInfo.subContentType,
                        createTime = resourceInfo.createTime,
                        isStreamFile = resourceInfo.isStreamFile,
                    };
                    // localPath is streamUrl when isStreamFile is "1", otherwise fileUrl;
                    // AjustEsistCount reads this field to count mind maps.
                    fileExt.localPath = resourceInfo.isStreamFile == "1" ? resourceInfo.streamUrl : resourceInfo.fileUrl;
                    fileExt.contentkey = resourceInfo.contentKey;
                    fileExt.encryptStatus = resourceInfo.isEncrypt;
                    fileExt.sequenceNo = (_iTotalNum++).ToString(CultureInfo.InvariantCulture);

                    // Same rollback as in OnCloudDiskResourceRef: when the total limit would be
                    // passed, the counter is restored and AddAttachmentMsg1 shown.
                    if (_iTotalNum > MaxTotalNum || this.FileList.Count >= MaxTotalNum)
                    {
                        _iTotalNum--;
                        MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_AddAttachmentMsg1"), true);
                        return;
                    }
                    this.FileList.Add(fileExt);
                }
                else
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_AddAttachmentMsg2"), true);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or validation is logged and reported in a modal
                // prompt rather than escaping the dispatcher call.
                Log.Write(Log.LogType.Error, ex.ToString());
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_AddAttachmentMsg3"),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), UIResources.Enums.ShowModes.Yes);
            }
        }

        /// <summary>
        /// 资源预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiIcon_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AiIcon aiIcon = sender as AiIcon;
            if (aiIcon == null)
            {
                return;
            }
            FileExt fileExt = aiIcon.Tag as FileExt;
            if (fileExt == null)
            {
                return;
            }

            //原文播放
            ResourceShowType type = ResourceShowType.Default;
            String extNonePoint = FileUtils.GetFileExtNonePoint(fileExt.fileType);
            // Pdf files open through the resource loader in Original mode, and every other type
            // opens with the plain file loader; both are modal dialogs owned by the nearest
            // ancestor Window at maximum level.
            if (BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(extNonePoint) == FormatType.Pdf)
            {
                type = ResourceShowType.Original;
                //文件资源加载器
                IResourcePlayerService loader = PlayerFactory.GetResourceLoader(fileExt, Service.ContextService.AddInDataCtx.Environment, type);
                loader.ShowAsDialog(VisualTreeUtils.GetAncestor<Window>(this),
                    ResourceJoint.OpenWin,
                    ResourceLevel.Max);
            }
            else
            {
                //文件资源加载器
                IResourcePlayerService loader = PlayerFactory.GetJustFileLoader(fileExt, Service.ContextService.AddInDataCtx.Environment, ResourceShowType.Default);
                loader.ShowAsDialog(VisualTreeUtils.GetAncestor<Window>(this),
                    ResourceJoint.OpenWin,
                    ResourceLevel.Max);
            }
        }

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                FileExt fileExt = button.DataContext as FileExt;
                if (fileExt != null)
                {
                    // Guarded so the total never drops below zero.
                    if (_iTotalNum > 0)
                    {
                        _iTotalNum--;
                    }
                    FileList.Remove(fileExt);
                    // Recounts the per-type numbers from the remaining items so a freed picture,
                    // video or mind map slot can be used again.
                    AjustEsistCount();
                }
            }
            // Raised even when the sender or its DataContext was not a FileExt, so listeners
            // always receive the current FileList.
            RoutedEventArgs routedEventArgs = new RoutedEventArgs()
            {
                RoutedEvent = AddAttachEvent, Source = FileList
            };
            RaiseEvent(routedEventArgs);
        }

        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs routedEventArgs = new RoutedEventArgs()
            {
                RoutedEvent = AddAttachEvent, Source = FileList
            };
            RaiseEvent(routedEventArgs);

            // Tag keeps the list reachable from the control after CloseEvent is raised.
            this.Tag = FileList;
            OnCloseEvent();
        }

        #region 实现IResourceClose
        #region 资源关闭事件

        /// <summary>
        /// 资源关闭事件
        /// </summary>
        public event CloseEventHandler CloseEvent;

        #endregion

        #region 资源关闭处理
        /// <summary>
        /// 资源关闭
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
            // Pairs with MSG_SHOWRESOURCEPANEL sent on load, restoring the resource panel when the
            // host closes.
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            //恢复资源面板
            messangerService.GetMessanger().NotifyColleagues(SystemMsg.MSG_RESTORERESOURCEPANEL);
        }

        protected virtual void OnCloseEvent()
        {
            // Copying the delegate first prevents a NullReferenceException if a handler is removed
            // on another thread between the null check and the call.
            CloseEventHandler temp = CloseEvent;
            if (temp != null)
            {
                temp(this);
            }
        }
        #endregion
        #endregion

        public void Dispose()
        {
        }

        #region 校验是否可以引用
        /// <summary>
        /// 资源校验是否可以引用
        /// </summary>
        /// <param name="resourceInfo"></param>
        /// <returns></returns>
        private bool IsValidate(resource resourceInfo, out bool isPadFormat)
        {

            if (resourceInfo == null)
            {
                // With no resource, isPadFormat mirrors the no-limit mode, but the false result
                // stops both callers anyway.
                isPadFormat = !_bSetResMax;
                return false;
            }
            if (_bSetResMax)
            {
                // With limits on, pad support of the format decides isPadFormat; accepted mind
                // maps and videos force it to true below.
                isPadFormat = BusinessFactory.GetInstance().GetPushResourceService().IsPadSupportFormat(resourceInfo.format);
            }
            else
            {
                isPadFormat = true;
            }

            if (this.FileList != null && this.FileList.Count > 0)
            {
                // Duplicates are matched by fileId against resourcesId, which both add paths copy
                // into fileId.
                if (this.FileList.Any(p => p.fileId == resourceInfo.resourcesId))
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_AddAttachmentMsg7"), true);
                    return false;
                }
            }

            // Counts are rebuilt from FileList first, so the increments below are tentative: one
            // that passes here but is then refused by the total limit is wiped out by the next
            // recount.
            AjustEsistCount();
            HotType resHotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(resourceInfo.subContentType);
            FormatType resFormatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(resourceInfo.format);
            // Mind maps and videos return early once within their limit, skipping the hot type,
            // audio/picture, encryption and picture checks. With limit 1, an empty list gives
            // _mindMapNum 1 and is accepted; a second mind map gives 2, which is undone and
            // refused with AddAttachmentMsg4.
            if (resHotType.Equals(HotType.MindMap))
            {
                _mindMapNum++;
                if (_mindMapNum > MaxMapNum)
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_AddAttachmentMsg4"), true);
                    _mindMapNum--;
                    return false;
                }
                else
                {
                    isPadFormat = true;
                    return true;
                }
            }

            if (resFormatType == FormatType.Video)
            {
                _videoNum++;
                if (_videoNum > MaxVideoNum)
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_AddAttachmentMsg10"), true);
                    _videoNum--;
                    return false;
                }
                else
                {
                    isPadFormat = true;
                    return true;
                }
            }

            // Any hot type other than Normal is refused here.
            if (!resHotType.Equals(HotType.Normal))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_AddAttachmentMsg5"), true);
                return false;
            }
            string format = resourceInfo.format.ToLower();
            // With limits on, only mp3, aac, wav and the picture formats pass; without limits
            // every format goes on to the encryption check.
            if (_bSetResMax && (format != "mp3" && format != "aac" && format != "wav"))
            {
                //除音频与图片外，其他格式不支持添加
                if (!AjustPicture(format))
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_AddAttachmentMsg2"), true);
                    return false;
                }
            }
            // An empty encryption state is only logged; the resource is still allowed.
            if (string.IsNullOrEmpty(resourceInfo.isEncrypt))
            {
                Log.Write(Log.LogType.Error, "AddAttachControl 加密状态为空 resourceid =" + resourceInfo.resourcesId);
            }
            // A set state must be NonEncrypt or DesSuccessEnum; anything else is refused with
            // AddAttachmentMsg9.
            if (!string.IsNullOrEmpty(resourceInfo.isEncrypt) &&
                resourceInfo.isEncrypt != EncryptStateEnum.NonEncrypt.EnumToString() &&
                resourceInfo.isEncrypt != EncryptStateEnum.DesSuccessEnum.EnumToString()
                )
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_AddAttachmentMsg9"), true);
                return false;
            }
            // Pictures count against MaxImgNum with the same increment-and-undo pattern as mind
            // maps and videos.
            if (AjustPicture(resourceInfo.format))
            {
                _imgNum++;
                if (_imgNum > MaxImgNum)
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_AddAttachmentMsg8"), true);
                    _imgNum--;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 重新计算当前已有各类型资源的个数
        /// </summary>
        private void AjustEsistCount()
        {
            // Pictures and videos are recognised by the format type of fileType, mind maps by the
            // zip_mm extension of localPath; the three totals replace the fields outright.
            int iEsistPicNum = 0;
            int iEsistVideoNum = 0;
            int iEsistMapNum = 0;
            foreach (FileExt fileExt in FileList)
            {
                FormatType fileExtFormatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(fileExt.fileType);
                if (fileExtFormatType == FormatType.Picture)
                {
                    iEsistPicNum++;
                }
                if (fileExt.localPath.GetFileExtNonePoint() == "zip_mm")
                {
                    iEsistMapNum++;
                }
                if (fileExtFormatType == FormatType.Video)
                {
                    iEsistVideoNum++;
                }
            }

            _imgNum = iEsistPicNum;
            _videoNum = iEsistVideoNum;
            _mindMapNum = iEsistMapNum;
        }

        private bool AjustPicture(string format)
        {
            string strFormat = format.ToLower();
            // Case-insensitive match against jpg, png, bmp, gif and jpeg only.
            return (strFormat == "jpg" || strFormat == "png" || strFormat == "bmp" || strFormat == "gif" || strFormat == "jpeg");
        }
        #endregion
    }

}
