/*
 * Opens the question import UI in two ways: the first overload shows a file picker control in a
 * popup, and the second validates a given Word file and runs the import in a modal Loading window.
 * The second overload asks the user to confirm when an import is already running, broadcasts the
 * import-cancelled message, and then checks the path before starting.
 */
using System.Windows;
using AddinService.Interface.QuestionImport;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.QuestionImport.View;
using RalmeNix.QuestionImport.ViewModel;
using MelroRex.LaunchUtils;
using AddinService.Message;
using AddinService.Model.Paper;
using RalmeNix.GlobalLanguage;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using QuestionImportLanguage = RalmeNix.QuestionImport.Language.LanguageFactory;

namespace RalmeNix.QuestionImport.Service
{
    public class QuestionImportService : IQuestionImportService
    {
        /// <summary>
        /// 自动获取word文档
        /// </summary>
        public void StartQuestionImport(Window owner, QuestionChapterParam param)
        {
            var control = new SelectImportFile
            {
                OwnerWindow = owner,
                QuestionChapter = param
            };
            AiPopupWin.Show(owner, control, LanguageFactory.LanguageKeys.GlobalLanguage_ImportQuestion, ModelStatus.Ok);
        }

        /// <summary>
        /// 手动获取word
        /// </summary>
        public void StartQuestionImport(Window owner, string file, QuestionChapterParam param)
        {
            //检查是否有word正在导入
            if (QuestionImportViewModel.IsImporting)
            {
                var result = MsgBoxService.ShowMsg("有word文档正在导入，请确认是否导入？", MsgButton.OkCancel, owner, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OK);
                if (result == MsgResult.Cancel)
                {
                    return;
                }
            }
            // The cancelled message goes out once the user continues and before the path is
            // checked, so it is sent even when the file is then rejected.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONIMPORTCANCELLED);

            //如果没有选择word文档
            if (string.IsNullOrEmpty(file))
            {
                // The alias reads this add-in's own string keys; the other messages here use the
                // plain LanguageFactory name.
                MsgBoxService.ShowPopupMsg(QuestionImportLanguage.LanguageKeys.QuestionImport_SelectDocumentFirst, true);
                return;
            }

            //如果没有word文档在本地磁盘
            if (!FileUtils.Exists(file))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_LocalDirFileNotExist, true);
                return;
            }

            // The path reaches the import through the view model's static FileName, not through
            // the window, which gets only owner and chapter; ShowDialog blocks until the window
            // closes.
            QuestionImportViewModel.FileName = file;
            var window = new Loading { Owner = owner, WindowStartupLocation = WindowStartupLocation.CenterOwner, ShowInTaskbar = false, QuestionChapter = param };
            window.ShowDialog();
        }
    }
}
