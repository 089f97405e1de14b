/*
 * Drives the detail view of a class's student works: one student's submitted items are shown one
 * at a time, and likes, comments, recommend, push and delete requests go through JSON data
 * services. AllPictureList holds every item, pictureList the current student's items, studentList
 * the distinct creator ids used for student navigation, and TempPictureLsit a strip of at most
 * limitShowCount items that BtnPrePic and BtnNextPic slide over. Setting SelectedAttachment builds
 * the player view for an item. The constructor sets up the lists, the current item and the strip;
 * LoadData then applies the selection and loads likes and comments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.LaunchMVVM.Command;
using AddinService.Interface.BusinessFramework;
using System.Collections.ObjectModel;
using RalmeNix.BusinessCommon.MsgBoxService;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.ResourcePlayer.Component.Panel;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.Resource.Other;
using AddinService.Enum.Resource;
using System.Windows;
using AddinService.Interface.TeachCenter;
using RalmeNix.Core;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.JsonModel.WorksLibrary.GetPictureResult;
using TaskResultGroupInfo = RalmeNix.JsonModel.WorksLibrary.GetPictureResult.TaskResultGroupInfo;
using RalmeNix.JsonModel.WorksLibrary.Evaluate;
using AddinService.EventHandler.Resource;
using AddinService.Model.Ratio;
using AddinService.Message;
using RalmeNix.Core.Interface.Message;
using AddinService.Model.TeachTask;
using AddinService.Model.Pagination;
using RalmeNix.UIResources.Enums;
using RalmeNix.BusinessLaunchCommon;
using MelroRex.LaunchUtils;
using RalmeNix.GlobalLanguage;
using RalmeNix.CommonUIControl.StudentSelector;
using RalmeNix.JsonModel.PrepareLesson;
using AddinService.Model.ResourcePlayer;
using static AddinService.Interface.CoreService;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.WorksLibrary.Helper;
using RalmeNix.UIResources.Controls;
using RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog;
using RalmeNix.JsonModel.WorksLibrary.deleteClassPicture;
using AddinService.Enum.Resource;
using System.Windows.Controls;
using static MelroRex.LaunchUtils.StringUtils;
using RalmeNix.BusinessCommon;
using AddinService.Interface.BusinessCommon;

namespace RalmeNix.WorksLibrary.ViewModel
{
    /// <summary>
    /// 作品库学生结果详情viewmodel
    /// </summary>
    public class WorksResultDetailViewModel : ViewModelBase
    {

        #region Properties
        /// <summary>
        /// 是否教师演示模式界面
        /// </summary>
        public bool IsTeacherMode
        {
            get
            {
                return isTeacherMode;
            }
            set
            {
                isTeacherMode = value;
            }
        }

        private bool isTeacherMode = false;
        /// <summary>
        /// Guards LoadData against overlapping loads. It is set before the invoked work starts and
        /// cleared only in the callback passed to AsyncInvokeUtils.Invoke.
        /// PrevStudentCommandCanExec and NextStudentCommandCanExec return false while it is set, so
        /// student switching waits until the current student's data has been applied.
        /// </summary>
        private bool _isRefreshing = false;
        private bool _isPause = false;
        private bool _clickStatus;

        private Visibility _ControlVisibility = Visibility.Visible;
        /// <summary>
        /// 控件可见性
        /// </summary>
        public Visibility ControlVisibility
        {
            get
            {
                return _ControlVisibility;
            }
            set
            {
                _ControlVisibility = value;
                RaisePropertyChanged(() => ControlVisibility);
            }
        }

        private Visibility _commentVisibility = Visibility.Visible;
        /// <summary>
        /// 控件可见性
        /// </summary>
        public Visibility CommentVisibility
        {
            get
            {
                return _commentVisibility;
            }
            // The setter is private, and only the constructor changes it. It collapses the comment
            // area when the PictureComment config value is "0".
            private set
            {
                _commentVisibility = value;
                RaisePropertyChanged(() => CommentVisibility);
            }
        }

        /// <summary>
        /// 图片列表
        /// </summary>
        public List<PictureInfo> pictureList
        {
            // Holds only the current student's items, filtered from AllPictureList by creatorId
            // whenever the student changes. The TempPictureLsit strip and the previous and next
            // picture buttons index into this list, and DelPicInfo removes items from it in place.
            get { return _pictureList; }
            set
            {
                _pictureList = value;
                RaisePropertyChanged(() => pictureList);
            }
        }

        /// <summary>
        /// 班级组列表
        /// </summary>
        public List<string> studentList
        {
            // Holds one entry per creator id found in AllPictureList. The position of
            // CurStuResult.creatorId in this list decides where the previous and next student
            // commands move, and the selector dialog is limited to these ids.
            get { return _studentList; }
            set
            {
                _studentList = value;
                RaisePropertyChanged(() => studentList);
            }
        }

        /// <summary>
        /// 所有图片
        /// </summary>
        public List<PictureInfo> AllPictureList
        {
            get { return _allPictureList; }
            set
            {
                _allPictureList = value;
                RaisePropertyChanged(() => AllPictureList);
            }
        }

        /// <summary>
        /// 对比库列表
        /// </summary>
        public List<string> AnswerRationList
        {
            // Holds the creator ids picked for the answer comparison. RefreshRationNum marks each
            // picture whose creator appears here and turns the entry count into RationNum.
            get { return _answerRationList; }
            set
            {
                _answerRationList = value;
                RaisePropertyChanged(() => AnswerRationList);
            }
        }

        /// <summary>
        /// 当前学生结果
        /// </summary>
        public PictureInfo CurStuResult
        {
            get
            {
                return _curStuResult;
            }
            set
            {
                _curStuResult = value;
                RaisePropertyChanged(() => CurStuResult);
            }
        }

        /// <summary>
        /// 点赞是否点击展开状态
        /// </summary>
        public bool LikeClickExpand
        {
            get
            {
                return _likeClickExpand;
            }
            set
            {
                _likeClickExpand = value;
                RaisePropertyChanged(() => LikeClickExpand);
            }
        }

        /// <summary>
        /// 点赞列表
        /// </summary>
        public List<RalmeNix.JsonModel.WorksLibrary.Evaluate.creatorInfo> LikeClickCreatorList
        {
            get
            {
                // The getter replaces a null backing field with an empty list. So after a like
                // response assigns a null list, the Any and FirstOrDefault calls on it still run
                // and simply find nothing.
                return _likeClickCreatorList ?? (_likeClickCreatorList = new List<RalmeNix.JsonModel.WorksLibrary.Evaluate.creatorInfo>());
            }
            set
            {
                _likeClickCreatorList = value;
                RaisePropertyChanged(() => LikeClickCreatorList);
            }
        }

        /// <summary>
        /// 自己点赞状态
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
                RaisePropertyChanged(() => SelfLikeClick);
            }
        }

        /// <summary>
        /// 评论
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
                RaisePropertyChanged(() => CommentList);
            }
        }

        /// <summary>
        /// 评论数
        /// </summary>
        public string CommentCount
        {
            get
            {
                return _CommentCount;
            }
            private set
            {
                _CommentCount = value;
                RaisePropertyChanged(() => CommentCount);
            }
        }

        /// <summary>
        /// 评论分页
        /// </summary>
        public PaginationInfo CommentPaperInfo
        {
            // Starts at page 1 with page size "5". GetPictureEvaluate clears CommentList before
            // adding a response only while PageIndex is 1, and it writes the server's total into
            // TotalNum.
            get { return _commentPaperInfo ?? (_commentPaperInfo = new PaginationInfo() { PageSize = "5", PageIndex = 1, TotalNum = 0 }); }
            set
            {
                _commentPaperInfo = value;
                RaisePropertyChanged(() => CommentPaperInfo);
            }
        }

        /// <summary>
        /// 评论
        /// </summary>
        public string ReplyContent
        {
            get { return _replyContent; }
            set
            {
                _replyContent = value;
                RaisePropertyChanged(() => ReplyContent);
            }
        }

        /// <summary>
        /// 对比库中题目数量
        /// </summary>
        public string RationNum
        {
            get
            {
                return _rationNum;
            }
            set
            {
                _rationNum = value;
                RaisePropertyChanged(() => RationNum);
            }
        }

        /// <summary>
        /// 附件显示区域(媒体和图片)
        /// </summary>
        public ObservableCollection<PictureInfo> TempPictureLsit
        {
            // The visible strip of attachments: a window of at most limitShowCount items taken
            // from pictureList. CurStuResult is expected to be one of its items, and BtnPrePic and
            // BtnNextPic slide the window one step when the selection moves past either edge.
            get { return _tempPictureList ?? (_tempPictureList = new ObservableCollection<PictureInfo>()); }
            set
            {
                _tempPictureList = value;
                RaisePropertyChanged(() => TempPictureLsit);
            }
        }

        /// <summary>
        /// 下一页按钮是否显示
        /// </summary>
        public Visibility NextBtnVisible
        {
            get
            {
                return nextBtnVisible;
            }
            set
            {
                nextBtnVisible = value;
                RaisePropertyChanged(() => NextBtnVisible);
            }
        }

        /// <summary>
        /// limitShowCount is the most items shown at once in the attachment strip; a list with
        /// fewer items shows them all.
        /// </summary>
        private static int limitShowCount = 4;

        /// <summary>
        /// 下一个学生
        /// </summary>
        public ICommand NextStudentCommand
        {
            // Both student navigation commands have CanExecute delegates that read _isRefreshing.
            // LoadData asks CommandManager to re-query them once its work finishes.
            get { return _nextStudentCommand ?? (_nextStudentCommand = new RelayCommand(NextStudentCommandExec, NextStudentCommandCanExec)); }
        }

        /// <summary>
        /// 上一个学生
        /// </summary>
        public ICommand PrevStudentCommand
        {
            get { return _prevStudentCommand ?? (_prevStudentCommand = new RelayCommand(PrevStudentCommandExec, PrevStudentCommandCanExec)); }
        }

        /// <summary>
        /// 选择学生
        /// </summary>
        public ICommand SelectStudentCommand
        {
            get { return _selectStudentCommand ?? (_selectStudentCommand = new RelayCommand(SelectStudentCommandExec, SelectStudentCommandCanExec)); }
        }

        /// <summary>
        /// 对比库数量
        /// </summary>
        public ICommand AddAnswerRationCommand
        {
            // Recomputes the IsChoice marks and RationNum from the current AnswerRationList
            // without any server call.
            get { return _addAnswerRationCommand ?? (_addAnswerRationCommand = new RelayCommand(RefreshRationNum)); }
        }

        /// <summary>
        /// 推荐(冠军库)命令
        /// </summary>
        public ICommand RecommendCommand
        {
            get { return _recommendCommand ?? (_recommendCommand = new RelayCommand(RecommendCommandExec)); }
        }

        /// <summary>
        /// 赞
        /// </summary>
        public ICommand LikeCommand
        {
            get { return _likeCommand ?? (_likeCommand = new RelayCommand(LikeCommandExec)); }
        }

        /// <summary>
        /// 打开相似题编辑
        /// </summary>
        public ICommand OpenRatioLibraryCommand
        {
            get { return _openRatioLibrary ?? (_openRatioLibrary = new RelayCommand(OpenRatioLibrary_Execute)); }
        }

        /// <summary>
        /// 评论命令
        /// </summary>
        public ICommand ResultReplyCommand
        {
            get { return _resultReplyCommand ?? (_resultReplyCommand = new RelayCommand(ResultReplyCommandExecute)); }
        }

        public ICommand DeleteComment
        {
            // The command parameter is the id of the comment to delete, and it is passed straight
            // into the delete request.
            get { return _deleteComment ?? (_deleteComment = new RelayCommand<string>(DeleteCommentExec)); }
        }

        public ICommand EditComment
        {
            get { return _editComment ?? (_editComment = new RelayCommand<FrameworkElement>(EditCommentExec)); }
        }

        /// <summary>
        /// 推送
        /// </summary>
        public ICommand PushCommand
        {
            get { return _pushCommand ?? (_pushCommand = new RelayCommand(PushCommandExec)); }
        }

        //删除评论
        void DeleteCommentExec(string id)
        {
            // The confirmation shows in Developer mode in TeachCenter and in Express mode in any
            // other environment. Cancel ends here without sending a request.
            ShowModes showModes = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter ? ShowModes.Developer : ShowModes.Express;
            MsgResult result = MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_ConfirmDeleteReply, MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showModes);

            if (result == MsgResult.Cancel)
            {
                return;
            }
            deletePictureCommentReq req = new deletePictureCommentReq()
            {
                commentId = id
            };

            // The delete runs synchronously on the calling thread. On success GetPictureEvaluate
            // reloads the like data and page 1 of the comments, so the removed comment leaves
            // CommentList.
            IService<deletePictureCommentReq, deletePictureCommentResp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<deletePictureCommentReq, deletePictureCommentResp>();
            deletePictureCommentResp resp;
            string resultMsg;
            bool isSuccess = service.GetJsonData(req, out resp, out resultMsg);
            if (isSuccess)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_DeleteCommentSuccess);
                GetPictureEvaluate();
            }
            else
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_DeleteCommentFail);
            }

        }

        //编辑评论
        void EditCommentExec(FrameworkElement obj)
        {
        }

        /// <summary>
        /// 评论执行
        /// </summary>
        void ResultReplyCommandExecute()
        {
            // There are three outcomes. Null or whitespace-only text shows an empty-comment
            // prompt. Text longer than 800 characters, counted before symbol conversion, shows a
            // length prompt. Anything else is posted. Example: "   " trims to empty and is
            // rejected, while a 500-character reply is sent.
            if (ReplyContent == null || string.IsNullOrEmpty(ReplyContent.Trim()))
            {
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                    MsgBoxService.ShowMsg(Language.LanguageFactory.GetStringByKey("TaskRecord_EmptyComment"), Language.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Developer);
                else
                    MsgBoxService.ShowMsg(Language.LanguageFactory.GetStringByKey("TaskRecord_EmptyComment"), Language.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Express);
            }
            else if (ReplyContent.Length > 800)
            {
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                    MsgBoxService.ShowMsg(Language.LanguageFactory.GetStringByKey("TaskRecord_ReplyLenCannotOver200"), Language.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Developer);
                else
                    MsgBoxService.ShowMsg(Language.LanguageFactory.GetStringByKey("TaskRecord_ReplyLenCannotOver200"), Language.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Express);
            }
            else
            {
                string userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;

                // Comments and likes share addPictureCommentReq: contentType "1" here marks a
                // comment, and LikeCommandExec sends "2". The body passes through SignToCharsEx
                // before sending, and GetPictureEvaluate reverses it with CharsToSignEx for
                // display.
                addPictureCommentReq req = new addPictureCommentReq()
                {
                    picId = CurStuResult.picId,
                    contentType = "1",          //评论
                    creatorId = userId,
                    content = StringUtils.SpecialSignConvert.SignToCharsEx(ReplyContent)
                };

                IService<addPictureCommentReq, addPictureCommentResp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<addPictureCommentReq, addPictureCommentResp>();
                addPictureCommentResp resp;
                string resultMsg;
                bool isSuccess = service.GetJsonData(req, out resp, out resultMsg);
                if (isSuccess)
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_CommentSuccess);
                    // The comment list is reloaded first, and only then is the input cleared. On
                    // failure ReplyContent keeps the typed text so the user can send it again.
                    GetPictureEvaluate();
                    ReplyContent = "";
                }
                else
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_CommentFailRetry);
                }
            }
        }

        /// <summary>
        /// 打开对比库
        /// </summary>
        void OpenRatioLibrary_Execute()
        {
            // Nothing happens when the task has no publish classes.
            if (_teachChildTaskInfo.TeachTaskPublishClasses.IsNull())
            {
                return;
            }

            // RationNum holds either digits from RefreshRationNum or "" when nothing is chosen, so
            // the empty check covers zero. With "1" the prompt about needing at least two students
            // appears; with "2" or more the comparison opens.
            if (String.IsNullOrEmpty(RationNum) || int.Parse(RationNum) < 2)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_Least2Students, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Express);
                return;
            }
            IMessangerService msgService = CoreFactory.GetInstance().GetMessangerService();

            // Unregistering first keeps a single MSG_PLChoiceStuCallBack handler for this instance
            // even when the comparison is opened several times. That handler,
            // UpdateSelectedStudents, receives the students chosen in the comparison view.
            msgService.GetMessanger().UnRegister(PushMsg.MSG_PLChoiceStuCallBack, this);
            msgService.GetMessanger().Register<object>(PushMsg.MSG_PLChoiceStuCallBack, UpdateSelectedStudents, this);

            // The publish class matching _classId supplies PutID. The task title, description,
            // converted resources and the chosen students from workTaskResult complete the
            // parameters handed to the teach center loader.
            TeachTaskPublishClass teachTaskPublishClass = _teachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == _classId);

            ResultRatioParametersModel resultRatioModel = new ResultRatioParametersModel
            {
                PutID = teachTaskPublishClass.PublishId,
                TaskType = "24",
                TaskInfo = ObjectCoverterResultTask(workTaskResult, _teachChildTaskInfo),
                GroupList = ObjectConverter(workTaskResult),
                ResourceId = _teachChildTaskInfo.ContentId,
                ControlTitle = LanguageFactory.LanguageKeys.GlobalLanguage_StudentsAnswerContrast + _teachChildTaskInfo.Title
            };

            var resourceType = new ResourceMetaType()
            {
                TypeHot = HotType.PrepareLessonResourceChoice,
                ShowType = ResourceShowType.Alone,
                UageEnvironment = ResourceEnvironment.TeachCenter,
            };

            // 获取自定义加载服务以显示
            ITeachCenterService teachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
            if (teachCenterService.IsNotNull())
            {
                // The comparison view loads only when an ITeachCenterService is returned.
                // Otherwise the method ends after registering the message handler.
                teachCenterService.LoadMedia(resourceType, resultRatioModel, ResourceJoint.Screen, ResourceLevel.Normal);
            }
        }

        ResultTask ObjectCoverterResultTask(GetPictureResultResp workTaskResult, TeachChildTaskInfo teachChildTaskInfo)
        {
            // The result task carries the task title, its description and the task's resources
            // converted by ResourceCoverter.
            ResultTask resultTask = new ResultTask();

            resultTask.taskTitle = teachChildTaskInfo.Title;

            resultTask.content = teachChildTaskInfo.Description;

            resultTask.resourceList = ResourceCoverter(teachChildTaskInfo.Resources);

            return resultTask;
        }

        ObservableCollection<Resource> ResourceCoverter(ObservableCollection<TaskFileInfo> resources)
        {
            // A null resource collection yields an empty collection. Each resource gets orderNo
            // "0", "1", "2" and so on in input order through the post-increment. Its attachment
            // files are numbered separately from "0" in resourceNo, so two resources with three
            // files each both get file numbers 0 to 2.
            ObservableCollection<Resource> collection = new ObservableCollection<Resource>();
            if (resources == null)
            {
                return collection;
            }
            int orderNo = 0;
            foreach (var item in resources)
            {
                Resource resource = new Resource()
                {
                    resourceNo = item.ContentNo,
                    resourceId = item.ContentId,
                    resourceName = item.ContentName,
                    subContentType = item.SubContentType,
                    contentType = item.ContentType,
                    orderNo = orderNo++.ToString(),
                    resourceType = item.ContentType,
                    format = item.Format,
                    encryptStates = item.EncryptStates,
                    contentKey = item.ContentKey,
                    taskId = item.FileId,
                    classId = item.ResourceGroupClassId,
                    fileList = new List<File>()
                };

                //学习资料分为附件--内容file和作业作业file（就是任务计划和任务记录）,这里更新要取任务记录中的资料列表，否则样式对比转换就会有问题
                if (!item.AttachmentFileInfos.IsNullOrEmpty())
                {
                    int orderNo2 = 0;
                    foreach (var fileItem in item.AttachmentFileInfos)
                    {
                        File file = new File()
                        {
                            fileName = fileItem.fileName,
                            filePath = fileItem.localPath,
                            fileType = fileItem.type,
                            resourceNo = orderNo2++.ToString(),
                            isStreamFile = fileItem.isStreamFile
                        };
                        resource.fileList.Add(file);
                    }
                }

                collection.Add(resource);
            }

            return collection;
        }

        ObservableCollection<RatioGroupInfo> ObjectConverter(GetPictureResultResp currTaskResult)
        {
            // Builds one RatioGroupInfo per group, holding one TaskResultModel per creator who has
            // at least one picture with IsChoice true. Example: creator A has chosen pictures p1
            // and p2 and an unchosen p3 in a group. p1 creates A's entry, whose resultPicList is
            // [p1, p2, p3] in list order, and p2 is then skipped because A already has an entry.
            ObservableCollection<RatioGroupInfo> ratioGroupInfos = new ObservableCollection<RatioGroupInfo>();

            foreach (var group in currTaskResult.groupList)
            {
                RatioGroupInfo ratioGroupInfo = new RatioGroupInfo
                {
                    groupId = group.groupId,
                    groupName = group.groupName,
                    studentList = new ObservableCollection<TaskResultModel>()
                };

                foreach (var pic in group.pictureResultList.Where(o => o.IsChoice == true))
                {
                    // Every existing entry has at least one picture in resultPicList, because the
                    // creator's own chosen picture passes the creatorId filter below. So
                    // resultPicList[0] identifies the creator an entry belongs to.
                    if (ratioGroupInfo.studentList.Where(o => o.resultPicList[0].createUserId == pic.creatorId).Count() > 0)
                    {
                        continue;
                    }

                    ObservableCollection<ResultPicList> resultPicLists = new ObservableCollection<ResultPicList>();

                    foreach (var resultPics in group.pictureResultList.Where(o => o.creatorId.Equals(pic.creatorId)))
                        resultPicLists.Add(coverter(resultPics));

                    // The status, compare flag, recommend flag, snapshot and TaskResultId come
                    // from the creator's first chosen picture. resultPicList, by contrast, covers
                    // all of that creator's pictures in the group.
                    TaskResultModel taskResult = new TaskResultModel
                    {
                        groupName = group.groupName,
                        status = pic.status,
                        everCompared = pic.everCompared,
                        studentId = pic.creatorId,
                        studentName = pic.creatorName,
                        resultPicList = resultPicLists,
                        isTop = pic.isRecommend,
                        ResultContent = null,
                        TaskType = "1"
                    };

                    if (pic != null)
                    {
                        taskResult.SnapShotUrl = pic.snapshotUrl;
                        taskResult.TaskResultId = pic.picId;
                    }

                    ratioGroupInfo.studentList.Add(taskResult);
                }

                ratioGroupInfos.Add(ratioGroupInfo);
            }

            return ratioGroupInfos;
        }

        ResultPicList coverter(PictureInfo pic)
        {
            // Maps the resourceType code onto a file type for the comparison view: "3" gives mp4,
            // "2" gives zip_mm with resultPicType "7", "5" gives mp3, "6" depends on the picUrl
            // extension, and any other code gives jpg. resultPicType stays "1" for every code
            // except "2".
            ResultPicList result = new ResultPicList();
            result.createUserId = pic.creatorId;
            result.createUserName = pic.creatorName;
            result.fileId = pic.picId;
            result.resultPicType = "1";
            if (pic.resourceType == "3")
                result.fileType = "mp4";
            else if (pic.resourceType == "2")
            {
                result.fileType = "zip_mm";
                result.resultPicType = "7";
            }
            else if (pic.resourceType == "5")
            {
                result.fileType = "mp3";
            }
            else if (pic.resourceType == "6")
            {
                // The extension is taken without its dot, lower-cased, and folded into one type
                // per family. For example, "Report.XLSX" becomes "xls", "notes.docx" becomes
                // "doc", and an unlisted extension such as "rtf" falls back to "doc".
                string ext = MelroRex.LaunchUtils.FileUtils.GetFileExtNonePoint(pic.picUrl);
                switch (ext.ToLower())
                {
                    case "doc":
                    case "docx":
                        result.fileType = "doc";
                        break;
                    case "xls":
                    case "xlsx":
                        result.fileType = "xls";
                        break;
                    case "ppt":
                    case "pptx":
                        result.fileType = "ppt";
                        break;
                    case "txt":
                        result.fileType = "txt";
                        break;
                    case "pdf":
                        result.fileType = "pdf";
                        break;
                    default:
                        result.fileType = "doc";
                        break;
                }
            }
            else
                result.fileType = "jpg";
            // A picUrl that contains "zip" but not "zip_mm" is replaced by the snapshot URL. For
            // example, a URL ending in "a.zip" yields the snapshot, one ending in "a.zip_mm" keeps
            // picUrl, and a null picUrl stays null. snapshotPath carries the snapshot in every
            // case.
            if (pic.picUrl != null && pic.picUrl.Contains("zip") && !pic.picUrl.Contains("zip_mm"))
                result.fileUrl = pic.snapshotUrl;
            else
                result.fileUrl = pic.picUrl;
            result.snapshotPath = pic.snapshotUrl;
            return result;
        }

        /// <summary>
        /// 赞命令执行
        /// </summary>
        void LikeCommandExec()
        {
            // Toggles the user's like on CurStuResult according to SelfLikeClick. To remove a
            // like, it looks up the user's own entry in LikeClickCreatorList for its commentId and
            // sends an empty id when none is found. To add one, it posts contentType "2" with
            // content "true". Both requests run through the callback form of GetJsonData and end
            // in SelfLikeClickStatusChangeCallBack.
            string userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;

            if (this.SelfLikeClick)
            {
                //自己点过赞--删除赞
                var tmpMyLike = LikeClickCreatorList.FirstOrDefault(x => x.userId == userId);
                //当前图片赞的ID
                var delReq = new deletePictureCommentReq()
                {
                    commentId = tmpMyLike == null ? string.Empty : tmpMyLike.commentId
                };

                IService<deletePictureCommentReq, deletePictureCommentResp> serviceDel = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<deletePictureCommentReq, deletePictureCommentResp>();
                serviceDel.GetJsonData(delReq, (result, obj, ex) =>
                {
                    SelfLikeClickStatusChangeCallBack(result, obj, ex);
                });
            }
            else
            {
                //自己没点过赞--添加赞
                var req = new addPictureCommentReq()
                {
                    picId = this.CurStuResult.picId,
                    contentType = "2",
                    creatorId = userId,
                    content = "true"
                };

                IService<addPictureCommentReq, addPictureCommentResp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<addPictureCommentReq, addPictureCommentResp>();
                service.GetJsonData(req, (result, obj, ex) =>
                {
                    SelfLikeClickStatusChangeCallBack(result, obj, ex);
                });
            }
        }

        /// <summary>
        /// 自己点赞状态改变回调(接口GetJsonData已经去json转换对象)
        /// </summary>
        /// <param name="result">异步请求是否成功</param>
        /// <param name="obj">获取GetJsonData方法中回调wrongMsg参数的信息</param>
        /// <param name="ex">异常</param>
        private void SelfLikeClickStatusChangeCallBack(bool result, pictureCommentResp obj, Exception ex)
        {
            // On success, an isDelete of "0" shows the message that the work was deleted, and any
            // other value reloads the like data. On failure, result code 101036 also reloads the
            // like data, and every other code shows the server's message.
            if (result)
            {
                if (obj.isDelete == "0")
                {
                    ShowMsg(Language.LanguageFactory.LanguageKeys.WorksLibrary_EvaluateDeleteWork);
                }
                else
                    GetPictureLikeClick();
            }
            else
            {
                if (obj.serverResult.resultCode == 101036)   //图片点赞数已经达到本视图中的最大值，不能再继续点赞(101036)
                {
                    GetPictureLikeClick();
                }
                else
                    ShowMsg(obj.serverResult.resultMessage);
            }
        }

        /// <summary>
        /// 获取点赞信息
        /// </summary>
        private void GetPictureLikeClick()
        {
            // Reloads the likes for CurStuResult through the callback form of the service. The
            // response is applied in GetPictureLikeClickCallBack.
            var req = new getPictureLikeClickReq()
            {
                picId = this.CurStuResult.picId
            };
            var res = new getPictureLikeClickResp();
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getPictureLikeClickReq, getPictureLikeClickResp>();
            service.GetJsonData(req, (result, obj, ex) =>
            {
                GetPictureLikeClickCallBack(result, obj, ex);
            });
        }

        /// <summary>
        /// 点赞状态改变回调(接口GetJsonData已经去json转换对象)
        /// </summary>
        /// <param name="result">异步请求是否成功</param>
        /// <param name="obj">获取点赞返回对象</param>
        /// <param name="ex">异常</param>
        private void GetPictureLikeClickCallBack(bool result, getPictureLikeClickResp obj, Exception ex)
        {
            // Only a successful response is applied; after a failure the current like state stays
            // as it was.
            if (result)
            {
                //刷新总赞数
                this.CurStuResult.likeCount = obj.totalLikeClick;
                this.LikeClickCreatorList = obj.LikeClickCreatorList;
                //刷新自己赞的状态
                this.SelfLikeClick = this.LikeClickCreatorList.Any(e => e.userId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount);
                // commentId on the current item is cleared when the user has no like. Otherwise it
                // is set from the last entry of the returned like list, not from a lookup of the
                // user's own entry.
                if (!this.SelfLikeClick)    //如果自己点赞状态改变---刷新自己是否能删除评论的状态
                    this.CurStuResult.commentId = "";
                else
                    this.CurStuResult.commentId = this.LikeClickCreatorList[this.LikeClickCreatorList.Count - 1].commentId;
            }
        }


        /// <summary>
        /// 选择学生是否可用
        /// </summary>
        bool SelectStudentCommandCanExec()
        {
            // The student selector is offered only when there are at least two students to choose
            // from.
            return studentList.Count > 1;
        }
        /// <summary>
        /// 选择学生
        /// </summary>
        void SelectStudentCommandExec()
        {
            SingleStudentSelector ssSelector = new SingleStudentSelector(_classId) { StudentRange = studentList };
            // In Authoring the selector is shown through AiPopupWin, and the close handler is
            // called directly after Show returns. Elsewhere the handler is hooked to the
            // selector's CloseEvent, and the selector is loaded through the teach center service.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Authoring)
            {
                AiPopupWin.Show(OwnWindowService.GetOwnWindow(), ssSelector, new Thickness(0), LanguageFactory.LanguageKeys.GlobalLanguage_SelectStudents, ModelStatus.Modeless);

                SingleStudentSelectorCloseEvent(ssSelector);
            }
            else
            {
                ssSelector.CloseEvent += SingleStudentSelectorCloseEvent;

                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(ssSelector, null, ResourceJoint.Screen, LanguageFactory.LanguageKeys.GlobalLanguage_SelectStudents);
            }
        }

        bool SingleStudentSelectorCloseEvent(object sender)
        {
            var result = sender as SingleStudentSelector;
            // A selector closed without a selection leaves the view unchanged. Otherwise
            // pictureList becomes the chosen student's items, CurStuResult becomes their first
            // item, and LoadData refreshes the strip and the evaluation data. The handler returns
            // true in both cases.
            if (result != null && !string.IsNullOrEmpty(result.SelectedStudentId))
            {
                this.pictureList = this.AllPictureList.Where(o => o.creatorId == result.SelectedStudentId).ToList();

                this.CurStuResult = this.pictureList.First(o => o.creatorId.Equals(result.SelectedStudentId));

                this.LoadData(result.SelectedStudentId);
            }

            return true;
        }

        /// <summary>
        /// 上一个学生是否可用
        /// </summary>
        bool PrevStudentCommandCanExec()
        {
            // Enabled when no load is running and the current creator is past the first entry of
            // studentList. A creator missing from the list gives IndexOf -1, which disables it.
            return !_isRefreshing && studentList.IndexOf(CurStuResult.creatorId) > 0;
        }

        /// <summary>
        /// 下一个学生是否可用
        /// </summary>
        bool NextStudentCommandCanExec()
        {
            // Enabled when no load is running and the current creator is before the last entry.
            // With three students and the current one at index 2, 2 < 2 is false, so the command
            // is off. A creator missing from the list gives -1, which enables it and moves to
            // index 0.
            return !_isRefreshing && studentList.IndexOf(CurStuResult.creatorId) < studentList.Count - 1;
        }

        /// <summary>
        /// 下一个学生
        /// </summary>
        void NextStudentCommandExec()
        {
            // Moves to the next id in studentList, narrows pictureList to that student and makes
            // their first item current. LoadData then rebuilds the strip and reloads likes and
            // comments. NextStudentCommandCanExec checks index + 1 against the end of the list.
            int index = studentList.IndexOf(CurStuResult.creatorId);
            string id = studentList[index + 1];

            this.pictureList = this.AllPictureList.Where(o => o.creatorId == id).ToList();

            this.CurStuResult = this.pictureList.First(o => o.creatorId.Equals(id));

            this.LoadData(id);
        }

        /// <summary>
        /// 上一个学生
        /// </summary>
        void PrevStudentCommandExec()
        {
            // Mirrors NextStudentCommandExec for the previous id. PrevStudentCommandCanExec checks
            // that index - 1 does not go below zero.
            int index = studentList.IndexOf(CurStuResult.creatorId);
            string id = studentList[index - 1];

            this.pictureList = this.AllPictureList.Where(o => o.creatorId == id).ToList();

            this.CurStuResult = this.pictureList.First(o => o.creatorId.Equals(id));

            this.LoadData(id);
        }

        /// <summary>
        /// 推送
        /// </summary>
        void PushCommandExec()
        {
            if (CurStuResult != null)
            {
                Window owner = OwnWindowService.GetOwnWindow();

                // Chooses the push helper by the item's works file type. The two picture types
                // share PushWorks, mind maps use PushMindMap, and the video and audio types use
                // PushMicroVideo; any other type pushes nothing.
                switch (CurStuResult.ResourceType)
                {
                    case WorksFileTypes.Picture1:
                    case WorksFileTypes.Picture3:
                        CommonHelper.PushWorks(CurStuResult, owner);
                        break;
                    case WorksFileTypes.MindMapFile:
                        CommonHelper.PushMindMap(CurStuResult, owner);
                        break;
                    case WorksFileTypes.Video2:
                    case WorksFileTypes.Audio2:
                        CommonHelper.PushMicroVideo(CurStuResult, owner);
                        break;
                }
            }
        }

        List<PictureInfo> _pictureList;
        /// <summary>
        /// 推荐(冠军库)
        /// </summary>
        void RecommendCommandExec()
        {
            if (CurStuResult == null)
                return;

            // Flips the recommend flag: "0" requests "1", and any other value, including null,
            // requests "0". The local flag changes only after the server accepts the change.
            string status = "0";
            if ("0".Equals(CurStuResult.isRecommend))
                status = "1";


            ModifyPictureRecommendReq req = new ModifyPictureRecommendReq()
            {
                picId = CurStuResult.picId,
                resourceType = CurStuResult.resourceType,
                type = status
            };

            IService<ModifyPictureRecommendReq, ModifyPictureRecommendResp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyPictureRecommendReq, ModifyPictureRecommendResp>();
            ModifyPictureRecommendResp resp;
            string resultMsg;
            bool isSuccess = service.GetJsonData(req, out resp, out resultMsg);
            if (isSuccess)
            {
                CurStuResult.isRecommend = status;
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OperationSuccessful);
            }
            else
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OperationFail);
            }
        }

        /// <summary>
        /// 计算展示的图片的数量和列表
        /// </summary>
        private void getTempPicTureList()
        {
            //当前图片在所有数据中的位置
            int curIndex = 0;
            //上述图片在遍历时实际位置
            int tempIndex = 0;

            //当前图片所在位置是否大于等于指定数量（指定数量在此处为4）
            bool curGreaterThan = curIndex >= limitShowCount;

            // curIndex stays 0, so with limitShowCount at 4, curGreaterThan is false. The loop
            // therefore appends the first four items of pictureList to TempPictureLsit, or all of
            // them when there are fewer, and tempIndex ends equal to pictureList.Count. The strip
            // is appended to, not cleared; both callers start from an empty strip, the constructor
            // through the lazily created collection and ReSortPictureList through Clear.
            foreach (var item in pictureList)
            {
                //如果当前图片所在位置大于等于4
                if (curGreaterThan == true)
                {
                    if (tempIndex == curIndex)
                    {
                        //全景视图中的图片列表添加当前图片
                        TempPictureLsit.Add(item);
                    }
                    else if (tempIndex < (curIndex + 1))
                    {
                        //补充图片的位置小于等于4时：全景视图中的图片列表添加当前图片
                        TempPictureLsit.Add(item);
                    }
                }
                else
                {
                    //如果当前图片所在位置小于指定数量（本例中为4）：需要对后方补位；补位数量为从1开始最大值为3（即指定数量（本例中为4）减去1）
                    if (tempIndex < limitShowCount)
                    {
                        //全景视图中的图片列表添加当前图片
                        TempPictureLsit.Add(item);
                    }
                }
                //遍历位置数递增
                tempIndex++;
            }

            if (curGreaterThan == true)
            {
                //截除从遍历开始的第一位图片，使视图始终保持规定的图片总数量
                for (int i = 0, length = curIndex - limitShowCount + 1; i < length; ++i)
                {
                    TempPictureLsit.RemoveAt(0);
                }
            }


            // Example: six items fill the strip with items 0 to 3 and make the next button
            // visible. Four or fewer items leave it at its initial Collapsed, because the method
            // only ever sets Visible.
            if (tempIndex > limitShowCount)
                NextBtnVisible = Visibility.Visible;

        }


        /// <summary>
        /// 刷新视图中的题目数量
        /// </summary>
        public void RefreshRationNum()
        {
            // Marks every picture in every group of workTaskResult by whether its creator is in
            // AnswerRationList, so all of a chosen student's pictures carry IsChoice.
            // ObjectConverter later reads these marks.
            foreach (TaskResultGroupInfo group in workTaskResult.groupList)
            {
                foreach (var pic in group.pictureResultList)
                {
                    if (AnswerRationList.Contains(pic.creatorId))
                    {
                        pic.IsChoice = true;
                    }
                    else
                    {
                        pic.IsChoice = false;
                    }
                }
            }

            int itemCount = AnswerRationList.Count();
            // Example: ["s1", "s2"] gives "2", while an empty list gives "" rather than "0".
            // OpenRatioLibrary_Execute treats "" as no selection.
            RationNum = itemCount > 0 ? itemCount.ToString() : "";
        }

        /// <summary>
        /// 题目数量
        /// </summary>
        private string _rationNum;
        /// <summary>
        /// 学生结果列表
        /// </summary>
        private List<string> _studentList;
        /// <summary>
        /// 所有图片
        /// </summary>
        private List<PictureInfo> _allPictureList;

        /// <summary>
        /// 对比库列表
        /// </summary>
        private List<string> _answerRationList;

        private PictureInfo _curStuResult;
        /// <summary>
        /// The student whose items were passed in at construction. The constructor makes this
        /// student's first item in pictureList the CurStuResult.
        /// </summary>
        private string creatorId;
        /// <summary>
        /// The group structure from the picture-result response. RefreshRationNum marks its
        /// pictures, and OpenRatioLibrary_Execute converts its groups for the comparison view.
        /// </summary>
        GetPictureResultResp workTaskResult;
        /// <summary>
        /// Task details for the comparison: its publish classes, title, description, resources and
        /// content id. It is assigned once, in the constructor.
        /// </summary>
        private readonly TeachChildTaskInfo _teachChildTaskInfo;
        private string _classId;

        /// <summary>
        /// 点赞是否点击展开状态
        /// </summary>
        private bool _likeClickExpand;
        /// <summary>
        /// 点赞列表
        /// </summary>
        private List<RalmeNix.JsonModel.WorksLibrary.Evaluate.creatorInfo> _likeClickCreatorList;
        /// <summary>
        /// 自己点赞状态
        /// </summary>
        private bool _selfLikeClick;

        /// <summary>
        /// 评论
        /// </summary>
        private ObservableCollection<commentInfo> _commentList;

        /// <summary>
        /// 评论数
        /// </summary>
        private string _CommentCount;

        /// <summary>
        /// 评论分页
        /// </summary>
        private PaginationInfo _commentPaperInfo;

        /// <summary>
        /// 评论
        /// </summary>
        private string _replyContent;

        /// <summary>
        /// 附件显示区域(媒体和图片)
        /// </summary>
        private object _attachmentView;
        /// <summary>
        /// 附件显示区域(媒体和图片)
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
                RaisePropertyChanged(() => AttachmentView);
            }
        }

        private PictureInfo _selectedAttachment;

        /// <summary>
        /// 附件选中项
        /// </summary>
        public PictureInfo SelectedAttachment
        {
            get
            {
                return _selectedAttachment;
            }
            set
            {
                // The view for the new item is built before PropertyChanged is raised. Assigning
                // the same item again still rebuilds the view, which PausePlayer uses to recreate
                // a video view.
                _selectedAttachment = value;
                OnAttachmentSelectedChanged(value);
                RaisePropertyChanged(() => SelectedAttachment);
            }
        }

        private ObservableCollection<PictureInfo> _tempPictureList;

        private Visibility nextBtnVisible = Visibility.Collapsed;

        /// <summary>
        /// Read once when the instance is created: visible in the TeachCenter environment and
        /// collapsed elsewhere.
        /// </summary>
        private Visibility _answerRatioVisibility = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter ? Visibility.Visible : Visibility.Collapsed;

        private ICommand _nextStudentCommand;

        private ICommand _prevStudentCommand;

        private ICommand _selectStudentCommand;

        private ICommand _addAnswerRationCommand;

        private ICommand _recommendCommand;

        private ICommand _likeCommand;

        private ICommand _openRatioLibrary;

        private ICommand _resultReplyCommand;

        private ICommand _deleteComment;

        private ICommand _editComment;

        /// <summary>
        /// 推送
        /// </summary>
        private ICommand _pushCommand;

        /// <summary>
        /// 控件可见性
        /// </summary>
        public Visibility AnswerRatioVisibility
        {
            get
            {
                return _answerRatioVisibility;
            }
            set
            {
                _answerRatioVisibility = value;
                RaisePropertyChanged(() => AnswerRatioVisibility);
            }
        }
        #endregion

        #region ctor

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="workTaskResult"></param>
        /// <param name="teachChildTaskInfo"></param>
        /// <param name="AllPictureList"></param>
        /// <param name="pictureList"></param>
        /// <param name="AnswerRationList"></param>
        /// <param name="creatorId"></param>
        /// <param name="_classId"></param>
        public WorksResultDetailViewModel(GetPictureResultResp workTaskResult, TeachChildTaskInfo teachChildTaskInfo, List<PictureInfo> AllPictureList, List<PictureInfo> pictureList, List<string> AnswerRationList, string creatorId, string _classId)
        {
            // Teacher mode requires the TeachCenter environment with IsAnweModel false. The
            // property raises no change notification, so bindings are not told about later
            // changes.
            IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter && !ContextService.AddInDataCtx.IsAnweModel;

            // Only a configured value of exactly "0" hides the comment area; a missing, empty or
            // any other value keeps it visible.
            string showComment = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(JsonModel.Enum.ConfigKeyEnum.PictureComment, false);
            if (!string.IsNullOrEmpty(showComment))
            {
                if (showComment.Equals("0"))
                {
                    this.CommentVisibility = Visibility.Collapsed;
                }
            }

            this.workTaskResult = workTaskResult;
            this._teachChildTaskInfo = teachChildTaskInfo;
            this.AllPictureList = AllPictureList;
            this.pictureList = pictureList;
            this.AnswerRationList = AnswerRationList;
            this.creatorId = creatorId;
            this._classId = _classId;
            // studentList is built before CurStuResult is set. First on the next line throws
            // InvalidOperationException when pictureList has no item from creatorId, so callers
            // must pass a list that contains that student's items.
            studentList = this.AllPictureList.Select(o => o.creatorId).Distinct().ToList();          //学生列表
            CurStuResult = this.pictureList.First(o => o.creatorId.Equals(creatorId));       //当前学生结果
            //作品图片
            getTempPicTureList();
            RefreshRationNum();
        }


        /// <summary>
        /// 获取数据变换页面
        /// </summary>
        /// <param name="studentId"></param>
        public void LoadData(string studentId)
        {
            // A call made while a load is running is dropped, not queued. The work is driven by
            // CurStuResult, so callers set it before calling, as the student commands do.
            if (_isRefreshing)
                return;
            _isRefreshing = true;
            // TaskResultDataHelper applies the selection on the UI thread, and GetPictureEvaluate
            // makes its two blocking requests inside the invoked work before dispatching the UI
            // update. The delegate that receives the exception argument clears _isRefreshing and
            // calls CommandManager.InvalidateRequerySuggested, so WPF re-evaluates the previous
            // and next student buttons.
            AsyncInvokeUtils.Invoke(() =>
            {
                TaskResultDataHelper(CurStuResult);
                GetPictureEvaluate();
            }, ex =>
            {
                _isRefreshing = false;
                CommandManager.InvalidateRequerySuggested();
            });
        }
        #endregion

        #region Method

        private void UpdateSelectedStudents(object obj)
        {
            // Messenger callback from the comparison view; a payload of any type other than
            // ObservableCollection<TaskResultModel> is ignored. Each picture of the current
            // student is marked as chosen when a returned model's TaskResultId equals its picId.
            // RefreshRationNum then recomputes the marks and the count from AnswerRationList.
            if (obj is ObservableCollection<TaskResultModel>)
            {
                var studentAnswer = obj as ObservableCollection<TaskResultModel>;

                foreach (var pic in pictureList)
                {
                    pic.IsChoice = studentAnswer.Any(o => o.TaskResultId == pic.picId);
                }
                RefreshRationNum();  //刷新视图中题目对比库数量
            }
        }

        /// <summary>
        /// 获取图片的截图评论等次数
        /// </summary>
        private void GetPictureEvaluate()
        {
            // Loads the likes and then page 1 of the comments with two blocking requests in
            // sequence, then applies both on the UI thread. Comments are applied only when the
            // like request succeeded. A failed like request shows its server message and leaves
            // CommentList unchanged, even if comments were fetched. The message mode here is
            // Express in Authoring and Developer otherwise.
            var req = new getPictureCommentReq()
            {
                picId = this.CurStuResult.picId,
                pageNum = "1"
            };

            //获取点赞信息
            var taglikeResp = new getPictureLikeClickResp();
            var tagreqLike = new getPictureLikeClickReq()
            {
                picId = this.CurStuResult.picId
            };
            var serviceLike = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getPictureLikeClickReq, getPictureLikeClickResp>();
            //串行
            var requestLikeClick = serviceLike.GetJsonData(tagreqLike, out taglikeResp);

            var respComment = new getPictureCommentResp();
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getPictureCommentReq, getPictureCommentResp>();
            //串行
            var requestComment = service.GetJsonData(req, out respComment);

            DispatcherBeginInvoke(new Action(() =>
            {
                if (requestLikeClick)//串行
                {
                    //刷新总赞数
                    this.CurStuResult.likeCount = taglikeResp.totalLikeClick;
                    this.LikeClickCreatorList = taglikeResp.LikeClickCreatorList;
                    //刷新自己赞的状态
                    this.SelfLikeClick = this.LikeClickCreatorList.Any(e => e.userId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount);
                    if (requestComment)  //串行
                    {
                        // With the default PageIndex of 1, the list is cleared and refilled.
                        // Repeated calls after posting or deleting therefore show a fresh first
                        // page instead of appending to the old one.
                        if (this.CommentPaperInfo.PageIndex == 1)
                        {
                            this.CommentList.Clear();
                        }
                        //评论内容显示可包含特殊符号
                        foreach (var comment in respComment.commentList)
                        {
                            // Bodies are converted back from the escaped form produced by
                            // SignToCharsEx before they reach the bound collection.
                            comment.body = StringUtils.SpecialSignConvert.CharsToSignEx(comment.body);
                        }
                        respComment.commentList.ForEach(e => this.CommentList.Add(e));
                        this.CommentCount = respComment.totalComments.ToString();
                        this.CommentPaperInfo.TotalNum = respComment.totalComments;
                        // Reassigning the same collection raises PropertyChanged for CommentList,
                        // so bindings refresh even though the items were already added.
                        this.CommentList = this.CommentList;
                    }
                    else
                    {
                        string resultStr = respComment.serverResult.resultMessage;//展示给用户的错误信息

                        ShowModes showMode = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.Environment == ResourceEnvironment.Authoring ? ShowModes.Express : ShowModes.Developer;
                        var result = MsgBoxService.ShowMsg(resultStr, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showMode);
                    }
                }
                else
                {
                    string resultStr = taglikeResp.serverResult.resultMessage;//展示给用户的错误信息

                    ShowModes showMode = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.Environment == ResourceEnvironment.Authoring ? ShowModes.Express : ShowModes.Developer;
                    var result = MsgBoxService.ShowMsg(resultStr, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showMode);
                }

            }));
        }

        /// <summary>
        /// 删除图片
        /// </summary>
        /// <returns></returns>
        public bool DelPicInfo()
        {
            // Deletes CurStuResult from the class catalog with a blocking request. The return
            // value tells the caller whether to reload: it is true only when the delete succeeded
            // and the strip held a single item; otherwise the method replaces the current item
            // locally. A failed request shows resultMsg when it is not empty.
            DeleteClassPictureReq req = new DeleteClassPictureReq();
            Catalog2Picture delteItem = new Catalog2Picture();
            delteItem.picId = CurStuResult.picId;
            delteItem.resourceType = CurStuResult.resourceType;
            req.catalog2PictureList = new List<Catalog2Picture>() { delteItem };
            req.classId = _classId;
            deletePictureCommentResp resp;
            string resultMsg;
            IService<DeleteClassPictureReq, deletePictureCommentResp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteClassPictureReq, deletePictureCommentResp>();
            bool isSuccess = service.GetJsonData(req, out resp, out resultMsg);
            bool isReload = false;  // 图片删除完是否要刷新页面

            if (isSuccess)
            {
                //当前张图被删除，切换至下一张图片
                if (TempPictureLsit.Count > 1)  //当前有两张以上的图时切换至下一张
                {
                    // Example: pictureList is [a,b,c,d,e] and the strip is [a,b,c,d]. Deleting b
                    // at index 1 leaves pictureList [a,c,d,e] and strip [a,c,d], and c at index 1
                    // becomes current. The refill loop below scans from index 1, finds c and d
                    // already shown and appends e, giving [a,c,d,e].
                    AllPictureList.Remove(CurStuResult);        //所有数据中删除当前图片
                    int curIndex = pictureList.IndexOf(CurStuResult);       //获取当前图片在数据中的位置
                    pictureList.Remove(CurStuResult);           //数据中删除当前图片
                    int tempIndex = TempPictureLsit.IndexOf(CurStuResult);      //获取当前图片在视图列表中的位置
                    TempPictureLsit.RemoveAt(tempIndex);        //视图列表中删除当前图片

                    // When the last item is deleted, the index steps back to stay in range.
                    // Removing e at index 4 of five items leaves four, so index 3 (d) becomes
                    // current.
                    curIndex = (curIndex >= pictureList.Count) ? pictureList.Count - 1 : curIndex;    //不会出现小于0的情况

                    CurStuResult = pictureList[curIndex];       //当前图片切换，使得当前图片始终为数据中一组（视图的计算方式刚好与数据的计算方式反向计算）--主要目的：保障视图上一页和下一页按钮功能正常
                                                                //切换至删除位置之后，若已无后方数据，则从数据的前方开始增加图片到视图列表中-- 目的：当前视图图片总数量始终为指定数量（本例中为4）
                    for (int i = 0, length = pictureList.Count; i < length; ++i)
                    {
                        // The scan starts at the new current index and wraps to 0, appending at
                        // most one item that is not yet in the strip. When every remaining item is
                        // already shown, nothing is added and the strip shrinks by one.
                        curIndex = (curIndex >= pictureList.Count) ? 0 : curIndex;      //超出数据数量时重0开始计算

                        if (!TempPictureLsit.Contains(pictureList[curIndex]))
                        {
                            TempPictureLsit.Add(pictureList[curIndex]);
                            break;
                        }

                        curIndex++;
                    }
                    // Assigning SelectedAttachment rebuilds the player view for the new current
                    // item through OnAttachmentSelectedChanged.
                    SelectedAttachment = CurStuResult;      //当前视图图片选取揩油修改图片信息
                    // The self-assignment re-raises PropertyChanged for pictureList, so bindings
                    // re-read the shortened list.
                    pictureList = pictureList;      //数据刷新视图（以图片数据与总数据重新确认当前视图图片信息）
                }
                else    //当前无多图切换且删除当前图时返回上一级菜单
                {
                    isReload = true;        //刷新页面
                }
                ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_DeleteSuccess);
            }
            else if (!string.IsNullOrEmpty(resultMsg))
            {
                ShowMsg(resultMsg);
            }

            return isReload;
        }

        private void ShowMsg(string msg)
        {
            MsgBoxService.ShowPopupMsg(msg);
        }

        /// <summary>
        /// 图片轮播 第一次加载数据
        /// </summary>
        /// <param name="taskResultInfo"></param>
        private void TaskResultDataHelper(PictureInfo taskResultInfo)
        {
            // A null item is ignored. The selection is applied synchronously on the UI thread,
            // because LoadData calls this method from its invoked work. If the item is not in the
            // strip, ReSortPictureList rebuilds the strip.
            if (taskResultInfo != null)
            {
                DispatcherUtils.Invoke(() =>
                {
                    SelectedAttachment = taskResultInfo;
                    if (!TempPictureLsit.Contains(SelectedAttachment))
                    {
                        ReSortPictureList();
                    }
                });
            }
        }

        /// <summary>
        /// 首次打开时，刷新图片轮播规则
        /// </summary>
        private void ReSortPictureList()
        {
            try
            {
                // Refills the strip with the first items of pictureList, then moves the selection
                // to the strip's first item, so an item beyond the first four stops being current.
                // Example: six items with item 5 current give strip [0,1,2,3] with item 0 current.
                // An empty pictureList makes TempPictureLsit[0] throw.
                int curIndex = pictureList.IndexOf(CurStuResult);       //获取当前图片在数据中的位置

                int copyCurIndex = curIndex;        //保存当前图片位置

                TempPictureLsit.Clear();     //重新展示视图所加载的图片列表

                getTempPicTureList();       //重新计算展示视图的图片的数量和列表

                CurStuResult = TempPictureLsit[0];      //起始为首位的图片显示方式
                SelectedAttachment = CurStuResult;      //当前图片为视图图片列表首位的图片
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// 视图前一页按钮
        /// </summary>
        public void BtnPrePic()
        {
            try
            {
                // Moving left inside the strip only changes the selection. At the left edge the
                // window slides: with pictureList [a..f], strip [c,d,e,f] and c current, f is
                // dropped and b is inserted, giving [b,c,d,e] with b current.
                var index = TempPictureLsit.IndexOf(CurStuResult);
                //当前项不是视图中显示的第一项时
                if (index - 1 >= 0)
                {
                    CurStuResult = TempPictureLsit[index - 1];
                    SelectedAttachment = CurStuResult;
                }
                else
                {
                    // Going back past the first shown item drops the last slot and inserts the
                    // previous data item at the front.
                    TempPictureLsit.RemoveAt(TempPictureLsit.Count - 1);

                    int curIndex = pictureList.IndexOf(CurStuResult);

                    // At the first data item the window wraps to the end of pictureList: strip
                    // [a,b,c,d] with a current becomes [f,a,b,c] with f current.
                    if (curIndex != 0)
                    {
                        TempPictureLsit.Insert(0, pictureList[curIndex - 1]);

                        CurStuResult = pictureList[curIndex - 1];
                        SelectedAttachment = CurStuResult;
                    }
                    else
                    {
                        TempPictureLsit.Insert(0, pictureList[pictureList.Count - 1]);

                        CurStuResult = pictureList[pictureList.Count - 1];
                        SelectedAttachment = CurStuResult;
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// 视图后一页按钮
        /// </summary>
        public void BtnNextPic()
        {
            try
            {
                // Mirrors BtnPrePic: with pictureList [a..f], strip [a,b,c,d] and d current, a is
                // dropped and e is appended, giving [b,c,d,e] with e current.
                var index = TempPictureLsit.IndexOf(CurStuResult);
                //当前项不是视图中显示的最后一项时
                if (index + 1 < TempPictureLsit.Count)
                {
                    CurStuResult = TempPictureLsit[index + 1];
                    SelectedAttachment = CurStuResult;
                }
                else
                {
                    // Going forward past the last shown slot drops the front item and appends the
                    // next data item. At the end of the list it wraps to item 0.
                    TempPictureLsit.RemoveAt(0);

                    int curIndex = pictureList.IndexOf(CurStuResult);

                    // At the last data item the window wraps to the start. With fewer items than
                    // the limit, the same items rotate: pictureList and strip [a,b,c] with c
                    // current become strip [b,c,a] with a current.
                    if (curIndex + 1 != pictureList.Count)
                    {
                        TempPictureLsit.Add(pictureList[curIndex + 1]);

                        CurStuResult = pictureList[curIndex + 1];
                        SelectedAttachment = CurStuResult;
                    }
                    else
                    {
                        TempPictureLsit.Add(pictureList[0]);

                        CurStuResult = pictureList[0];
                        SelectedAttachment = CurStuResult;
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// 视图中的图片切换
        /// </summary>
        /// <param name="pic">图片信息</param>
        private void OnAttachmentSelectedChanged(PictureInfo pic)
        {
            // Builds the view for the selected item, and every assignment of SelectedAttachment
            // comes here, including a repeat of the same item. The item is first converted by
            // CommonHelper.CoverterPicToResult, and a current panel view is shut down before it is
            // replaced.
            if (pic == null)
                return;

            ResultPicList attachment = CommonHelper.CoverterPicToResult(pic);
            if (AttachmentView is AiIcon)
            {
                ((AiIcon)AttachmentView).MouseDoubleClick -= IconOnMouseDoubleClick;
            }
            if (AttachmentView is IResourcePanelView)
            {
                (AttachmentView as IPrepareResourcePanelView).Shutdown();
            }

            if (pic == null)
            {
                AttachmentView = null;
                return;
            }

            // The view is chosen by the converted file type. Paper and Office types show a 146 by
            // 106 icon whose DataContext is the converted item. Types equal to "zip_mm" or
            // containing "mm" load in ChangeView mode. Everything else loads as a panel in Alone
            // mode.
            DispatcherUtils.Invoke(() =>
            {
                var resourceTypeService = BusinessFactory.GetInstance().GetResourceTypeService();

                FormatType formatType = resourceTypeService.GetFormatTypeByExt(attachment.fileType);

                if (FileUtils.IsPaper(attachment.fileType) || FileUtils.IsOfficeFile(attachment.fileType))
                {
                    HotType hotType = resourceTypeService.GetHotTypeBySubContentType(attachment.subContentType);

                    IconTypes formatIcon = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(hotType, formatType);
                    AiIcon aiIcon = new AiIcon()
                    {
                        ThumbHeight = 106,
                        IconHeight = 106,
                        ThumbWidth = 146,
                        IconWidth = 146,
                        IconType = formatIcon,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        DataContext = attachment
                    };
                    AttachmentView = aiIcon;
                    // A click on the icon opens the item through IconOnMouseDoubleClick, which
                    // reads the ResultPicList back from the icon's DataContext.
                    aiIcon.MouseLeftButtonDown += IconOnMouseDoubleClick;
                }
                else if (attachment.fileType.Equals("zip_mm") || attachment.fileType.Contains("mm"))
                {
                    AttachmentView = PlayerFactory.GetResourceLoader(attachment, ResourceEnvironment.TeachCenter, ResourceShowType.ChangeView, CurStuResult.creatorId)
                        .ShowAsUserControl(OwnWindowService.GetOwnWindow(), ResourceJoint.Screen, ResourceLevel.Middle);
                }
                else
                {
                    IResourcePanelView userControl;
                    if (formatType == FormatType.Video)
                    {
                        // The video loader receives the whole CurStuResult as its last argument,
                        // while the other branches pass only the creator id. The returned control
                        // is bottom-aligned and stretched, and a Width of NaN lets WPF size it
                        // automatically.
                        userControl = PlayerFactory.GetResourceLoader(attachment, ResourceEnvironment.TeachCenter, ResourceShowType.Alone, CurStuResult)
                        .ShowAsUserControl(OwnWindowService.GetOwnWindow(), ResourceJoint.Screen, ResourceLevel.Middle);
                        //视频特殊处理：底部对齐并拉伸
                        FrameworkElement element = userControl as FrameworkElement;
                        element.VerticalAlignment = VerticalAlignment.Bottom;
                        element.Width = double.NaN;
                        element.HorizontalAlignment = HorizontalAlignment.Stretch;
                    }
                    else
                    {
                        userControl = PlayerFactory.GetResourceLoader(attachment, ResourceEnvironment.TeachCenter, ResourceShowType.Alone, CurStuResult.creatorId)
                        .ShowAsUserControl(OwnWindowService.GetOwnWindow(), ResourceJoint.Screen, ResourceLevel.Middle);
                    }

                    // Audio controls are pulled up by a top margin of -48.
                    if (formatType == FormatType.Audio)
                    {
                        (userControl as FrameworkElement).Margin = new Thickness(0, -48, 0, 0);
                    }
                    AttachmentView = userControl;
                }
            });
        }

        /// <summary>
        /// 作品库视图双击图片用图片播放器打开图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="mouseButtonEventArgs"></param>
        private void IconOnMouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            DispatcherUtils.Invoke(() =>
            {
                // The icon's DataContext is the ResultPicList set in OnAttachmentSelectedChanged.
                // The item opens as a dialog, with the Authoring environment and the Talismanic
                // joint.
                ResultPicList resultPic = (sender as FrameworkElement).DataContext as ResultPicList;

                PlayerFactory.GetResourceLoader(resultPic, ResourceEnvironment.Authoring, ResourceShowType.Alone, "0")
                    .ShowAsDialog(OwnWindowService.GetOwnWindow(), ResourceJoint.Talismanic, ResourceLevel.Middle);
            });
        }

        public override void Dispose()
        {
            // A current panel view is shut down before base disposal; an icon view is left as it
            // is.
            if (AttachmentView is IResourcePanelView)
            {
                var view = AttachmentView as IResourcePanelView;
                ((IPrepareResourcePanelView)view).Shutdown();
            }
            base.Dispose();
        }

        public void PausePlayer(bool isTop)
        {
            // When isTop is true and the selection's resourceType maps to video, the view is
            // rebuilt through OnAttachmentSelectedChanged before pausing. Whatever isTop is, a
            // panel view is then paused through IMedia.
            if (isTop)
            {
                if (this.SelectedAttachment == null)
                {
                    return;
                }

                IResourceTypeService resourceBusinessService = BusinessFactory.GetInstance().GetResourceTypeService();

                FormatType formatType = resourceBusinessService.GetFormatTypeByExt(this.SelectedAttachment.resourceType);

                if (formatType == FormatType.Video)
                {
                    OnAttachmentSelectedChanged(this.SelectedAttachment);
                }
            }

            if (AttachmentView is IResourcePanelView)
            {
                var view = AttachmentView as IResourcePanelView;
                ((IMedia)view).Pause();
            }
        }
        #endregion
    }
}
