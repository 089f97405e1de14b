using System.Windows;
using System.Windows.Controls;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.Context;
using AddinService.Interface.Lesson;
using AddinService.Interface.PrepareCenter.Service;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.BookCatalog;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.LessonPackage.GetTeachRecordList;
using RalmeNix.PrepareCenter.View.HistoryLesson;
using RalmeNix.PrepareCenter.ViewModel.HistoryLesson;
using static AddinService.Interface.CoreService;

namespace RalmeNix.PrepareCenter.Service
{
    /// <summary>
    /// 备课中心服务: opens the main window after login, hands a class over to the teacher centre
    /// (011) and takes the window back when the class ends.
    /// </summary>
    public class PrepareCenterService : IPrepareCenterService
    {
        /// <summary>
        /// Called by the login (053) once the user is logged in: the context is taken over, the
        /// class-time chain is built, and the main window replaces the login window.
        /// </summary>
        public void RunPrepareCenter(IContext context, Window login, string version, string appid = null)
        {
            PrepareCenterBootstrapper.Run(version, context);
            SystemProcessControl.SystemProcessControlStart();
            // The ribbon builds the homework tab's view (058) by reflection with the main window;
            // asking for the paper factory first starts the Paper add-in, which loads its texts.
            _ = PaperFactory;
            var mainWindow = new MainWindow(appid);
            Application.Current.MainWindow = mainWindow;
            mainWindow.Show();
            if (login != null && !ReferenceEquals(login, mainWindow))
            {
                login.Close();
            }
        }

        /// <summary>
        /// The main window hides itself (MSG_STARTCLASS_PREPARE) and the teacher centre opens its
        /// class window, which runs the class-time chain.
        /// </summary>
        public void StartTeaching(StartTeachingEventArgs args)
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemProcessMsg.MSG_STARTCLASS_PREPARE);
            TeacherCenterFactory.StartFinishClassService.StartTeaching(args);
        }

        /// <summary>
        /// Called by the teacher centre after the class: its context becomes the prepare centre's
        /// again, and the main window and the class lists come back (MSG_FINISHCLASS_COMPLETED).
        /// </summary>
        public void FinishClass(FinishClassEventArgs args)
        {
            PrepareCenterBootstrapper.InitContext(args == null ? null : args.Context);
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemProcessMsg.MSG_FINISHCLASS_COMPLETED);
        }

        /// <summary>
        /// Asks the teacher for a subject of the class's school section (the class login needs
        /// one); false when the choice is cancelled.
        /// </summary>
        public bool SelectedSubjectId(string schoolSection, out string subjectId)
        {
            subjectId = null;
            var win = new SelecteSubjectWin(schoolSection) { Owner = Application.Current.MainWindow };
            if (win.ShowDialog() != true || win.SelectedSubject == null)
            {
                return false;
            }
            subjectId = win.SelectedSubject.subjectId;
            return true;
        }

        /// <summary>
        /// Reloads the current catalog of the book catalog on the home page.
        /// </summary>
        public void UpdataCurrentCatalog()
        {
            BookCatalogView.GetInstance().UpdataCurrentCatalog();
        }

        /// <summary>
        /// Shows one teaching record in the history detail view, as the class card does.
        /// </summary>
        public void ShowTeachRecord(TeachingRecord teachRec)
        {
            var view = new TeachHistoryDetailView();
            var viewModel = view.DataContext as TeachHistoryDetailViewModel;
            if (viewModel != null)
            {
                viewModel.InitData(teachRec);
            }
            var logSet = view.preparelogSet.Child as UserControl;
            if (logSet != null)
            {
                CoreFactory.GetInstance().GetServiceFactory<ILessonServiceFactory>().GetLessonService().InitPreparelogSetData(logSet, teachRec);
            }
            PlayerFactory.GetResourceLoader(view, ResourceEnvironment.ExternalNormal, LanguageFactory.GetStringByKey("PrepareCenter_TeachingDetails") + teachRec.lessonPackageName)
                .ShowAsDialog(Application.Current.MainWindow, ResourceJoint.One, ResourceLevel.None);
        }
    }
}
