/*
 * Drives the list of exams a teacher has published: it pages through results from a JSON service,
 * shows empty-state panels for browsing versus searching, and offers publish and delete actions.
 * SearchCommandExec and DeleteClassExamCallBack both go through GetUserPublishedPaper. Its
 * callback reads the IsSearch and IsGetMore flags that callers set beforehand, then clears them.
 * Results are appended to ExamInfoList on the dispatcher, and ShowMoreExam stays visible while the
 * server total exceeds the items requested so far. Standalone run mode blocks search, listing and
 * publishing with a prompt.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Model.ResourcePlayer;
using RalmeNix.LaunchMVVM.Collection;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.ExamCenter.Service;
using RalmeNix.JsonModel.ExamCenter.deleteClassExamAnalysis;
using RalmeNix.JsonModel.ExamCenter.GetTeacherPublishedThemePaper;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.ExamCenter.ViewModel
{
    public class ExamListViewModel : ViewModelBase
    {
        #region 成员

        #region UI是否显示授权信息

        /// <summary>
        /// Shown when the license has expired; it is refreshed at the start of each list request.
        /// </summary>
        private Visibility _LicenseVisible = Visibility.Collapsed;

        public Visibility LicenseVisible
        {
            get { return _LicenseVisible; }
            set
            {
                _LicenseVisible = value;
                this.RaisePropertyChanged("LicenseVisible");
            }
        }

        #endregion

        private string _searchKey;

        private ObservableCollection<ExamInfo> _examInfoList;
        private Visibility _nodataVisible = Visibility.Collapsed;
        private Visibility _searchNodataVisible = Visibility.Collapsed;
        /// <summary>
        /// Items per page, used both in the request and to decide whether more pages remain.
        /// </summary>
        private int _pageSize = 4;
        private ICommand _searchCommand;
        private ICommand _publishExamCommand;

        private int _examTotalNum = 0;
        /// <summary>
        /// 1-based page number, sent to the service only when loading more.
        /// </summary>
        private int _examPageIndex = 1;
        private Visibility _showMoreExam = Visibility.Hidden;

        #endregion

        #region Properties

        public string SearchKey
        {
            get { return _searchKey; }
            set
            {
                _searchKey = value;
                RaisePropertyChanged("SearchKey");
            }
        }

        public ObservableCollection<ExamInfo> ExamInfoList
        {
            // Created on first read, so the getter never returns null.
            get { return _examInfoList ?? (_examInfoList = new ObservableCollection<ExamInfo>()); }
            set
            {
                _examInfoList = value;
                RaisePropertyChanged("ExamInfoList");
            }
        }

        /// <summary>
        /// Set by SearchCommandExec and cleared by the callback; it decides which empty-state panel
        /// may show.
        /// </summary>
        public bool IsSearch { get; set; }


        public Visibility NodataVisible
        {
            get { return _nodataVisible; }
            set
            {
                _nodataVisible = value;
                RaisePropertyChanged("NodataVisible");
            }
        }

        public Visibility SearchNodataVisible
        {
            get { return _searchNodataVisible; }
            set
            {
                _searchNodataVisible = value;
                RaisePropertyChanged("SearchNodataVisible");
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                return _searchCommand ??
                       (_searchCommand = new RelayCommand(SearchCommandExec));
            }
        }

        public ICommand PublishExamCommand
        {
            get
            {
                return _publishExamCommand ??
                       (_publishExamCommand = new RelayCommand(PublishExamCommandExec));
            }
        }

        /// <summary>
        /// Set by the caller before GetUserPublishedPaper to append the next page instead of
        /// reloading. The callback resets it.
        /// </summary>
        public bool IsGetMore { get; set; }


        public int ExamPageIndex
        {
            get { return _examPageIndex; }
            set
            {
                _examPageIndex = value;
                RaisePropertyChanged("ExamPageIndex");
            }
        }

        public int ExamTotalNum
        {
            get { return _examTotalNum; }
            set
            {
                _examTotalNum = value;
                RaisePropertyChanged("ExamTotalNum");
            }
        }

        public Visibility ShowMoreExam
        {
            get { return _showMoreExam; }
            set
            {
                _showMoreExam = value;
                RaisePropertyChanged("ShowMoreExam");
            }
        }

        #endregion

        #region AddMethod

        /// <summary>
        /// Marks the request as a search, so an empty result shows the search empty panel instead
        /// of the general one. IsGetMore is left as it is.
        /// </summary>
        public void SearchCommandExec()
        {
            //单机模式不允许使用个人题库
            if (ContextService.AddInDataCtx.RunType == RunType.RunAlone)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),
                    ShowModes.order);
                return;
            }
            IsSearch = true;
            GetUserPublishedPaper();
        }

        /// <summary>
        /// When IsGetMore is false this always requests page 1 and sets ExamPageIndex back to 1.
        /// When it is true, the caller must advance ExamPageIndex first.
        /// </summary>
        public void GetUserPublishedPaper()
        {
            //判断授权是否过期
            if (ContextService.AddInDataCtx.IsLicenseExpired)
            {
                // The license flag is updated before the run-mode check, so the banner reflects
                // license state even when the request is blocked.
                LicenseVisible = Visibility.Visible;
            }
            else
            {
                LicenseVisible = Visibility.Collapsed;
            }

            //单机模式不允许使用个人题库
            if (ContextService.AddInDataCtx.RunType == RunType.RunAlone)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),
                    ShowModes.order);
                return;
            }
            // SearchKey is sent unchanged as the exam name filter.
            var req = new GetTeacherPublishedThemePaperReq();
            req.examName = SearchKey;
            req.pageSize = _pageSize;
            // For example, a fresh load sends pageStart 1 with pageSize 4, and a load-more with
            // ExamPageIndex 3 sends pageStart 3.
            if (!IsGetMore)
            {
                ExamPageIndex = 1;
            }
            req.pageStart = 1;
            if (IsGetMore)
            {
                req.pageStart = ExamPageIndex;
            }
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeacherPublishedThemePaperReq, GetTeacherPublishedThemePaperResp>().GetJsonData(req,
                GetUserPublishedPapeCallBack, true);
        }

        private void GetUserPublishedPapeCallBack(bool result, GetTeacherPublishedThemePaperResp obj, Exception ex)
        {
            if (ExamInfoList == null)
            {
                ExamInfoList = new ObservableCollection<ExamInfo>();
            }
            // A fresh load or search replaces the collection instead of clearing it. Setting the
            // property raises a change notification, so bound views pick up the new list.
            if (!IsGetMore)
            {
                if (ExamInfoList != null)
                {
                    ExamInfoList = null;
                    ExamInfoList = new ObservableCollection<ExamInfo>();
                }
            }
            // Both empty-state flags start from the same test: a null response, a null list or
            // zero items. The branches below then hide one of them, so at most one panel shows.
            NodataVisible = obj == null || obj.TeacherPublishedThemePaperList == null ||
                obj.TeacherPublishedThemePaperList.Count < 1
                ? Visibility.Visible
                : Visibility.Collapsed;

            SearchNodataVisible = obj == null || obj.TeacherPublishedThemePaperList == null ||
                obj.TeacherPublishedThemePaperList.Count < 1
                ? Visibility.Visible
                : Visibility.Collapsed;

            if (IsSearch)
            {
                NodataVisible = Visibility.Collapsed;
            }
            else
            {
                SearchNodataVisible = Visibility.Collapsed;
            }
            // An empty extra page keeps the general empty panel hidden over items that are already
            // loaded.
            if (IsGetMore)
            {
                NodataVisible = Visibility.Collapsed;
            }

            // The flags are cleared before the result is checked, so a failed request still resets
            // them for the next call.
            IsSearch = false;
            IsGetMore = false;
            if (!result)
            {
                return;
            }
            if (obj == null)
            {
                return;
            }
            if (obj.TeacherPublishedThemePaperList == null)
            {
                return;
            }
            ExamTotalNum = 0;
            ExamTotalNum = obj.totalNum;
            DispatcherUtils.Invoke(
                () =>
                {
                    CollectionUtils.AddRange(ExamInfoList,
                        obj.TeacherPublishedThemePaperList);
                    // For example, totalNum 10 at page 2 compares 10 > 8, so the more button stays
                    // visible; at page 3, 10 > 12 is false and it collapses. This runs on the
                    // dispatcher together with the append.
                    if (obj.totalNum > _pageSize * ExamPageIndex)
                    {
                        ShowMoreExam = Visibility.Visible;
                    }
                    else
                    {
                        ShowMoreExam = Visibility.Collapsed;
                    }
                });
        }

        public void PublishExamCommandExec()
        {
            //单机模式不允许使用个人题库
            if (ContextService.AddInDataCtx.RunType == RunType.RunAlone)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),
                    ShowModes.order);
                return;
            }

            // Opens the resource player in teacher mode for the AI exam hot type, shown as a
            // dialog.
            var res = new ResourceMetaType
            {
                TypeHot = HotType.Hot_AiExam,
                UageEnvironment = ResourceEnvironment.Teacher,
                ShowType = ResourceShowType.Default
            };

            #region 修复学生状态机在线时，点击题目集IE弹窗的白色后框

            Window owner;
            // The dialog owner is OwnWindowService's window when that service is set, otherwise
            // the application's main window.
            if (OwnWindowService != null)
            {
                owner = OwnWindowService.GetOwnWindow();
            }
            else
            {
                owner = Application.Current.MainWindow;
            }

            var play = PlayerFactory.GetResourceLoader(res, ResourceEnvironment.Teacher);
            play.ShowAsDialog(owner, ResourceJoint.neighbor, ResourceLevel.PrimaryLevel, true);

            #endregion
        }

      
      
        #endregion

        #region 删除班级发布的智能测验

        /// <summary>
        /// 删除班级发布的智能测验
        /// </summary>
        /// <param name="examInfo"></param>
        /// <param name="classInfo"></param>
        internal void DeleteClassExam(ExamInfo examInfo, ClassInfo classInfo = null)
        {
            // Asks for confirmation first; choosing No sends no request.
            var result = MsgBoxService.ShowMsg("删除操作将删除智能测验发布记录以及学生作答，是否继续？", MsgButton.YesNo,
                                               LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.order);
            if (result == MsgResult.No)
            {
                return;
            }

            var req = new DeleteClassExamAnalysisReq();
            // A class passed by the caller takes precedence over the class stored on the exam
            // record.
            req.classId = classInfo != null ? classInfo.classId : examInfo.classId;
            req.publishId = examInfo.publishId;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteClassExamAnalysisReq, DeleteClassExamAnalysisResp>().GetJsonData(req,
                                                                                                                     DeleteClassExamCallBack,
                                                                                                                     true);
        }

        private void DeleteClassExamCallBack(bool result,DeleteClassExamAnalysisResp obj, Exception ex)
        {
            // On success the list is reloaded through GetUserPublishedPaper. With IsGetMore false,
            // that restarts at page 1 and replaces the list; on failure nothing is reloaded.
            if (result)
            {
                GetUserPublishedPaper();
            }
        }

        #endregion
    }
}
