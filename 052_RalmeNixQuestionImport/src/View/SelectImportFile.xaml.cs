/*
 * Lets the user pick a Word file and start importing questions from it, or open a blank question
 * template. Import closes the hosting window, stores the path in the static
 * QuestionImportViewModel.FileName and then opens Loading modally over OwnerWindow together with
 * QuestionChapter; the path must be stored before ShowDialog because Loading reads it when it
 * loads. While shown, the control listens for the import-cancelled message and closes its window
 * on it, unregistering when unloaded.
 */
using AddinService;
using AddinService.Message;
using AddinService.Model.Paper;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.QuestionImport.Language;
using RalmeNix.QuestionImport.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.QuestionImport.View
{
    /// <summary>
    /// SelectImportFile.xaml 的交互逻辑
    /// </summary>
    public partial class SelectImportFile : UserControl
    {
        public Window OwnerWindow { get; set; }

        public QuestionChapterParam QuestionChapter { get; set; }

        public SelectImportFile()
        {
            InitializeComponent();
            Loaded += SelectImportFile_Loaded;
            Unloaded += SelectImportFileUnloaded;
        }

        private void SelectImportFile_Loaded(object sender, RoutedEventArgs e)
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(PaperMsg.MSG_QUESTIONIMPORTCANCELLED, OnImportCancelled, this);
        }

        private void OnImportCancelled()
        {
            // The cancel click handler ignores its arguments, so passing null sender and event
            // args is fine.
            ButtonCancel_OnClick(null, null);
        }

        private void SelectImportFileUnloaded(object sender, RoutedEventArgs e)
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(PaperMsg.MSG_QUESTIONIMPORTCANCELLED, this);
        }

        private void TextBlockTemplate_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The template is copied into the temp folder only when no copy exists there yet, so
            // an existing copy is reused as it is; the copy is then opened with the program the
            // system associates with .doc.
            string sourcePath = BusinessCommon.ConstValue.SystemConstValue.CURRENT_PATH_RIGHT + "/WordData/QuestionTemplate.doc";
            if (!FileUtils.Exists(sourcePath))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.QuestionImport_NoTemplateDocument, true);
                return;
            }
            string destPath = BusinessCommon.ConstValue.SystemConstValue.CURRENT_PATH_RIGHT + "/temp/QuestionTemplate.doc";
            if (!FileUtils.Exists(destPath))
            {
                FileUtils.Copy(sourcePath, destPath);
            }
            System.Diagnostics.Process.Start(destPath);
        }

        private void ButtonImport_OnClick(object sender, RoutedEventArgs e)
        {
           string fileName=this.TextBoxPath.Text;
           if (string.IsNullOrEmpty(fileName))
           {
               MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.QuestionImport_SelectDocumentFirst, true);
               return;
           }
           // A path that no longer exists is dropped without any message, unlike an empty path.
           if (!FileUtils.Exists(fileName))
           {
               return;
           }
           // The host window is found through the visual tree; when none is found the import still
           // goes ahead.
           var window= VisualTreeUtils.GetParentObject<Window>(this, "window");
           if (window!=null)
           {
               window.Close();   
           }
           
           QuestionImportViewModel.FileName = fileName;
           new Loading { Owner = OwnerWindow,WindowStartupLocation=WindowStartupLocation.CenterOwner,ShowInTaskbar=false,QuestionChapter=QuestionChapter}.ShowDialog();
        }

        private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
        {
            var window = VisualTreeUtils.GetParentObject<Window>(this, "window");
            if (window != null)
            {
                window.Close();
            }
        }

        private void ButtonSelect_OnClick(object sender, RoutedEventArgs e)
        {
            List<string> filePath = CommonDlgUtils.SelectFile("(*.doc;*.docx)|*.doc;*.docx", "", -1, null, "", false);
            string path = string.Empty;
            // Only the first chosen file is used, and a cancelled dialog leaves the current text
            // unchanged.
            if (filePath.Any())
            {
                path = filePath[0];
            }
            if (!string.IsNullOrEmpty(path))
                this.TextBoxPath.Text = path;
        }
    }
}
