/*
 * Supplies the side bar for teacher-work resources. SetResourceInfo decides whether the side bar
 * applies at all, then fetches the user's existing comment synchronously and the recommendation
 * list asynchronously. It also loads the content details, reusing them from the resource when
 * already present and otherwise fetching them asynchronously. Results land in bindable properties:
 * Comment, Content, IsCanMark, RecommendResourceList and its visibility. SubmitComment posts a new
 * comment and refreshes the content details on success. OpenResourceCommand opens a recommended
 * resource either as a dialog or through the teaching-center service, depending on the current
 * environment.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.ResourceOperate.getRecommend;
using RalmeNix.JsonModel.ResourceOperate.resouceComment;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.UIResources.Enums;
using AddinService.Enum.Resource;
using AddinService.Message;
using static AddinService.Interface.CoreService;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.ResourcePlayer.Services;

namespace RalmeNix.ResourcePlayer.ViewModel.SideBar
{
    public class ResourceSideBarViewModel : ViewModelBase
    {

        private AddinService.Model.Resource.ResourceInfo _resourceInfo = null;

        /// <summary>
        /// SetResourceInfo sets this before any of its checks, so it holds the last resource passed
        /// in even when that call returned false.
        /// </summary>
        public AddinService.Model.Resource.ResourceInfo ResourceInfo
        {
            get
            {
                return _resourceInfo;
            }
        }

        private RalmeNix.JsonModel.ResourceOperate.Content _content;

        public RalmeNix.JsonModel.ResourceOperate.Content Content
        {
            get
            {
                return _content ?? (_content = new RalmeNix.JsonModel.ResourceOperate.Content());
            }

            set
            {
                _content = value;
                RaisePropertyChanged("Content");
            }
        }

        private ObservableCollection<RalmeNix.JsonModel.ResourceOperate.getResourceList.resource> _recommendResourceList;

        public ObservableCollection<RalmeNix.JsonModel.ResourceOperate.getResourceList.resource> RecommendResourceList
        {
            get
            {
                return _recommendResourceList ?? (_recommendResourceList = new ObservableCollection<RalmeNix.JsonModel.ResourceOperate.getResourceList.resource>());
            }

            set
            {
                _recommendResourceList = value;
                RaisePropertyChanged("RecommendResourceList");
            }
        }

        /// <summary>
        /// Starts as "0" and keeps that value when the server returns no comment text; GetComment
        /// overwrites it only with a non-empty comment.
        /// </summary>
        private string _comment = "0";

        public string Comment
        {
            get
            {
                return _comment;
            }

            set
            {
                if (value != _comment)
                {
                    _comment = value;
                    RaisePropertyChanged("Comment");
                }
            }
        }

        /// <summary>
        /// True when the content's status equals "1"; set each time Content is loaded in
        /// SetResourceInfo or GetContentInfo.
        /// </summary>
        private bool _isCanMark = false;

        public bool IsCanMark
        {
            get
            {
                return _isCanMark;
            }
            set
            {
                if(value != _isCanMark )
                {
                    _isCanMark = value;
                    RaisePropertyChanged("IsCanMark");
                }
            }
        }

        private Visibility _recommendResourceListvisiVisibility = Visibility.Collapsed;

        public Visibility RecommendResourceListvisiVisibility
        {
            get
            {
                return _recommendResourceListvisiVisibility;
            }

            set
            {
                if (value != _recommendResourceListvisiVisibility)
                {
                    _recommendResourceListvisiVisibility = value;
                    RaisePropertyChanged("RecommendResourceListvisiVisibility");
                }
            }
        }

        /// <summary>
        /// Created on first access and cached, so bindings receive the same command instance on
        /// every read.
        /// </summary>
        private ICommand _openResourceCommand;
        public ICommand OpenResourceCommand
        {
            get
            {
                return _openResourceCommand = _openResourceCommand ?? new RelayCommand<RalmeNix.JsonModel.ResourceOperate.getResourceList.resource>(OpenResource);
            }
        }

        /// <summary>
        /// Returns false without any server call in the class environment, or when the resource or
        /// its type info is missing. The same happens when its hot type is not teacher work, its
        /// reserve data is a PictureInfo, or its level is NonLocalRes. Only after these checks does
        /// it query the comment synchronously. A failed query also returns false, and the content
        /// and recommendation requests are then never sent.
        /// </summary>
        public bool SetResourceInfo(AddinService.Model.Resource.ResourceInfo resourceInfo)
        {
            _resourceInfo = resourceInfo;
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.REs_CLASS)
            {
                return false;
            }
            if (_resourceInfo == null || _resourceInfo.TypeInfo == null)
            {
                return false;
            }

            if (resourceInfo.TypeInfo != null && resourceInfo.TypeInfo.TypeHot != HotType.FRESOURCETYPEHOT_TEACHERWORK)
            {
                return false;
            }

            if (resourceInfo.AddInfo != null && resourceInfo.AddInfo.Reserve != null && resourceInfo.AddInfo.Reserve is PictureInfo)
            {
                return false;
            }
            if (resourceInfo.Level == ResourceLevel.NonLocalRes)
            {
                return false;
            }

            if (_resourceInfo.TypeInfo.TypeHot != HotType.FRESOURCETYPEHOT_TEACHERWORK)
            {
                return false;
            }
            if (!GetComment())
            {
                return false;
            }
            // When the resource already carries a GetContentInfoResp, its content is used directly
            // instead of sending another request.
            if (_resourceInfo.ResourceDetails is GetContentInfoResp)
            {
                Content = (_resourceInfo.ResourceDetails as GetContentInfoResp).content;
                IsCanMark = Content.status.Equals("1");
            }
            else
            {
                GetContentInfo();
            }             
            // The recommendation request is asynchronous, so true is returned before its list
            // arrives.
            GetRecommendResourceList();
            return true;
        }

        /// <summary>
        /// Sends an asynchronous request keyed by the resource id and sub-content type, and the
        /// callback runs later. On failure the server's result message is passed as both popup
        /// arguments, and Content and IsCanMark keep their previous values. SubmitComment calls
        /// this again after a successful submit so the status is refreshed.
        /// </summary>
        public void GetContentInfo()
        {
            GetContentInfoReq contentInfoReq = new GetContentInfoReq()
            {
                contentId = _resourceInfo.Id,
                subContentType = _resourceInfo.SubContentType
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetContentInfoReq, GetContentInfoResp>().GetJsonData(contentInfoReq, (b, resp, arg) =>
            {
                if (!b)
                {
                    MsgBoxService.ShowPopupMsg(resp.serverResult.resultMessage, resp.serverResult.resultMessage,MessageImage.Error);
                    return;
                }
                Content = resp.content;
                IsCanMark = Content.status.Equals("1");
            },true);
        }

       

        /// <summary>
        /// Comment is updated before the request is sent, so the bound text shows the new comment
        /// even if submission then fails. isComment "1" marks this as a submission, and the
        /// resource type is fixed to "3" rather than derived from the sub-content type as in
        /// GetComment.
        /// </summary>
        public void SubmitComment(string comment)
        {
            Comment = comment;
            var commentService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ResourceCommentReq, ResourceCommentResp>();
            ResourceCommentReq commentReq = new ResourceCommentReq()
            {
                comment = Comment,
                isComment = "1",
                resourceId = _resourceInfo.Id,
                resourceType = "3",
            };
            commentService.GetJsonData(commentReq, (b, resp, arg) =>
            {
                if (!b)
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EvaluateFail"),true);
                    return;
                }
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EvaluationSuccess"),true);
                GetContentInfo();
            },true);

        }

        /// <summary>
        /// A blocking call through the out-parameter overload of GetJsonData, which is why
        /// SetResourceInfo can branch on its result. isComment "0" with an empty comment reads the
        /// existing comment instead of posting one. Success needs both a transport success and a
        /// non-null response whose resultCode is 0.
        /// </summary>
        private bool GetComment()
        {
            var commentService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ResourceCommentReq, ResourceCommentResp>();
            ResourceCommentReq commentReq = new ResourceCommentReq()
            {
                isComment = "0",
                comment = "",
                resourceId = _resourceInfo.Id,
                resourceType = BusinessFactory.GetInstance().GetResourceTypeService().SubContentTypeToResourceType(_resourceInfo.SubContentType)
            };
            ResourceCommentResp commentResp;
            if(commentService.GetJsonData(commentReq,out commentResp,true))
            {
                if(commentResp != null && commentResp.serverResult.resultCode == 0)
                {
                    if (!string.IsNullOrEmpty(commentResp.comment))
                    {
                        Comment = commentResp.comment;
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        
        /// <summary>
        /// Requests recommendations for the current courseware's catalog id and this resource. In
        /// the callback the list is replaced by the response's list even when b is false, and every
        /// branch sets the list visibility to Visible.
        /// </summary>
        private void GetRecommendResourceList()
        {
            var recommendResourceInfoService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetRecommendReq, GetRecommendResp>();
            GetRecommendReq recommendReq = new GetRecommendReq()
            {
                chapterId = ContextService.AddInDataCtx.CurrentCourseware.catalogId,
                resourceId = _resourceInfo.Id,
                resourceType = BusinessFactory.GetInstance().GetResourceTypeService().SubContentTypeToResourceType(_resourceInfo.SubContentType),
            };
             recommendResourceInfoService.GetJsonData(recommendReq, (b, resp, arg) =>
            {
                if (!b)
                {
                    RecommendResourceListvisiVisibility = Visibility.Visible;
                }
                RecommendResourceList = resp.recommendResourceList;
                if (RecommendResourceList == null || RecommendResourceList.Count == 0)
                {
                    RecommendResourceListvisiVisibility = Visibility.Visible;
                }
                else
                {
                    RecommendResourceListvisiVisibility = Visibility.Visible;
                }
            }, true);
        }

        /// <summary>
        /// Pauses any playing media through the messenger before opening the chosen resource. In
        /// the general environment the resource opens as a dialog owned by the window from
        /// OwnWindowService, with a null owner when that service is absent. In the class
        /// environment it is passed to the teaching-center service. In any other environment only
        /// the pause happens.
        /// </summary>
        private void OpenResource( RalmeNix.JsonModel.ResourceOperate.getResourceList.resource resource)
        {
            Window ownWindow = null;
            if (OwnWindowService != null)
            {
                ownWindow = OwnWindowService.GetOwnWindow();
            }
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ResourcePlayerMsg.MSG_PAUSEMEDIAPLAYER);
            var environ = ContextService.AddInDataCtx.Environment;
            if (environ == ResourceEnvironment.REs_GENGERAL)
            {
                PlayerFactory.GetResourceLoader(resource, ResourceEnvironment.REs_GENGERAL, ResourceShowType.RST_EditSurface, null, AddinService.Enum.ResourceFlow.ResourceFlowEnum.FLOW_GENERAL_DEFAULT)
                   .ShowAsDialog(ownWindow, ResourceJoint.RC_IN_CENTER_PIKCER, ResourceLevel.LocalRes);
            }
            else if (environ == ResourceEnvironment.REs_CLASS)
            {
                CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().LoadMedia(resource, ResourceShowType.RST_NormalSurface, ResourceJoint.CC_AT_RSP_START_CLICK, ResourceJoint.RC_IN_CENTER_PIKCER, ResourceLevel.LocalRes);
            }
        }

    }
}
