/*
 * This view model shows one student's topic-task submission. InitData picks the starting student
 * and publish class, then GetSuggestFileList fetches that student's files and selects the first
 * one. Selecting a file builds its viewer, and SetCurUserSuggest loads the matching suggestion,
 * which in turn loads its replies. The next, previous and select commands change CurUser and start
 * the same chain again, while the recommend, reply and delete actions post to the service and
 * raise ParentUpdateData. Server callbacks route UI-bound changes through DispatcherUtils.Invoke,
 * and _topicSuggestList is shared between the suggestion lookup, file selection and reply loading.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.ResourceFlow;
using AddinService.Message;
using AddinService.Model.TeachTask;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer;
using AddinService.Interface.ResourcePlayer.Component.Panel;
using AddinService.Interface.TeachCenter;
using AddinService.EventHandler.Resource;
using static AddinService.Interface.CoreService;
using RalmeNix.CommonUIControl.StudentSelector;
using RalmeNix.Core;
using RalmeNix.JsonModel.Topic.DeleteTopicSuggestReply;
using RalmeNix.JsonModel.Topic.GetClassStudents;
using RalmeNix.JsonModel.Topic.GetSuggestFileList;
using RalmeNix.JsonModel.Topic.GetSuggestFileListByUserId;
using RalmeNix.JsonModel.Topic.GetSuggestReplyList;
using RalmeNix.JsonModel.Topic.GetTopicSuggestList;
using RalmeNix.JsonModel.Topic.SubmitTopicSuggestReply;
using RalmeNix.JsonModel.Topic.TopSuggest;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Topic.Service;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using static MelroRex.LaunchUtils.StringUtils;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;

namespace RalmeNix.Topic.ViewModel
{
    /// <summary>
    /// Most public state here is set either by InitData or by asynchronous service callbacks, so
    /// bound values can change after a command has already returned.
    /// </summary>
    public class TopicTaskResultDetailViewModel : ViewModelBase
    {
        public string SceneType
        {
            get { return _sceneType; }
            set
            {
                _sceneType = value;
                RaisePropertyChanged("SceneType");
            }
        }

        public bool ButtonEnable
        {
            get { return _buttonEnable; }
            set
            {
                _buttonEnable = value;
                RaisePropertyChanged("ButtonEnable");
            }
        }

        /// <summary>
        /// InitData resets this to false. It becomes true only after a recommend toggle, an added
        /// reply or a deleted reply succeeds, so the owner can read it after closing to decide
        /// whether to reload. Teacher evaluation through AddReply does not set it and sends a
        /// messenger notification instead.
        /// </summary>
        public bool ParentUpdateData { get; set; }

        public ICommand NextStudentCommand { get; set; }

        public ICommand PrevStudentCommand { get; set; }

        public ICommand SelectStudentCommand { get; set; }

        public ICommand RecommendCommand { get; set; }

        public ICommand AddReplyCommand { get; set; }

        public ICommand DeleteReplyCommand { get; set; }

        /// <summary>
        /// InitData collapses this on every load.
        /// </summary>
        public Visibility NoDataVisible
        {
            get { return _noDataVisible; }
            set
            {
                _noDataVisible = value;
                RaisePropertyChanged("NoDataVisible");
            }
        }

        /// <summary>
        /// The two reply commands receive the element passed as their command parameter, and their
        /// handlers check its type and Name before doing anything.
        /// </summary>
        public TopicTaskResultDetailViewModel()
        {
            PrevStudentCommand = new RelayCommand(PrevStudentCommandExec);
            SelectStudentCommand = new RelayCommand(SelectStudentCommandExec);
            NextStudentCommand = new RelayCommand(NextStudentCommandExec);
            RecommendCommand = new RelayCommand(RecommendCommandExec);
            AddReplyCommand = new RelayCommand<FrameworkElement>(AddReplyCommandExecute);
            DeleteReplyCommand = new RelayCommand<FrameworkElement>(DeleteReplyCommandExecute);
        }

        /// <summary>
        /// The order of this list defines what the next and previous commands do. It also limits
        /// which students the selector popup offers.
        /// </summary>
        public List<studentInfo> AllStudentInfoList
        {
            get { return _allStudentInfoList; }
            set
            {
                _allStudentInfoList = value;
                RaisePropertyChanged("AllStudentInfoList");
            }
        }

        /// <summary>
        /// Setting this alone does not reload anything; each navigation path calls
        /// GetSuggestFileList itself. The value, or its userId, is also passed to the resource
        /// loaders that build attachment viewers.
        /// </summary>
        public studentInfo CurUser
        {
            get { return _currUser; }
            set
            {
                _currUser = value;
                RaisePropertyChanged("CurUser");
            }
        }

        public ObservableCollection<FileExt> FileList
        {
            get { return _fileList; }
            set
            {
                _fileList = value;
                RaisePropertyChanged("FileList");
            }
        }

        /// <summary>
        /// The viewer is rebuilt before the counter properties are raised, so AttachmentIndex and
        /// AttachmentCount are read against the new file. Rebuilding may also switch CurSuggestInfo
        /// to the suggestion that owns the file.
        /// </summary>
        public FileExt CurFile
        {
            get { return _curFile; }
            set
            {
                _curFile = value;
                RaisePropertyChanged("CurFile");
                OnAttachmentSelectedChanged(value);
                RaisePropertyChanged("AttachmentIndex");
                RaisePropertyChanged("AttachmentCount");
            }
        }

        public object AttachmentView
        {
            get { return _attachmentView; }
            set
            {
                _attachmentView = value;
                RaisePropertyChanged("AttachmentView");
            }
        }

        /// <summary>
        /// This is a one-based position. For the third of five files it returns "3", and
        /// AttachmentCount returns "/5", so the two together read "3/5". A CurFile that is not in
        /// FileList gives IndexOf -1, which returns "0".
        /// </summary>
        public string AttachmentIndex
        {
            get
            {
                if (CurFile == null || FileList == null || FileList.Count <= 0)
                {
                    return "0";
                }
                return (FileList.IndexOf(CurFile) + 1) + "";
            }
        }

        /// <summary>
        /// With no selected file this is empty, so the counter shows just the "0" from
        /// AttachmentIndex.
        /// </summary>
        public string AttachmentCount
        {
            get
            {
                if (CurFile == null || FileList == null || FileList.Count <= 0)
                {
                    return "";
                }
                return "/" + FileList.Count;
            }
        }

        /// <summary>
        /// The backing field is assigned first because GetReplyList reads CurSuggestInfo to build
        /// its request. A non-null value starts the reply fetch and gets placeholder text for an
        /// empty peerEvalCount before bindings are notified. Setting null only notifies.
        /// </summary>
        public SuggestInfo CurSuggestInfo
        {
            get { return _curSuggestInfo; }
            set
            {
                _curSuggestInfo = value;
                if (_curSuggestInfo != null)
                {
                    GetReplyList();
                    if (string.IsNullOrEmpty(_curSuggestInfo.peerEvalCount))
                    {
                        _curSuggestInfo.peerEvalCount = LanguageFactory.LanguageKeys.Topic_Empty7;
                    }
                }
                RaisePropertyChanged("CurSuggestInfo");
            }
        }

        /// <summary>
        /// CurUser becomes the list entry whose userId matches the creator of selSuggest, and stays
        /// null if none matches. Both _teachChildTask and _publishClass are assigned before
        /// GetSuggestFileList runs, because its request reads them. The classId passed in must
        /// match one of the task's publish classes.
        /// </summary>
        public void InitData(List<studentInfo> allSelectStudentInfoList, TeachChildTaskInfo teachChildTask,
            SuggestFile selSuggest, string classId)
        {
            NoDataVisible = Visibility.Collapsed;
            ParentUpdateData = false;
            AllStudentInfoList = allSelectStudentInfoList;
            CurUser = AllStudentInfoList.FirstOrDefault(info => info.userId == selSuggest.creatorId);

            _teachChildTask = teachChildTask;
            _publishClass = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(cls => cls.ClassId == classId);
            GetSuggestFileList(selSuggest.creatorId);
        }

        /// <summary>
        /// The old student's files are cleared on the UI thread before the request is sent, so they
        /// do not stay visible while the new list loads.
        /// </summary>
        private void GetSuggestFileList(string userId)
        {
            DispatcherUtils.Invoke(() =>
            {
                if (FileList == null)
                {
                    FileList = new ObservableCollection<FileExt>();
                }
                FileList.Clear();
            });
            var req = new GetSuggestFileListByUserIdReq();
            req.topicTaskId = _teachChildTask.TopicTaskId;
            req.publishId = _publishClass.PublishId;
            req.userId = userId;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSuggestFileListByUserIdReq, GetSuggestFileListByUserIdResp>()
                .GetJsonData(req, (b, resp, arg3) =>
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        FileList.AddRange(resp.fileExtList);
                        // A failed request or a student with no files leaves CurFile null, which
                        // clears the viewer. Selecting the first file also runs
                        // OnAttachmentSelectedChanged, which builds the viewer for it.
                        CurFile = FileList.FirstOrDefault();
                    });
                    // With no file selected there is no suggestId to look up, so the suggestion
                    // load is skipped and CurSuggestInfo keeps its previous value.
                    if (CurFile == null)
                    {
                        return;
                    }

                    // This partial SuggestInfo only carries the keys SetCurUserSuggest needs:
                    // class, creator and the first file's suggestId.
                    var info = new SuggestInfo();
                    info.classId = _publishClass.ClassId;
                    info.creatorId = userId;
                    info.suggestId = CurFile.suggestId;
                    SetCurUserSuggest(info);
                }, true);

        }

        /// <summary>
        /// Fetches every suggestion made by the one user in si within the publish class that
        /// matches si.classId. Start 1 with count 10000 asks for them in a single page.
        /// </summary>
        private void SetCurUserSuggest(SuggestInfo si)
        {
            var pub = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(cls => cls.ClassId == si.classId);
            var req = new GetTopicSuggestListReq();
            req.userIdList = new List<string>() { si.creatorId };
            req.topicTaskId = _teachChildTask.TopicTaskId;
            req.publishId = pub.PublishId;
            req.start = 1;
            req.count = 10000;

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTopicSuggestListReq, GetTopicSuggestListResp>().GetJsonData(
                req, (b, resp, arg3) =>
                {
                    // On failure _topicSuggestList and CurSuggestInfo keep their previous values.
                    if (!b)
                    {
                        return;
                    }
                    // The list is replaced and its content converted here, on the callback thread,
                    // before CurSuggestInfo is set. This way the GetReplyList call that the setter
                    // triggers sees the new list.
                    _topicSuggestList = resp.suggestList;
                    foreach (var suggestInfo in _topicSuggestList)
                    {
                        if (!string.IsNullOrEmpty(suggestInfo.content))
                        {
                            suggestInfo.content = SpecialSignConvert.CharsToSignEx(suggestInfo.content);
                        }
                    }
                    DispatcherUtils.Invoke(() =>
                    {
                        // The suggestion matching the first file's suggestId becomes current,
                        // which starts the reply fetch. If nothing matches it is set to null and
                        // no replies load.
                        CurSuggestInfo = _topicSuggestList.FirstOrDefault(info => info.suggestId.Equals(si.suggestId));
                    });
                }, true);
        }

        /// <summary>
        /// A suggestion without an id makes no request and keeps its current ReplyList.
        /// </summary>
        private void GetReplyList()
        {
            if (string.IsNullOrEmpty(CurSuggestInfo.suggestId))
            {
                return;
            }
            DispatcherUtils.Invoke(() =>
            {
                // Clearing the list first makes stale replies disappear while the request is in
                // flight.
                CurSuggestInfo.ReplyList = null;
            });
            
            var req = new GetSuggestReplyListReq()
            {
                suggestId = CurSuggestInfo.suggestId
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSuggestReplyListReq, GetSuggestReplyListResp>().GetJsonData(req,
                (b, resp, arg3) =>
                {
                    if (!b)
                    {
                        return;
                    }
                    // An empty reply list leaves ReplyList null. After the last reply is deleted,
                    // for example, the list stays cleared.
                    if (resp.replyList == null || resp.replyList.Count <= 0)
                    {
                        return;
                    }
                    foreach (var suggestReply in resp.replyList)
                    {
                        // Replies written by the logged-in account are shown under the localized
                        // "me" label instead of their stored name.
                        if (suggestReply.replyCreateUserId ==ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                        {
                            suggestReply.replyCreateUserName = LanguageFactory.LanguageKeys.GlobalLanguage_Me;
                        }
                        suggestReply.replyContent = SpecialSignConvert.CharsToSignEx(suggestReply.replyContent);

                    }
                    // The replies are attached only if the suggestion that is current when the
                    // callback runs is found in _topicSuggestList by id.
                    foreach (var suggestInfo in _topicSuggestList)
                    {
                        if (suggestInfo.suggestId.Equals(CurSuggestInfo.suggestId))
                        {
                            DispatcherUtils.Invoke(() =>
                            {
                                CurSuggestInfo.ReplyList = resp.replyList.ToObservableCollection();
                            });

                            return;
                        }
                    }
                }, true);
        }

        /// <summary>
        /// Builds the viewer for the selected file. Icons get a click handler, types matching "mm"
        /// go to an inherit-mode loader, and everything else gets a medium resource panel.
        /// </summary>
        private void OnAttachmentSelectedChanged(FileExt attachment)
        {
            // The previous viewer is released first: its icon loses the click handler and its
            // resource panel is shut down, so a replaced panel does not keep running.
            if (AttachmentView is AiIcon)
            {
                (AttachmentView as AiIcon).MouseDoubleClick -= IconOnMouseDoubleClick;
            }
            if (AttachmentView is IResourcePanelView)
            {
                (AttachmentView as IResourcePanelView).Shutdown();
            }
            if (attachment == null)
            {
                AttachmentView = null;
                return;
            }
            // This keeps the shown suggestion matched to the file. It runs only when a suggestion
            // is already current; on the first load CurSuggestInfo is still null and
            // SetCurUserSuggest sets it instead.
            if (CurSuggestInfo != null && CurSuggestInfo.suggestId != attachment.suggestId)
            {
                CurSuggestInfo = _topicSuggestList.FirstOrDefault(info => info.suggestId.Equals(attachment.suggestId));
            }

            DispatcherUtils.Invoke(() =>
            {
                IResourceTypeService svc = BusinessFactory.GetInstance().GetResourceTypeService();
                var formatType = svc.GetFormatTypeByExt(attachment.fileType);
                // Paper, Office, text, zhtml and online files are not embedded. They show a 146 by
                // 106 icon that opens the full resource when clicked.
                if (FileUtils.IsPaper(attachment.fileType) ||
                     FileUtils.IsOfficeFile(attachment.fileType) ||
                     FileUtils.IsText(attachment.fileType) ||
                     FileUtils.IsZhtml(attachment.fileType) ||
                     FileUtils.IsOnline(attachment.fileType))
                {
                    var hotType = svc.GetHotTypeBySubContentType(attachment.subContentType);
                    var iconType = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(hotType, formatType);

                    var icon = new AiIcon
                    {
                        ThumbHeight = 106,
                        IconHeight = 106,
                        ThumbWidth = 146,
                        IconWidth = 146,
                        IconType = iconType,
                        DataContext = attachment,
                        HorizontalAlignment = HorizontalAlignment.Center
                    };
                    // The handler is attached to left-button-down, and the same handler is
                    // detached when the view is replaced.
                    icon.MouseLeftButtonDown += IconOnMouseDoubleClick;
                    AttachmentView = icon;
                }
                else if (attachment.fileType.Equals("zip_mm") || attachment.fileType.Contains("mm"))
                {
                    var result = PlayerFactory.GetResourceLoader(attachment, ResourceEnvironment.TeachCenter, ResourceShowType.Inherit, CurUser, ResourceFlowEnum.Teach_TopicTask_Result).ShowAsUserControl(OwnWindowService.GetOwnWindow(), ResourceJoint.None, ResourceLevel.Default);
                    AttachmentView = result;
                }
                else
                {
                    IResourcePanelView resourcePanel;
                    // Audio panels are given automatic width (NaN), stretched horizontally and
                    // docked to the bottom.
                    if (formatType == FormatType.Audio)
                    {
                        resourcePanel = PlayerFactory.GetResourceLoader(attachment, ResourceEnvironment.TeachCenter, ResourceShowType.Medium, CurUser, ResourceFlowEnum.Teach_TopicTask_Result).ShowAsUserControl(OwnWindowService.GetOwnWindow(), ResourceJoint.None, ResourceLevel.Default);
                        (resourcePanel as FrameworkElement).VerticalAlignment = VerticalAlignment.Bottom;
                        (resourcePanel as FrameworkElement).Width = double.NaN;
                        (resourcePanel as FrameworkElement).HorizontalAlignment = HorizontalAlignment.Stretch;
                    }
                    else
                    {
                        // Non-audio panels receive only the student's userId.
                        resourcePanel = PlayerFactory.GetResourceLoader(attachment, ResourceEnvironment.TeachCenter, ResourceShowType.Medium, CurUser.userId, ResourceFlowEnum.Teach_TopicTask_Result).ShowAsUserControl(OwnWindowService.GetOwnWindow(), ResourceJoint.None, ResourceLevel.Default);
                    }

                    // Tactic panels are shifted up by 48 units using a negative top margin.
                    if (formatType == FormatType.Tactic)
                    {
                        (resourcePanel as FrameworkElement).Margin = new Thickness(0, -48, 0, 0);
                    }

                    AttachmentView = resourcePanel;
                }
            });
        }

        /// <summary>
        /// The file comes from the DataContext set when the icon was built. Inside the teach center
        /// it opens through the teach center service; anywhere else it opens as a dialog in the
        /// prepare-center environment.
        /// </summary>
        private void IconOnMouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            var resource = (sender as FrameworkElement).DataContext as FileExt;
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
            {
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>()
                    .LoadMedia(resource, ResourceShowType.Inherit, CurUser.userId, ResourceJoint.Teach,
                        ResourceLevel.Default);
            }
            else
            {
                PlayerFactory.GetResourceLoader(resource, ResourceEnvironment.PrepareCenter, ResourceShowType.Medium, CurUser.userId, ResourceFlowEnum.Teach_TopicTask_Result)
                    .ShowAsDialog(OwnWindowService.GetOwnWindow(), ResourceJoint.Teach, ResourceLevel.Default, true);
            }

        }

        /// <summary>
        /// Moving past the last student does nothing; with three students, index 2 returns at once.
        /// A CurUser not found in the list gives -1, which is incremented to 0 and selects the
        /// first student.
        /// </summary>
        private void NextStudentCommandExec()
        {
            var idx =AllStudentInfoList.IndexOf(CurUser);
            if (idx == AllStudentInfoList.Count - 1)
            {
                return;
            }
            CurUser = AllStudentInfoList[++idx];
            GetSuggestFileList(CurUser.userId);
        }

        /// <summary>
        /// On the first student, index 0, this does nothing.
        /// </summary>
        private void PrevStudentCommandExec()
        {
            var idx = AllStudentInfoList.IndexOf(CurUser);
            if (idx == 0)
            {
                return;
            }
            CurUser = AllStudentInfoList[--idx];
            GetSuggestFileList(CurUser.userId);
        }

        /// <summary>
        /// The selector only offers the students in AllStudentInfoList, identified by userId.
        /// </summary>
        private void SelectStudentCommandExec()
        {
            var ctrl = new SingleStudentSelector(_publishClass.ClassId)
            {
                StudentRange = (from o in AllStudentInfoList select o.userId).ToList()
            };

            // In the prepare center the choice is read directly after Show returns. In other
            // environments it is read when the selector raises CloseEvent.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.PrepareCenter)
            {
                AiPopupWin.Show(OwnWindowService.GetOwnWindow(), ctrl, new Thickness(0), LanguageFactory.LanguageKeys.GlobalLanguage_SelectStudents);

                SingleStudentSelectorCloseEvent(ctrl);
            }
            else
            {
                ctrl.CloseEvent += SingleStudentSelectorCloseEvent;
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(ctrl, null,
                    ResourceJoint.None, LanguageFactory.LanguageKeys.GlobalLanguage_SelectStudents, default(ResourceLevel));
            }
        }

        /// <summary>
        /// An empty selection leaves the current student unchanged. The method returns true in
        /// every case.
        /// </summary>
        private bool SingleStudentSelectorCloseEvent(object sender)
        {
            var view = sender as SingleStudentSelector;
            if (view != null && !string.IsNullOrEmpty(view.SelectedStudentId))
            {
                CurUser = AllStudentInfoList.First(o => o.userId.Equals(view.SelectedStudentId));
                GetSuggestFileList(CurUser.userId);
            }
            return true;
        }

        /// <summary>
        /// Toggles the top flag. A value of "1" requests "0", and any other value requests "1".
        /// </summary>
        private void RecommendCommandExec()
        {
            var req = new TopSuggestReq()
            {
                topSuggestList = new List<TopSuggest>() { 
                    new TopSuggest()
                    {
                        suggestId = CurSuggestInfo.suggestId,
                        isTop = (CurSuggestInfo.isTop == "1" ? "0" : "1")
                    }
                }
            };
            BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<TopSuggestReq, TopSuggestResp>()
                .GetJsonData(req, (b, resp, arg3) =>
                {
                    // The local flag is flipped only after the server accepts the change. For
                    // example, "1" becomes "0", and raising CurSuggestInfo makes bindings read the
                    // new value.
                    if (!b)
                    {
                        return;
                    }
                    ParentUpdateData = true;
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OperationSuccess, true);
                    CurSuggestInfo.isTop = (CurSuggestInfo.isTop == "1" ? "0" : "1");
                    RaisePropertyChanged("CurSuggestInfo");
                }, true);
        }

        /// <summary>
        /// Submits an evaluation item as a type "4" reply with no content. On success it records
        /// the item as the teacher's evaluation, also as the self evaluation when the suggestion
        /// was created by the logged-in account, and broadcasts the suggestion to other listeners.
        /// </summary>
        public void AddReply(string itemId)
        {
            var req = new SubmitTopicSuggestReplyReq()
            {
                creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                suggestId = CurSuggestInfo.suggestId,
                evaluateItemId = itemId,
                type = "4"
            };

            BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<SubmitTopicSuggestReplyReq, SubmitTopicSuggestReplyResp>()
                .GetJsonData(
                    req, (b, resp, arg3) =>
                    {
                        if (!b)
                        {
                            return;
                        }
                        MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_EvaluationSuccess, true);
                        CurSuggestInfo.tearcherEvaluateItemId = itemId;
                        if (CurSuggestInfo.creatorId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                        {
                            CurSuggestInfo.selfEvaluateItemId = itemId;
                        }
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TopicMsg.MSG_TOPIC_TEACHEVALUATE, CurSuggestInfo);
                    }, true);
        }

        /// <summary>
        /// Acts only on an AiInfoTextBox named TxtComment, and empty text only shows a prompt. The
        /// text is encoded with SignToCharsEx, the counterpart of the CharsToSignEx applied when
        /// replies are read, and is sent as a type "2" reply.
        /// </summary>
        private void AddReplyCommandExecute(FrameworkElement sender)
        {
            var ctrl = sender as AiInfoTextBox;
            if (ctrl == null || !ctrl.Name.Equals("TxtComment"))
            {
                return;
            }

            if (string.IsNullOrEmpty(ctrl.Text))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.Topic_InputReplyContent, true);
                return;
            }
            var req = new SubmitTopicSuggestReplyReq()
            {
                creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                suggestId = CurSuggestInfo.suggestId,
                content = SpecialSignConvert.SignToCharsEx(ctrl.Text),
                type = "2"
            };

            BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<SubmitTopicSuggestReplyReq, SubmitTopicSuggestReplyResp>()
                .GetJsonData(
                    req, (b, resp, arg3) =>
                    {
                        if (!b)
                        {
                            return;
                        }
                        // On success the text box is cleared on the UI thread and the reply list
                        // is fetched again, so the new reply appears.
                        ParentUpdateData = true;
                        DispatcherUtils.Invoke(() =>
                        {
                            ctrl.Text = "";
                        });
                        MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.Topic_AddSuggestSuccess, true);
                        GetReplyList();
                    }, true);
        }

        /// <summary>
        /// Acts only on an AiButton named BtnDeleteReply whose DataContext is a SuggestReply. The
        /// user confirms through a modal OK/Cancel box, and Cancel stops before any request is
        /// made.
        /// </summary>
        private void DeleteReplyCommandExecute(FrameworkElement sender)
        {
            var btn = sender as AiButton;
            if (btn == null || !btn.Name.Equals("BtnDeleteReply"))
            {
                return;
            }

            var reply = btn.DataContext as SuggestReply;
            if (reply == null)
            {
                return;
            }
            var ret = MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.Topic_ConfirmDeleteReply, MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
            if (ret == MsgResult.Cancel)
            {
                return;
            }

            var req = new DelSuggestReplyReq()
            {
                replyIdList = new List<string>() { reply.replyId }
            };
            BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<DelSuggestReplyReq, DelSuggestReplyResp>()
                .GetJsonData(req, (b, resp, arg3) =>
                {
                    if (!b)
                    {
                        return;
                    }
                    // On success the reply list is fetched again rather than edited in place.
                    ParentUpdateData = true;
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_DeleteSuccess, true);
                    GetReplyList();
                }, true);
        }

        /// <summary>
        /// Only a resource panel view is shut down; an icon view is left as it is.
        /// </summary>
        public void Shutdown()
        {
            var resourceView = AttachmentView as IResourcePanelView;
            if (resourceView != null)
            {
                resourceView.Shutdown();
            }
        }

        private string _sceneType;
        private bool _buttonEnable;
        private Visibility _noDataVisible;
        private List<studentInfo> _allStudentInfoList;
        private studentInfo _currUser;
        /// <summary>
        /// Set by InitData and read by every file and suggestion request.
        /// </summary>
        private TeachChildTaskInfo _teachChildTask;
        /// <summary>
        /// The publish class for the class id given to InitData; every file request and the student
        /// selector use it.
        /// </summary>
        private TeachTaskPublishClass _publishClass;
        private ObservableCollection<FileExt> _fileList;
        private FileExt _curFile;
        private object _attachmentView;
        /// <summary>
        /// Replaced by each SetCurUserSuggest call. File selection and reply loading look up
        /// suggestions by id in this list.
        /// </summary>
        private List<SuggestInfo> _topicSuggestList;
        private SuggestInfo _curSuggestInfo;
    }
}
