/*
 * Browses one or more pictures and, for picture resources outside the teach center, shows their
 * comment and recommended resources. SetResourceInfo turns the ResourceInfo into PictureInfos from
 * one of three sources: a list of ResourceInfo in Reserve (student answers), a List<PictureInfo>
 * in Reserve, or the single picture of the resource itself. It then drops entries without a URI,
 * builds a Content and a recommendation cache per picture index, and picks the current picture.
 * GetDetail checks whether details apply to the picture at an index. If so, it starts GetComment
 * and GetRecommendResourceList, which finish in asynchronous JSON-service callbacks, and records
 * the index that SubmitComment posts against. OpenResource opens a recommended resource according
 * to the environment held in the shared context.
 */
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Context;
using AddinService.Model;
using AddinService.Model.BusinessModel;
using AddinService.Model.Xmpp;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.getRecommend;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.ResourceOperate.resouceComment;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using static AddinService.Interface.CoreService;
using RalmeNix.GeneralFile.Service;
using MelroRex.LaunchUtils;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.Utils;
using RalmeNix.UIResources.Enums;
using AddinService.Interface.TeachCenter;
using AddinService.Attributes.Resource;
using System.Reflection;
using AddinService.Interface.BusinessCommon;
using AddinService.EventHandler.Resource;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.TaskRecord;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;

namespace RalmeNix.GeneralFile.ViewModel.TeachCenter
{
    /// <summary>
    /// 视图查看器
    /// </summary>
    [ResourceContract(TypeHot = HotType.PicBig, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Course)]
    [ResourceContract(TypeHot = HotType.PicBig, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.TeachCenter)]
    [ResourceContract(TypeHot = HotType.LookState, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Browse)]
    [ResourceContract(TypeHot = HotType.LookState, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.CourceBrowse)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.PNG, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.PNG, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.PicBig, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.弹出窗口)]
    [ResourceContract(TypeHot = HotType.FileAddthingsNolinkUrl, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.JustPicturePlayer)]
    public class PictureBrowserViewModel : ViewModelBase, IResourceViewModel
    {
        #region 构造/析构

        /// <summary>
        /// Its indices key into PictureContents and RecommendResourceLists. SetResourceInfo sizes
        /// both to this list's count after filtering, so entries should not be added or removed
        /// afterwards without resizing those lists too.
        /// </summary>
        public List<PictureInfo> PictureInfos { get; set; }

        /// <summary>
        /// Index of the picture whose details GetDetail last loaded. SubmitComment posts against
        /// it, so it stays 0 until GetDetail gets past all its checks for some picture.
        /// </summary>
        private int selectindex;

        ///点评批注能不能使用
        private bool _isCanMark = false;
        /// <summary>
        /// Raises PropertyChanged only on an actual change. The SelectContent setter drives it.
        /// </summary>
        public bool IsCanMark
        {
            get { return _isCanMark; }
            set
            {
                if (value != _isCanMark)
                {
                    _isCanMark = value;
                    RaisePropertyChanged("IsCanMark");
                }
            }
        }

        public List<Content> PictureContents { get; set; }

        private Content _selectContent;

        public Content SelectContent
        {
            // Never returns null: an empty Content is created and kept on the first read when
            // nothing was assigned.
            get { return _selectContent ?? (_selectContent = new Content()); }
            set
            {
                _selectContent = value;
                // A null value, or one whose status is null, throws here. Status "1" enables
                // marking; any other value disables it.
                IsCanMark = _selectContent.status.Equals("1");
                RaisePropertyChanged("SelectContent");
            }
        }

        /// <summary>
        /// Starts at "0", and GetComment falls back to "0" whenever the server returns no comment.
        /// </summary>
        private string _selectComment = "0";

        public string SelectComment
        {
            get { return _selectComment; }
            set
            {
                _selectComment = value;
                RaisePropertyChanged("SelectComment");
            }
        }

        /// <summary>
        /// One cached recommendation list per picture index, allocated empty in SetResourceInfo.
        /// GetRecommendResourceList fills a slot when its request returns.
        /// </summary>
        public List<ObservableCollection<resource>> RecommendResourceLists;
        private ObservableCollection<resource> _recommendResourceList;

        public ObservableCollection<resource> RecommendResourceList
        {
            get { return _recommendResourceList ?? (_recommendResourceList = new ObservableCollection<resource>()); }
            set
            {
                _recommendResourceList = value;
                RaisePropertyChanged("RecommendResourceList");
            }
        }

        private Visibility _recommendResourceListvisiVisibility = Visibility.Collapsed;
        public Visibility RecommendResourceListvisiVisibility
        {
            get { return _recommendResourceListvisiVisibility; }
            set
            {
                if (value != _recommendResourceListvisiVisibility)
                {
                    _recommendResourceListvisiVisibility = value;
                    RaisePropertyChanged("RecommendResourceListvisiVisibility");
                }
            }
        }

        private Visibility _resourceDetailVisibility = Visibility.Collapsed;
        public Visibility ResourceDetailVisibility
        {
            get { return _resourceDetailVisibility; }
            set
            {
                if (value != _resourceDetailVisibility)
                {
                    _resourceDetailVisibility = value;
                    RaisePropertyChanged("ResourceDetailVisibility");
                }
            }
        }


        private ICommand _openResourceCommand;

        public ICommand OpenResourceCommand
        {
            get
            {
                // The command is created on first read and reused afterwards.
                return _openResourceCommand ??
                       (_openResourceCommand = new RelayCommand<resource>(OpenResource));
            }
        }

        /// <summary>
        /// Copied from resourceInfo.UsageEnvironment. GetDetail and OpenResource read
        /// ContextService.AddInDataCtx.Environment instead of this property.
        /// </summary>
        public ResourceEnvironment Environment { get; set; }

        /// <summary>
        /// URI of the current picture. It is the first selected entry's PictureUri, or the
        /// resource's own UriInfo.Uri when no entry is selected.
        /// </summary>
        public string CurrentPicUri { get; set; }

        /// <summary>
        /// Set true only when Reserve holds a list of ResourceInfo. It makes both button texts use
        /// the student keys. As a plain field it raises no change notification, so the texts are
        /// picked up only when next read.
        /// </summary>
        public bool isShowStudentAnswer;

        public string PreviousButtonText
        {
            get
            {
                if (!isShowStudentAnswer)
                {
                    return LanguageFactory.GetStringByKey("GeneralFile_Previous");
                }
                else
                {
                    return LanguageFactory.GetStringByKey("GlobalLanguage_PreviousStudents");
                }
            }
        }

        public string NextButtonText
        {
            get
            {
                if (!isShowStudentAnswer)
                {
                    return LanguageFactory.GetStringByKey("GeneralFile_Next");
                }
                else
                {
                    return LanguageFactory.GetStringByKey("GlobalLanguage_NextStudent");
                }
            }
        }

        /// <summary>
        /// Kept for GetDetail, which reads its AddInfo.Reserve and Level.
        /// </summary>
        public AddinService.Model.Resource.ResourceInfo ResourceInfo;

        public PushResourceMessage oPutInfo { get; set; }
        /// <summary>
        /// Set only when Reserve is an OutdatedCourseRecord; otherwise it stays null.
        /// </summary>
        public OutdatedCourseRecord OutdatedCourseRecord { get; private set; }
        private bool _isFromPushList = false;
        /// <summary>
        /// Filled from a PushResourceMessage's own IsFromPushList or from a Boolean Reserve. It
        /// notifies only on change.
        /// </summary>
        public bool IsFromPushList
        {
            get { return _isFromPushList; }
            set
            {
                if (_isFromPushList == value)
                {
                    return;
                }
                _isFromPushList = value;
                RaisePropertyChanged("IsFromPushList");
            }
        }

        #endregion 构造/析构

        #region 方法

        /// <summary>
        /// Used as the RemoveAll predicate. It returns true for a null entry or one with an empty
        /// PictureUri.
        /// </summary>
        private bool IsPictureNull<T>(T obj)
        {
            var pictureInfo = obj as PictureInfo;
            if (pictureInfo == null || string.IsNullOrEmpty(pictureInfo.PictureUri))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Precondition: resourceInfo, its AddInfo and its UriInfo must be non-null, since all
        /// three are dereferenced directly. The list branch also calls RemoteUri.Equals, so
        /// RemoteUri must be set there.
        /// </summary>
        public void SetResourceInfo(AddinService.Model.Resource.ResourceInfo resourceInfo)
        {
            ResourceInfo = resourceInfo;
            // Reserve can match at most one of these type checks. When it holds a list, push and
            // course-record fields keep their defaults.
            if (resourceInfo.AddInfo.Reserve is PushResourceMessage)
            {
                oPutInfo = resourceInfo.AddInfo.Reserve as PushResourceMessage;
                IsFromPushList = oPutInfo.IsFromPushList;
            }
            if (resourceInfo.AddInfo.Reserve is OutdatedCourseRecord)
            {
                OutdatedCourseRecord = resourceInfo.AddInfo.Reserve as OutdatedCourseRecord;
            }
            if (resourceInfo.AddInfo.Reserve is Boolean)
            {
                IsFromPushList = (Boolean)resourceInfo.AddInfo.Reserve;
            }
            Environment = resourceInfo.UsageEnvironment;
            // Local folder for downloadable pictures. For example, a download URI ending in
            // "p.jpg" maps to this folder followed by "p.jpg".
            var resourcePath = AppUtils.GetAppPath() + "data\\resourcePath\\";
            var infos = resourceInfo.AddInfo.Reserve as List<AddinService.Model.Resource.ResourceInfo>;
            if (infos != null)
            {
                // A list of resources switches the view into student-answer mode, which only
                // changes the navigation texts.
                isShowStudentAnswer = true;
                PictureInfos = new List<PictureInfo>();
                foreach (var info in infos)
                {
                    // RemoteUrl is filled only for download URIs. PictureUri points into
                    // resourcePath for those and to the URI itself otherwise. An entry starts
                    // selected when its URI equals the outer resource's RemoteUri.
                    var pictureInfo = new PictureInfo
                    {
                        ContentID = info.Id,
                        ContentNo = info.No,
                        PictureTitle = info.Title,
                        PicturnSecondTitle = info.SecondTitle,
                        PictureCreatorName = info.AuthorName,
                        AttachementInfo = info.AddInfo == null ? null : info.AddInfo.Reserve,
                        RemoteUrl = info.UriInfo.IsDownloadUri() ? info.UriInfo.Uri : "",
                        PictureUri = info.UriInfo.IsDownloadUri() ? resourcePath + FileUtils.GetFileName(info.UriInfo.Uri) : info.UriInfo.Uri,
                        HotType = info.TypeInfo != null ? info.TypeInfo.TypeHot : HotType.Undefined,
                        IsSelected = resourceInfo.UriInfo.RemoteUri.Equals(info.UriInfo.Uri),
                        ResouceInfo = info,
                    };
                    if (info.EncryptInfo != null)
                    {
                        pictureInfo.EncryptStates = info.EncryptInfo.EncryptState.ToString();
                        pictureInfo.ContentKey = info.EncryptInfo.ContentKey;
                        // Encrypted entries lose a trailing "dcf" together with the character
                        // before it. For example, "x.jpg.dcf" becomes "x.jpg".
                        if (pictureInfo.PictureUri.EndsWith("dcf"))
                        {
                            pictureInfo.PictureUri = pictureInfo.PictureUri.Substring(0, pictureInfo.PictureUri.Length - 4);
                        }
                    }
                    // A non-empty local download path replaces PictureUri. It is applied after the
                    // suffix trimming, so it is used exactly as given.
                    if (!string.IsNullOrEmpty(info.UriInfo.LocalDownloadPath))
                    {
                        pictureInfo.PictureUri = info.UriInfo.LocalDownloadPath;
                    }

                    // An entry is also selected when its Id equals the outer resource's non-empty
                    // Id. Several entries can end up selected; the first one wins below.
                    if (!string.IsNullOrEmpty(resourceInfo.Id) && resourceInfo.Id.Equals(info.Id))
                    {
                        pictureInfo.IsSelected = true;
                    }
                    PictureInfos.Add(pictureInfo);
                }
            }
            else
            {
                // Without a list, the single picture of the resource is shown; for a downloadable
                // URI its local name is id plus file extension, or the id alone without TypeInfo.
                var list = resourceInfo.AddInfo.Reserve as List<PictureInfo> ?? new List<PictureInfo>
                    {
                        new PictureInfo
                        {
                            ContentID=resourceInfo.Id,
                            ContentNo = resourceInfo.No,
                            PictureTitle = resourceInfo.Title,
                            RemoteUrl = resourceInfo.UriInfo.IsDownloadUri()? resourceInfo.UriInfo.Uri : "",
                            PictureUri = resourceInfo.UriInfo.IsDownloadUri()? resourcePath + resourceInfo.Id + (resourceInfo.TypeInfo != null ? resourceInfo.TypeInfo.FileExtension : "") : resourceInfo.UriInfo.Uri,
                            HotType = resourceInfo.TypeInfo != null ? resourceInfo.TypeInfo.TypeHot : HotType.Undefined
                        }
                    };
                // When Reserve already is a List<PictureInfo>, that same list object is used, so
                // the RemoveAll below also removes entries from the caller's list.
                PictureInfos = list;
            }

            // Filtering happens before the per-index lists are built, so index i in all three
            // lists refers to the same picture.
            PictureInfos.RemoveAll(IsPictureNull);

            PictureContents = new List<Content>();
            RecommendResourceLists = new List<ObservableCollection<resource>>();
            // One empty Content and one empty recommendation collection per remaining picture. For
            // example, three pictures give three of each.
            for (int i = 0; i < PictureInfos.Count; i++)
            {
                PictureContents.Add(new Content());
                RecommendResourceLists.Add(new ObservableCollection<resource>());
            }

            var exitSelected = false;
            // The first selected entry becomes current and its content is requested; any later
            // selected entries keep their flag but are ignored here.
            foreach (var pictureInfo in PictureInfos)
            {
                if (pictureInfo.IsSelected)
                {
                    CurrentPicUri = pictureInfo.PictureUri;
                    exitSelected = true;
                    GetContentInfo(PictureInfos.IndexOf(pictureInfo), false);
                    break;
                }
            }
            // With no selected entry, the resource's own Uri becomes current, and every picture
            // whose PictureUri equals it exactly is marked. If none matches, nothing is selected
            // but CurrentPicUri still holds that Uri.
            if (!exitSelected)
            {
                CurrentPicUri = resourceInfo.UriInfo.Uri;
                foreach (var pictureInfo in PictureInfos)
                {
                    pictureInfo.IsSelected = pictureInfo.PictureUri.Equals(CurrentPicUri);
                    if (pictureInfo.IsSelected)
                    {
                        GetContentInfo(PictureInfos.IndexOf(pictureInfo), false);
                    }
                }
            }
        }

        //获取任务、资源、评论,返回引用数据
        public void GetDetail(int index)
        {
            // In the teach-center environment of the shared context it returns at once, leaving
            // ResourceDetailVisibility and selectindex unchanged.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
            {
                return;
            }
            // Works-library pictures, required-level resources, and pictures lacking a ContentID
            // or not of hot type PicBig all hide the detail panel. index must be within
            // PictureInfos.
            if (ResourceInfo.AddInfo.Reserve is RalmeNix.JsonModel.WorksLibrary.PictureInfo)
            {
                ResourceDetailVisibility = Visibility.Collapsed;
                return;
            }
            if (ResourceInfo.Level == ResourceLevel.Require)
            {
                ResourceDetailVisibility = Visibility.Collapsed;
                return;
            }
            if (string.IsNullOrEmpty(PictureInfos[index].ContentID) || PictureInfos[index].HotType != HotType.PicBig)
            {
                ResourceDetailVisibility = Visibility.Collapsed;
                return;
            }
            // The fetches below finish in callbacks, so SelectComment and RecommendResourceList
            // may change after the panel is already visible.
            GetContentInfo(index, false);
            GetComment(index);
            GetRecommendResourceList(index);
            selectindex = index;
            ResourceDetailVisibility = Visibility.Visible;
        }

        //获取点评
        public void GetContentInfo(int index, bool isNeedFresh = false)
        {
        }

        /// <summary>
        /// Reads the stored comment for the picture at index by sending isComment "0" with an empty
        /// comment. Its SubContentType is mapped to the request's resource type.
        /// </summary>
        public void GetComment(int index)
        {
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ResourceCommentReq, ResourceCommentResp>();
            var req = new ResourceCommentReq
            {
                isComment = "0",
                comment = "",
                resourceId = PictureInfos[index].ContentID,
                resourceType = BusinessFactory.GetInstance().GetResourceTypeService().SubContentTypeToResourceType(PictureInfos[index].SubContentType),
            };
            service.GetJsonData(req, (flag, resp, arg3) =>
            {
                // On failure the server's result message is shown and SelectComment keeps its
                // earlier value.
                if (!flag)
                {
                    MsgBoxService.ShowPopupMsg(resp.serverResult.resultMessage, resp.serverResult.resultMessage);
                    return;
                }
                // An empty or missing comment is shown as "0".
                if (string.IsNullOrEmpty(resp.comment))
                {
                    SelectComment = "0";
                }
                else
                {
                    SelectComment = string.IsNullOrEmpty(resp.comment) ? "0" : resp.comment;
                }
            });
        }

        //获取推荐资源
        public void GetRecommendResourceList(int index)
        {
            // A non-empty cached list is reused without a request. An empty slot counts as not
            // fetched, so a picture whose last answer was empty is requested again on every call.
            if (RecommendResourceLists[index].Count != 0)
            {
                RecommendResourceList = RecommendResourceLists[index];
                RecommendResourceListvisiVisibility = Visibility.Visible;
            }
            else
            {
                // chapterId comes from the course in the shared context, so CurrentCourseware must
                // be set before this runs.
                var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetRecommendReq, GetRecommendResp>();
                var req = new GetRecommendReq
                {
                    chapterId = ContextService.AddInDataCtx.CurrentCourseware.catalogId,
                    resourceId = PictureInfos[index].ContentID,
                    resourceType = BusinessFactory.GetInstance().GetResourceTypeService().SubContentTypeToResourceType(PictureInfos[index].SubContentType)
                };

                service.GetJsonData(req, (flag, resp, arg3) =>
                {
                    if (!flag)
                    {
                        MsgBoxService.ShowPopupMsg(resp.serverResult.resultMessage, resp.serverResult.resultMessage);
                    }
                    // The lambda captured index, so the answer is cached in the slot of the
                    // picture it was requested for, even if another picture was chosen meanwhile.
                    RecommendResourceLists[index] = resp.recommendResourceList;
                    RecommendResourceList = resp.recommendResourceList;
                    if (RecommendResourceList == null || RecommendResourceList.Count == 0)
                    {
                        RecommendResourceListvisiVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        RecommendResourceListvisiVisibility = Visibility.Visible;
                    }
                });
            }
        }

        private void OpenResource(RalmeNix.JsonModel.ResourceOperate.getResourceList.resource resource)
        {
            // The owner window stays null when no OwnWindowService is attached.
            Window win = null;
            if (this.OwnWindowService != null)
            {
                win = this.OwnWindowService.GetOwnWindow();
            }
            var evn = ContextService.AddInDataCtx.Environment;
            // Course opens the resource as a dialog over the owner window. TeachCenter passes it
            // to the teach-center service with CourceBrowse. Any other environment does nothing.
            if (evn == ResourceEnvironment.Course)
            {
                PlayerFactory
                    .GetResourceLoader(resource, ResourceEnvironment.Course)
                    .ShowAsDialog(win, ResourceJoint.TeachCenter);
            }
            else if (evn == ResourceEnvironment.TeachCenter)
            {
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(resource, ResourceShowType.CourceBrowse, ResourceJoint.TeachCenter);
            }
        }


        /// <summary>
        /// 提交评论
        /// </summary>
        /// <param name="comment"></param>
        public void SubmitComment(string comment)
        {
            // The displayed comment changes before the request is sent. The request targets the
            // picture at selectindex, which GetDetail set.
            SelectComment = comment;
            var service = BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<ResourceCommentReq, ResourceCommentResp>();
            var req = new ResourceCommentReq
            {
                comment = SelectComment,
                isComment = "1",
                resourceId = PictureInfos[selectindex].ContentID,
                resourceType = "3",
            };
            // Each outcome shows a localized popup. Only success goes on to the refresh call.
            service.GetJsonData(req, (flag, resp, arg) =>
            {
                if (!flag)
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EvaluateFail"), true);
                    return;
                }
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EvaluationSuccess"), true);
                GetContentInfo(selectindex, true);
            });
        }

        public bool IsNeedDownload()
        {
            // Returns true unconditionally.
            return true;
        }
        #endregion
    }
}
