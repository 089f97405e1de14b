/*
 * A WPF user control for adding a local epub book or editing an existing one: the user picks the
 * file, the cover, the title, the study attributes (section, grade, term, subject, share range)
 * and the book types, then uploads or saves. The constructor seeds the view model from an optional
 * existing book, and Loaded fills the factor selector, also showing the stored book details in
 * edit mode. UpLoad_OnClick copies the chosen values into the view model's AnalysisViewModel,
 * validates them, and starts either an upload or a modify call; both report back through Complete.
 * The _isUploading and _canAddBook flags are shared by these handlers to block repeated file picks
 * and to decide how closing behaves.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using AddinService.EventArgs.CommonUIControl;
using static AddinService.Interface.CoreService;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.CommonUIControl;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.Courseware.Controls.ViewModel;
using RalmeNix.Courseware.Language;
using RalmeNix.Courseware.Service;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;

namespace RalmeNix.Courseware.Controls.View
{
    /// <summary>
    /// UcUploadBook.xaml 的交互逻辑
    /// </summary>
    public partial class UcUploadBook : UserControl
    {
        /// <summary>
        /// The view model is also the DataContext. Its AnalysisViewModel holds the section, grade,
        /// term, subject, share range, book type and cover values that are sent when uploading.
        /// </summary>
        private UcUploadBookViewModel _vm;
        /// <summary>
        /// A non-null value means edit mode. Loaded shows this record instead of an empty panel,
        /// Save is re-enabled after each change, and the record is passed to the modify call.
        /// </summary>
        private JsonModel.Book.GetAllBookList.BookInfo _editBookInfo;
        /// <summary>
        /// Set to true when an upload or modify starts. Complete clears it on success and
        /// CloseButton_Click clears it on close; while it is true, closing asks for confirmation
        /// and status messages go to a minimizable popup.
        /// </summary>
        public bool _isUploading;
        /// <summary>
        /// False while an epub load is running, so btnAddBook_Click ignores further picks.
        /// LoadComplete and Complete set it back to true.
        /// </summary>
        private bool _canAddBook = true;
        public UcUploadBook(JsonModel.Book.GetAllBookList.BookInfo book = null,bool IsIntelligenceTestSelecteBook = false, StudyFactorChangedArgs args = null)
        {
            // The view model is created and assigned before InitializeComponent, so XAML bindings
            // find their DataContext as soon as the controls are built.
            _vm = new UcUploadBookViewModel(IsIntelligenceTestSelecteBook, args);
            DataContext = _vm;
            _editBookInfo = book;
            if (_editBookInfo != null)
            {
                if (_editBookInfo.bookType != null)
                {
                    // Outer spaces and leading or trailing commas are removed before splitting.
                    // For example, " 1,2, " becomes "1,2" and then ["1","2"]. Empty segments
                    // inside the string, as in "1,,2", are kept.
                    var strs = _editBookInfo.bookType.Trim().Trim(',').Split(',');
                    _vm.SelectBookTypeList = new ObservableCollection<string>(strs);
                }
                
            }
            InitializeComponent();

            IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
            // When a MSG_MODIFYSUCCESS message arrives, the control closes itself. Registering
            // with this as the token lets UcUploadBook_OnUnloaded remove the same registration.
            iMsgr.GetMessanger().Register(AddinService.Message.SystemMsg.MSG_MODIFYSUCCESS, new Action(()=>CloseView()), this);
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        private void CloseView()
        {
            // The close goes through the dispatcher so that it runs on the UI thread. Passing null
            // sender and args is fine because CloseButton_Click never reads them.
            DispatcherUtils.Invoke(() => CloseButton_Click(null,null));
        }

        private void UcUploadBook_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化大学段
            StudyFactorChangedArgs arg;
            // The arg built from the book or from the user's teaching info is handed to
            // FactorControl. The summary texts are then read back from what the control actually
            // selected.
            GenerateStudyFactors(out arg);
            FactorControl.SetData(arg);
            SetBookSelectedPropertiesText();
            if (_editBookInfo != null)
            {
                // Edit mode does no file analysis, so the panel is filled from the stored record.
                // The size is divided by 1048576 and rounded to two places: a size of 5242880
                // shows as 5 MB.
                _vm.epubFile = new UcUploadBookViewModel.EpubFile()
                {
                    Title = _editBookInfo.bookName,
                    CoverPath = _editBookInfo.bookImage2,
                    FileType = $"{Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_FileType}：epub",
                    LaseModifyTime = $"{GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_ModifyTime")}：{_editBookInfo.createDate}",
                    FileSize = $"{GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_FileSize}：{Math.Round(_editBookInfo.size.ToDouble() / 1048576, 2)}MB",
                };
                // Swaps the empty placeholder and scan button for the book panel and the
                // change-book button, and relabels the upload button as Save.
                BtnScan.Visibility = Visibility.Collapsed;
                BdNoData.Visibility = Visibility.Collapsed;
                BdBookInfo.Visibility = Visibility.Visible;
                btnChangeBook.Visibility = Visibility.Visible;
                btnChangeBook.Width = 65;
                btnChangeCover.Width = 65;
                btnChangeCover.IsEnabled = true;
                btnUpload.Content = TryFindResource("GlobalLanguage_Save").ToString();
                SelectUploadBook.Text = TryFindResource("CourseWare_BookContent").ToString();
            }
        }

        /// <summary>
        /// 生成学科元素
        /// </summary>
        /// <param name="arg"></param>
        private void GenerateStudyFactors(out StudyFactorChangedArgs arg)
        {
            // Each list receives at most one value, and only its first element is copied into arg.
            // A list stays empty only when there is neither a book being edited nor any teaching
            // info.
            arg = new StudyFactorChangedArgs();
            List<string> sectionList = new List<string>();
            List<string> grades = new List<string>();
            List<string> terms = new List<string>();
            List<string> subjects = new List<string>();

            if (_editBookInfo != null)
            {
                sectionList.Add(_editBookInfo.paragraphId);
                grades.Add(_editBookInfo.gradeId);
                terms.Add(_editBookInfo.termId);
                subjects.Add(_editBookInfo.subjectId);
            }
            else if (ContextService.AddInDataCtx.UserTeachingInfos != null && ContextService.AddInDataCtx.UserTeachingInfos.Count > 0)
            {
                // Only the first teaching info is used. The lists are still empty at this point,
                // so each FirstOrDefault check finds nothing and every value is added.
                var item = ContextService.AddInDataCtx.UserTeachingInfos[0];

                if (sectionList.FirstOrDefault(o => o.Equals(item.paragraphId)) == null) sectionList.Add(item.paragraphId);
                if (grades.FirstOrDefault(o => o.Equals(item.grade)) == null) grades.Add(item.grade);
                if (terms.FirstOrDefault(o => o.Equals(item.term)) == null) terms.Add(item.term);
                if (subjects.FirstOrDefault(o => o.Equals(item.subjectId)) == null) subjects.Add(item.subjectId);
            }

            if (sectionList.Count >= 1)
            {
                arg.SectionsList.Add(sectionList[0]);
            }
            if (grades.Count >= 1)
            {
                arg.GradeList.Add(grades[0]);
            }
            if (subjects.Count >= 1)
            {
                arg.SubjectList.Add(subjects[0]);
            }
            if (terms.Count >= 1)
            {
                arg.TermList.Add(terms[0]);
            }
           
            // For a new book, users whose parent organization is a district, or whose organization
            // is a school, default to Class sharing. Everyone else defaults to School.
            if (_editBookInfo != null) arg.ShareRangeList.Add(_editBookInfo.shareRange);
            else
            {
                var userInfo = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();
                if (userInfo.isParentOrgTypeDistrict || userInfo.orgType.Equals(OrganizationTypeEnum.School.EnumToString())) arg.ShareRangeList.Add(AddResourceShareingEnum.Class.EnumToString());
                else arg.ShareRangeList.Add(AddResourceShareingEnum.School.EnumToString());
            }
        }

        /// <summary>
        /// 设置学科属性
        /// </summary>
        private void SetBookSelectedPropertiesText()
        {
            // The chosen factors are read from FactorControl rather than from arg, so the texts
            // always match what the control currently shows.
            var properties = FactorControl.GetChosedFactors();
            if (properties == null || properties.Count < 1)
            {
                txtArea.Text = "";
                txtSection.Text = "";
                txtTerm.Text = "";
                txtGrade.Text = "";
                txtSubject.Text = "";
            }
            else
            {
                //设置学科属性选中文字
                var area = properties.FirstOrDefault(c => c.FactorModelType == FactorModel.ShareRangeFactor);
                // Each text takes the first chosen factor of its type and is left empty when that
                // type is missing.
                txtArea.Text = area != null ? area.DictName : string.Empty;
                var sections = properties.FirstOrDefault(c => c.FactorModelType == FactorModel.SectionFactor);
                txtSection.Text = sections != null ? sections.DictName : string.Empty;
                var grades = properties.FirstOrDefault(c => c.FactorModelType == FactorModel.GradeFactor);
                txtGrade.Text = grades != null ? grades.DictName : string.Empty;
                var terms = properties.FirstOrDefault(c => c.FactorModelType == FactorModel.TermFactor);
                txtTerm.Text = terms != null ? terms.DictName : string.Empty;
                var subjects = properties.FirstOrDefault(c => c.FactorModelType == FactorModel.SubjectFactor);
                txtSubject.Text = subjects != null ? subjects.DictName : string.Empty;
            }

            //设置资源类型文字
            var isSelected = BookTypeList.SelectType != null && BookTypeList.SelectType.Count != 0;
            // When no type is selected, txtType is not touched and keeps its previous text.
            if (isSelected)
            {
                StringBuilder nameBuilder = new StringBuilder();
                foreach (var selectType in BookTypeList.SelectType)
                {
                    //不显示个人的资源类型
                    if (selectType == "4") continue;

                    // Type codes are turned into display names through the view model's list, and
                    // unknown codes are dropped. For example, a selection of ["1","4","2"] with
                    // names A and B gives "A,B," which is trimmed to "A,B".
                    var name = _vm.BookTypeList.FirstOrDefault(o => o.resourcetype == selectType);
                    if (name != null)
                        nameBuilder.Append(name.resourceTypeName + ",");
                }
                txtType.Text = nameBuilder.ToString().Trim(',');

            }
        }



        private void SelectControl_OnStudyFactorChanged(object sender, RoutedPropertyChangedEventArgs<StudyFactorChangedArgs> e)
        {
            SetBookSelectedPropertiesText();
            // In edit mode any attribute change re-enables Save. In add mode, whether upload is
            // enabled is left to LoadComplete and the upload flow.
            if (_editBookInfo != null) btnUpload.IsEnabled = true;
        }

        private void BookTypeList_OnSelectItemsChanged(object sender, RoutedPropertyChangedEventArgs<ShowResourceCount> e)
        {
            SetBookSelectedPropertiesText();
            if (_editBookInfo != null) btnUpload.IsEnabled = true;
        }

        private void UcUploadBook_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Stops any analysis still running when the control leaves the tree, and removes the
            // messenger registration so the unloaded control no longer reacts to
            // MSG_MODIFYSUCCESS.
            if(_vm.AnalysisViewModel!=null)
            {
                _vm.AnalysisViewModel.CancelAnalysis();
            }
            IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
            iMsgr.GetMessanger().UnRegister(AddinService.Message.SystemMsg.MSG_MODIFYSUCCESS, this);

        }

        /// <summary>
        /// 校验书内容
        /// </summary>
        private bool Validate()
        {
            // Checks the values UpLoad_OnClick has just copied, in the order section, subject,
            // grade. The first missing one shows a prompt and returns false. Term and share range
            // are not checked.
            if (string.IsNullOrEmpty(_vm.AnalysisViewModel.Section))
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg($"{GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SelParagraph}", GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.TipSure);
                return false;
            }

            if (string.IsNullOrEmpty(_vm.AnalysisViewModel.Subject))
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg($"{GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SelSubject}", GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.TipSure);
                return false;
            }

            if (string.IsNullOrEmpty(_vm.AnalysisViewModel.Grade))
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg($"{GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SelGrade}", GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.TipSure);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 添加书籍
        /// </summary>
        private void btnAddBook_Click(object sender, RoutedEventArgs e)
        {
            if (!_canAddBook) return;
            // Only the first selected file is used. If the dialog returns nothing, the method
            // leaves without changing any state.
            var files = CommonDlgUtils.SelectFile("(*.epub;)|*.epub");
            string path = string.Empty;
            if (files.Any())
            {
                path = files[0];
            }

            if (string.IsNullOrEmpty(path)) return;

            // Cleared before the load starts, so repeated clicks are ignored until LoadComplete or
            // Complete sets it back.
            _canAddBook = false;
            try
            {
                PtbTitle.IsEnabled = true;
                btnChangeCover.IsEnabled = true;
                BdBookInfo.Visibility = Visibility.Visible;
                BdNoData.Visibility = Visibility.Hidden;
                _vm.AnalysisViewModel.IsCancel = false;
                _vm.UploadInfoVisible = Visibility.Collapsed;
                // LoadFile reports progress through the text block and the progress bar, and calls
                // LoadComplete with the result. An exception thrown here is logged and sent to
                // Complete(false), which also resets _canAddBook.
                _vm.LoadFile(path, processTextBlock, progressBar, LoadComplete);
            }
            catch (Exception ep)
            {
                Log.Write(Log.LogType.Error, $"epub文件数据无法分析{path}", ep.ToString());
                Complete(false);
            }
        }

        private void btnChangeCover_Click(object sender, RoutedEventArgs e)
        {
            var files = CommonDlgUtils.SelectFile("(*.jpg;*.jpeg;*.bmp;*.png)|*.jpg;*.jpeg;*.bmp;*.png");
            string path = string.Empty;
            if (files.Any())
            {
                path = files[0];
            }

            if (string.IsNullOrEmpty(path)) return;
            // The new cover goes both to the displayed epubFile and to the AnalysisViewModel that
            // is uploaded.
            _vm.epubFile.CoverPath = path;
            _vm.AnalysisViewModel.CoverPath = path;
            if (_editBookInfo != null) btnUpload.IsEnabled = true;
        }

        private void btnChangeBook_Click(object sender, RoutedEventArgs e)
        {
            // Save stays disabled until the new file finishes loading and LoadComplete enables it.
            // The add-book handler is reused with null arguments.
            btnUpload.IsEnabled = false;
            btnAddBook_Click(null,null);
        }

        /// <summary>
        /// 修改书名称
        /// </summary>
        private void AiPlainTextBox_OnOnEditSubmitEvent(AiPlainTextBox sender)
        {
            var title = sender.Text;
            // Only spaces are trimmed. An empty result restores the previous title and shows a
            // prompt. In edit mode, an accepted title is also written into _editBookInfo, which
            // the modify call receives.
            title = title.Trim(' ');
            if (string.IsNullOrEmpty(title))
            {
                sender.Text = _vm.epubFile.Title;
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg($"{Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_NameCantEmpty}", GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,UIResources.Enums.ShowModes.TipSure);
            }
            else
            {
                _vm.epubFile.Title = title;

                if (_editBookInfo != null) _editBookInfo.bookName = title;
            }
            // In edit mode Save is enabled even when the title was rejected.
            if (_editBookInfo != null) btnUpload.IsEnabled = true;
        }

        /// <summary>
        /// 上传
        /// </summary>
        private void UpLoad_OnClick(object sender, RoutedEventArgs e)
        {
            StudyFactorChangedArgs arg = new StudyFactorChangedArgs();
            // Factors normally come from FactorControl. In the intelligence-test mode they come
            // from the default args the view model received from the constructor. The initial new
            // instance is replaced in both branches.
            if (!_vm.IsIntelligenceTestSelecteBook) arg = FactorControl.GetOptions();
            else arg = _vm.defaultStudyArgs;
            // Only the first entry of each list is used. A null or empty list leaves the earlier
            // value in AnalysisViewModel unchanged.
            if (arg.SectionsList != null && arg.SectionsList.Count != 0)
            {
                _vm.AnalysisViewModel.Section = arg.SectionsList[0];
            }

            if (arg.GradeList != null && arg.GradeList.Count != 0)
            {
                _vm.AnalysisViewModel.Grade = arg.GradeList[0];
            }

            if (arg.TermList != null && arg.TermList.Count != 0)
            {
                _vm.AnalysisViewModel.Term = arg.TermList[0];
            }

            if (arg.SubjectList != null && arg.SubjectList.Count != 0)
            {
                _vm.AnalysisViewModel.Subject = arg.SubjectList[0];
            }

            if (arg.ShareRangeList != null && arg.ShareRangeList.Count != 0)
            {
                _vm.epubFile.ShareType = arg.ShareRangeList[0];
                _vm.AnalysisViewModel.ShareRange = arg.ShareRangeList[0];
            }

            if (BookTypeList.SelectType != null && BookTypeList.SelectType.Count != 0)
            {
                StringBuilder nameBuilder = new StringBuilder();
                foreach (var selectType in BookTypeList.SelectType)
                {
                    //不显示个人的资源类型
                    if (selectType == "4")
                    {
                        continue;
                    }
                    // Book types are sent as codes joined by commas, with "4" left out. For
                    // example, ["1","4","3"] gives "1,3".
                    nameBuilder.Append(selectType + ",");
                }
                _vm.AnalysisViewModel.BookType = nameBuilder.ToString().Trim(',');
            }


            btnCancel.IsEnabled = true;
            // When validation passes, upload is disabled and _isUploading is set before starting.
            // New books go through UploadFile, which also locks the cover; edited books go through
            // ModifyBookContentAndProperties. Both end in Complete.
            if (Validate())
            {
                btnUpload.IsEnabled = false;
                _isUploading = true;
                if (_editBookInfo == null)
                {
                    _vm.UploadFile(processTextBlock, progressBar, Complete);
                    btnChangeCover.IsEnabled = false;
                }
                else _vm.ModifyBookContentAndProperties(_editBookInfo, processTextBlock, progressBar, Complete);
                var popWin = VisualTreeUtils.GetParentObject<AiPopWin>(this);
                // BeginInvoke only queues the notification. The catch therefore covers scheduling
                // failures, not exceptions raised later by the message handlers.
                if (_isUploading && popWin != null && popWin.ShowMiniButton)
                {
                    IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
                    try
                    {
                        //窗口启动完成后延迟刷新,避免事件冲突
                        DispatcherUtils.BeginInvoke(()=>iMsgr.GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_REFLUSHUPLOADBTN));
                    }
                    catch (Exception ep)
                    {
                        Log.Write(Log.LogType.Error, ep.StackTrace, $"无法刷新上传按钮");
                    }
                }
            }
            else
            {
                //校验不通过可以修改封面
                btnChangeCover.IsEnabled = true;
                // After a validation failure, upload is enabled again so the user can correct the
                // fields and retry.
                btnUpload.IsEnabled = true;
            }
        }

        /// <summary>
        /// 加载完成回调
        /// </summary>
        /// <param name="result">加载结果</param>
        private void LoadComplete(bool result)
        {
            // A successful load allows new picks and enables the title, cover and upload controls.
            // A failed load disables them and is reported as a failed completion.
            if (result)
            {
                _canAddBook = true;
                PtbTitle.IsEnabled = true;
                btnChangeCover.IsEnabled = true;
                btnUpload.IsEnabled = true;
            }
            else
            {
                //本地图书加载失败
                PtbTitle.IsEnabled = false;
                btnChangeCover.IsEnabled = false;
                btnUpload.IsEnabled = false;
                Complete(false);
            }
        }

        private void Complete(bool result)
        {
            // Dispatcher.Invoke lets background callbacks call this safely, and blocks the caller
            // until the UI work is done. The progress bar is set to its maximum for both outcomes.
            Dispatcher.Invoke(new Action(() =>
            {
                PtbTitle.IsEnabled = false;
                _canAddBook = true;
                progressBar.Value = progressBar.Maximum;
                if (result)
                {
                    BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_UploadEpubSuccess);
                    // SuccessNum and FailNum count the outcomes of this control's loads and
                    // uploads.
                    _vm.SuccessNum++;
                    var popWin = VisualTreeUtils.GetParentObject<AiPopWin>(this);
                    // On success, a minimizable popup gets a restore message and _isUploading is
                    // cleared. The failure branch below leaves _isUploading unchanged.
                    if (_isUploading && popWin != null && popWin.ShowMiniButton) ResourceCenterFactory.ResourceCenterService.SendRestoreMessage();
                    _isUploading = false;
                }
                else
                {
                    _vm.FailNum++;
                    var popWin = VisualTreeUtils.GetParentObject<AiPopWin>(this);
                    if (_isUploading && popWin != null && popWin.ShowMiniButton)
                    {
                        IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
                        try
                        {
                            //窗口启动完成后延迟刷新,避免事件冲突
                            DispatcherUtils.BeginInvoke(() => iMsgr.GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_UPLOADERROR));
                        }
                        catch (Exception ep)
                        {
                            Log.Write(Log.LogType.Error, ep.StackTrace, $"无法刷新上传按钮");
                        }
                    }
                }
                _vm.UploadInfoVisible = Visibility.Visible;
            }));
            // These view model flags are set on the calling thread after the dispatcher work has
            // finished.
            if (result) _vm.UploadSuccess = true;
            _vm.ScanEnable = true;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            var popWin = VisualTreeUtils.GetParentObject<AiPopWin>(this);
            // Thanks to short-circuit evaluation, the confirmation box appears only while an
            // upload runs inside a minimizable popup. Any answer other than OK cancels the close.
            if (_isUploading && popWin != null && popWin.ShowMiniButton &&
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(
                    $"{GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_InsertDoing")}",
                    MsgButton.OkCancel,
                    GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                    ShowModes.TipSure) != MsgResult.OK) // 正在上传学科确认Tips
            {
                return;
            }

            // A running upload is stopped by cancelling analysis and the file transfer, then
            // recorded as a failure through Complete(false).
            if (_vm.AnalysisViewModel != null && _isUploading)
            {
                _vm.AnalysisViewModel.CancelAnalysis();
                _vm.AnalysisViewModel.StopUploadFile();
                processTextBlock.Text = Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_Canceled;
                Complete(false);
            }
            if (popWin != null)
            {
                if (_vm.AnalysisViewModel != null)
                {
                    _vm.AnalysisViewModel.CancelAnalysis();
                }
                // A popup without a mini button is closed directly. Otherwise a close message is
                // broadcast for other handlers to act on. _isUploading is cleared only when a
                // popup parent was found.
                if (!popWin.ShowMiniButton)
                {
                    popWin.Close();
                }
                else
                {
                    DispatcherUtils.Invoke(() => CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                        AddinService.Message.SystemMsg.MSG_UPLOADBOOKBTNCLOSE));
                }
                _isUploading = false;
            }
        }
    }
}
