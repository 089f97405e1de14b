/*
 * Shows a set of pictures with a large image viewer and a thumbnail gallery, and keeps one of them
 * current. Pictures come in through the constructor or SetViewModel; those already on disk are
 * shown at once and the rest are queued for a background download thread that moves each finished
 * file into the shown list. CurrentIndex is the shared cursor: button clicks, turn-page messages,
 * gallery clicks and Active all change it or the selection, and its change callback refreshes the
 * title, the push button and the view model's detail. Messenger subscriptions tell the view
 * whether it is the top teaching layer, which gates paging and the mark offset. When a push
 * message is attached, a timer polls the answer count every five seconds, and Dispose stops it.
 */
using AddinService.Attributes.Resource;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Enum.Business;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Interface.TeachCenter;
using AddinService.Model.BusinessModel;
using AddinService.Model.Resource;
using AddinService.Model.ResourcePlayer;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.CommonUIControl.PushManger;
using RalmeNix.Core;
using RalmeNix.GeneralFile.Model;
using RalmeNix.GeneralFile.Service;
using RalmeNix.GeneralFile.ViewModel.TeachCenter;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.PushResource;
using RalmeNix.JsonModel.PushResource.GetContentPutAnswer;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.LaunchMVVM.Utils;
using MelroRex.LaunchUtils;
using RalmeNix.Utils;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.GeneralFile.View.TeachCenter
{
    /// <summary>
    /// Interaction logic for PictureBrowserView.xaml
    /// </summary>
    [AddinService.Attributes.Resource.ResourceContract(TypeHot = HotType.TeacherMultimedia, TypeFile = FormatType.Album,UsageEnvironment = ResourceEnvironment.AutomaticTeaching)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.PNG, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.PNG, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.PicBig, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.弹出窗口)]
    [ResourceContract(TypeHot = HotType.FileAddthingsNolinkUrl, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.JustPicturePlayer)]
    public partial class PictureBrowserView : IResourceView, IWinFormHostable, IResourcePart, IResourcePush, IResourceTitleAction, IResourcePushVisible, IActive
    {
        #region Param

        /// <summary>
        /// Set only by SetViewModel. It supplies the picture list, the current picture, the
        /// resource key and the push data; the methods that use it return early or skip their work
        /// while it is null.
        /// </summary>
        private PictureBrowserViewModel _pictureBrowserViewModel;
        /// <summary>
        /// Fixed by LoaderPicturesToQueue as shown plus pending pictures. A download that fails
        /// does not lower it, so the page label keeps counting the failed picture.
        /// </summary>
        private int _totalSize; //图片总数

        /// <summary>
        /// Returns the view itself, so IsThisTopMost locks on this instance.
        /// </summary>
        private object SyncRoot
        {
            get { return this; }
        }

        /// <summary>
        /// Written by the top-layer message callback and read by TurnPage and InfoMarkOffset, which
        /// may run on different threads, so both accessors take the same lock.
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
                    _isThisTopMost = value;
                }
            }
        }

        public static readonly DependencyProperty ScallValueProperty =
            DependencyProperty.Register("ScallValue", typeof(string), typeof(PictureBrowserView), new PropertyMetadata(null));

        public string ScallValue
        {
            get { return (string)GetValue(ScallValueProperty); }
            set { SetValue(ScallValueProperty, value); }
        }

        /// <summary>
        /// Created by SetViewModel only when a push record is attached, and stopped and closed in
        /// Dispose.
        /// </summary>
        private System.Timers.Timer _timeAnswerCount;

        //图片画面改变事件响应
        public delegate void PictureChangedHandle(object sender, PictureInfo currentPicture);
        /// <summary>
        /// Raised by BindShowImage after the titles, page label and play buttons have been updated
        /// for the new picture.
        /// </summary>
        public event PictureChangedHandle OnPictureChanged;
        /// <summary>
        /// Index into _pictureInfos, not into the pending list. Setting a different value runs
        /// PagePicture through the change callback; setting the same value does nothing.
        /// </summary>
        public int CurrentIndex
        {
            get { return (int)GetValue(CurrentIndexPreperty); }
            set { SetValue(CurrentIndexPreperty, value);  }
        }

        public static readonly DependencyProperty CurrentIndexPreperty =
            DependencyProperty.Register("CurrentIndex", typeof(int), typeof(PictureBrowserView), new PropertyMetadata(0, new PropertyChangedCallback(CurrentIndexChangedCallback)));

        /// <summary>
        /// Ignores senders that are not this view, null values and values equal to the old one, so
        /// PagePicture runs once per real change.
        /// </summary>
        private static void CurrentIndexChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PictureBrowserView pictureBrowserView = obj as PictureBrowserView;
            if (pictureBrowserView == null)
            { return; }
            if (e.NewValue == null)
            {
                return;
            }
            if (object.Equals(e.NewValue, e.OldValue))
            {
                return;
            }
            pictureBrowserView.PagePicture();
        }



        /// <summary>
        /// 显示图片链表
        /// </summary>
        private readonly ObservableCollection<PictureInfo> _pictureInfos = new ObservableCollection<PictureInfo>();

        /// <summary>
        /// 待下载图片链表
        /// </summary>
        private readonly ObservableCollection<PictureInfo> _pictureInfosTemp = new ObservableCollection<PictureInfo>();

        /// <summary>
        /// Starts as true, so paging and mark offsets work until the first top-layer message says
        /// otherwise.
        /// </summary>
        private bool _isThisTopMost = true;

        /// <summary>
        /// Guards against a second download thread. Only UserControl_Loaded sets it, and only
        /// DownloadImage clears it, on the dispatcher, when the pending list is empty.
        /// </summary>
        private bool _isDownloading;

        #endregion

        #region Constructor

        /// <summary>
        /// This constructor loads no pictures; they arrive later through SetViewModel.
        /// </summary>
        public PictureBrowserView()
        {
            InitializeComponent();
            RegisterMsg();
        }


        /// <summary>
        /// Subscribes to messages first, then sorts the given pictures into shown and pending
        /// lists. The download itself waits for UserControl_Loaded.
        /// </summary>
        public PictureBrowserView(IEnumerable<PictureInfo> pictureInfoList)
        {
            InitializeComponent();
            RegisterMsg();
            LoaderPicturesToQueue(pictureInfoList);
        }

        #endregion

        #region   UserControl Event

        /// <summary>
        /// InitBind runs first so the gallery and viewer are bound before the download thread
        /// starts adding to _pictureInfos. The viewer is shown and the gallery hidden on every
        /// load.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitBind();
            if (_pictureInfosTemp.Count > 0 && !_isDownloading)
            {
                _isDownloading = true;
                // Downloads run on a plain thread because DownloadImage blocks on each file; its
                // list changes go back to the UI thread.
                Thread thread = new Thread(DownloadImage);
                thread.Start();
            }
            ImageViewer.Visibility = Visibility.Visible;
            BtnImageList.Visibility = Visibility.Visible;
            PictureList.Visibility = Visibility.Collapsed;

            //修改图库按钮显示状态
            int imageCount = 0;
            // Counts shown and pending pictures. With exactly one picture there is nothing to
            // browse, so the gallery button is hidden; with zero it stays visible.
            if (_pictureInfos != null)
            {
                imageCount += _pictureInfos.Count;
            }
            if (_pictureInfosTemp != null)
            {
                imageCount += _pictureInfosTemp.Count;
            }
            if (imageCount == 1)
            {
                BtnImageList.Visibility = Visibility.Collapsed;
            }

            //注册消息
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // These two messages are unregistered for this view and then registered again each
            // time it loads. The full-screen message from RegisterMsg is not touched here.
            messanger.UnRegister(AddinService.Message.TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
            messanger.Register<string>(AddinService.Message.TeachLayerMsg.MSG_TOPLAYERCHANGED, TeachTopLayerChangedCallback, this);
            messanger.UnRegister(AddinService.Message.TeachCenterBookMsg.MSG_LAYERTURNPAGE,this);
            messanger.Register<string>(AddinService.Message.TeachCenterBookMsg.MSG_LAYERTURNPAGE, TurnPage, this);
        }

        /// <summary>
        /// A change of selection in the gallery makes that item current, through BindShowImage.
        /// </summary>
        private void listPics_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BindShowImage(ListPics.SelectedItem as PictureInfo);
        }

        /// <summary>
        /// 刷新标记栏偏移量
        /// </summary>
        /// <param name="curIndex">True代表当前图片页码暨CurrentIndex False代表获取图片总数暨ListPics.Items.Count</param>
        private void InfoMarkOffset(bool curIndex = false)
        {
            // Only the top layer moves the mark bar. The offset is one screen width per page, so
            // with CurrentIndex 2 on a 1920-pixel work area, curIndex true sends 3840; with false
            // it uses the gallery item count instead.
            if (IsThisTopMost)
            {
                ITeachCenterService teachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                // Returns without error if the teach center service is not available.
                if (teachCenterService == null) { return; }
                teachCenterService.SetMarkHOffset((curIndex ? CurrentIndex : ListPics.Items.Count) * ScreenUtils.ScreenWorkPlace.Width);
            }
        }

        /// <summary>
        /// Looks up the digest checksum on the server. It returns null when the picture already has
        /// one, has no content ID, or is a works item, and also when the request fails or no file
        /// in the reply has the digest type.
        /// </summary>
        private string GetMd5Code(PictureInfo pic)
        {
            if (!string.IsNullOrEmpty(pic.Md5Code)
                || string.IsNullOrEmpty(pic.ContentID)
                || pic.HotType == HotType.Works)
            {
                return null;
            }

            GetContentInfoReq req = new GetContentInfoReq
            {
                contentId = pic.ContentID
            };
            // The sub content type is added to the request only when running an automatic course.
            if (ContextService.AddInDataCtx.RunType == RunType.AutomaticCourse)
            {
                req.subContentType = pic.SubContentType;
            }
            RalmeNix.JsonModel.ResourceOperate.getContentInfo.GetContentInfoResp resp;
            if (!BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<RalmeNix.JsonModel.ResourceOperate.getContentInfo.GetContentInfoReq, RalmeNix.JsonModel.ResourceOperate.getContentInfo.GetContentInfoResp>()
                .GetJsonData(req, out resp) || resp == null)
            {
                return null;
            }
            ContentFile contentFile = null;
            if (resp.content.fileList != null)
            {
                // The first non-null file whose type is the digest type wins; later matches are
                // ignored.
                foreach (ContentFile file in resp.content.fileList)
                {
                    if (file != null && file.type == FileTypeEnum.Digest.EnumToString())
                    {
                        contentFile = file;
                        break;
                    }
                }
            }
            if (contentFile != null)
            {
                return contentFile.fileMd5;
            }
            return null;
        }
        #endregion

        #region   Private

        /// <summary>
        /// 拉取远程文件
        /// </summary>
        private void DownloadImage()
        {
            // Works through the pending list from the front. The loop ends only because each pass
            // removes its picture, through DispatcherUtils.Invoke, whether or not the download
            // succeeded.
            while (_pictureInfosTemp.Count > 0)
            {
                PictureInfo pic = _pictureInfosTemp[0];
                // A checksum is fetched only when the picture has none and its attached resource
                // is not a works model; works items are downloaded with whatever checksum they
                // already carry.
                if (string.IsNullOrEmpty(pic.Md5Code))
                {
                    ResourceInfo resourceInfo = GetPicResource(pic);
                    if (resourceInfo == null)
                    {
                        pic.Md5Code = GetMd5Code(pic);
                    }
                    else if (resourceInfo.AddInfo == null
                            || resourceInfo.AddInfo.Reserve == null
                            || !(resourceInfo.AddInfo.Reserve is JsonModel.WorksLibrary.WorksModel))
                    {
                        pic.Md5Code = GetMd5Code(pic);
                    }
                }

                // Works packages get a fresh GUID for this argument and every other picture gets
                // "0"; the value goes as the last argument of DownFileSync.
                string noCheckSum = pic.HotType == HotType.Works && pic.SubContentType == SubContentTypeEnum.WorksPackage.EnumToString() ? Guid.NewGuid().ToString() : "0";

                // Encrypted pictures with a key are downloaded to PictureUri with "dcf" appended,
                // then unpacked with the content key into PictureUri itself. Other pictures are
                // downloaded straight to PictureUri.
                if (pic.EncryptStates == EncryptStateEnum.HasEncryption.EnumToString() && pic.ContentKey != null)
                {
                    string tmpFile = pic.PictureUri + "dcf";
                    IDownloadService downloadService = BusinessFactory.GetInstance().GetDownloadService();
                    string downUrl = ServerUriService.GetServerUriByRelativePathOrFileId(pic.RemoteUrl, null);
                    downloadService.DownFileSync(downUrl, tmpFile, pic.Md5Code, pic.ContentID, pic.SubContentType, noCheckSum);
                    
                    BusinessFactory.GetInstance()
                           .GetDrmService()
                           .DrmUnpackaged(tmpFile, pic.PictureUri, pic.ContentKey);
                }
                else
                {
                    IDownloadService downloadService = BusinessFactory.GetInstance().GetDownloadService();
                    string downUrl = ServerUriService.GetServerUriByRelativePathOrFileId(pic.RemoteUrl, null);
                    downloadService.DownFileSync(downUrl, pic.PictureUri, pic.Md5Code, pic.ContentID, pic.SubContentType, noCheckSum);
                }
                // List changes go to the UI thread because both collections are bound or read
                // there. A picture joins the shown list only if its file now exists; otherwise it
                // is dropped from both lists.
                DispatcherUtils.Invoke(() =>
                {
                    _pictureInfosTemp.Remove(pic);
                    if (FileUtils.Exists(pic.PictureUri))
                    {
                        _pictureInfos.Add(pic);
                    }
                });
            }
            // Once the queue is empty, the flag is cleared and the viewer's file list is rebuilt
            // to reflect what was actually downloaded.
            DispatcherUtils.Invoke(() => { _isDownloading = false; RefreshImageList(); });
        }
        /// <summary>
        /// 刷新图片链表
        /// </summary>
        private void RefreshImageList()
        {
            List<string> listUrl = new List<string>();
            if (CollectionUtils.IsNotEmpty(_pictureInfos))
            {
                foreach (PictureInfo picc in _pictureInfos)
                {
                    if (!string.IsNullOrEmpty(picc.PictureUri) && FileUtils.Exists(picc.PictureUri))
                    {
                        listUrl.Add(picc.PictureUri);
                    }
                    else
                    {
                        listUrl.Add(ServerUriService.GetServerUriByRelativePathOrFileId(picc.RemoteUrl, null));
                    }
                }
            }
            if (CollectionUtils.IsNotEmpty(_pictureInfosTemp))
            {
                foreach (PictureInfo picc in _pictureInfosTemp)
                {
                    if (!string.IsNullOrEmpty(picc.PictureUri) && FileUtils.Exists(picc.PictureUri))
                    {
                        listUrl.Add(picc.PictureUri);
                    }
                    else
                    {
                        listUrl.Add(ServerUriService.GetServerUriByRelativePathOrFileId(picc.RemoteUrl, null));
                    }
                }
            }
            // The viewer is updated with BeginInvoke, so the new list is applied after the current
            // dispatcher work, whichever thread called this.
            DispatcherUtils.BeginInvoke(() =>
            {
                ImageViewer.ImageFiles = listUrl.ToObservableCollection();
            });
        }


        /// <summary>
        /// 绑定列表
        /// </summary>
        private void InitBind()
        {
            // The gallery is bound to the live shown collection, so pictures added by the download
            // thread appear in it without rebinding.
            ListPics.DataContext = _pictureInfos;
            RefreshImageList();
        }

        /// <summary>
        /// 视频播放按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPlayVideo_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the resource attached to the selected picture as a plain file, and only in the
            // teach center environment; nothing happens with no selection or no attached resource.
            PictureInfo picInfo = ListPics.SelectedItem as PictureInfo;
            ResourceInfo matchResource = GetPicResource(picInfo);
            if (matchResource == null)
            {
                return;
            }

            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
            {
                ITeachCenterService iTeachCenterService =
                    CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                iTeachCenterService.LoadJustFile(matchResource, ResourceShowType.Normal, null,
                    ResourceJoint.NoMark, ResourceLevel.First);
            }
        }

        /// <summary>
        /// 导图播放按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPlayMindmap_OnClick(object sender, RoutedEventArgs e)
        {
            // Same as the video button, but opens the attached resource through LoadMedia.
            PictureInfo picInfo = ListPics.SelectedItem as PictureInfo;
            ResourceInfo matchResource = GetPicResource(picInfo);
            if (matchResource == null)
            {
                return;
            }

            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
            {
                ITeachCenterService iTeachCenterService =
                    CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                iTeachCenterService.LoadMedia(matchResource, ResourceShowType.Normal, null,
                    ResourceJoint.NoMark, ResourceLevel.First);
            }
        }
        /// <summary>
        /// 获取PictureInfo中的ResourceInfo
        /// </summary>
        /// <param name="pictureInfo"></param>
        /// <returns></returns>
        private ResourceInfo GetPicResource(PictureInfo pictureInfo)
        {
            // Unwraps two levels: the picture's ResouceInfo must be a ResourceInfo with AddInfo,
            // and the result is its AddInfo.Reserve when that too is a ResourceInfo. Any missing
            // level gives null.
            if (pictureInfo == null)
            {
                return null;
            }
            ResourceInfo pictureResource = pictureInfo.ResouceInfo as ResourceInfo;
            if (pictureResource == null || pictureResource.AddInfo == null)
            {
                return null;
            }
            return pictureResource.AddInfo.Reserve as ResourceInfo;
        }


        /// <summary>
        /// 显示图片
        /// </summary>
        /// <param name="pic"></param>
        private void BindShowImage(PictureInfo pic)
        {
            // Makes the given picture current: it marks the selection flags, sets CurrentIndex,
            // fills the titles and page label, picks the play button, raises OnPictureChanged and
            // updates the push button. Exceptions are logged and not rethrown.
            try
            {
                if (null == pic)
                    return;

                // Only one picture keeps IsSelected true. If the picture is not in the shown list,
                // every flag is cleared and the index falls back to 0.
                int selectedIndex = 0;
                foreach (PictureInfo picInfo in _pictureInfos)
                {
                    picInfo.IsSelected = picInfo.Equals(pic);
                    if (picInfo.IsSelected)
                    {
                        selectedIndex = _pictureInfos.IndexOf(pic);
                    }
                }
                CurrentIndex = selectedIndex;

                // A picture with no local file and no remote URL stops here, after CurrentIndex
                // has changed but before any title or button is updated.
                if (!File.Exists(pic.PictureUri))
                {
                    if (string.IsNullOrEmpty(pic.RemoteUrl))
                    {
                        return;
                    }
                }

                TbMediaTitle.Text = pic.PictureTitle;
                TbMediaTitle.ToolTip = pic.PictureTitle;

                //如果有副标题则显示
                if (!string.IsNullOrEmpty(pic.PicturnSecondTitle))
                {
                    TbSecondTitle.Text = pic.PicturnSecondTitle;
                    TbSecondTitle.ToolTip = pic.PicturnSecondTitle;
                }
                else
                {
                    TbSecondTitle.Text = string.Empty;
                    TbSecondTitle.ToolTip = string.Empty;
                }

                // The page label is 1-based over all pictures, pending included: selectedIndex 1
                // with _totalSize 5 shows "2/5". With one picture the page panel and creator name
                // are cleared.
                if (_totalSize > 1)
                {
                    SpPage.Visibility = Visibility.Visible;
                    string pageNo = (selectedIndex + 1) + "/" + _totalSize;
                    TbCreatorName.Text = pic.PictureCreatorName;
                    TbCreatorName.ToolTip = pic.PictureCreatorName;
                    TbPageNo.Text = pageNo;
                }
                else
                {
                    SpPage.Visibility = Visibility.Collapsed;
                    TbCreatorName.Text = string.Empty;
                    TbCreatorName.ToolTip = string.Empty;
                    TbPageNo.Text = string.Empty;
                }


                // Both play buttons are reset first, so at most one is visible, chosen by the
                // attached resource: a mind map by its hot type (018 sets it), a video by its file type.
                BtnPlayMindmap.Visibility = Visibility.Collapsed;
                BtnPlayVideo.Visibility = Visibility.Collapsed;

                // The check on the attached resource's type decides which of the two play buttons
                // shows.
                ResourceInfo picResource = GetPicResource(pic);
                if (picResource != null && picResource.TypeInfo != null)
                {
                    if (picResource.TypeInfo.TypeHot == HotType.MindMap)
                    {
                        BtnPlayMindmap.Visibility = Visibility.Visible;
                    }
                    else if (picResource.TypeInfo.TypeFile == FormatType.Video)
                    {
                        BtnPlayVideo.Visibility = Visibility.Visible;
                    }
                }

                if (OnPictureChanged != null)
                {
                    OnPictureChanged.Invoke(this, pic);
                }

                // Runs last, so the push button reflects the picture that was just shown.
                CheckPushVisible(pic);
            }
            catch (Exception ex)
            {

                Log.Write(Log.LogType.Error, ex.ToString(), "", "PictureBrowserControl.BindShowImage");
            }
        }
        /// <summary>
        /// 下一页
        /// </summary>
        private void MoveToNext()
        {
            // Paging needs at least two shown pictures. A negative index is reset to 0 without
            // moving further. Moving past the end wraps to the start: with 3 pictures, index 2
            // goes to 0.
            if (_pictureInfos.Count < 2)
            {
                return;
            }
            if (CurrentIndex < 0)
            {
                CurrentIndex = 0;
                return;
            }
            int pageNo = CurrentIndex;
            pageNo++;
            if (pageNo > _pictureInfos.Count - 1)
            {
                pageNo = 0;
            }
            CurrentIndex = pageNo;
        }

        /// <summary>
        /// 上一页
        /// </summary>
        private void MovePrevious()
        {
            // Mirror of MoveToNext: an index past the end is clamped to the last picture, and
            // moving back from 0 wraps to the last one, so with 3 pictures index 0 goes to 2.
            if (_pictureInfos.Count < 2)
            {
                return;
            }
            if (CurrentIndex > _pictureInfos.Count - 1)
            {
                CurrentIndex = _pictureInfos.Count - 1;
                return;
            }
            int pageNo = CurrentIndex;
            pageNo--;
            if (pageNo < 0)
            {
                pageNo = _pictureInfos.Count - 1;
            }
            CurrentIndex = pageNo;
        }

        /// <summary>
        /// 翻页消息处理
        /// </summary>
        /// <param name="pageNo"></param>
        private void TurnPage(String pageNo)
        {
            // Turn-page messages are ignored unless this view is the top layer. Only "-1" and "1"
            // are acted on, and the move runs on the UI thread because it sets a dependency
            // property.
            if (!IsThisTopMost)//图片不可见
            {
                return;
            }
            if (pageNo == "-1")
            {
                DispatcherUtils.Invoke(MovePrevious);
            }
            else if (pageNo == "1")
            {
                DispatcherUtils.Invoke(MoveToNext);
            }
        }

        /// <summary>
        /// 获取当前资源标识
        /// </summary>
        /// <returns></returns>
        public string GetResourceKey()
        {
            // The key is the view model resource's ExtendKey, or empty when there is no view model
            // or resource, so then no top-layer key can match.
            if (this._pictureBrowserViewModel == null
                || this._pictureBrowserViewModel.ResourceInfo == null)
            {
                return string.Empty;
            }
            return this._pictureBrowserViewModel.ResourceInfo.ExtendKey;
        }

        #endregion

        #region Funcation

        /// <summary>
        /// 判断最项图片资源是否是本实体
        /// </summary>
        /// <param name="topLayerKey"></param>
        private void TeachTopLayerChangedCallback(string topLayerKey)
        {
            // An empty key means no layer is on top, so this view is not top either; otherwise it
            // is top only when the key equals its own resource key.
            if (string.IsNullOrEmpty(topLayerKey))
            {
                IsThisTopMost = false;
            }
            else
            {
                IsThisTopMost = topLayerKey == GetResourceKey();
            }
        }

        /// <summary>
        /// Empties both lists and detaches the gallery source and its selection handler; message
        /// subscriptions and the timer are left to Dispose.
        /// </summary>
        public void Clear()
        {
            _pictureInfos.Clear();
            _pictureInfosTemp.Clear();
            ListPics.ItemsSource = null;
            ListPics.SelectionChanged -= listPics_SelectionChanged;
        }
        /// <summary>
        /// 判断链表中是否包含某元素
        /// </summary>
        /// <param name="pictureUri"></param>
        /// <returns></returns>
        public bool IsContain(string pictureUri)
        {
            // Compares by exact PictureUri, and looks only at shown pictures, not pending ones.
            List<PictureInfo> picInfos = _pictureInfos.Where(c => c.PictureUri.Equals(pictureUri)).ToList();
            return picInfos.Count > 0;
        }

        /// <summary>
        /// 设置选中图片
        /// </summary>
        /// <param name="pictureUri"></param>
        public void SetPictureSelected(string pictureUri)
        {
            // Selects by path. When no shown picture matches, every flag is cleared and index 0 is
            // used.
            int selectedIndex = 0;
            foreach (PictureInfo picInfo in _pictureInfos)
            {
                picInfo.IsSelected = picInfo.PictureUri.Equals(pictureUri);
                if (picInfo.IsSelected)
                {
                    selectedIndex = _pictureInfos.IndexOf(picInfo);
                }
            }
            // When the index changes, the change callback already runs PagePicture, which also
            // calls GetDetail, so the detail can be requested twice for one selection.
            CurrentIndex = selectedIndex;

            _pictureBrowserViewModel.GetDetail(selectedIndex);

            // Scrolls the gallery to the current item, as long as the gallery has any items.
            if (ListPics.Items.Count > 0)
            {
                ListPics.ScrollIntoView(ListPics.Items[CurrentIndex]);
            }
        }

        private void BtnImageList_OnClick(object sender, RoutedEventArgs e)
        {
            // Switches to the gallery, then moves the mark bar by the gallery item count.
            ChangePictureVisibility(Visibility.Collapsed);
            InfoMarkOffset();
        }

        private void BtnPreview_OnClick(object sender, RoutedEventArgs e)
        {
            MovePrevious();
        }

        private void BtnNext_OnClick(object sender, RoutedEventArgs e)
        {
            MoveToNext();
        }

        /// <summary>
        /// Picking from the gallery shows that picture, moves the mark bar to its page, and
        /// switches back to the single-picture view.
        /// </summary>
        private void UIElement_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            BindShowImage(ListPics.SelectedItem as PictureInfo);
            InfoMarkOffset(true);
            ChangePictureVisibility(Visibility.Visible);
        }

        /// <summary>
        /// Set by the host; PagePicture invokes it with the current picture's title.
        /// </summary>
        public Action<string> UpdateTitleAction { get; set; }

        /// <summary>
        /// Decides whether the host shows the push button. Works pictures never show it; other
        /// pictures show it only when the pad push service accepts their file extension and size in
        /// bytes.
        /// </summary>
        private void CheckPushVisible(PictureInfo pictureInfo)
        {
            if (_pictureBrowserViewModel == null)
                return;
            if (pictureInfo.HotType == HotType.Works)
            {
                OnUpdateVisibilityAction(Visibility.Collapsed);
            }
            else
            {
                string format = FileUtils.GetFileExtNonePoint(pictureInfo.PictureUri);
                FileInfo file = new FileInfo(pictureInfo.PictureUri);
                long size = file.Length;
                PushSupport result = BusinessFactory.GetInstance().GetPushResourceService().IsPadSupportFormat(format, size);
                OnUpdateVisibilityAction(result == PushSupport.Ok ? Visibility.Visible : Visibility.Collapsed);
            }
        }

        #endregion

        #region   Public
        /// <summary>
        /// 刷新友展图片链表
        /// </summary>
        /// <param name="pictureList"></param>
        private void LoaderPicturesToQueue(IEnumerable<PictureInfo> pictureList)
        {
            // A null list is logged and leaves both lists untouched. Otherwise the shown list is
            // rebuilt but the pending list is only added to.
            if (pictureList == null)
            {
                Log.Write(Log.LogType.Error, "PictureBrowserControl.LoaderPicturesToQueue pictureList is Null");
                return;
            }
            _pictureInfos.Clear();
            foreach (PictureInfo flux in pictureList)
            {
                // A picture counts as present only when its file exists and is larger than zero
                // bytes; empty or missing files are queued for download.
                if (File.Exists(flux.PictureUri) && FileUtils.GetFileSize(flux.PictureUri) > 0)
                {
                    _pictureInfos.Add(flux);
                }
                else
                {
                    _pictureInfosTemp.Add(flux);
                }
            }

            // For example, three local files and two missing ones give _totalSize 5 and five
            // pending downloads' worth of page labels.
            _totalSize = _pictureInfos.Count + _pictureInfosTemp.Count;
        }

        /// <summary>
        /// 刷新图片显示
        /// </summary>
        private void PagePicture()
        {
            // Runs when CurrentIndex changes. An index outside the shown list does nothing, which
            // covers the time when pictures are still downloading.
            if (CurrentIndex < 0 || CurrentIndex >= _pictureInfos.Count)
            {
                return;
            }

            // The title is reported to the host, the gallery scrolls to the item, the push button
            // is refreshed, and the view model is asked for this picture's detail.
            PictureInfo flux = _pictureInfos[CurrentIndex];
            if (_pictureInfos != null && _pictureInfos.Count > 0)
            {
                if (UpdateTitleAction != null)
                {
                    UpdateTitleAction.Invoke(flux.PictureTitle);
                }
            }
            if (ListPics.Items.Count > 0)
            {
                ListPics.ScrollIntoView(ListPics.Items[CurrentIndex]);
            }

            CheckPushVisible(flux);

            _pictureBrowserViewModel.GetDetail(CurrentIndex);
        }

        /// <summary>
        /// 切换图片与图库列表的显示
        /// </summary>
        /// <param name="visibility"></param>
        private void ChangePictureVisibility(Visibility visibility)
        {
            // Visible shows the single-picture view with its title, page panel and gallery button;
            // Collapsed hides those and shows the gallery list and its name instead. The host's
            // visibility action gets the same value.
            BtnImageList.Visibility = visibility;
            TbMediaTitle.Visibility = visibility;
            SpPage.Visibility = visibility;
            PictureList.Visibility = visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            TbListName.Visibility = visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            OnUpdateVisibilityAction(visibility);
        }

        #endregion

        #region   IWinFormHostableView

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            //反注册
            UnRegisterMsg();
            //清理
            ImageViewer.Dispose();
            // The timer is disabled before it is closed, so it raises no further answer-count
            // refresh after the view is gone.
            if (_timeAnswerCount != null)
            {
                _timeAnswerCount.Enabled = false;
                _timeAnswerCount.Close();
            }
        }

        /// <summary>
        /// Always false.
        /// </summary>
        public bool IsWinFormHostable()
        {
            return false;
        }

        /// <summary>
        /// The view model becomes the data context. A push record turns on answer-count polling,
        /// and then the view model's pictures are loaded and its current picture is selected.
        /// </summary>
        public void SetViewModel(object viewModel)
        {
            this._pictureBrowserViewModel = viewModel as PictureBrowserViewModel;
            DataContext = this._pictureBrowserViewModel;


            if (this._pictureBrowserViewModel != null)
            {
                if (this._pictureBrowserViewModel.oPutInfo != null)
                {
                    // The answer button is shown and its count loaded at once only when the push
                    // record is an XMPP push message.
                    if (this._pictureBrowserViewModel.oPutInfo != null && this._pictureBrowserViewModel.oPutInfo.GetType() == typeof(AddinService.Model.Xmpp.PushResourceMessage))
                    {
                        BtnAnswer.Visibility = Visibility.Visible;
                        DispatcherUtils.Invoke(LoadAnswerCount);
                    }

                    // The timer is created once, whenever a push record exists, even when the
                    // answer button stays hidden. It fires every 5 * 1000 = 5000 ms until Dispose.
                    if (_timeAnswerCount == null)
                    {
                        _timeAnswerCount = new System.Timers.Timer(5 * 1000);
                        _timeAnswerCount.Elapsed += (sender, args) =>
                        {
                            // Events from any timer other than the current one are ignored; the
                            // count is reloaded on the UI thread.
                            if (sender != _timeAnswerCount)
                            {
                                return;
                            }                        
                            DispatcherUtils.Invoke(LoadAnswerCount);
                        };
                        _timeAnswerCount.AutoReset = true;
                        _timeAnswerCount.Enabled = true;
                    }
                }


                // Loading and selecting happen here after the data context is set, because
                // SetPictureSelected calls GetDetail on the view model.
                LoaderPicturesToQueue(_pictureBrowserViewModel.PictureInfos);
                SetPictureSelected(this._pictureBrowserViewModel.CurrentPicUri);
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        #endregion

        /// <summary>
        /// Returns the first picture whose IsSelected flag is set by BindShowImage or
        /// SetPictureSelected, or null when none is.
        /// </summary>
        private PictureInfo GetSelectedPicture()
        {
            foreach (PictureInfo picInfo in _pictureInfos)
            {
                if (picInfo.IsSelected)
                {
                    return picInfo;
                }
            }
            return null;
        }




        private void BtnAnswer_OnClick(object sender, RoutedEventArgs e)
        {
            // The format is the selected picture's extension without the dot, or empty when
            // nothing is selected.
            string imgFormat = string.Empty;
            var curPic = GetSelectedPicture();
            if (curPic != null)
            {
                imgFormat = FileUtils.GetFileExtNonePoint(curPic.PictureUri);
            }
            ContentPutInfo info = new ContentPutInfo
            {
                putId = _pictureBrowserViewModel.oPutInfo.putId,
                format = imgFormat,
                IsFromPushList = _pictureBrowserViewModel.IsFromPushList,
            };



            // Opens the answer view in the teach center, described by the Answer hot type and
            // carrying the push ID and format.
            ITeachCenterService iTeachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
            ResourceMetaType resource = new ResourceMetaType
            {
                TypeHot = HotType.Answer,
                ShowType = ResourceShowType.Normal,
            };
            iTeachCenterService.LoadMedia(resource, info, ResourceJoint.NoMark, ResourceLevel.First);
        }

        private void LoadAnswerCount()
        {
            // Needs a view model, a push record and a non-empty push ID; it returns quietly
            // without any of them.
            if (this._pictureBrowserViewModel == null||this._pictureBrowserViewModel.oPutInfo == null || string.IsNullOrEmpty(this._pictureBrowserViewModel.oPutInfo.putId))
            {
                return;
            }

            GetContentPutAnswerReq getContentPutAnswerReq = new GetContentPutAnswerReq()
            {
                putId = this._pictureBrowserViewModel.oPutInfo.putId
            };

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetContentPutAnswerReq, GetContentPutAnswerResp>().
                GetJsonData(getContentPutAnswerReq, (isSuccess, rsp, exception) =>
                  {
                      // On failure a server error code is logged with its message; otherwise any
                      // exception is logged. The button text is left unchanged either way.
                      if (!isSuccess)
                      {
                          if (rsp != null && rsp.serverResult.resultCode != 0)
                          {
                              Log.Write(Log.LogType.Error, "GetContentPutAnswer error", rsp.serverResult.resultMessage);
                          }
                          else
                          {
                              if (exception != null)
                              {
                                  Log.Write(Log.LogType.Error, LanguageFactory.LanguageKeys.GlobalLanguage_Abnormal, "GetContentPutAnswer error", exception.ToString());
                              }
                          }
                          return;
                      }

                      // The label is the localized text followed by the count in brackets, so 7
                      // submissions gives the text with "(7)" appended.
                      var submit = rsp.submitNum;//回答数量
                      var tempString = LanguageFactory.LanguageKeys.GlobalLanguage_ViewAnswerInfo;
                      tempString += "({0})";

                      DispatcherUtils.Invoke(() => { BtnAnswer.Content = string.Format(tempString, submit); });
                  });
        }

        /// <summary>
        /// Takes one of three paths: a works resource attached to the selected picture, the
        /// selected picture itself, or, with nothing selected, the resource passed in.
        /// </summary>
        public void Push(ResourceInfo resourceInfo, bool needGroup)
        {
            PictureInfo picInfo = ListPics.SelectedItem as PictureInfo;
            ResourceInfo matchResource = GetPicResource(picInfo);
            if (matchResource != null && matchResource.AddInfo != null && matchResource.AddInfo.Reserve != null && matchResource.AddInfo.Reserve is RalmeNix.JsonModel.WorksLibrary.WorksModel)
            {
                var win = Window.GetWindow(this);
                // A single work is pushed through the player's push service; other works go
                // through a new PushService with the add-in context.
                if (matchResource.TypeInfo.TypeHot == HotType.SingleWork)
                {
                    PlayerFactory.GetResourcePushService().PushResource(matchResource, win, needGroup);
                }
                else
                {
                    PushService pushService = new PushService();
                    pushService.PushResource(matchResource
                   , ContextService.AddInDataCtx, win, needGroup);
                }
            }
            else
            {
                if (picInfo != null)
                {
                    // The selected picture is wrapped in a new picture resource. Its local URI
                    // comes from the view model's outdated course record and may be null;
                    // encryption data carries over the picture's content key.
                    ResourceInfo imgRes = new ResourceInfo()
                    {
                        Id = picInfo.ContentID,
                        No = picInfo.ContentNo,
                        TypeInfo = new ResourceTypeInfo() { FileExtension = FileUtils.GetFileExtNonePoint(picInfo.PictureUri), TypeHot = HotType.TeacherMultimedia, TypeFile = FormatType.Picture },//就一张图片不能作为文件夹类资源进行推送，
                        Title = picInfo.PictureTitle,
                        EncryptInfo = new ResourceEncryptInfo() { ContentKey = picInfo.ContentKey, EncryptState = ResourceEncryptStatus.GetNotDecryption() },
                        UriInfo = new ResourceUriInfo() { IsStream = false, Uri = _pictureBrowserViewModel.OutdatedCourseRecord?.filePath }
                    };
                    // The remote URI comes from the wrapped resource's URI when there is one;
                    // otherwise from the passed-in resource, but only when no local URI was set.
                    if (picInfo.ResouceInfo != null && picInfo.ResouceInfo is ResourceInfo)
                    {
                        var wrappedResource = picInfo.ResouceInfo as ResourceInfo;
                        //友展
                        imgRes.UriInfo.RemoteUri = wrappedResource.UriInfo.Uri;
                    }
                    else if (string.IsNullOrEmpty(imgRes.UriInfo.Uri) && resourceInfo != null && resourceInfo.UriInfo != null)//正常课件推送
                    {
                        imgRes.UriInfo.RemoteUri = resourceInfo.UriInfo.RemoteUri;
                    }
                    PushService pushService = new PushService();
                    var win = Window.GetWindow(this);
                    pushService.PushResource(imgRes
                   , ContextService.AddInDataCtx, win, needGroup);

                }
                else
                {
                    // With no selected picture, the passed-in resource is pushed as is, using its
                    // owner as the window.
                    PushService pushService = new PushService();
                    pushService.PushResource(resourceInfo
                   , ContextService.AddInDataCtx, resourceInfo.Owner, needGroup);
                }
            }
        }

        // 修改授课面板的可见性
        public Action<Visibility> UpdateVisibilityAction
        {
            get;
            set;
        }

        /// <summary>
        /// Does nothing when the host has not set UpdateVisibilityAction.
        /// </summary>
        private void OnUpdateVisibilityAction(Visibility visibility)
        {
            if (UpdateVisibilityAction != null)
            {
                UpdateVisibilityAction.Invoke(visibility);
            }
        }

        /// <summary>
        /// Called by both constructors. The top-layer and turn-page messages are subscribed again
        /// on each load; the full-screen message is subscribed only here.
        /// </summary>
        private void RegisterMsg()
        {
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.Register<object>(AddinService.Message.ResourcePlayerMsg.MSG_RESOURCEFULLSCREEN, ResourceFullScreen, this);
            messanger.Register<string>(AddinService.Message.TeachLayerMsg.MSG_TOPLAYERCHANGED, TeachTopLayerChangedCallback, this);
            messanger.Register<string>(AddinService.Message.TeachCenterBookMsg.MSG_LAYERTURNPAGE, TurnPage, this);
        }

        /// <summary>
        /// Removes all three subscriptions for this view; Dispose calls it.
        /// </summary>
        private void UnRegisterMsg()
        {
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(AddinService.Message.ResourcePlayerMsg.MSG_RESOURCEFULLSCREEN, this);
            messanger.UnRegister(AddinService.Message.TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
            messanger.UnRegister(AddinService.Message.TeachCenterBookMsg.MSG_LAYERTURNPAGE, this);
        }

        /// <summary>
        /// The title bar hides only when the message carries a panel that is full screen; any other
        /// value shows it.
        /// </summary>
        private void ResourceFullScreen(object resourcPanel)
        {
            var panelView = resourcPanel as AddinService.Interface.Resource.Panel.IResourcePanelView;
            if (panelView != null && panelView.IsFullScreen)
            {
                BdTitle.Visibility = Visibility.Collapsed;
            }
            else
            {
                BdTitle.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Only a list of ResourceInfo is handled. The first selected entry is matched to a shown
        /// picture by content ID, and that picture is made current; no match, or any other kind of
        /// value, changes nothing.
        /// </summary>
        public void Active(object reserve)
        {
            if (reserve == null)
            {
                return;
            }

            if (reserve is List<ResourceInfo>)
            {
                List<ResourceInfo> pushInfoLists = reserve as List<ResourceInfo>;
                ResourceInfo picSelected = pushInfoLists.FirstOrDefault(r => r.IsSelected);
                if (picSelected == null)
                {
                    return;
                }
                PictureInfo pic = _pictureInfos.FirstOrDefault(p => !string.IsNullOrEmpty(p.ContentID) && p.ContentID == picSelected.Id);
                if (pic == null)
                {
                    return;
                }

                BindShowImage(pic);
            }
        }
    }
}
