/*
 * Edits a paper tied to a theme and saves it to the platform. Save and SaveAs turn
 * DetailModel.PaperInfo into a PaperModel and pass it to SavePaper. SavePaper checks the paper and
 * the pending questions in TempQuestionList, uploads and batch-saves those questions, then creates
 * or modifies the paper through the JSON data service. After a successful server call,
 * RefreshPaperInfo reloads the paper so that OldPaperInfo becomes the baseline that IsPaperChanged
 * and SavePaper compare against. SetResourceInfo turns on preview mode when the resource carries a
 * Theme, and each command's can-execute check depends on the isLeaf and isPaper flags of
 * SelecTheme.
 */
using AddinService.Attributes.Resource;
using AddinService;
using AddinService.Enum.Resource;
using AddinService.Interface;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.LaunchMVVM;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.CustomControls.SaveAs;
using RalmeNix.ExamCenter.Service;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Paper.AddMyPaper;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Paper.ModifyPaper;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Enum;
using AddinService.Message;

namespace RalmeNix.ExamCenter.ViewModel
{
    /// <summary>
    /// 智能试卷VIEWMODEL
    /// </summary>
    [ResourceContract(TypeHot = AddinService.Enum.Resource.HotType.Hot_AiExam, ShowType = AddinService.Enum.Resource.ResourceShowType.Default, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Teacher)] // 002 ExamListViewModel: publishing an exam opens the smart-exam editor
    [ResourceContract(TypeHot = AddinService.Enum.Resource.HotType.SwitchTryReadBook, ShowType = AddinService.Enum.Resource.ResourceShowType.Preview, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.TryTeach)] // 002 SwitchTextBookView: a theme book previewed (its Theme as reserve)
    [ResourceContract(TypeHot = AddinService.Enum.Resource.HotType.PreviewDialog, ShowType = AddinService.Enum.Resource.ResourceShowType.Exe, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Prepare_Solution_Edit)] // 002 SwitchTextBookViewModel: Browse on a theme book (its Theme as reserve)
    public class SmartExamViewModel : ViewModelBase, IResourceViewModel
    {
        /// <summary>
        /// Each command is bound to its execute and can-execute methods; the can-execute results
        /// are re-read whenever WPF requeries, which SavePaper forces at its end.
        /// </summary>
        public SmartExamViewModel()
        {
            SaveCommand = new RelayCommand(Save, CanSaveExecute);

            SaveAsCommand = new RelayCommand(SaveAs, CanSaveAsExecute);

            SelectQuestionCommand = new RelayCommand(SelectQuestion, CanSelectQuestionExecute);

            PublishExamCommand = new RelayCommand(PublishExam, CanPublishExamExecute);
        }

        /// <summary>
        /// Created lazily, so the change checks and the save path never read a null DetailModel;
        /// the setter notifies so bindings follow a replaced instance.
        /// </summary>
        public PaperDetailsControlViewModel DetailModel
        {
            get
            {
                if (_detailModel == null)
                {
                    _detailModel = new PaperDetailsControlViewModel();
                }
                return _detailModel;
            }
            set
            {
                _detailModel = value;
                RaisePropertyChanged("DetailModel");
            }
        }

        /// <summary>
        /// RefreshPaperInfo replaces this with the server's latest paper data, and a Release save
        /// writes the new ids into its first paperList entry.
        /// </summary>
        public GetPaperInfoResp CurSelectedPaperInfo
        {
            get;
            set;
        }

        private PaperDetailsControlViewModel _detailModel;

        private Theme _selecTheme;
        /// <summary>
        /// 选择的章节
        /// </summary>
        public Theme SelecTheme
        {
            get
            {
                // The getter never returns null; after null is assigned, the next read creates and
                // keeps an empty Theme.
                return _selecTheme ?? (_selecTheme = new Theme());
            }
            set
            {
                _selecTheme = value;
                RaisePropertyChanged("SelecTheme");
            }
        }

        /// <summary>
        /// 是否预览模式
        /// </summary>
        public bool IsPreview { get; set; }

        public void SetResourceInfo(AddinService.Model.Resource.ResourceInfo resourceInfo)
        {
            // The localized default title stays unless the reserve object is a Theme.
            resourceInfo.Title = LanguageFactory.GetStringByKey("ExamCenter_PublicSmartTest");
            if (resourceInfo.AddInfo.Reserve is Theme)
            {
                // A Theme reserve means preview mode, and the title becomes "themeName -
                // creatorName", for example "Unit 3 - teacher01".
                this.IsPreview = true;
                SelecTheme = resourceInfo.AddInfo.Reserve as Theme;
                if (SelecTheme != null)
                {
                    resourceInfo.Title = SelecTheme.themeName + " - " + SelecTheme.creatorName;
                }
            }
        }
        public bool IsNeedDownload()
        {
            return false;
        }

        public void Rename(string newName)
        {

        }

        /// <summary>
        /// The setter raises no change notification, so a binding sees only values present when it
        /// reads, starting from Collapsed.
        /// </summary>
        private Visibility _renameVisiable = Visibility.Collapsed;
        public Visibility RenameVisiable
        {
            get
            {
                return _renameVisiable;
            }
            set
            {
                _renameVisiable = value;
            }
        }

        public int MaxLength { get; set; }

        /// <summary>
        /// SaveAs passes this value (50) to the dialog; the MaxLength property above is not used
        /// there.
        /// </summary>
        const int DefaultMaxLength = 50;

        private Visibility _bottomVisble = Visibility.Collapsed;
        /// <summary>
        /// 是否显示底部的几个按钮
        /// </summary>
        public Visibility BottomVisble
        {
            get
            {
                return _bottomVisble;
            }
            set
            {
                _bottomVisble = value;
                RaisePropertyChanged("BottomVisble");
            }
        }

        private ObservableCollection<ShareInfo> _rangeList;

        public ObservableCollection<ShareInfo> RangeList
        {
            get
            {
                // Replaced each time SaveAs opens the dialog, so choices made in an earlier dialog
                // are not kept.
                return _rangeList ?? (_rangeList = new ObservableCollection<ShareInfo>());
            }
            set
            {
                _rangeList = value;
                RaisePropertyChanged("RangeList");
            }
        }

        /// <summary>
        /// 试卷内容是否修改
        /// </summary>
        /// <returns></returns>
        public bool IsPaperChanged()
        {
            // Only a paper with an existing id can count as changed; a new paper returns false. It
            // is unchanged only when IsPaperEdit finds no difference, no score was edited and no
            // questions are pending; any one of these makes it changed.
            if (DetailModel.OldPaperInfo != null && !string.IsNullOrEmpty(DetailModel.OldPaperInfo.paperId))
            {
                //试卷是没有修改
                if (!ExamHelp.IsPaperEdit(DetailModel.OldPaperInfo, DetailModel.PaperInfo) && !DetailModel.IsEditScore)
                {
                    if (DetailModel.TempQuestionList == null || DetailModel.TempQuestionList.Count <= 0)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// Returns true only when the server create or modify call succeeded. Every early return
        /// before the server call skips the refresh at the bottom, and so does any exception thrown
        /// before the server save succeeds.
        /// </summary>
        public bool SavePaper(PaperModel paper, SaveTypeEnum saveType, bool isDownload = false)
        {
            // Set only after the create or modify call succeeds; the catch block uses it to choose
            // between reporting the error and continuing to the refresh.
            bool isRefresh =false;
            try
            {
                if (!AddinService.Interface.CoreService.PaperFactory.GetPaperService.Validate(paper, false, true))
                {
                    return false;
                }
                //当前没有选择章节
                if (SelecTheme == null)
                {
                    return false;
                }

                // SaveAs skips the no-change check, so an unedited paper can still be copied. Save
                // and Release apply the same three conditions as IsPaperChanged but show a popup.
                if (saveType != SaveTypeEnum.SaveAs)
                {
                    //看试卷是否修改过
                    if (DetailModel.OldPaperInfo != null && !string.IsNullOrEmpty(DetailModel.OldPaperInfo.paperId))
                    {
                        //试卷是没有修改
                        if (!ExamHelp.IsPaperEdit(DetailModel.OldPaperInfo, DetailModel.PaperInfo) && !DetailModel.IsEditScore)
                        {
                            if (DetailModel.TempQuestionList == null || DetailModel.TempQuestionList.Count <= 0)
                            {
                                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_NoModificationsPaper"), true);
                                return false;
                            }
                        }
                    }
                }

                //先存试题
                if (DetailModel.TempQuestionList != null && DetailModel.TempQuestionList.Count > 0)
                {
                    // Each pending question's error mark is reset before validation, so marks left
                    // by an earlier save are cleared. Errors are joined with line breaks into the
                    // tooltip. The first failing question ends the save and later questions are
                    // not checked.
                    foreach (Question qs in DetailModel.TempQuestionList)
                    {
                        var vali = AddinService.Interface.CoreService.PaperFactory.GetPaperService.QuestionDetailValidation(qs);
                        qs.ErrImageVisibility = Visibility.Hidden;
                        qs.ErrToolTip = "";
                        if (vali != null && vali.Count > 0)
                        {
                            qs.ErrImageVisibility = Visibility.Visible;
                            foreach (var error in vali)
                            {
                                qs.ErrToolTip += error + "\r\n";
                            }
                        }
                        if (qs.ErrImageVisibility == Visibility.Visible)
                        {
                            // The question's LevelId is matched against levelOrder to name its
                            // level in the message; with no match a generic message is shown.
                            var levels = paper.paperLevelList.Where(o => o.levelOrder == qs.LevelId).ToList();
                            if (levels.Count > 0)
                            {
                                //如果是大题的时候，不显示必须维护
                                if (paper.paperLevelList.Count >= 1 || (paper.paperLevelList.Count == 1 && !paper.paperLevelList[0].IsLoadAdd))
                                {
                                    MsgBoxService.ShowMsg(string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_QuestionHasErrors"), levels[0].levelName), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyMainWindow);
                                }
                            }
                            else
                            {
                                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_QuestionSomethingWrong"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyMainWindow);
                            }
                            return false;
                        }
                    }
                    // Files are uploaded question by question before the batch save; one failure
                    // stops the save, but uploads already done stay done.
                    foreach (var q in DetailModel.TempQuestionList)
                    {
                        if (!AddinService.Interface.CoreService.PaperFactory.GetPaperService.QuestionUploadFile(q))
                        {
                            return false;
                        }
                    }
                    var result = AddinService.Interface.CoreService.PaperFactory.GetPaperService.BatchQuestionSave(DetailModel.TempQuestionList);
                    // The returned ids must match the pending questions one for one and are paired
                    // with them by position. With 3 questions and 2 ids, or an empty result, the
                    // save fails. Each id goes to the first LevelQuestions entry with the same
                    // questioncode.
                    if (result != null && result.Count > 0 && result.Count == DetailModel.TempQuestionList.Count)
                    {
                        for (int i = 0; i < result.Count; i++)
                        {
                            var list = paper.LevelQuestions.Where(o => o.questioncode == DetailModel.TempQuestionList[i].questioncode).ToList();
                            if (list.Count > 0)
                            {
                                list[0].questionid = result[i];
                            }
                        }
                    }
                    else
                    {
                        //保存失败了
                        return false;
                    }
                }

                // Clearing the id sends a SaveAs through the create branch, and the current
                // account becomes the creator.
                if (saveType == SaveTypeEnum.SaveAs)
                {
                    paper.paperId = "";
                    paper.createUser = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                }

                // A null creator becomes "" so that the ownership test below compares strings.
                paper.createUser = string.IsNullOrEmpty(paper.createUser) ? "" : paper.createUser;

                // A paper that has an id but was created by another account is also sent as a new
                // paper. For example, paperId "p1" with createUser "u2", saved while logged in as
                // "u1", goes to the create branch.
                var isOtherUsersPaper = !string.IsNullOrEmpty(paper.paperId) && paper.createUser != "" && paper.createUser != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                //先做新增来处理
                if ((string.IsNullOrEmpty(paper.paperId)) || isOtherUsersPaper)
                {
                    // The create request drops the id and code, sets an empty version and source
                    // "1", and links only the parent theme of SelecTheme.
                    AddMyPapeReq req = AddinService.Interface.CoreService.PaperFactory.GetPaperService.GetSavePaper(paper, false);
                    req.paper.paperId = null;
                    req.paper.themeList = new List<ThemeInformation>();
                    ThemeInformation theme = new ThemeInformation();
                    if (SelecTheme != null)
                    {
                        theme.themeId = SelecTheme.parentThemeId;
                        req.paper.themeList.Add(theme);
                    }

                    req.paper.paperCode = null;
                    req.paper.version = "";
                    req.paper.source = "1";
                    AddMyPaperResp tempResp;
                    //增加访问平台的异常捕捉
                    if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddMyPapeReq, AddMyPaperResp>()
                        .GetJsonData(req, out tempResp, true))
                    {
                        // On failure the platform's message is shown and its code and message are
                        // logged, and isRefresh stays false.
                        MsgBoxService.ShowMsg(tempResp.serverResult.resultMessage, MsgButton.OK,
                            LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyMainWindow);
                        Log.Write(Log.LogType.Error, "试卷保存失败",
                            string.Format("平台返回信息：code={0} message={1}", tempResp.serverResult.resultCode,
                                tempResp.serverResult.resultMessage), "");
                        return false;
                    }
                    // The returned id, code and word path are written back to the paper so the
                    // refresh below loads the new paper; here SelecTheme.themeId takes the paper
                    // id.
                    paper.paperId = tempResp.paperId;
                    paper.paperCode = tempResp.paperCode;
                    paper.wordPath = tempResp.wordPath;
                    SelecTheme.themeId = tempResp.paperId;
                    SelecTheme.themeName = paper.title;
                    DetailModel.PaperTitle = paper.title;
                    isRefresh = true;

                    // The success popup appears for Save and SaveAs unless isDownload is set; a
                    // Release create shows none.
                    if (saveType == SaveTypeEnum.Save || saveType == SaveTypeEnum.SaveAs)
                    {
                        if (!isDownload)
                        {
                            MsgBoxService.ShowPopupMsg(Language.LanguageFactory.LanguageKeys.ExamCenter_PaperSaveSuccess, Language.LanguageFactory.LanguageKeys.ExamCenter_PaperSaveSuccess, MessageImage.Success, false);
                        }
                    }
                    // Clearing pending questions keeps them from counting as changes or being
                    // saved again.
                    if (DetailModel.TempQuestionList == null)
                    {
                        DetailModel.TempQuestionList = new List<Question>();
                    }
                    DetailModel.TempQuestionList.Clear();

                    // Only the create branch sends this refresh message through the messenger.
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ExamCenterMsg.MSG_REFRESH_EXAMCENTER_PUBLSH);
                }
                else
                {
                    // The modify request keeps the paper's id, and its theme list is replaced by
                    // the parent theme of SelecTheme.
                    ModifyMyPaperReq req = AddinService.Interface.CoreService.PaperFactory.GetPaperService.GetSaveModifyPaper(paper, false);
                    req.paper.themeList = new List<ThemeInformation>();
                    if (SelecTheme != null)
                    {
                        ThemeInformation theme = new ThemeInformation();
                        theme.themeId = SelecTheme.parentThemeId;
                        req.paper.themeList.Add(theme);
                    }
                    ModifyMyPaperResp tempReq;
                    //增加访问平台的异常捕捉
                    if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyMyPaperReq, ModifyMyPaperResp>()
                         .GetJsonData(req, out tempReq, true))
                    {
                        MsgBoxService.ShowMsg(tempReq.serverResult.resultMessage, MsgButton.OK,
                            LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyMainWindow);
                        Log.Write(Log.LogType.Error, "试卷修改失败",
                            string.Format("平台返回信息：code={0} message={1}",
                                tempReq.serverResult.resultCode,
                                tempReq.serverResult.resultMessage), "");
                        return false;
                    }

                    isRefresh = true;
                    // Only Save shows a popup here; SaveAs never reaches this branch, and Release
                    // stays silent.
                    if (saveType == SaveTypeEnum.Save)
                    {
                        MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_PaperModifySuccessfully"),
                            LanguageFactory.GetStringByKey("GlobalLanguage_PaperModifySuccessfully"),
                            MessageImage.Success, false);
                    }
                    // Score edits are now saved, so they no longer count as a change.
                    DetailModel.IsEditScore = false;

                    paper.paperId = tempReq.paperId;
                    paper.paperCode = tempReq.paperCode;
                    paper.wordPath = tempReq.wordPath;
                    // Unlike the create branch, the modify branch writes the returned id to
                    // newThemeId.
                    SelecTheme.newThemeId = tempReq.paperId;
                    SelecTheme.themeName = paper.title;
                    DetailModel.PaperTitle = paper.title;
                    DetailModel.PaperInfo.paperId = tempReq.paperId;

                    if (DetailModel.TempQuestionList == null)
                    {
                        DetailModel.TempQuestionList = new List<Question>();
                    }
                    DetailModel.TempQuestionList.Clear();
                }
            }
            catch (Exception ex)
            {
                // Errors are always logged. Before the server save succeeds, they are shown and
                // end the save with false; after it, execution falls through to the refresh.
                Log.Write(Log.LogType.Error, "试卷保存失败", ex.ToString(), "");
                if (!isRefresh)
                {
                    MsgBoxService.ShowMsg(ex.Message, MsgButton.OK,
                        LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyMainWindow);
                    return false;
                }
            }
            // After a caught exception this code runs only once the server save has succeeded, so
            // the refresh uses the id the paper has at that point.
            if (saveType == SaveTypeEnum.SaveAs)
            {
                // After a SaveAs the status label shows the copy's new title.
                DetailModel.ExamStatusName = paper.title;
            }
            // Reloads the saved paper so that OldPaperInfo matches what was just stored.
            RefreshPaperInfo(paper.paperId, paper.paperCode, paper.creatorId);
            // A Release save copies the new ids into the first entry of CurSelectedPaperInfo,
            // which RefreshPaperInfo may just have replaced.
            if (saveType == SaveTypeEnum.Release)
            {
                CurSelectedPaperInfo.paperList[0].paperId = paper.paperId;
                CurSelectedPaperInfo.paperList[0].paperCode = paper.paperCode;
            }
            // Requery runs on the UI thread so the command checks see the new id and owner.
            DispatcherUtils.Invoke(CommandManager.InvalidateRequerySuggested);

            return isRefresh;
        }

        private void RefreshPaperInfo(string paperId, string paperCode,string creatorId)
        {
            // The paper is fetched by id, and nothing changes unless the call succeeds and returns
            // at least one paper. On failure the old baseline and CurSelectedPaperInfo stay as
            // they were.
            var vm = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPaperInfoReq, GetPaperInfoResp>();
            var req = new GetPaperInfoReq() { paperId = paperId };
            GetPaperInfoResp tempResp;
            if (vm.GetJsonData(req, out tempResp, true))
            {
                if (tempResp.paperList != null && tempResp.paperList.Any())
                {
                    CurSelectedPaperInfo = tempResp;

                    // The ids and creator come from the caller, while the title comes from the
                    // server's resourcesName.
                    DetailModel.PaperInfo.paperId = paperId;
                    DetailModel.PaperInfo.paperCode = paperCode;
                    DetailModel.PaperInfo.creatorId=creatorId;
                    DetailModel.PaperInfo.title = tempResp.resourcesName;
                    // OldPaperInfo is rebuilt from the first returned paper; it is the baseline
                    // that later change checks compare against.
                    DetailModel.OldPaperInfo = new PaperList();
                    StudentPaperResultConvertPaperDetail.PaperStudentResultConvertPaperDetail(tempResp.paperList[0], "14", HotType.TestPaper, DetailModel.OldPaperInfo);
                }
            }
        }

        public ICommand SelectQuestionCommand { get; set; }

        public ICommand SaveCommand { get; set; }

        public ICommand SaveAsCommand { get; set; }

        public ICommand PublishExamCommand { get; set; }

        /// <summary>
        /// 选择题目
        /// </summary>
        public void SelectQuestion()
        {
        }
        /// <summary>
        /// 是否可执行选择题目
        /// </summary>
        /// <returns></returns>
        public bool CanSelectQuestionExecute()
        {
            // Both flags must be the string "1"; CanSaveAsExecute and CanPublishExamExecute apply
            // the same test.
            if (SelecTheme != null && SelecTheme.isLeaf == "1" && SelecTheme.isPaper == "1")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            // The edited title is copied into PaperInfo before conversion so the converted paper
            // carries it.
            DetailModel.PaperInfo.title = DetailModel.PaperTitle;
            PaperModel tempPaper = ExamHelp.PaperDetailConvertPaperEdit(DetailModel.PaperInfo);

            if (tempPaper != null)
            {
                // A question still in edit mode blocks the save until the user finishes editing
                // it.
                if (AddinService.Interface.CoreService.PaperFactory.GetPaperService.IsQuestionEditStats(tempPaper))
                {
                    //提醒用户需要再编辑下
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EditQuestionNeedSave"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyMainWindow);
                    return;
                }
                SavePaper(tempPaper, SaveTypeEnum.Save);
            }
        }
        /// <summary>
        /// 是否可保存
        /// </summary>
        /// <returns></returns>
        public bool CanSaveExecute()
        {
            // Save requires a theme whose isLeaf and isPaper are both "1".
            if ( SelecTheme == null || SelecTheme.isLeaf != "1" || SelecTheme.isPaper != "1")
            {
                return false;
            }
            // A paper that already has an id is read-only here when its creatorId differs from the
            // current account, ignoring case. "Teacher01" and "teacher01" count as the same owner.
            if (DetailModel != null && !string.IsNullOrEmpty(DetailModel.PaperInfo.creatorId) && DetailModel.PaperInfo.creatorId.ToLower() != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.ToLower()
                && !string.IsNullOrEmpty(DetailModel.PaperInfo.paperId))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 另存为
        /// </summary>
        public void SaveAs()
        {
            // Same conversion and edit-state check as Save, before any dialog opens.
            DetailModel.PaperInfo.title = DetailModel.PaperTitle;
            PaperModel tempPaper = ExamHelp.PaperDetailConvertPaperEdit(DetailModel.PaperInfo);
            if (tempPaper == null)
            {
                return;
            }
            if (AddinService.Interface.CoreService.PaperFactory.GetPaperService.IsQuestionEditStats(tempPaper))
            {
                //提醒用户需要再编辑下
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EditQuestionNeedSave"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyMainWindow);
                return;
            }
            // The dialog is centered on the owner window when OwnWindowService supplies one;
            // otherwise it has no owner.
            var _saveAsWnd = new SaveAsDialog
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = null
            };
            if (OwnWindowService != null)
            {
                _saveAsWnd.Owner = OwnWindowService.GetOwnWindow();
            }
            _saveAsWnd.SetMaxLength(DefaultMaxLength);
            _saveAsWnd.SetShareControlVisibility(Visibility.Visible);
            // The share options are rebuilt for the current user just before they are handed to
            // the dialog.
            InitShareRange();
            _saveAsWnd.SetShareData(RangeList);
            var paperTitle = tempPaper.title;
            tempPaper.title = paperTitle;
            
            // The dialog proposes the name from GetSaveAsDefaultName and the title from
            // GetSaveAsDiagTitle.
            var result = _saveAsWnd.ShowDialog(GetSaveAsDiagTitle(), GetSaveAsDefaultName(tempPaper), null, null); ;
            // Only a successful dialog saves; its name and share choice replace the paper's title
            // and share.
            if (result.Status == SaveAsStatus.Success)
            {
                //设置标题名称
                tempPaper.title = result.Name;
                tempPaper.share = result.Share;
                SavePaper(tempPaper, SaveTypeEnum.SaveAs);
            }
        }
        /// <summary>
        /// 是否可以另存为
        /// </summary>
        /// <returns></returns>
        public bool CanSaveAsExecute()
        {
            if (SelecTheme != null && SelecTheme.isLeaf == "1" && SelecTheme.isPaper == "1")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 另存为章节试卷显示名称
        /// </summary>
        /// <param name="paper"></param>
        /// <returns></returns>
        public string GetSaveAsDefaultName(PaperModel paper)
        {
            // A paper titled "Quiz" is offered as "Quiz-" followed by the counterpart text.
            return paper.title + "-" + LanguageFactory.LanguageKeys.GlobalLanguage_Counterpart;
        }
        /// <summary>
        /// 另存为显示的标题
        /// </summary>
        /// <returns></returns>
        public string GetSaveAsDiagTitle()
        {
            return LanguageFactory.GetStringByKey("GlobalLanguage_SaveAsPaper");
        }
        /// <summary>
        /// 发布
        /// </summary>
        public void PublishExam()
        {
        }
        /// <summary>
        /// 初始化分享范围
        /// </summary>
        private void InitShareRange()
        {
            // GetShareRange builds a new list on each call, so options reflect the login and
            // config at that moment.
            RangeList = ShareRangeUtils.GetShareRange();
        }
        /// <summary>
        /// 是否可发布
        /// </summary>
        /// <returns></returns>
        public bool CanPublishExamExecute()
        {
            if (SelecTheme!=null && SelecTheme.isLeaf == "1" && SelecTheme.isPaper=="1")
            {
                return true;
            }
            return false;
        }
    }
}
