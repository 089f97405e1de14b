/*
 * Backs a works-evaluation panel that shows one selected work with its attachment preview, its
 * likes and its paged comments, alongside a thumbnail strip (TempPictureLsit, sized by
 * limitShowCount) that slides over the full list of loaded works (PictureLsit). SetResourceInfo
 * copies the query parameters from the hosting resource, and it has to run before InitializeData.
 * InitializeData then loads either a single work (detail view) or one server page of works (list
 * view) on a worker thread and applies the results on the UI thread. Assigning
 * CurrentSelectPicture drives most of the rest: it sets the edit button, resolves and downloads
 * the snapshot, and rebuilds the attachment viewer. PageIndexList and minPageIndex record which
 * server pages are merged, so BtnNextPic and BtnPrePic fetch each neighbouring page once and can
 * turn a list position into an overall work number.
 */
namespace RalmeNix.WorksLibrary.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using AddinService.Attributes.Resource;
    using AddinService.Enum.Resource;
    using AddinService.Enum.ResourceFlow;
    using AddinService.Enum.ResourcePlayer;
    using AddinService.EventHandler.Resource;
    using AddinService.Interface.Resource.Other;
    using AddinService.Interface.Resource.Panel;
    using AddinService.Interface.ResourcePlayer.Base;
    using AddinService.Interface.ResourcePlayer.Component.Panel;
    using AddinService.Interface.TeachCenter;
    using AddinService.Message;
    using AddinService.Model.Pagination;
    using AddinService.Model.Resource;
    using AddinService.Model.WorksLibrary;
    using RalmeNix.Core;
    using RalmeNix.Core.Interface.Message;
    using RalmeNix.JsonModel.Enum;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;
    using RalmeNix.JsonModel.PrepareLesson;
    using RalmeNix.JsonModel.WorksLibrary;
    using RalmeNix.JsonModel.WorksLibrary.deleteClassPicture;
    using RalmeNix.JsonModel.WorksLibrary.Evaluate;
    using RalmeNix.JsonModel.WorksLibrary.getPicAndCatalog;
    using RalmeNix.JsonModel.WorksLibrary.privateSubmitPic;
    using RalmeNix.JsonModel.WorksLibrary.removePictureFromClassCatalog;
    using RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog;
    using RalmeNix.LaunchMVVM.Command;
    using RalmeNix.LaunchMVVM.Model;
    using RalmeNix.LaunchMVVM.Utils;
    using RalmeNix.LaunchMVVM.ViewModel;
    using RalmeNix.WorksLibrary.Helper;
    using MelroRex.LaunchUtils;
    using RalmeNix.WorksLibrary.Language;
    using RalmeNix.WorksLibrary.Service;
    using RalmeNix.CommonUIControl.PushManger;
    using RalmeNix.BusinessCommon;
    using RalmeNix.BusinessCommon.ConstValue;
    using RalmeNix.BusinessCommon.MsgBoxService;
    using RalmeNix.UIResources.Enums;
    using RalmeNix.UIResources.Controls;
    using AddinService.Interface.BusinessFramework;
    using static AddinService.Interface.CoreService;
    using AddinService.Interface.BusinessCommon;
    using System.Collections.ObjectModel;
    using static MelroRex.LaunchUtils.StringUtils;
    using ServerConfig = RalmeNix.BusinessCommon.ServerConfig;

    /// <summary>
    /// 资源管理器组件签约
    /// </summary>
    [ResourceContract(TypeHot = HotType.ResourceManager, UsageEnvironment = ResourceEnvironment.Teacher, ShowType = ResourceShowType.UserControl)]
    [ResourceContract(TypeHot = HotType.ResourceManager, UsageEnvironment = ResourceEnvironment.VNC, ShowType = ResourceShowType.UserControl)]
    public class WorksEvaluateViewModel : ViewModelBase, IResourceViewModel, IResourcePart, IDisposable, IResourceClose
    {
        /// <summary>
        /// Starts Collapsed and is recomputed by the CurrentSelectPicture setter on every
        /// assignment; IconOnMouseDoubleClick reads it to decide whether the opened viewer may
        /// edit.
        /// </summary>
        private Visibility _editButtonVisibility = Visibility.Collapsed;
        private Visibility _ControlVisibility = Visibility.Visible;
        /// <summary>
        /// SetResourceInfo collapses this when the DisabledLikeComment config value is "0" or when
        /// the work is flagged IsNotMySelf.
        /// </summary>
        private Visibility _commentVisibility = Visibility.Visible;
        /// <summary>
        /// Collapsed by SetResourceInfo when IsNotMySelf is "1"; the CurrentSelectPicture setter
        /// shows the edit button only while this is Collapsed.
        /// </summary>
        private Visibility _btnVisibility = Visibility.Visible;

        /// <summary>
        /// 获取图片组织结构中首个图片列表pageindex
        /// </summary>
        private int minPageIndex = int.MaxValue;

        /// <summary>
        /// Server page numbers already merged into PictureLsit. BtnNextPic and BtnPrePic step
        /// _pageIndex past entries found here so the same page is not appended twice. minPageIndex
        /// above starts at int.MaxValue, so the first loaded page always replaces it; it then holds
        /// the lowest page merged, which is the page PictureLsit begins with.
        /// </summary>
        ObservableCollection<int> PageIndexList = new ObservableCollection<int>();
        /// <summary>
        /// 限制缩略图显示最大数量
        /// </summary>
        private int limitShowCount = 4;

        /// <summary>
        /// Read by currentSelectPictureChanged together with CurrentPictureIndex to decide whether
        /// the displayed work number is recomputed; that method sets it back to true after each
        /// selection.
        /// </summary>
        private bool flag = true;

        #region 编辑完成后时间预览改变 宽度和高度
        /// <summary>
        /// Preview width for the view, starting at 756; the setter raises a change on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        private double _width = 756;
        public double WidthProperty
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
                RaisePropertyChanged("WidthProperty");
            }
        }

        /// <summary>
        /// Preview height for the view, starting at 500; it is paired with WidthProperty and raises
        /// its own change notification.
        /// </summary>
        private double _height = 500;

        public double HeightProperty
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
                RaisePropertyChanged("HeightProperty");
            }
        }
        #endregion

        /// <summary>
        /// Resolved once when the view model is built. OpenVideoFile, OpenResource and OpenMadMap
        /// open works through it when it is present and fall back to PlayerFactory dialogs when it
        /// is null.
        /// </summary>
        private ITeachCenterService teacherService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
        private Visibility nextBtnVisible = Visibility.Collapsed;

        /// <summary>
        /// Sets the initial UI state before SetResourceInfo supplies any query data.
        /// </summary>
        public WorksEvaluateViewModel()
        {
         
            // Teacher mode requires the Teacher environment and that IsAnweModel is off; a VNC
            // context is never teacher mode.
            IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher && !ContextService.AddInDataCtx.IsAnweModel;
            LoadingVisibility = Visibility.Collapsed;
            // "0" is the value currentSelectPictureChanged tests for to recompute the displayed
            // work number on the first selection.
            CurrentPictureIndex = "0";
            LikeClickCount = "0";
            // The backing field is written directly, so no change notification goes out until data
            // arrives; -1 leaves no thumbnail selected.
            _pictureListSelectIndex = -1;
        }

        public bool IsTeacherMode { get; set; }

        private List<string> _resourceType;
        /// <summary>
        /// The list request does not read this property: GetPicAndCatalogReq takes the private
        /// resourceType string that SetResourceInfo fills from ResxTypes.
        /// </summary>
        public List<string> ResourceType
        {
            get { return _resourceType; }
            set { _resourceType = value; }
        }

        private ObservableCollection<PictureInfo> _pictureList;


       
        /// <summary>
        /// Computed from _viewType on each read, and this class raises no change notification for
        /// it. In the detail view the thumbnail strip is hidden because only one work is loaded.
        /// </summary>
        public Visibility PicListVisibility
        {
            get
            {
                if (_viewType == ViewTypeDetail)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// 缩略图集合
        /// </summary>
        public ObservableCollection<PictureInfo> PictureLsit
        {
            get
            {
                // Lazily created so bindings and the paging code can call Clear, Add and Insert
                // without a null check.
                return _pictureList ?? (_pictureList = new ObservableCollection<PictureInfo>());
            }
            set
            {
                // getInitializeData and the paging methods change the existing collection in
                // place. This setter's TotalNum update and its queued snapshot download pass run
                // only when a whole new collection is assigned.
                _pictureList = value;
                if (value != null)
                {
                    TotalNum = _pictureList.Count;
                }
                // Downloads are queued with BeginInvoke, so the setter returns and raises its
                // change notification before any snapshot file is fetched.
                DispatcherUtils.BeginInvoke(() =>
                {
                    DownPicsUrl(_pictureList);
                });
                RaisePropertyChanged("PictureLsit");
            }
        }

        /// <summary>
        /// 下发原始图地址
        /// </summary>
        /// <param name="pictures"></param>
        private void DownPicsUrl(ObservableCollection<PictureInfo> pictures)
        { 
            // A null or empty list returns at once; nothing is downloaded.
            if (_pictureList == null || _pictureList.Count < 1)
                return;
            foreach (PictureInfo pictureInfo in pictures)
            {
                // Each snapshot's relative path or file id is turned into a full server URI, and
                // the URI's file name becomes the name of the local cache file.
                string snapPath = ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(pictureInfo.snapshotUrl);
                string fileNameNoneExt = FileUtils.GetFileNameNoneExt(snapPath);
                string ext = FileUtils.GetFileExt(snapPath);
                // A non-empty name from GetNoRepeatNameByUrl replaces the URI's own base name
                // while the extension is kept, so the cache file name can differ from the URI's.
                String repeatName = CommonHelper.GetNoRepeatNameByUrl(snapPath);//获取相同快照的地址
                if (!String.IsNullOrEmpty(repeatName))
                {
                    fileNameNoneExt = repeatName;
                }
                // Snapshots are cached under DATA_PATH in a Works folder; the existence check
                // below skips a download when the file is already there.
                string locPath = SystemConstValue.DATA_PATH + @"\Works\" + fileNameNoneExt + ext;
                if (!FileUtils.Exists(locPath))
                {
                    // The download is started on the UI thread, and onDownloadComplete receives
                    // the local path once it finishes.
                    DispatcherUtils.Invoke(() =>
                    {
                        BusinessFactory.GetInstance().GetDownloadService().DownFileAttachTag(snapPath, locPath, locPath, new Action<object, bool, string, object>(onDownloadComplete));
                    });
                }
            }
        }
        /// <summary>
        /// 缩略图显示集合
        /// </summary>
        private ObservableCollection<PictureInfo> _tempPictureList;

        /// <summary>
        /// The visible thumbnail window: a run of consecutive entries from PictureLsit.
        /// getInitializeData, BtnNextPic, BtnPrePic and DelPicInfo shift it.
        /// </summary>
        public ObservableCollection<PictureInfo> TempPictureLsit
        {
            get
            {
                return _tempPictureList ?? (_tempPictureList = new ObservableCollection<PictureInfo>());
            }
            set
            {
                _tempPictureList = value;
                RaisePropertyChanged("TempPictureLsit");
            }
        }

        /// <summary>
        /// 缩略图更多按钮是否可用
        /// </summary>
        public Visibility NextBtnVisible
        {
            // Set both by the TotalNum setter and by getInitializeData after a page is laid out;
            // whichever runs last decides what the view shows.
            get { return nextBtnVisible; }
            set
            {
                nextBtnVisible = value;
                RaisePropertyChanged("NextBtnVisible");
            }
        }

        #region 作品的评论
        /// <summary>
        /// 评论数量
        /// </summary>
        private string _CommentCount = "0";
        /// <summary>
        /// Kept as a string and filled from the server's totalComments, not from CommentList.Count,
        /// so it counts comments on pages not yet loaded.
        /// </summary>
        public string CommentCount
        {
            get
            {
                return _CommentCount;
            }
            set
            {
                _CommentCount = value;
                RaisePropertyChanged("CommentCount");
            }
        }

        /// <summary>
        /// 评论集合
        /// </summary>
        private ObservableCollection<commentInfo> _commentList;

        /// <summary>
        /// Lazily created; the comment callbacks assign it to itself to raise a change notification
        /// after they append items.
        /// </summary>
        public ObservableCollection<commentInfo> CommentList
        {
            get
            {
                return _commentList ?? (_commentList = new ObservableCollection<commentInfo>());
            }
            set
            {
                _commentList = value;
                RaisePropertyChanged("CommentList");
            }
        }

        private ICommand _deleteCommentCommand;

        /// <summary>
        /// 删除评论
        /// </summary>
        public ICommand DeleteCommentCommand
        {
            get
            {
                // The command parameter can be a commentInfo or a bare comment id string;
                // DeleteCommentCommandExcule accepts both.
                return _deleteCommentCommand ?? (_deleteCommentCommand = new RelayCommand<Object>(DeleteCommentCommandExcule));
            }
        }

        /// <summary>
        /// 删除评论执行
        /// </summary>
        /// <param name="obj"></param>
        private void DeleteCommentCommandExcule(Object obj)
        {
            // Touch-style prompts are used only in the Teacher environment; every other
            // environment gets the non-touch style.
            ShowModes showModes = ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher ? ShowModes.Touch : ShowModes.NoTouch;
            MsgResult result = MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_ConfirmDeleteReply"), MsgButton.OkCancel,
                                    Language.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),showModes);
            // Only Cancel aborts; any other button result carries on to the delete request.
            if (result == MsgResult.Cancel)
            {
                return;
            }
            else if (obj is commentInfo)
            {
                // A parameter that is neither a commentInfo nor a string does nothing after the
                // user has confirmed.
                commentInfo comment = obj as commentInfo;
                if (comment != null)
                {
                    OptionComments(false, comment.commentId);
                }
            }
            else if (obj is string)
            {
                var commentId = obj as string;
                if (commentId != null)
                {
                    OptionComments(false, commentId);
                }
            }
        }

        private ICommand _submitCommentCommand;

        /// <summary>
        /// 发表评论
        /// </summary>
        public ICommand GlobalLanguage_SendCommand
        {
            get
            {
                // The command has no CanExecute, so an empty comment is filtered out inside the
                // handler instead.
                return _submitCommentCommand ?? (_submitCommentCommand = new RelayCommand(GlobalLanguage_SendCommandExcule));
            }
        }

        /// <summary>
        /// 发表我的评论执行
        /// </summary>
        private void GlobalLanguage_SendCommandExcule()
        {
            // A null or empty comment is not sent; text made only of whitespace is sent.
            if (string.IsNullOrEmpty(MyselefComments))
            {
                return;
            }
            OptionComments();
        }

        /// <summary>
        /// 操作评论
        /// </summary>
        /// <param name="isAdd"></param>
        /// <param name="deleteCommentId"></param>
        private void OptionComments(bool isAdd = true, string deleteCommentId = "")
        {
            // The overlay shown here is hidden again in OptionCommentsCallBack, whether the
            // request succeeds or fails.
            LoadingVisibility = Visibility.Visible;
            // Resetting to page 1 makes the refresh after the callback replace CommentList instead
            // of appending to it, because GetPictureCommentCallBack clears the list only on page
            // 1.
            RestCommentPaperInfo();
            if (isAdd)
            {
                // The account name is sent as creatorId. Later it is compared with each comment's
                // userId to mark the user's own comments.
                string userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;

                // contentType "1" marks a text comment; SelfLikeClickStatusChange posts likes
                // through the same request with contentType "2". The body is escaped with
                // SignToCharsEx, and the comment callbacks reverse that with CharsToSignEx when
                // displaying it.
                addPictureCommentReq pictureInfo = new addPictureCommentReq()
                {
                    picId = CurrentSelectPicture.picId,
                    contentType = "1",
                    creatorId = userId,
                    content = MelroRex.LaunchUtils.StringUtils.SpecialSignConvert.SignToCharsEx(MyselefComments)
                };

                var itemService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<addPictureCommentReq, addPictureCommentResp>();
                // Asynchronous; the add and delete branches share OptionCommentsCallBack.
                itemService.GetJsonData(pictureInfo, OptionCommentsCallBack, true);
            }
            else
            {
                // Deletion needs only the comment id; the picture id is not sent.
                deletePictureCommentReq pictureInfo = new deletePictureCommentReq()
                {
                    commentId = deleteCommentId
                };

                var itemService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<deletePictureCommentReq, deletePictureCommentResp>();
                itemService.GetJsonData(pictureInfo, OptionCommentsCallBack, true);
            }
        }

        /// <summary>
        /// 评论操作结果
        /// </summary>
        /// <param name="result"></param>
        /// <param name="obj"></param>
        /// <param name="ex"></param>
        private void OptionCommentsCallBack(bool result, pictureCommentResp obj, Exception ex)
        {
            // When the server reports isDelete "0", a deleted-work message is shown and the
            // comments are not reloaded. Otherwise the input box is cleared, after a delete too,
            // and page 1 is reloaded. A failure with result code 101036 also reloads the comments;
            // any other failure shows the server's message.
            LoadingVisibility = Visibility.Collapsed;
            if (result)
            {
                if (obj.isDelete == "0")
                {
                    ShowMsg(LanguageFactory.LanguageKeys.WorksLibrary_EvaluateDeleteWork);
                }
                else
                {
                    MyselefComments = string.Empty;
                    GetPictureComment();
                }
            }
            else
            {
                if (obj.serverResult.resultCode == 101036)
                {
                    GetPictureComment();
                }
                else
                    ShowMsg(obj.serverResult.resultMessage);
            }
        }

        /// <summary>
        /// 获取评论信息
        /// </summary>
        private void GetPictureComment()
        {
            // Only the page number from CommentPaperInfo is sent; the server decides the page
            // size.
            getPictureCommentReq recomReq = new getPictureCommentReq
            {
                picId = CurrentSelectPicture.picId,
                pageNum = CommentPaperInfo.PageIndex.ToString(),
            };
            IService<getPictureCommentReq, getPictureCommentResp> getPic = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getPictureCommentReq, getPictureCommentResp>();
            getPic.GetJsonData(recomReq, GetPictureCommentCallBack, true);
        }

        /// <summary>
        /// 获取评论信息的回调方法
        /// </summary>
        /// <param name="result"></param>
        /// <param name="obj"></param>
        /// <param name="ex"></param>
        private void GetPictureCommentCallBack(bool result, getPictureCommentResp obj, Exception ex)
        {
            // The result is applied on the UI thread because CommentList is an
            // ObservableCollection bound to the view.
            DispatcherInvoke(() =>
            {
                if (result)
                {
                    LoadingVisibility = Visibility.Collapsed;
                    // Page 1 replaces the list and later pages append to it, which is how
                    // GetMoreComments extends the thread.
                    if (CommentPaperInfo.PageIndex == 1)
                    {
                        CommentList.Clear();
                    }

                    foreach (var item in obj.commentList)
                    {
                        // Bodies are turned back from the escaped form that OptionComments sends
                        // before they reach the view.
                        item.body = item.body.CharsToSignEx();
                    }
                    obj.commentList.ForEach(e => CommentList.Add(e));
                    // The count and the pager total both come from the server's totalComments, not
                    // from the number of items received.
                    CommentCount = obj.totalComments.ToString();
                    CommentPaperInfo.TotalNum = obj.totalComments;
                    // Assigning the collection to itself raises CommentList's change notification
                    // after the in-place adds.
                    CommentList = CommentList;
                    if (CommentList != null)
                    {
                        // Comments whose userId equals the current account are labelled with the
                        // localized "Me" text and get a visible edit/delete button; all others
                        // show the author's name with the button hidden.
                        var Me = LanguageFactory.GetStringByKey("GlobalLanguage_Me");
                        var userAccount = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                        foreach (var commentItem in CommentList)
                        {
                            if (userAccount.Equals(commentItem.userId))
                            {
                                commentItem.CreatorDisplayName = Me;
                                commentItem.EditButtonVisibility = Visibility.Visible;
                            }
                            else
                            {
                                commentItem.CreatorDisplayName = commentItem.userName;
                                commentItem.EditButtonVisibility = Visibility.Collapsed;
                            }
                            commentItem.body = commentItem.body.CharsToSignEx();
                        }
                    }
                }
                else
                {
                    // A failure on page 1 is silent; only failures while paging further show the
                    // server message.
                    if (CommentPaperInfo.PageIndex != 1)
                        ShowMsg(obj.serverResult.resultMessage);
                }
            });
        }
        #endregion 作品的评论

        #region 作业的点赞属性展示
        /// <summary>
        /// 点赞前输入的评论
        /// </summary>
        private string _myselefComments;
        /// <summary>
        /// Bound to the comment input box; GlobalLanguage_SendCommandExcule skips a send when it is
        /// empty, and OptionCommentsCallBack clears it after a successful request.
        /// </summary>
        public string MyselefComments
        {
            get
            {
                return _myselefComments;
            }
            set
            {
                _myselefComments = value;
                RaisePropertyChanged("MyselefComments");
            }
        }

        /// <summary>
        /// 点赞次数
        /// </summary>
        private string _likeClickCount;
        /// <summary>
        /// Set from the server's totalLikeClick string by both like-refresh paths.
        /// </summary>
        public string LikeClickCount
        {
            get
            {
                return _likeClickCount;
            }
            set
            {
                _likeClickCount = value;
                RaisePropertyChanged("LikeClickCount");
            }
        }

        /// <summary>
        /// 是否展开点赞
        /// </summary>
        private bool _likeClickExpand;
        public bool LikeClickExpand
        {
            get
            {
                return _likeClickExpand;
            }
            set
            {
                _likeClickExpand = value;
                RaisePropertyChanged("LikeClickExpand");
            }
        }

        /// <summary>
        /// 该作品是否是自己点赞过
        /// </summary>
        private bool _selfLikeClick;
        /// <summary>
        /// Derived from whether the current account appears in LikeClickCreatorList;
        /// SelfLikeClickStatusChange uses it to choose between removing and adding the like.
        /// </summary>
        public bool SelfLikeClick
        {
            get
            {
                return _selfLikeClick;
            }
            set
            {
                _selfLikeClick = value;
                RaisePropertyChanged("SelfLikeClick");
            }
        }

        /// <summary>
        /// 评论分页信息
        /// </summary>
        private PaginationInfo _commentPaperInfo;
        /// <summary>
        /// Defaults to page 1 with page size "5" (a string) and a total of 0; RestCommentPaperInfo
        /// replaces it with an equal fresh object.
        /// </summary>
        public PaginationInfo CommentPaperInfo
        {
            get
            {
                return _commentPaperInfo ?? (_commentPaperInfo = new PaginationInfo
                {
                    PageSize = "5",
                    PageIndex = 1,
                    TotalNum = 0,
                });
            }
            set
            {
                _commentPaperInfo = value;
                RaisePropertyChanged("CommentPaperInfo");
            }
        }

        /// <summary>
        /// 点赞人列表
        /// </summary>
        private List<creatorInfo> _likeClickCreatorList;
        /// <summary>
        /// A like is stored as a comment, so each entry carries the commentId that
        /// SelfLikeClickStatusChange deletes to take the like back.
        /// </summary>
        public List<creatorInfo> LikeClickCreatorList
        {
            get
            {
                return _likeClickCreatorList ?? (_likeClickCreatorList = new List<creatorInfo>());
            }
            set
            {
                _likeClickCreatorList = value;
                RaisePropertyChanged("LikeClickCreatorList");
            }
        }
        #endregion 作业的点赞属性展示

        #region 作业的基本信息

        private ResourceInfo _resourceInfo;
        /// <summary>
        /// Must run before InitializeData. Without it the query fields stay null, _pageSize stays 0
        /// and the CurrentSelectPicture setter sees the default btnVisibility.
        /// </summary>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Only the exact value "0" hides comments; an empty or any other config value leaves
            // them visible.
            string isDisable = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.DisabledLikeComment);
            if(!string.IsNullOrEmpty(isDisable)&& isDisable.Equals("0"))
                CommentVisibility = Visibility.Collapsed;

            _resourceInfo = resourceInfo;
            // When Reserve is not a WorkDetailParam, only _resourceInfo is stored and every query
            // field keeps its default.
            var workDetailParam = resourceInfo.AddInfo.Reserve as WorkDetailParam;
            if (workDetailParam != null)
            {
                _dateRange = workDetailParam.DateRange;
                _catalogType = workDetailParam.CatalogType;
                _catalogId = workDetailParam.CatalogId;
                _picId = workDetailParam.PicId;
                _sortOrder = workDetailParam.FileSortOrder;
                _viewType = workDetailParam.ViewTypeDetail;
                _classId = workDetailParam.ClassId;
                _worksCount = workDetailParam.WorksCount;
                _startTime = workDetailParam.StartTime;
                _endTime = workDetailParam.EndTime;

                // Works flagged IsNotMySelf "1" hide the action buttons and comments. Through
                // btnVisibility this also lets the CurrentSelectPicture setter show the edit
                // button for types "2" and "6".
                if ("1" == workDetailParam.IsNotMySelf)
                {
                    btnVisibility = Visibility.Collapsed;
                    CommentVisibility = Visibility.Collapsed;
                }
                resourceType = workDetailParam.ResxTypes;
                // _allPage, _pageIndex and _pageSize seed the paging in getInitializeData,
                // BtnNextPic, BtnPrePic and the work-number calculation in
                // currentSelectPictureChanged.
                _allPage = workDetailParam.AllPage;
                _pageIndex = workDetailParam.PageIndex;
                _pageSize = workDetailParam.PageSize;
            }
        }
        #endregion 作业的基本信息

        #region 请求初始化数据
        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitializeData()
        {
            // The loading overlay is shown on the UI thread, then getInitializeData runs its
            // blocking request on a new thread.
            LoadingVisibility = Visibility.Visible;
            new Thread(getInitializeData).Start();
        }

        private void getInitializeData()
        {
            // The detail view loads a single work by id; any other view type loads a page of the
            // catalog listing.
            if (_viewType == ViewTypeDetail)
            {
                getClassPictureInfoReq info = new getClassPictureInfoReq
                {
                    picId = _picId
                };
                getClassPictureInfoResp resp = new getClassPictureInfoResp();
                var creatorDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getClassPictureInfoReq, getClassPictureInfoResp>();

                // A blocking call on the worker thread; resp is read only inside the dispatched
                // lambda.
                bool requestResult = creatorDataService.GetJsonData(info, out resp);
                DispatcherBeginInvoke(() =>
                {
                    LoadingVisibility = Visibility.Collapsed;
                    if (requestResult)
                    {
                        // Assigning here rebuilds the attachment viewer and sets the edit button
                        // before the title and evaluation data are loaded.
                        CurrentSelectPicture = resp.pictureInfo;

                        CurrentPictureIndex = string.Empty;
                        RestCommentPaperInfo();
                        if (UpdateTitleAction != null)
                        {
                            // The panel title is the creator and the work name separated by a
                            // space.
                            UpdateTitleAction(string.Format("{0} {1}", CurrentSelectPicture.Creator, CurrentSelectPicture.Name));
                        }
                        LoadingVisibility = Visibility.Visible;
                        // Likes and comments are loaded on a further worker thread. The overlay
                        // shown just before is hidden by GetPictureCommentReqPlaceholder.
                        new Thread(GetPictureEvaluate).Start();

                        // A detail view holds exactly one work, so it is shown as number 1 of 1;
                        // this TotalNum also keeps the more button collapsed.
                        CurrentPictureIndex = "1";
                        TotalNum = 1;
                    }
                    else
                    {
                        ShowMsg(resp.serverResult.resultMessage);
                    }
                });
            }
            else
            {
                // Requests the server page _pageIndex with _pageSize items, using the filters
                // copied in SetResourceInfo; a null or empty start or end time is sent as "".
                GetPicAndCatalogReq info = new GetPicAndCatalogReq
                {
                    dateRange = _dateRange,
                    catalogType = _catalogType,
                    resourceType = resourceType,
                    catalogId = _catalogId,
                    classId = _classId,
                    sortOrder = _sortOrder,
                    numPerPage = _pageSize.ToString(),
                    pageNum = _pageIndex.ToString(),
                    startTime = (string.IsNullOrEmpty(_startTime)) ? "" : _startTime,
                    endTime = (string.IsNullOrEmpty(_endTime)) ? "" : _endTime
                };
                GetPicAndCatalogResp resp = new GetPicAndCatalogResp();
                var creatorDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPicAndCatalogReq, GetPicAndCatalogResp>();
                
                bool requestResult = creatorDataService.GetJsonData(info, out resp);
                List<PictureInfo> pictureInfoList = resp.pictureInfoList;
                ServerResult serverResult = resp.serverResult;
                // TotalNum is the catalog total from the server, not the size of this page, so the
                // more button reflects all works.
                TotalNum = resp.totalPicNum.ToInt();
                DispatcherBeginInvoke(() =>
                {
                    LoadingVisibility = Visibility.Collapsed;
                    if (requestResult)
                    {
                        PictureLsit.Clear();
                        // Finds the requested work within this page; -1 when it is not on it, in
                        // which case the first thumbnail is selected.
                        int thisIndex = pictureInfoList.FindIndex(e => e.picId == _picId);
                        // The first loaded page is recorded so the paging methods do not fetch it
                        // again and the work-number formula starts from it.
                        PageIndexList.Add(_pageIndex);
                        if (_pageIndex < minPageIndex)
                            minPageIndex = _pageIndex;
                        
                        if (thisIndex < 0)
                        {
                            PictureListSelectIndex = 0;
                        }
                        else
                        {
                            PictureListSelectIndex = thisIndex;
                        }
                        int index = 0;
                        // The strip has to be shifted when the requested work lies beyond the
                        // first limitShowCount items of the page, so that it stays visible.
                        bool isOperation = thisIndex >= limitShowCount;
                        foreach (PictureInfo item in pictureInfoList)
                        {
                            //少量毕业作品的快照可能为空
                            if (item.snapshotUrl == null || item.snapshotUrl == "" || item.snapshotUrl.ToLower() == "null")
                            {
                                // Works with no usable snapshot (null, empty, or the text "null"
                                // in any case) get a placeholder URL picked from their resource
                                // type and the extension of picUrl.
                                string ext = item.picUrl.GetFileExtNonePoint();
                                item.SnapshotUrl = CommonHelper.GetUrlFromType(item.resourceType, ext);
                            }
                            PictureLsit.Add(item);
                            if (isOperation)
                            {
                                if (index < thisIndex + 1)
                                {
                                    TempPictureLsit.Add(item);
                                }
                            }
                            else
                            {
                                if (index < limitShowCount)
                                {
                                    TempPictureLsit.Add(item);
                                }
                            }
                            index++;
                        }
                        if (isOperation)
                        {
                            // Trims the front so the strip ends on the requested work. Example
                            // with limitShowCount 4 and thisIndex 6: items 0..6 were added, i = 6
                            // - 4 + 1 = 3 removals leave items 3..6. With thisIndex 2 no shift is
                            // needed, and items 0..3 were added above.
                            for (int i = thisIndex - limitShowCount + 1, j = 0; j < i; j++)
                            {
                                TempPictureLsit.RemoveAt(0);
                            }
                        }
                        // index now equals the number of works on this page, so the more button
                        // appears when one page alone overflows the strip.
                        if (index > limitShowCount)
                            NextBtnVisible = Visibility.Visible;
                    }
                    else
                    {
                        ShowMsg(serverResult.resultMessage);
                    }
                });
            }
        }

        #endregion 请求初始化数据

        #region 创作附件展示

        /// <summary>
        /// Builds the attachment viewer for a work, choosing an icon, a mind-map player, a video
        /// player or a general panel from the attachment's file type.
        /// </summary>
        private void OnAttachmentSelectedChanged(PictureInfo pic)
        {
            if (pic == null)
                return;

            // The work is converted to the ResultPicList shape that the resource type service and
            // the player loaders use.
            ResultPicList attachment = CommonHelper.CoverterPicToResult(pic);

            if (AttachmentView is AiIcon)
            {
                (AttachmentView as AiIcon).MouseDoubleClick -= IconOnMouseDoubleClick;
            }
            // A previous panel viewer is shut down before it is replaced.
            if (AttachmentView is IResourcePanelView)
            {
                (AttachmentView as IResourcePanelView).Shutdown();
            }
            if (pic == null)
            {
                AttachmentView = null;
                return;
            }
            // The control is built on the UI thread because it becomes the bound AttachmentView.
            DispatcherUtils.Invoke(() =>
            {
                IResourceTypeService typeService = BusinessFactory.GetInstance().GetResourceTypeService();
                FormatType fileType = typeService.GetFormatTypeByExt(attachment.fileType);
                // Paper and Office files are shown as a fixed 146 by 106 icon. A left mouse press
                // on it opens the full viewer through IconOnMouseDoubleClick.
                if ((attachment.fileType.IsPaper() || attachment.fileType.IsOfficeFile()))
                {
                    HotType iconHot = typeService.GetHotTypeBySubContentType(attachment.subContentType); 
                    IconTypes iconType = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(iconHot, fileType);
                    AiIcon icon = new AiIcon
                    {
                        ThumbHeight = 106,
                        IconHeight = 106,
                        ThumbWidth = 146,
                        IconWidth = 146,
                        IconType = iconType,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        DataContext = attachment
                    };
                    AttachmentView = icon;
                    icon.MouseLeftButtonDown += IconOnMouseDoubleClick;
                }
                else if (attachment.fileType.Equals("zip_mm") || attachment.fileType.Contains("mm"))
                {
                    
                        // Mind-map style files (type "zip_mm" or any type containing "mm") are
                        // loaded with the creator id as the loader argument and embedded as a user
                        // control.
                        AttachmentView = PlayerFactory.GetResourceLoader(attachment, ResourceEnvironment.Teacher, ResourceShowType.AppWindow, CurrentSelectPicture.creatorId, ResourceFlowEnum.Works).ShowAsUserControl(
                               OwnWindowService.GetOwnWindow(), ResourceJoint.Stand, ResourceLevel.Resource);
                }
                else
                {
                    if (fileType == FormatType.Video)
                    {

                        // Videos receive the whole CurrentSelectPicture as the loader argument,
                        // unlike the other branches, which pass only creatorId.
                        IResourcePanelView iResourcePanelView = PlayerFactory.GetResourceLoader(attachment, ResourceEnvironment.Teacher, ResourceShowType.UserControl, CurrentSelectPicture, ResourceFlowEnum.Works).ShowAsUserControl( OwnWindowService.GetOwnWindow(), ResourceJoint.Stand,ResourceLevel.Resource);
                        var videoPlayWindow = iResourcePanelView as FrameworkElement;
                        // Width NaN means automatic width, so together with Stretch the player
                        // fills the panel width and sits at the bottom.
                        videoPlayWindow.VerticalAlignment = VerticalAlignment.Bottom;
                        videoPlayWindow.Width = double.NaN;
                        videoPlayWindow.HorizontalAlignment = HorizontalAlignment.Stretch;
                        AttachmentView = iResourcePanelView;
                    }
                    else
                    {
                        IResourcePanelView iResourcePanelView = PlayerFactory.GetResourceLoader(attachment, ResourceEnvironment.Teacher, ResourceShowType.UserControl, CurrentSelectPicture.creatorId, ResourceFlowEnum.Works).ShowAsUserControl(OwnWindowService.GetOwnWindow(), ResourceJoint.Stand, ResourceLevel.Resource);
                        AttachmentView = iResourcePanelView;
                    }
                    // MidPaper viewers are pulled up by 48 units through a negative top margin.
                    if(fileType == FormatType.MidPaper)
                    {
                        (AttachmentView as FrameworkElement).Margin = new Thickness(0, -48, 0, 0);
                    }
                }

            });


        }

        /// <summary>
        /// 图片附件双击事件 --->打开原图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="mouseButtonEventArgs"></param>
        private void IconOnMouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            DispatcherUtils.Invoke(() =>
            {
                // The attachment comes from the icon's DataContext, which
                // OnAttachmentSelectedChanged set to the converted ResultPicList.
                ResultPicList attachment = (sender as FrameworkElement).DataContext as ResultPicList;
                string isCanEdit = "0";
                // Editing is offered only while the edit button is visible; the loader receives
                // "1" or "0" as its edit flag.
                if (EditButtonVisibility == Visibility.Visible)
                {
                    isCanEdit = "1";
                    // For attachments of type "6" a listener for MSG_MODIFYWORKSWORD is
                    // registered, so an edited file saved in the viewer comes back through
                    // OnModifyWorksWord.
                    if (attachment.resultPicType.Equals("6"))
                    {
                        Messanger messenger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                        messenger.Register<Object>(WorksLibraryMsg.MSG_MODIFYWORKSWORD, OnModifyWorksWord, this);
                    }
                }
                    
                // The viewer opens as a modal dialog in the VNC environment with the Works joint.
                PlayerFactory.GetResourceLoader(attachment, ResourceEnvironment.VNC, ResourceShowType.UserControl, isCanEdit, ResourceFlowEnum.Works).ShowAsDialog(
                    OwnWindowService.GetOwnWindow(), ResourceJoint.Works, ResourceLevel.Resource, true);
            });
        }

        /// <summary>
        /// Unregisters first, so each registration from IconOnMouseDoubleClick handles one message.
        /// </summary>
        private void OnModifyWorksWord(object obj)
        {
            Messanger messenger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messenger.UnRegister(WorksLibraryMsg.MSG_MODIFYWORKSWORD,this);
            if (obj == null)
                return;
            // The payload must be a list whose first item is the new file URL and whose second is
            // its MD5; a shorter or other payload is ignored.
            List<string> ret = obj as List<string>;
            if (ret == null || ret.Count < 2)
                return;
            // An unchanged MD5 means the file content is the same, so nothing is resubmitted.
            if (ret[1].Equals(CurrentSelectPicture.fileMd5))
                return;
            PrivateSubmitPicReq privateSubmitPicReq = new PrivateSubmitPicReq();
            PrivateSubmitPicResp privateSubmitPicResp = new PrivateSubmitPicResp();
            privateSubmitPicReq.pictureInfoList = new List<PictureInfo>();
            // The current work is updated in place and resubmitted through PrivateSubmitPicReq in
            // a blocking call on the calling thread.
            CurrentSelectPicture.picUrl = ret[0];
            CurrentSelectPicture.fileMd5 = ret[1];
            privateSubmitPicReq.pictureInfoList.Add(CurrentSelectPicture);
            IService<PrivateSubmitPicReq, PrivateSubmitPicResp> itemService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PrivateSubmitPicReq, PrivateSubmitPicResp>();
            string message;
            bool result = itemService.GetJsonData(privateSubmitPicReq, out privateSubmitPicResp,out message, true);
            if (result)
            {
                // Assigning to itself reruns the setter, so the attachment viewer is rebuilt from
                // the new picUrl and the view is notified.
                CurrentSelectPicture = CurrentSelectPicture;
                ShowMsg(message);
            }
            else
            { 
                ShowMsg(message);
            }
        }

        #endregion 创作附件展示

        #region 操作点赞评论
        /// <summary>
        /// 点赞或取消点赞操作
        /// </summary>
        public void SelfLikeClickStatusChange()
        {
            // The overlay is hidden in SelfLikeClickStatusChangeCallBack.
            LoadingVisibility = Visibility.Visible;
            string userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            if (SelfLikeClick)
            {
                // Removing a like deletes the like comment the current user owns. If no entry is
                // found, an empty comment id is sent.
                var creatorInfoItem = LikeClickCreatorList.FirstOrDefault(x => x.userId == userId);
                deletePictureCommentReq pictureInfo = new deletePictureCommentReq()
                {
                    commentId = creatorInfoItem == null ? string.Empty : creatorInfoItem.commentId
                };
                IService<deletePictureCommentReq, deletePictureCommentResp> itemService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<deletePictureCommentReq, deletePictureCommentResp>();
                itemService.GetJsonData(pictureInfo, SelfLikeClickStatusChangeCallBack, true);
            }
            else
            {
                // A like is a comment with contentType "2" and the content "true".
                addPictureCommentReq pictureInfo = new addPictureCommentReq()
                {
                    picId = CurrentSelectPicture.picId,
                    contentType = "2",
                    creatorId = userId,
                    content = "true"
                };
                var itemService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<addPictureCommentReq, addPictureCommentResp>();
                itemService.GetJsonData(pictureInfo, SelfLikeClickStatusChangeCallBack, true);
            }
        }

        /// <summary>
        /// 设置或取消推荐当前作品
        /// </summary>
        public void SetPictureRecommend()
        {
            // Toggles the recommend flag between "1" and "0". Any value other than "1", including
            // null, counts as not recommended, so it becomes "1".
            if (CurrentSelectPicture == null)
                return;
            string recommendValue = "1";
            string notRecommendValue = "0";
            bool isRecommend = CurrentSelectPicture.isRecommend == recommendValue;
            string newValue = isRecommend ? notRecommendValue : recommendValue;
            string message;
            // Blocking call; the local flag changes only on success, and a failure with an empty
            // message shows nothing.
            bool result = CommonHelper.ModifyPictureRecommend(CurrentSelectPicture.picId, newValue, out message, CurrentSelectPicture.resourceType);
            if (result)
            {
                CurrentSelectPicture.isRecommend = isRecommend ? notRecommendValue : recommendValue;
            }
            else if (!string.IsNullOrEmpty(message))
            {
                MsgBoxService.ShowMsg(message, "", ShowModes.NoTouch);
            }
        }

        /// <summary>
        /// 变更点赞或取消点赞状态回调方法
        /// </summary>
        /// <param name="result"></param>
        /// <param name="obj"></param>
        /// <param name="ex"></param>
        private void SelfLikeClickStatusChangeCallBack(bool result, pictureCommentResp obj, Exception ex)
        {
            // Follows the same pattern as OptionCommentsCallBack but reloads likes instead of
            // comments: isDelete "0" reports a deleted work, and result code 101036 still triggers
            // a reload.
            LoadingVisibility = Visibility.Collapsed;
            if (result)
            {
                if (obj.isDelete == "0")
                {
                    ShowMsg(LanguageFactory.LanguageKeys.WorksLibrary_EvaluateDeleteWork);
                }
                else
                    GetPictureLikeClick();
            }
            else
            {
                if (obj.serverResult.resultCode == 101036)
                {
                    GetPictureLikeClick();
                }
                else
                    ShowMsg(obj.serverResult.resultMessage);
            }
        }

        /// <summary>
        /// 获取作业的点赞
        /// </summary>
        private void GetPictureLikeClick()
        {
            // Asynchronous; GetPictureLikeClickCallBack applies the result.
            getPictureLikeClickReq recomReq = new getPictureLikeClickReq
            {
                picId = CurrentSelectPicture.picId,
            };
            IService<getPictureLikeClickReq, getPictureLikeClickResp> getPic = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getPictureLikeClickReq, getPictureLikeClickResp>();
            getPic.GetJsonData(recomReq, GetPictureLikeClickCallBack, true);
        }

        /// <summary>
        /// 获取作业的点赞回调方法
        /// </summary>
        /// <param name="result"></param>
        /// <param name="obj"></param>
        /// <param name="ex"></param>
        private void GetPictureLikeClickCallBack(bool result, getPictureLikeClickResp obj, Exception ex)
        {
            // On failure the previous like data stays and no message is shown.
            if (result)
            {
                LikeClickCount = obj.totalLikeClick;
                LikeClickCreatorList = obj.LikeClickCreatorList;
                // SelfLikeClick is recomputed from the new list so the like button matches the
                // server state.
                SelfLikeClick = LikeClickCreatorList.Any(e => e.userId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount);
            }
        }

        /// <summary>
        /// 提示消息
        /// </summary>
        /// <param name="msg"></param>
        public void ShowMsg(string msg)
        {
            // A popup message, unlike the modal MsgBoxService prompts used elsewhere in this
            // class.
            MsgBoxService.ShowPopupMsg(msg, true);
        }
        #endregion 操作点赞评论

        #region 缩略图切换选中作品

        /// <summary>
        /// Called when a thumbnail is picked. It selects the work, recomputes its overall number,
        /// resets comment paging and loads evaluation data on a worker thread.
        /// </summary>
        public void currentSelectPictureChanged(object e, int index, double acwidth = 0, double acheight = 0)
        {
            PictureInfo pictureInfo = e as PictureInfo;
            CurrentSelectPicture = pictureInfo;
            if (_currentPictureIndex == "0"||flag)
            {
                // Overall number = (lowest loaded page - 1) * page size + position in PictureLsit
                // + 1. Example: pages 3 and 4 loaded with page size 10, and the work at
                // PictureLsit index 12 gives 2 * 10 + 13 = 33, the third work of page 4. This
                // holds because BtnPrePic prepends earlier pages, so PictureLsit begins at
                // minPageIndex.
                CurrentPictureIndex = ((minPageIndex - 1) * _pageSize + (PictureLsit.IndexOf(_currentSelectPicture) + 1)).ToString();
            }
            flag = true;
            RestCommentPaperInfo();
            if (UpdateTitleAction != null)
                UpdateTitleAction(string.Format("{0} {1}", CurrentSelectPicture.Creator, CurrentSelectPicture.Name));
            LoadingVisibility = Visibility.Visible;
            new Thread(GetPictureEvaluate).Start();
            // The control's actual size is passed, truncated to whole numbers.
            SetWidthAndHeight(CurrentSelectPicture.SnapshotUrl, (int)acwidth, (int)acheight);
        }

        /// <summary>
        /// 获取该作业的评论点赞点击以及作者是自己是否属于自己点击了赞
        /// </summary>
        private void GetPictureEvaluate()
        {
            // Runs on a worker thread started by getInitializeData or currentSelectPictureChanged.
            GetPictureCommentReqPlaceholder();
        }

        /// <summary>
        /// Fetches likes, then comments, in two blocking requests and applies both together in a
        /// single UI-thread update.
        /// </summary>
        private void GetPictureCommentReqPlaceholder()
        {
            getPictureCommentResp commentResp = new getPictureCommentResp();

            // CurrentSelectPicture is read here on the worker thread, so both requests use the
            // work selected when the thread starts.
            getPictureLikeClickReq recomReq = new getPictureLikeClickReq
            {
                picId = CurrentSelectPicture.picId,
            };
            getPictureLikeClickResp likeClickResp = new getPictureLikeClickResp();
            IService<getPictureLikeClickReq, getPictureLikeClickResp> likeClickServer = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getPictureLikeClickReq, getPictureLikeClickResp>();
            bool requestLikeClick = likeClickServer.GetJsonData(recomReq, out likeClickResp);

            getPictureCommentReq commentReq = new getPictureCommentReq
            {
                picId = CurrentSelectPicture.picId,
                pageNum = CommentPaperInfo.PageIndex.ToString(),
            };
            IService<getPictureCommentReq, getPictureCommentResp> commentServer = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getPictureCommentReq, getPictureCommentResp>();
            bool requestComment = commentServer.GetJsonData(commentReq, out commentResp);

            DispatcherBeginInvoke(() =>
            {
                LoadingVisibility = Visibility.Collapsed;
                // Comments are applied only when the like request succeeded. If likes fail, only
                // the like error is shown and the comment result is dropped.
                if (requestLikeClick)
                {
                    LikeClickCount = likeClickResp.totalLikeClick;
                    LikeClickCreatorList = likeClickResp.LikeClickCreatorList;
                    SelfLikeClick = LikeClickCreatorList.Any(e => e.userId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount);

                    if (requestComment)
                    {
                        // Same page-1-replaces and later-pages-append rule as
                        // GetPictureCommentCallBack.
                        if (CommentPaperInfo.PageIndex == 1)
                        {
                            CommentList.Clear();
                        }
                        foreach (var item in commentResp.commentList)
                        {
                            item.body = item.body.CharsToSignEx();
                        }
                        commentResp.commentList.ForEach(e => CommentList.Add(e));
                        CommentCount = commentResp.totalComments.ToString();
                        CommentPaperInfo.TotalNum = commentResp.totalComments;
                        CommentList = CommentList;
                        if (CommentList != null)
                        {
                            var Me = LanguageFactory.GetStringByKey("GlobalLanguage_Me");
                            var userAccount = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                            // Marks the current user's own comments with the localized "Me" text
                            // and an edit button, like the asynchronous comment callback.
                            foreach (var commentItem in CommentList)
                            {
                                if (userAccount.Equals(commentItem.userId))
                                {
                                    commentItem.CreatorDisplayName = Me;
                                    commentItem.EditButtonVisibility = Visibility.Visible;
                                }
                                else
                                {
                                    commentItem.CreatorDisplayName = commentItem.userName;
                                    commentItem.EditButtonVisibility = Visibility.Collapsed;
                                }
                            }
                        }
                    }
                    else
                    {
                        string message = commentResp.serverResult.resultMessage;
                        // Touch-style prompts are used everywhere except VNC, based on the current
                        // context.
                        ShowModes showModes = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.Environment == ResourceEnvironment.VNC ? ShowModes.NoTouch : ShowModes.Touch;
                        MsgResult result = MsgBoxService.ShowMsg(message, MsgButton.YesNoCancel,
                                                    GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showModes);
                    }
                }
                else
                {
                    string message = likeClickResp.serverResult.resultMessage;
                    ShowModes showModes = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.Environment == ResourceEnvironment.VNC ? ShowModes.NoTouch : ShowModes.Touch;
                    MsgResult result = MsgBoxService.ShowMsg(message, MsgButton.YesNoCancel,
                                                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showModes);
                }
            });
        }

        /// <summary>
        /// 评论分页信息初始化
        /// </summary>
        private void RestCommentPaperInfo()
        {
            // A new object is assigned so the CommentPaperInfo change notification fires; page 1
            // with size "5" makes the next load replace the list.
            CommentPaperInfo = new PaginationInfo()
            {
                PageIndex = 1,
                PageSize = "5",
                TotalNum = 0
            };
        }

        /// <summary>
        /// 选中的缩略图项
        /// </summary>
        private int _pictureListSelectIndex;
        /// <summary>
        /// getInitializeData sets it to the requested work's position on the loaded page, and
        /// DelPicInfo to the current work's position in TempPictureLsit.
        /// </summary>
        public int PictureListSelectIndex
        {
            get
            {
                return _pictureListSelectIndex;
            }
            set
            {
                _pictureListSelectIndex = value;
                RaisePropertyChanged("PictureListSelectIndex");
            }
        }
        #endregion 缩略图切换选中作品

        #region 作品编辑修改增加显示

        /// <summary>
        /// 编辑按钮的显示方式
        /// </summary>
        public Visibility EditButtonVisibility { get => _editButtonVisibility; set { _editButtonVisibility = value; RaisePropertyChanged("EditButtonVisibility"); } }
        public Visibility ControlVisibility { get => _ControlVisibility; set { _ControlVisibility = value; RaisePropertyChanged("ControlVisibility");} }
        public Visibility CommentVisibility { get => _commentVisibility; set { _commentVisibility = value; RaisePropertyChanged("CommentVisibility"); } }
        /// <summary>
        /// Must hold its final value before a work is selected, since the CurrentSelectPicture
        /// setter reads it when deciding on the edit button.
        /// </summary>
        public Visibility btnVisibility { get => _btnVisibility; set { _btnVisibility = value; RaisePropertyChanged("btnVisibility"); } }

        #endregion 作品编辑修改增加显示

        #region 缩略图切换续期

        /// <summary>
        /// 缩略图选项
        /// </summary>
        private PictureInfo _currentSelectPicture;

        /// <summary>
        /// The getter never returns null: with nothing selected it creates and keeps a placeholder
        /// of type INTERACTION, so callers read picId and similar fields from that placeholder.
        /// </summary>
        public PictureInfo CurrentSelectPicture
        {
            get
            {
                return _currentSelectPicture ?? (_currentSelectPicture = new PictureInfo()
                {
                    ResourceType = RalmeNix.JsonModel.WorksLibrary.WorksFileTypes.INTERACTION
                });
            }
            set
            {
                // value must not be null, and its resourceType must not be null either, since both
                // are read immediately.
                _currentSelectPicture = value;
                // The edit button appears only for resource types "2" and "6", and only when
                // btnVisibility is Collapsed.
                if ((_currentSelectPicture.resourceType.Equals("2") || _currentSelectPicture.resourceType.Equals("6")) && btnVisibility == Visibility.Collapsed)
                    EditButtonVisibility = Visibility.Visible;
                else
                    EditButtonVisibility = Visibility.Collapsed;

                // Whenever a snapshot is set, SnapshotUrl is rewritten to the absolute server URI
                // in both branches, and the snapshot is downloaded when its cache file is missing.
                if (!String.IsNullOrEmpty(_currentSelectPicture.SnapshotUrl))//为切换大图效果准备
                {
                    string snapPath = ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(_currentSelectPicture.snapshotUrl);
                    string fileNameNoneExt = FileUtils.GetFileNameNoneExt(snapPath);
                    string ext = FileUtils.GetFileExt(snapPath);
                    String repeatName = CommonHelper.GetNoRepeatNameByUrl(snapPath);
                    if (!String.IsNullOrEmpty(repeatName))
                    {
                        fileNameNoneExt = repeatName;
                    }
                    string locPath = SystemConstValue.DATA_PATH + @"Works\" + fileNameNoneExt + ext;
                    if (!FileUtils.Exists(locPath))
                    {
                        _currentSelectPicture.SnapshotUrl = snapPath;
                        DispatcherUtils.Invoke(() =>
                        {
                            DownLoadSnapUrl(locPath);
                        });
                    }
                    else
                    {
                        _currentSelectPicture.SnapshotUrl = snapPath;
                    }
                }


                // The attachment viewer is rebuilt on every assignment, including self-assignment.
                OnAttachmentSelectedChanged(value);
                RaisePropertyChanged("CurrentSelectPicture");

            }
        }

        /// <summary>
        /// 创作附件预览控件
        /// </summary>
        private object _attachmentView;

        /// <summary>
        /// Holds either an AiIcon or an IResourcePanelView; the panel kind is shut down when
        /// replaced and in Dispose.
        /// </summary>
        public object AttachmentView
        {
            get
            {
                return _attachmentView;
            }
            set
            {
                _attachmentView = value;
                RaisePropertyChanged("AttachmentView");
            }
        }

        /// <summary>
        /// 缩略图当前选中的字号
        /// </summary>
        private string _currentPictureIndex;
        /// <summary>
        /// Displayed work number as text. "0" before the first selection and "" while a detail load
        /// is in progress.
        /// </summary>
        public string CurrentPictureIndex
        {
            get
            {
                return _currentPictureIndex;
            }
            set
            {
                _currentPictureIndex = value;
                RaisePropertyChanged("CurrentPictureIndex");
            }
        }
        #endregion 缩略图切换续期

        #region 全局属性
        private int totalNum;
        /// <summary>
        /// 总条数
        /// </summary>
        public int TotalNum
        {
            // Above limitShowCount the more button appears: 5 shows it and 4 hides it.
            // DelPicInfo's decrement can therefore hide it.
            get { return totalNum; }
            set
            {
                totalNum = value;
                if (totalNum > limitShowCount)
                    NextBtnVisible = Visibility.Visible;
                else
                    NextBtnVisible = Visibility.Collapsed;
                RaisePropertyChanged("TotalNum");
            }
        }
        #endregion 全局属性

        #region IResourcePart实现
        /// <summary>
        /// Declared for IResourcePart.
        /// </summary>
        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// Shown around every request in this class and hidden when its result is applied.
        /// </summary>
        public Visibility LoadingVisibility { get => _loadingVisibility; set { _loadingVisibility = value; RaisePropertyChanged("LoadingVisibility"); } }

        public Visibility _loadingVisibility;

        /// <summary>
        /// The class id comes from the VNC info only in the Teacher environment; in any other case
        /// it is empty.
        /// </summary>
        string ClassId
        {
            get
            {
                if(ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher)
                {
                    return ContextService.AddInDataCtx.VncInfo.classId;
                }
                return string.Empty;
            }
        }
       

        /// <summary>
        /// The panel loads its data through service requests, so the resource framework is told no
        /// download is needed.
        /// </summary>
        public  bool IsNeedDownload()
        {
            return false;
        }
        #endregion IResourcePart实现

        #region IResourceViewModel实现
        public Action<string> UpdateTitleAction { get; set; }
        /// <summary>
        /// Compared with _viewType to tell a single-work detail view from a catalog listing.
        /// </summary>
        public const string ViewTypeDetail = "detail";
        public const string ViewTypeList = "list";
        private string _dateRange;
        private string _catalogType;
        private string _catalogId;
        private string _picId;
        private string _sortOrder;
        private string _viewType;
        private int _pageSize;
        private int _pageIndex;
        private string _worksCount;
        private string _startTime;
        private string _endTime;
        private string _classId;
        private int _allPage;
        private string resourceType;

        /// <summary>
        /// Opens the current work full-size according to its type. Types with no case here, and
        /// works with an empty picUrl, do nothing.
        /// </summary>
        public void OpenWorksDetailPage()
        {
            if (CurrentSelectPicture == null || string.IsNullOrEmpty(CurrentSelectPicture.picUrl))
                return;
            switch (CurrentSelectPicture.ResourceType)
            {
                case WorksFileTypes.INTERACTION:
                case WorksFileTypes.OTHERS:
                    OpenResource(CurrentSelectPicture);
                    break;
                case WorksFileTypes.MED:
                    OpenMadMap(CurrentSelectPicture);
                    break;
                case WorksFileTypes.Video:
                    OpenVideoFile(CurrentSelectPicture);
                    break;
                default:
                    break;
            }
        }

        private void OpenVideoFile(PictureInfo pictureInfo)
        {
            IResourceTypeService resourceTypeService = BusinessFactory.GetInstance().GetResourceTypeService();

            // Streamed works get a stream URI built from picId and picUrl; all others get the
            // plain server URI of picUrl.
            string uri = pictureInfo.isStreamFile !=
                          EnumUtils.EnumToString(BooleanEnum.True)? ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(pictureInfo.picUrl) :
                          ServerConfig.ServerUriService.GetStreamUri(pictureInfo.picId,pictureInfo.picUrl,FormatType.Video);

            string remoteUri = ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(pictureInfo.picUrl);
            ResourceInfo resource = new ResourceInfo
            {
                Id = pictureInfo.picId,
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                TypeInfo = new ResourceTypeInfo
                {

                    FileExtension = GetFileExtensionByUrl(pictureInfo.picUrl),
                    TypeHot = HotType.Video,
                    TypeFile = resourceTypeService.GetFormatTypeByPath(pictureInfo.picUrl)
                },
                Title = pictureInfo.Name,
                UriInfo = new ResourceUriInfo
                {
                   IsStream = pictureInfo.isStreamFile == EnumUtils.EnumToString(BooleanEnum.True),
                    Uri = uri,
                    RemoteUri =remoteUri
                },
                EncryptInfo = new ResourceEncryptInfo
                {
                    EncryptState = ResourceEncryptStatus.GetNotDecryption()
                },

            };
            // The window is passed only to the fallback dialog; the teacher service is called
            // without it.
            Window win = OwnWindowService == null ? Application.Current.MainWindow : OwnWindowService.GetOwnWindow();
            if (teacherService != null)
            {
                teacherService.LoadJustFile(resource, ResourceShowType.UserControl, null, ResourceJoint.Works, ResourceLevel.App);

            }
            else
            {
                PlayerFactory.GetJustFileLoader(resource, ResourceEnvironment.VNC, ResourceShowType.UserControl, null).
                ShowAsDialog(win, ResourceJoint.PublicRes, ResourceLevel.App, true);
            }
        }
        /// <summary>
        /// For interaction and other works the snapshot, not picUrl, is opened, unless the work is
        /// streamed, in which case streamUrl is used.
        /// </summary>
        private void OpenResource(PictureInfo pictureInfo)
        {
            IResourceTypeService resourceTypeService = BusinessFactory.GetInstance().GetResourceTypeService();

            string uri = pictureInfo.isStreamFile !=
                          EnumUtils.EnumToString(BooleanEnum.True) ? ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(pictureInfo.snapshotUrl) :
                          ServerConfig.ServerUriService.GetStreamUri(null, pictureInfo.streamUrl, FormatType.Video);
            
            // The remote URI points at picUrl only for Video works; for every other type it is the
            // snapshot.
            string remoteUri = pictureInfo.ResourceType == WorksFileTypes.Video ? ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(pictureInfo.picUrl) 
                : ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(pictureInfo.snapshotUrl);
            ResourceInfo resource = new ResourceInfo
            {
                Id = pictureInfo.picId,
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                TypeInfo = new ResourceTypeInfo
                {

                    FileExtension = GetFileExtensionByUrl(pictureInfo.SnapshotUrl),
                    TypeHot = HotType.Video,
                    TypeFile = resourceTypeService.GetFormatTypeByPath(pictureInfo.SnapshotUrl)
                },
                Title = pictureInfo.Name,
                UriInfo = new ResourceUriInfo
                {
                    IsStream = pictureInfo.isStreamFile == EnumUtils.EnumToString(BooleanEnum.True),
                    Uri = uri,
                    RemoteUri = remoteUri
                },
                EncryptInfo = new ResourceEncryptInfo
                {
                    EncryptState = ResourceEncryptStatus.GetNotDecryption()
                },

            };
            Window win = OwnWindowService == null ? Application.Current.MainWindow : OwnWindowService.GetOwnWindow();
            if (teacherService != null)
            {
                teacherService.LoadJustFile(resource, ResourceShowType.UserControl, null, ResourceJoint.Works, ResourceLevel.App);

            }
            else
            {
                PlayerFactory.GetJustFileLoader(resource, ResourceEnvironment.VNC, ResourceShowType.UserControl, null).
                ShowAsDialog(win, ResourceJoint.PublicRes, ResourceLevel.App, true);
            }
        }
        /// <summary>
        /// Mind maps use picUrl for both the local and the remote URI, and the teacher service
        /// opens them as media named "WorksLibraryMindMap".
        /// </summary>
        private void OpenMadMap(PictureInfo pictureInfo)
        {
            IResourceTypeService resourceTypeService = BusinessFactory.GetInstance().GetResourceTypeService();
                      
            string uri = ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(pictureInfo.picUrl);

            string remoteUri = ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(pictureInfo.picUrl);
            ResourceInfo resource = new ResourceInfo
            {
                Id = pictureInfo.picId,
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                TypeInfo = new ResourceTypeInfo
                {

                    FileExtension = GetFileExtensionByUrl(pictureInfo.picUrl),
                    TypeHot = HotType.MindMap,
                    TypeFile = resourceTypeService.GetFormatTypeByPath(pictureInfo.picUrl)
                },
                Title = pictureInfo.Name,
                UriInfo = new ResourceUriInfo
                {
                   
                    IsStream = pictureInfo.isStreamFile == EnumUtils.EnumToString(BooleanEnum.True),
                    Uri = uri,
                    RemoteUri = remoteUri
                },
                EncryptInfo = new ResourceEncryptInfo
                {
                    EncryptState = ResourceEncryptStatus.GetNotDecryption()
                },

            };
            Window win = OwnWindowService == null ? Application.Current.MainWindow : OwnWindowService.GetOwnWindow();
            if (teacherService != null)
            {
                teacherService.LoadMedia(resource, ResourceShowType.UserControl, "WorksLibraryMindMap", ResourceJoint.Works, ResourceLevel.App);

            }
            else
            {
                // Without the teacher service the mind map opens as an AppWindow-type dialog in
                // the VNC environment.
                PlayerFactory.GetResourceLoader(resource, ResourceEnvironment.VNC, ResourceShowType.AppWindow, null, ResourceFlowEnum.Works).
                ShowAsDialog(win, ResourceJoint.PublicRes, ResourceLevel.App, true);
            }
        }
        /// <summary>
        /// 从URl获取文件扩展
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private string GetFileExtensionByUrl(string url)
        {
            // The extension is whatever follows the last '.' of the last '/' segment. "a/b/c.mp4"
            // gives "mp4"; a name with no dot, such as "a/b/c", returns the whole name "c". A
            // query string stays attached: "c.mp4?t=1" gives "mp4?t=1". A null url throws.
            var urlArr = url.Split('/');
            if (!urlArr.Any())
            {
                return "";
            }
            var fileNameAndEx = urlArr[urlArr.Count() - 1];
            var fileNameAndExArr = fileNameAndEx.Split('.');
            if (!fileNameAndExArr.Any())
            {
                return "";
            }
            return fileNameAndExArr[fileNameAndExArr.Count() - 1];
        }
        #endregion IResourceViewModel实现



        #region 作品推送

        /// <summary>
        /// 推送作品到学生小组端
        /// </summary>
        /// <param name="isGroup"></param>
        public void PushWorks(bool isGroup)
        {
            // Pushes the current work to the students' devices; isGroup is passed through to the
            // push service.
            if (CurrentSelectPicture == null || string.IsNullOrEmpty(CurrentSelectPicture.picUrl))
                return;

            switch (CurrentSelectPicture.ResourceType)
            {
                //互动课件
                case WorksFileTypes.INTERACTION:
                //其他作品
                case WorksFileTypes.OTHERS:
                // Grouped interaction works are pushed the same way as plain interaction and other
                // works.
                case WorksFileTypes.INTERACTION_SSD_GROUP:
                    PushWorksNormal(CurrentSelectPicture,isGroup);
                    break;
                //思维导图
                case WorksFileTypes.MED:
                    PushMindMap(CurrentSelectPicture, isGroup);
                    break;
                //视频
                case WorksFileTypes.Video:
                //手持课件+
                case WorksFileTypes.INTERACTION_WHITECARDVEDIO:
                    // Videos and the handheld courseware video type share the micro-video push.
                    PushMicroVideo(CurrentSelectPicture, isGroup);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 推送微视频
        /// </summary>
        /// <param name="pictureInfo"></param>
        /// <param name="isGroup"></param>
        private void PushMicroVideo(PictureInfo pictureInfo, bool isGroup)
        {
            // The resource carries no Id, and "1" in isStreamFile marks it as streamed; streamUrl
            // is the local URI and picUrl the remote one.
            ResourceInfo resource = new ResourceInfo
            {
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,

                TypeInfo = new ResourceTypeInfo
                {

                    FileExtension = GetFileExtensionByUrl(pictureInfo.picUrl),
                    TypeHot = HotType.VideoFile
                },
                Title = pictureInfo.Name,
                UriInfo = new ResourceUriInfo
                {

                    IsStream = pictureInfo.isStreamFile == "1",
                    Uri = pictureInfo.streamUrl,
                    RemoteUri = pictureInfo.picUrl,

                }

            };
            // Without an owner window service nothing is pushed and no message is shown.
            if (OwnWindowService != null)
            { 
                Window win = OwnWindowService.GetOwnWindow();
                PushService pushService = new PushService();
                pushService.PushResource(resource, ContextService.AddInDataCtx, win, isGroup, false);

            }
        }

        /// <summary>
        /// 推送作品（非微视频）
        /// </summary>
        /// <param name="pictureInfo"></param>
        /// <param name="isGroup"></param>
        private void PushWorksNormal(PictureInfo pictureInfo, bool isGroup)
        {
            // Same shape as the micro-video push, except that the extension comes from the
            // snapshot URL.
            ResourceInfo resource = new ResourceInfo
            {
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,

                TypeInfo = new ResourceTypeInfo
                {

                    FileExtension = GetFileExtensionByUrl(pictureInfo.SnapshotUrl),
                    TypeHot = HotType.VideoFile
                },
                Title = pictureInfo.Name,
                UriInfo = new ResourceUriInfo
                {

                    IsStream = pictureInfo.isStreamFile == "1",
                    Uri = pictureInfo.streamUrl,
                    RemoteUri = pictureInfo.picUrl,

                }

            };
            if (OwnWindowService != null)
            {
                Window win = OwnWindowService.GetOwnWindow();
                PushService pushService = new PushService();
                pushService.PushResource(resource, ContextService.AddInDataCtx, win, isGroup, false);
            }
        }

        /// <summary>
        /// 推送思维导图
        /// </summary>
        /// <param name="pictureInfo"></param>
        /// <param name="isGroup"></param>
        private void PushMindMap(PictureInfo pictureInfo, bool isGroup)
        {
            // Unlike the other pushes, the mind map carries its work id, a fixed sub-content type
            // "70003" and the snapshot as its remote URI.
            ResourceInfo resource = new ResourceInfo
            {
                Id = pictureInfo.picId,
                SubContentType = "70003",
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,

                TypeInfo = new ResourceTypeInfo
                {
                    TypeHot = HotType.MindMap
                },
                Title = pictureInfo.Name,
                UriInfo = new ResourceUriInfo
                {

                    IsStream = pictureInfo.isStreamFile == "1",
                    Uri = pictureInfo.streamUrl,
                    RemoteUri = pictureInfo.snapshotUrl,

                }

            };

        if (OwnWindowService != null)
        {
            Window win = OwnWindowService.GetOwnWindow();
            // Sent through PlayerFactory's push service instead of a new PushService, and without
            // the context argument.
            PlayerFactory.GetResourcePushService().PushResource(resource, win, isGroup);
        }
    }

    #endregion 作品推送
    #region 切换图片方法
    /// <summary>
    /// Downloads the current work's snapshot to locPath; an empty path does nothing. Completion
    /// goes to onDownloadComplete.
    /// </summary>
    public void DownLoadSnapUrl(string locPath)
        {
            if (string.IsNullOrEmpty(locPath))
                return;
            string url = ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(CurrentSelectPicture.snapshotUrl);
            BusinessFactory.GetInstance().GetDownloadService().DownFileAttachTag(url, locPath, locPath, new Action<object, bool, string, object>(onDownloadComplete));
        }
        private void onDownloadComplete(object arg1, bool arg2, string arg3, object arg4)
        {
            // The first argument is used as the downloaded file's path and the second as the
            // success flag; the size is set only when that file now exists.
            if (arg1 is string && arg2)
            {
                string path = arg1.ToString();
                if (FileUtils.Exists(path))
                {
                    SetWidthAndHeight(path);
                }
            }
        }
        private void SetWidthAndHeight(string locPath, int width = 0, int height = 0)
        {
        }
        /// <summary>
        /// 向后一张
        /// </summary>
        public void BtnNextPic()
        {
            try
            {
                // Index of the current work inside the visible strip; -1 when it is not in the
                // strip.
                int tempPictureListIndex = TempPictureLsit.IndexOf(CurrentSelectPicture) ;
                if (tempPictureListIndex + 1 < TempPictureLsit.Count)
                {
                    // Inside the strip, stepping forward only moves the selection, and the strip
                    // stays as it is.
                    CurrentSelectPicture = TempPictureLsit[tempPictureListIndex + 1];
                }
                else
                {
                    // At the window edge, the oldest thumbnail is dropped so the next work can be
                    // appended and the window keeps its size.
                    TempPictureLsit.RemoveAt(0);
                    int pictureListIndex = PictureLsit.IndexOf(CurrentSelectPicture);
                    // The next work is already in PictureLsit. Example: strip [A,B,C,D] on D with
                    // PictureLsit A..F becomes [B,C,D,E] with E selected.
                    if (pictureListIndex +1 != PictureLsit.Count)
                    {
                        TempPictureLsit.Add(PictureLsit[pictureListIndex + 1]);
                        CurrentSelectPicture = PictureLsit[pictureListIndex + 1];
                    }
                    else
                    {
                        if (_pageIndex < _allPage)/*判定是否为最大页数*/
                        {
                            // Moves past pages already merged. Example: loaded {2,3}, _pageIndex
                            // 3, _allPage 5 steps to 4, which is then fetched. If it reaches
                            // _allPage and that page is loaded, nothing is fetched.
                            while (PageIndexList.Contains(_pageIndex) && _allPage > _pageIndex)//判断页数是否已存在避免新增一页多次
                                _pageIndex += 1;
                            if (!PageIndexList.Contains(_pageIndex))
                            {
                                var pictureInfoList = GetMorePicture();
                                if (pictureInfoList != null)
                                {
                                    PictureLsit.AddRange(pictureInfoList);
                                    PageIndexList.Add(_pageIndex);
                                    // After the append, the index just past the previous last work
                                    // is valid and points at the first work of the new page.
                                    TempPictureLsit.Add(PictureLsit[pictureListIndex + 1]);
                                    CurrentSelectPicture = PictureLsit[pictureListIndex + 1];
                                    return;
                                }
                            }
                        }
                        // With no further page to load, selection wraps round to the first loaded
                        // work.
                        TempPictureLsit.Add(PictureLsit[0]);
                        CurrentSelectPicture = PictureLsit[0];
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 加载下一页缩略图
        /// </summary>
        /// <returns></returns>
        private List<PictureInfo> GetMorePicture()
        {
            // A blocking request for page _pageIndex on the calling thread, using the same filters
            // as getInitializeData. Returns null when the request fails.
            GetPicAndCatalogReq info = new GetPicAndCatalogReq
            {
                dateRange = _dateRange,
                catalogType = _catalogType,
                resourceType = resourceType,
                catalogId = _catalogId,
                classId = _classId,
                sortOrder = _sortOrder,
                numPerPage = _pageSize.ToString(),
                pageNum = _pageIndex.ToString(),
                startTime = (string.IsNullOrEmpty(_startTime)) ? "" : _startTime,
                endTime = (string.IsNullOrEmpty(_endTime)) ? "" : _endTime
            };
            GetPicAndCatalogResp resp = new GetPicAndCatalogResp();
            var creatorDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPicAndCatalogReq, GetPicAndCatalogResp>();
            bool requestResult = creatorDataService.GetJsonData(info, out resp);
            if (requestResult)
            {
                foreach (PictureInfo item in resp.pictureInfoList)
                    //少量毕业作品的快照可能为空
                    if (item.snapshotUrl == null || item.snapshotUrl == "" || item.snapshotUrl.ToLower() == "null")
                    {
                        string ext = item.picUrl.GetFileExtNonePoint();
                        item.SnapshotUrl= CommonHelper.GetUrlFromType(item.resourceType, ext);
                    }
                return resp.pictureInfoList;
            }
            else
            {
                return null;
            }
        }

		/// <summary>
        /// 删除作品集中作品
        /// </summary>
        /// <returns>FLASE:删除成功 TURE:无数据</returns>
        public bool DelPicInfo()
        {
            // Works not marked shared ("1") are deleted from the class via DeleteClassPictureReq.
            // Shared works are only removed from the class catalog.
            if (CurrentSelectPicture.isShared == null || !CurrentSelectPicture.isShared.Equals("1"))
            {//本人作品
                DeleteClassPictureReq picinfo = new DeleteClassPictureReq();
                Catalog2Picture pic = new Catalog2Picture();
                pic.picId = CurrentSelectPicture.picId;
                pic.resourceType = CurrentSelectPicture.resourceType;
                picinfo.catalog2PictureList = new List<Catalog2Picture>() { pic };
                picinfo.classId = _classId;
                RalmeNix.JsonModel.WorksLibrary.Evaluate.deletePictureCommentResp deletePictureCommentResp;
                string message;
                var dataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteClassPictureReq,RalmeNix.JsonModel.WorksLibrary.Evaluate.deletePictureCommentResp>();
                bool result = dataService.GetJsonData(picinfo, out deletePictureCommentResp,out message,true);
                // True only when the request succeeded and the strip held a single thumbnail,
                // leaving nothing to show; a failed request also returns false.
                bool isDeleteToNull = false;
                if (result)
                {
                    if (TempPictureLsit.Count > 1)
                    {
                        // The deleted work leaves both lists, and the work that moves into its
                        // position, or the new last work, becomes current.
                        int lastIndex = TempPictureLsit.IndexOf(CurrentSelectPicture);
                        TempPictureLsit.RemoveAt(lastIndex);
                        int index = PictureLsit.IndexOf(CurrentSelectPicture);
                        PictureLsit.Remove(CurrentSelectPicture);
                        index = index >= PictureLsit.Count ? PictureLsit.Count - 1 : index;
                        CurrentSelectPicture = PictureLsit[index];
                        // Refills the strip with the first work not already in it. Example:
                        // PictureLsit A..E with strip [B,C,D,E]; deleting E selects D, and since
                        // index 4 then passes the end, A (just before the strip's first item) is
                        // inserted at the front, giving [A,B,C,D].
                        for (int i = 0; i < PictureLsit.Count; i++)
                        {
                            if (index >= PictureLsit.Count)
                            {
                                int nextIndex = PictureLsit.IndexOf(TempPictureLsit[0]) - 1;
                                if (nextIndex >= 0 && PictureLsit[nextIndex] != null)
                                {
                                    TempPictureLsit.Insert(0, PictureLsit[nextIndex]);
                                    break;
                                }
                            }
                            else
                            {
                                if (!TempPictureLsit.Contains(PictureLsit[index]))
                                {
                                    TempPictureLsit.Add(PictureLsit[index]);
                                    break;
                                }
                            }
                            index++;
                        }
                        CurrentPictureIndex = index.ToString();
                        PictureListSelectIndex = TempPictureLsit.IndexOf(CurrentSelectPicture);
                        // Decrementing goes through the TotalNum setter, so the more button is
                        // re-evaluated.
                        TotalNum--;//总数-1
                    }else{
                        isDeleteToNull = true;
                    }
                    ShowMsg("删除成功");
                    Messanger meMessanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                    // Other listeners are told a work was deleted, on success only.
                    meMessanger.NotifyColleagues(WorksLibraryMsg.MSG_DELETEWORK);
                }
                else if (!string.IsNullOrEmpty(message))
                {
                    ShowMsg(message);
                }
                return isDeleteToNull;
            }
            else//分享作品删除
            {
                // The shared branch sends the full catalog entry built from the work instead of
                // only its id and type.
                RalmeNix.JsonModel.WorksLibrary.removePictureFromClassCatalog.RemovePictureFromClassCatalogReq picinfo = new RalmeNix.JsonModel.WorksLibrary.removePictureFromClassCatalog.RemovePictureFromClassCatalogReq();
                picinfo.catalog2PictureList = new List<Catalog2Picture>();
                Catalog2Picture pic = CommonHelper.PictureInfoToCatalog2Picture(CurrentSelectPicture);
                picinfo.catalog2PictureList.Add(pic);
                RalmeNix.JsonModel.WorksLibrary.removePictureFromClassCatalog.RemovePictureFromClassCatalogResp picCatalogResp;
                string message;
                var dataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RalmeNix.JsonModel.WorksLibrary.removePictureFromClassCatalog.RemovePictureFromClassCatalogReq, RalmeNix.JsonModel.WorksLibrary.removePictureFromClassCatalog.RemovePictureFromClassCatalogResp>();
                bool result = dataService.GetJsonData(picinfo, out picCatalogResp, out message, true);
                bool isDeleteToNull = false;
                if (result)
                {
                    // Same strip refill and selection logic as the own-work branch above.
                    if (TempPictureLsit.Count > 1)
                    {
                        int lastIndex = TempPictureLsit.IndexOf(CurrentSelectPicture);
                        TempPictureLsit.RemoveAt(lastIndex);
                        int index = PictureLsit.IndexOf(CurrentSelectPicture);
                        PictureLsit.Remove(CurrentSelectPicture);
                        index = index >= PictureLsit.Count ? PictureLsit.Count - 1 : index;
                        CurrentSelectPicture = PictureLsit[index];
                        for (int i = 0; i < PictureLsit.Count; i++)
                        {
                            if (index >= PictureLsit.Count)
                            {
                                int nextIndex = PictureLsit.IndexOf(TempPictureLsit[0]) - 1;
                                if (nextIndex >= 0 && PictureLsit[nextIndex] != null)
                                {
                                    TempPictureLsit.Insert(0, PictureLsit[nextIndex]);
                                    break;
                                }
                            }
                            else
                            {
                                if (!TempPictureLsit.Contains(PictureLsit[index]))
                                {
                                    TempPictureLsit.Add(PictureLsit[index]);
                                    break;
                                }
                            }
                            index++;
                        }
                        CurrentPictureIndex = index.ToString();
                        PictureListSelectIndex = TempPictureLsit.IndexOf(CurrentSelectPicture);
                        TotalNum--;//总数-1
                    }
                    else
                    {
                        isDeleteToNull = true;
                    }
                    ShowMsg("删除成功");
                    Messanger meMessanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                    meMessanger.NotifyColleagues(WorksLibraryMsg.MSG_DELETEWORK);
                }
                else if (!string.IsNullOrEmpty(message))
                {
                    ShowMsg(message);
                }
                // Same return rule as the own-work branch: true only when the strip held a single
                // thumbnail.
                return isDeleteToNull;
            }
        }

        /// <summary>
        /// 向前一张
        /// </summary>
        public void BtnPrePic()
        {
            try
            {
                // Index of the current work inside the visible strip.
                int tempPictureListIndex = TempPictureLsit.IndexOf(CurrentSelectPicture);
                if (tempPictureListIndex - 1 >= 0)//显示集合中取得小于限制集合数量
                { 
                    CurrentSelectPicture = TempPictureLsit[tempPictureListIndex - 1];
                }
                else
                {
                    // A full strip drops its last thumbnail so the previous work can be inserted
                    // at the front.
                    if(TempPictureLsit.Count >= limitShowCount)
                    TempPictureLsit.RemoveAt(limitShowCount - 1);
                    int pictureListIndex = PictureLsit.IndexOf(CurrentSelectPicture);
                    // Example: strip [C,D,E,F] on C with PictureLsit A..F becomes [B,C,D,E] with B
                    // selected.
                    if (pictureListIndex != 0)
                    {
                        TempPictureLsit.Insert(0, PictureLsit[pictureListIndex - 1]);
                        CurrentSelectPicture = PictureLsit[pictureListIndex - 1];
                    }
                    else
                    {
                        if (_pageIndex > 1)/*判定是否为最小页数*/
                        {
                            // Moves back past pages already merged. Example: loaded {3,4} with
                            // _pageIndex 4 steps to 2. minPageIndex is lowered before the fetch so
                            // the work-number formula starts from the new first page.
                            while (PageIndexList.Contains(_pageIndex) && _pageIndex > 1)//判断页数是否已存在避免新增一页多次
                                _pageIndex -=1;
                            if (minPageIndex > _pageIndex)
                                minPageIndex = _pageIndex;
                            if (!PageIndexList.Contains(_pageIndex))
                            {
                                var pictureInfoList = GetMorePicture();
                                if (pictureInfoList != null)
                                {
                                    // Inserting from the last element backwards at position 0
                                    // keeps the fetched page in server order in front of the
                                    // existing items. Each insert shifts the current picture by
                                    // one, so pictureListIndex is increased to keep pointing at
                                    // it.
                                    for (int i = pictureInfoList.Count; i >0 ; i--)
                                    {
                                        PictureLsit.Insert(0, pictureInfoList[i-1]);
                                        pictureListIndex +=1;
                                    }                                     
                                    PageIndexList.Add(_pageIndex);
                                    TempPictureLsit.Insert(0,PictureLsit[pictureListIndex-1]);
                                    CurrentSelectPicture = PictureLsit[pictureListIndex-1];
                                    return;
                                }
                            }
                        }
                        // With no earlier page to load, selection wraps round to the last loaded
                        // work.
                        TempPictureLsit.Insert(0,PictureLsit[PictureLsit.Count-1]);
                        CurrentSelectPicture = PictureLsit[PictureLsit.Count - 1];
                    }
                }
            }
            catch (Exception)
            {
                // Unlike BtnNextPic, exceptions are passed on to the caller.
                throw;
            }

        }
		
			 #region 评论模块

		/// <summary>
		/// Requests the page currently set in CommentPaperInfo; results are appended unless that
		/// page is 1.
		/// </summary>
		public void GetMoreComments()
        {
            GetPictureComment();
        }
        #endregion // 评论模块

        #endregion 切换图片方法

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            // Closing is delegated to the resource this panel was opened with; it does nothing
            // before SetResourceInfo has run.
            if (_resourceInfo != null)
                _resourceInfo.Close();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            // Only a panel-type attachment viewer is shut down here.
            if (AttachmentView is IResourcePanelView)
            {
                IResourcePanelView attachmentView = AttachmentView as IResourcePanelView;
                attachmentView.Shutdown();
            }
            _resourceInfo = null;
            base.Dispose();
        }

        /// <summary>
        /// Closing is never cancelled.
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
            
        }
   }
}
