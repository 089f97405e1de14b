/*
 * Dialog content for creating a textbook. On load the view model is reset to its defaults, the
 * study-factor selector is filled and the view model becomes the data context. Save checks the
 * name, takes the first selected grade, section, share range, subject and term, and sends an
 * AddSmartThemeInfoReq through the JSON data service. On failure a popup tells a same-name failure
 * apart from other failures and the server result is logged; on success a run-type-changed message
 * is posted and the enclosing AiPopWin closes.
 */
using System.Windows;
using System.Windows.Controls;
using AddinService.EventArgs.CommonUIControl;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.ExamCenter.ViewModel;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ExamCenter.addSmartThemeInfo;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using AddinService.Message;

namespace RalmeNix.ExamCenter.View
{
    /// <summary>
    /// 新建教材界面
    /// </summary>
    public partial class AddUserBookView : UserControl
    {
        /// <summary>
        /// Created once in the constructor and reused on every Loaded.
        /// </summary>
        AddUserBookViewModel _viewModel;
        public AddUserBookView()
        {
            InitializeComponent();
            _viewModel = new AddUserBookViewModel();
            Loaded += AddUserBookView_Loaded;
            btnSave.Click += new RoutedEventHandler(btnSave_Click);
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
        }

        void AddUserBookView_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on every Loaded, so attaching the view again resets the view model and refills
            // the selector.
            _viewModel.SetPrepareDefault();
            bookQueryCtrl.SetData(_viewModel.GetStudyFactorData(true));

            _viewModel.OwnWindowService = new GetOwnWindowService(this);

            DataContext = _viewModel;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel closes the nearest AiPopWin ancestor without sending anything.
            VisualTreeUtils.GetParentObject<UIResources.Controls.AiPopWin>(this).Close();
        }

        void btnSave_Click(object sender, RoutedEventArgs e)
        {
            AddSmartThemeInfoReq neweBook = new AddSmartThemeInfoReq();

            neweBook.themeName = AiTextBoxBookName.Text;

            // A name made only of whitespace is refused, but the name is sent untrimmed, so
            // leading and trailing spaces reach the server.
            if (string.IsNullOrEmpty(neweBook.themeName.Trim()))
            {
                MsgBoxService.ShowMsg(ExamCenter.Language.LanguageFactory.LanguageKeys.ExamCenter_BookNameCantEmpty,
                    LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.Info);
                return;
            }

            StudyFactorChangedArgs args = bookQueryCtrl.GetOptions();
            // Each list contributes only its first entry; a null or empty list leaves that field
            // unset on the request.
            if (null != args.GradeList && args.GradeList.Count != 0)
            {
                neweBook.gradeId = args.GradeList[0];
            }
            if (null != args.SectionsList && args.SectionsList.Count != 0)
            {
                neweBook.schoolSection = args.SectionsList[0];
            }
            if (null != args.ShareRangeList && args.ShareRangeList.Count != 0)
            {
                neweBook.shareRange = args.ShareRangeList[0];
            }
            if (null != args.SubjectList && args.SubjectList.Count != 0)
            {
                neweBook.subjectId = args.SubjectList[0];
            }
            if (null != args.TermList && args.TermList.Count != 0)
            {
                neweBook.termId = args.TermList[0];
            }

            neweBook.themeName = AiTextBoxBookName.Text;
            neweBook.parentThemeId = "0";

            AddSmartThemeInfoResp jsonResult;
            string strOut;

            // GetJsonData returns false on failure, and jsonResult can still hold the server
            // result that the branch below inspects.
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddSmartThemeInfoReq, AddSmartThemeInfoResp>()
                .GetJsonData(neweBook, out jsonResult, out strOut, true))
            {
                // Result code 110028 gets the same-name message; any other failure, including a
                // missing response, gets the generic one.
                if (jsonResult != null && jsonResult.serverResult != null && jsonResult.serverResult.resultCode == 110028)
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_CreateFailedSameName"), true);
                }
                else
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_CreateFailed"), true);
                }
                if (jsonResult != null && jsonResult.serverResult != null)
                {
                    string msg = string.Format("平台返回信息：code={0} message={1}", jsonResult.serverResult.resultCode, jsonResult.serverResult.resultMessage);
                    Log.Write(Log.LogType.Error, "新建失败", msg, jsonResult.serverResult.resultMessage);
                }
                // After a failure the popup window stays open so the user can change the input and
                // save again.
                return;
            }
            else
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_CreateSuccess"), true);
                IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
                try
                {
                    // The refresh notice is posted through the dispatcher, and the window is
                    // closed below whether or not the posting succeeded.
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_RUNTYPE_CHANGED, null);
                    });
                }
                catch (System.Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex.StackTrace, "无法发送刷新教材列表", "");
                }
            }
            // Reached only after a successful save, because the failure branch has already
            // returned.
            VisualTreeUtils.GetParentObject<UIResources.Controls.AiPopWin>(this).Close();
        }
    }
}
