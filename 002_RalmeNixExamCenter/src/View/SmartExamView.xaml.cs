/*
 * Hosts the smart-exam editor. It loads a paper's details when a theme is chosen in the book
 * catalog or sent over the messenger, lets the user replace or merge questions through a selector
 * dialog, and publishes the paper. The constructor wires the catalog callbacks and a messenger
 * registration, and SetViewModel then supplies the view model that every handler dereferences. A
 * selection leads to GetPaperInfo, which requests the paper asynchronously and, on success, stores
 * the response in CurSelectedPaperInfo and fills PaperDetailsControl1. Release saves pending edits
 * through the view model before opening PublishExamControl. Dispose detaches the callbacks and the
 * messenger registration.
 */
#region

using AddinService.Attributes.Resource;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AddinService.Enum;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using RalmeNix.LaunchMVVM.Collection;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.Core;
using RalmeNix.ExamCenter.Service;
using RalmeNix.ExamCenter.ViewModel;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Public.Enum;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using MelroRex.LaunchUtils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using PaperLevel = RalmeNix.JsonModel.Paper.PaperLevel;
#endregion


namespace RalmeNix.ExamCenter.View
{
    /// <summary>
    /// SmartExamView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = AddinService.Enum.Resource.HotType.Hot_AiExam, ShowType = AddinService.Enum.Resource.ResourceShowType.Default, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Teacher)] // 002 ExamListViewModel: publishing an exam opens the smart-exam editor
    [ResourceContract(TypeHot = AddinService.Enum.Resource.HotType.SwitchTryReadBook, ShowType = AddinService.Enum.Resource.ResourceShowType.Preview, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.TryTeach)] // 002 SwitchTextBookView: a theme book previewed (its Theme as reserve)
    [ResourceContract(TypeHot = AddinService.Enum.Resource.HotType.PreviewDialog, ShowType = AddinService.Enum.Resource.ResourceShowType.Exe, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Prepare_Solution_Edit)] // 002 SwitchTextBookViewModel: Browse on a theme book (its Theme as reserve)
    public partial class SmartExamView : IResourceView, IDisposable
    {
        /// <summary>
        /// Set only by SetViewModel. The handlers below read it without a null check, so
        /// SetViewModel has to run before the catalog or the messenger raises anything.
        /// </summary>
        private SmartExamViewModel _viewModel;

        public SmartExamView()
        {
            InitializeComponent();
            // OnSelectedPaper returns false when the user cancels over unsaved changes, and the
            // catalog receives that result.
            BookCatalogView.OnSelectedPaper += OnSelectedPaper;
            BookCatalogView.GiveUpSavePaperInfo += GiveUpSavePaperInfo;
            // The registration is keyed to this instance, and Dispose removes it with the same
            // message key. A null Theme in the message means the shown paper must be cleared.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<Theme>(PaperMsg.MSG_CHANGEXAMCENTERPAPER, SelectedPaperMsg, this);
        }

        /// <summary>
        /// 实现IWinFormHostable不让winform提取控件
        /// </summary>
        /// <returns></returns>
        public bool IsWinFormHostable()
        {
            return false;
        }

        /// <summary>
        /// 实现IGetUIObject接口返回窗口
        /// </summary>
        /// <returns></returns>
        public UserControl GetUIObject()
        {
            return this;
        }

        public void SetViewModel(object viewModel)
        {
            // Passing an object of another type gives null through `as`, and the preview branch is
            // skipped.
            _viewModel = viewModel as SmartExamViewModel;
            // Preview mode hides the toolbar and the edit controls and hands the selected theme to
            // the catalog, so the paper is shown read-only.
            if (_viewModel != null && _viewModel.IsPreview)
            {
                StackPanelToolBar.Visibility = Visibility.Collapsed;
                BookCatalogView.SetPreviewModel(_viewModel.SelecTheme);
                PaperDetailsControl1.IsEidtVisibility = Visibility.Collapsed;
            }

            DataContext = _viewModel;
        }

        private void SelectedPaperMsg(Theme theme)
        {
            // A null theme clears the selection and hides the bottom bar without sending any
            // request.
            if (theme == null)
            {
                // 删除后要清空试卷内容
                _viewModel.SelecTheme = null;
                _viewModel.BottomVisble = Visibility.Collapsed;
                return;
            }
            _viewModel.SelecTheme = theme;
            // isPaper is compared with the string form of BooleanEnum.True. When the two differ,
            // the bar's visibility is left as it was until the paper response sets it.
            if (theme.isPaper == EnumUtils.EnumToString(BooleanEnum.True))
            {
                _viewModel.BottomVisble = Visibility.Visible;
            }

            GetPaperInfo(theme);
        }

        private void GiveUpSavePaperInfo()
        {
            // Clearing IsEditScore means Release no longer counts score edits as a reason to save.
            _viewModel.DetailModel.IsEditScore = false;
        }

        bool OnSelectedPaper(Theme theme)
        {
            // The bottom bar is shown before the unsaved-changes check, so it stays visible even
            // if the user then cancels.
            if (theme.isPaper == EnumUtils.EnumToString(BooleanEnum.True))
            {
                _viewModel.BottomVisble = Visibility.Visible;
            }
            // When the view model reports changes, the user gets an OK/Cancel prompt. Any answer
            // but OK keeps the current paper and its edits, and the switch is refused.
            if (_viewModel.IsPaperChanged())
            {
                MsgResult result = BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(ExamCenter.Language.LanguageFactory.LanguageKeys.ExamCenter_PassNotSaved, MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                if (result != MsgResult.OK)
                {
                    return false;
                }
            }
            // The comparison is by reference, so the setter runs only for a different Theme
            // object.
            if (_viewModel.SelecTheme != theme)
            {
                _viewModel.SelecTheme = theme;
            }
            // The paper is reloaded even for the same theme, which also resets TempQuestionList.
            GetPaperInfo(theme);
            return true;
        }


        private void AiButtonSmartExam_OnClick(object sender, RoutedEventArgs e)
        {
            // The book-switching view opens as a modal popup owned by the window that contains
            // this view.
            SwitchTextBookView view = new SwitchTextBookView();
            AiPopupWin.Show(Window.GetWindow(this), view, ExamCenter.Language.LanguageFactory.LanguageKeys.ExamCenter_AddBook, ModelStatus.Model, true,
                false, false, false, false, true, true);
        }

        /// <summary>
        /// 获取试卷详情
        /// </summary>
        /// <param name="theme"></param>
        public void GetPaperInfo(Theme theme)
        {
            // When newThemeId is set, it takes the place of themeId as the paper id. isPublished
            // is passed on as the exam status for the details control.
            if (theme.newThemeId != null)
            {
                GetPaperInfo(theme.newThemeId, theme.isPublished);
            }
            else
            {
                GetPaperInfo(theme.themeId, theme.isPublished);
            }

        }

        private void GetPaperInfo(string strPaperId, string examStatus)
        {   
            // Clearing this list before the request keeps questions imported for the previous
            // paper out of Release's "TempQuestionList.Count > 0" save check.
            _viewModel.DetailModel.TempQuestionList = new List<Question>();

            GetPaperInfoReq req = new GetPaperInfoReq();
            req.paperId = strPaperId;
            // The callback gets a success flag, the response and an exception. Its UI updates on
            // the success and empty paths go through DispatcherUtils.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPaperInfoReq, GetPaperInfoResp>().GetJsonData(req, (b, resp, exp) => {
                try
                {
                    if (!b)
                    {
                        // Failures are logged with the server message unless that message equals
                        // "0". Any exception is logged as well.
                        if (resp != null && resp.serverResult.resultMessage != "0")
                        {
                            Log.Write(Log.LogType.Error, "查询试卷详情失败", resp.serverResult.resultMessage);
                        }

                        if (exp != null)
                        {
                            Log.Write(Log.LogType.Error, "异常了", exp.ToString());
                        }
                        // On failure the bar is hidden and CurSelectedPaperInfo keeps its earlier
                        // value.
                        _viewModel.BottomVisble = Visibility.Collapsed;
                        return;
                    }

                    // A missing or empty paperList counts as no paper: the bar is hidden and
                    // CurSelectedPaperInfo keeps its previous value.
                    if (resp.paperList != null && resp.paperList.Count > 0)
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            // This is the value that Release checks and passes to
                            // PublishExamControl.
                            _viewModel.CurSelectedPaperInfo = resp;

                            _viewModel.BottomVisble = Visibility.Visible;
                            PaperDetailsControl1.SetPaperList(resp, examStatus);
                        });
                    }
                    else
                    {
                        DispatcherUtils.Invoke(()=>
                        {
                            _viewModel.BottomVisble = Visibility.Collapsed;
                        });
                        
                    }
                }
                catch (Exception e)
                {
                    Log.Write(Log.LogType.Error, "获取测验详情失败", e.ToString());
                    // Exceptions while handling the response are logged, and the bar is hidden
                    // asynchronously through BeginInvoke.
                    DispatcherUtils.BeginInvoke(() => { _viewModel.BottomVisble = Visibility.Collapsed; });
                }
            }, true);
        }


        private void ButtonSelectQuestion_OnClick(object sender, RoutedEventArgs e)
        {
            // The selector stays closed while any question is still being edited, and the user is
            // asked to save first.
            PaperModel paperSelectedModel = ExamHelp.PaperDetailConvertPaperEdit(_viewModel.DetailModel.PaperInfo);
            if (paperSelectedModel != null && AddinService.Interface.CoreService.PaperFactory.GetPaperService.IsQuestionEditStats(paperSelectedModel))
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EditQuestionNeedSave"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            // The selector gets the current levels and all questions. Its outcome is read from
            // control.Uid and control.Tag once the popup returns.
            UserControl control = AddinService.Interface.CoreService.PaperFactory.GetPaperService.ShowQuestionSelectCtrl(true, _viewModel.DetailModel.PaperInfo.paperLevelList, _viewModel.DetailModel.PaperInfo.AllQuestionList, false);

            //变小
            double width = SystemParameters.PrimaryScreenWidth;
            double height = SystemParameters.WorkArea.Height;
            // The popup fills the screen minus margins. For example, a 1920-wide screen with a
            // 1040-high work area gives 1860 x 1010. A screen narrower than 1024 keeps its full
            // width, and a work area shorter than 768 keeps its full height.
            if (width >= 1024)
            {
                width -= 60;
            }
            if (height >= 768)
            {
                height -= 30;
            }
            System.Windows.Size size = new System.Windows.Size(width, height);

            AiPopupWin.Show(VisualTreeUtils.GetAncestor<Window>(this), control, size, new Thickness(0, 0, 0, 0), LanguageFactory.GetStringByKey("GlobalLanguage_SelectQuestion"), ModelStatus.Model, true,
                     false, false, false);
            // Show is called with ModelStatus.Model and the result is read right after it. A Uid
            // of "Save" marks a confirmed selection, and any other outcome leaves the paper
            // untouched.
            if (control.Uid != null && control.Uid == "Save" && _viewModel != null && _viewModel.DetailModel != null && _viewModel.DetailModel.PaperInfo != null)
            {
                PaperDetailsControlViewModel tempContextMenu = _viewModel.DetailModel;
                // The shape of Tag decides the merge. A level collection is converted into
                // PaperInfo by ExamHelp.PaperDetailConvert, while a PaperModel replaces the
                // question lists.
                if (control.Tag is ObservableCollection<PaperLevel>)
                {
                    ObservableCollection<PaperLevel> temp = (control.Tag as ObservableCollection<PaperLevel>);
                    ExamHelp.PaperDetailConvert(tempContextMenu.PaperInfo, temp);
                }
                if (control.Tag is PaperModel && _viewModel != null)
                {
                    PaperModel paperModel = control.Tag as PaperModel;
                    // Both lists are rebuilt from scratch. AllQuestionList gets the original
                    // LevelQuestions, and TempQuestionList gets converted copies with image sizes
                    // turned from millimetres into pixels. A non-empty TempQuestionList later
                    // makes Release save.
                    _viewModel.DetailModel.PaperInfo.AllQuestionList = new AsyncObservableCollection<Question>();
                    _viewModel.DetailModel.TempQuestionList = new List<Question>();
                    foreach (Question levelQuestion in paperModel.LevelQuestions)
                    {
                        Question newQuestion = AddinService.Interface.CoreService.PaperFactory.GetPaperService.QuestionDetailConvertQuestionDetail(levelQuestion);
                        AddinService.Interface.CoreService.PaperFactory.GetPaperService.SetImageMillimetreConvertPixel(newQuestion);
                        _viewModel.DetailModel.PaperInfo.AllQuestionList.Add(levelQuestion);
                        _viewModel.DetailModel.TempQuestionList.Add(newQuestion);
                    }
                    // Question type levels and template properties are adjusted using the theme's
                    // section, subject, grade and term, but only when a theme is selected.
                    if (_viewModel.SelecTheme != null)
                    {
                        ImportQuestionHelp.UpdateQuestionTypeLevel(tempContextMenu.TempQuestionList, tempContextMenu.PaperInfo, _viewModel.SelecTheme.schoolSection, _viewModel.SelecTheme.subjectId);
                        ImportQuestionHelp.ChangeTemplateQuestionProperty(tempContextMenu.TempQuestionList, tempContextMenu.PaperInfo, _viewModel.SelecTheme.schoolSection,
                                                       _viewModel.SelecTheme.subjectId, _viewModel.SelecTheme.grade, _viewModel.SelecTheme.term);
                    }
                }

                // The pager and the level info are refreshed for either Tag shape.
                PaperDetailsControl1.SetPagerInfo();
                _viewModel.DetailModel.SetSelectLevelInfo();
            }
        }

        private void btnPublish_OnClick(object sender, RoutedEventArgs e)
        {
            // This is the same edit-state guard the question selector uses.
            PaperModel paperSelectedModel = ExamHelp.PaperDetailConvertPaperEdit(_viewModel.DetailModel.PaperInfo);
            if (paperSelectedModel != null && AddinService.Interface.CoreService.PaperFactory.GetPaperService.IsQuestionEditStats(paperSelectedModel))
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EditQuestionNeedSave"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            Release();
        }


        /// <summary>
        ///对未保存的试卷进行发布
        /// </summary>
        public void Release()
        {
            //此段代码用来保存未保存的试卷
            if (_viewModel.DetailModel.OldPaperInfo != null && !string.IsNullOrEmpty(_viewModel.DetailModel.OldPaperInfo.paperId))
            {
                // Saving is considered only when an earlier paper with an id exists. The title is
                // copied in first, so both the comparison and the saved model carry the title
                // currently in the editor. A save happens when IsPaperEdit reports a difference,
                // when scores were edited, or when imported questions are pending.
                _viewModel.DetailModel.PaperInfo.title = _viewModel.DetailModel.PaperTitle;
                //校对旧测验是否和现在的测验相同，不相同时。或者分数编辑过，或者有题目编辑。调用保存方法
                if (ExamHelp.IsPaperEdit(_viewModel.DetailModel.OldPaperInfo, _viewModel.DetailModel.PaperInfo) || _viewModel.DetailModel.IsEditScore || (_viewModel.DetailModel.TempQuestionList != null && _viewModel.DetailModel.TempQuestionList.Count > 0))
                {
                    //有题的时候如果分值发生了变化，save方法也保存分值的信息
                    PaperModel newPaper = ExamHelp.PaperDetailConvertPaperEdit(_viewModel.DetailModel.PaperInfo);
                    //如果当前测验不是用户的
                    if (_viewModel.DetailModel.PaperInfo.creatorId != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                    {
                        //保存到“我的智能测验”
                        if (!_viewModel.SavePaper(newPaper, SaveTypeEnum.Release))
                        {
                            // Whether or not the current user created the paper, SavePaper is
                            // called with SaveTypeEnum.Release. A false result stops publishing
                            // before the dialog opens.
                            return;
                        }
                    }
                    else//当前测验是用户的
                    {
                       //保存当前测验
                        if (!_viewModel.SavePaper(newPaper, SaveTypeEnum.Release))
                        {
                            return;
                        }
                    }

                }
            }
            // This check runs after the save step, so the save is attempted even when offline
            // publishing is then refused.
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            // Without a paper loaded by GetPaperInfo there is nothing to publish, so a message is
            // shown and the method returns.
            if (_viewModel.CurSelectedPaperInfo == null)
            {
                AiPopupMsgBox.Show(LanguageFactory.GetStringByKey("ExamCenter_Msg5"), "", MessageImage.Information, false);
                return;
            }

            Window owner = Window.GetWindow(this);
            const double width = 550;
            const double height = 300;
            Size size = new Size(width, height);
            ObservableCollection<DictInfoViewModel> modelLeft = new AsyncObservableCollection<DictInfoViewModel>();
            // This keeps SCHOOL_SECTION entries whose parent is neither null nor "0" and sorts
            // them by numeric dictValue, with an empty value treated as 0. For example, values
            // "3", "1" and "" sort as "", "1", "3". A non-numeric dictValue makes int.Parse throw.
            var leftList = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary()
                .Where(o => o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null && o.parentDictId != "0")
                .OrderBy(i => string.IsNullOrEmpty(i.dictValue) ? 0 : int.Parse(i.dictValue)).ToList();
            // With no section entries, no dialog opens and the method returns without a message.
            if (leftList.Count > 0)
            {
                foreach (DictInfo dictInfo in leftList)
                {
                    // Entries without a dictId are skipped. Each remaining entry becomes a
                    // disabled DictInfoViewModel for the section factor.
                    if (!string.IsNullOrEmpty(dictInfo.dictId))
                        modelLeft.Add(new DictInfoViewModel(null, FactorModel.SectionFactor)
                        {
                            DictId = dictInfo.dictId,
                            DictName = dictInfo.dictName,
                            DictValue = dictInfo.dictValue,
                            IsEnabled = false
                        });
                }
                //选中的书本
                var selectBook =
                    this.BookCatalogView.DataContext as BookCatalogViewModel;
                // Publishing needs the catalog's view model to supply SelectedInRecentBook.
                // Without it, the method returns without a message.
                if (selectBook == null)
                {
                    return;
                }

                // The publish dialog opens at a fixed 550 x 300, owned by this view's window.
                PublishExamControl ctrl = new PublishExamControl(selectBook.SelectedInRecentBook,
                    _viewModel.CurSelectedPaperInfo, modelLeft);
                AiPopupWin.Show(owner, ctrl, size, new Thickness(0, 0, 0, 0),
                    LanguageFactory.GetStringByKey("ExamCenter_PublicSmartTest"), ModelStatus.Model, true,
                    false, true, false);
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// 关闭方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Closing(object sender, CancelEventArgs e)
        {
            // Closing disposes the catalog and broadcasts MSG_REFRESHEXAMLIST to other listeners.
            // Removing this view's own messenger registration is left to Dispose.
            if (BookCatalogView != null)
            {
                BookCatalogView.Dispose();
            }
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHEXAMLIST);
        }
        /// <summary>
        /// 销毁
        /// </summary>
        public void Dispose()
        {
            // Assigning null, rather than removing a handler, clears every delegate on these
            // catalog members, including any attached elsewhere.
            BookCatalogView.OnSelectedPaper = null;
            BookCatalogView.GiveUpSavePaperInfo = null;
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(PaperMsg.MSG_CHANGEXAMCENTERPAPER, this);
        }

        private void SmartExamView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The DataContext is read here rather than _viewModel. If SetViewModel has not
            // supplied a SmartExamViewModel, no window service is created.
            var vm = this.DataContext as SmartExamViewModel;
            if (vm != null)
                vm.OwnWindowService = new GetOwnWindowService(this);//此处要在窗口装载之后使其生成
        }
    }
}
