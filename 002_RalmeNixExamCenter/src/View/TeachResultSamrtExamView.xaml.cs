/*
 * Backs the WPF control that lists the class's smart exams, bound to a
 * TeachResultSamrtExamViewModel that the host supplies through SetViewModel. Clicking an exam tile
 * looks up the entry for the class in the current VNC context, copies that class's figures onto
 * the exam and asks the teach center service to open it. The "more" button asks the view model for
 * the next page of exams. Dispose passes on to the view model, and every handler does nothing
 * until SetViewModel has been called.
 */
using AddinService.Attributes.Resource;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.ExamCenter.Service;
using RalmeNix.ExamCenter.ViewModel;
using RalmeNix.JsonModel.ExamCenter.GetTeacherPublishedThemePaper;
using RalmeNix.UIResources.Controls;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.ResourcePlayer;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.Core;
using AddinService.Interface.TeachCenter;
using System.ComponentModel;

namespace RalmeNix.ExamCenter.View
{
    /// <summary>
    ///     TeachResultSamrtExamView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = AddinService.Enum.Resource.HotType.Judge, ShowType = AddinService.Enum.Resource.ResourceShowType.Initself, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Prepare)] // 011 smart-exam toolbar button: the class's exam reports, loaded by the teaching window with Prepare
    public partial class TeachResultSamrtExamView : UserControl, IResourceView
    {
        #region 变量
        /// <summary>
        /// Stays null until SetViewModel runs, which is why each handler checks it first.
        /// </summary>
        public TeachResultSamrtExamViewModel viewModel;
        #endregion
        #region 初始化

        public TeachResultSamrtExamView()
        {
            InitializeComponent();
            // In the designer the constructor returns before the Loaded subscription, so no
            // runtime wiring happens there.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            this.Loaded+=TeachResultSamrtExamView_Loaded;
        }
        void TeachResultSamrtExamView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Disposes only the view model; if SetViewModel was never called there is nothing to
        /// release.
        /// </summary>
        public void Dispose()
        {
            if (viewModel != null)
            {
                viewModel.Dispose();
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        /// <summary>
        ///     设置视图模型
        /// </summary>
        /// <param name="viewModel"></param>
        public void SetViewModel(object viewModel)
        {
            // A direct cast, so passing any other type throws InvalidCastException. DataContext
            // gets the same object, so the XAML bindings resolve against this view model.
            this.viewModel = (TeachResultSamrtExamViewModel)viewModel;
            this.DataContext = viewModel;
        }
        #endregion
        #region 事件
        private void Resource_Clicked(object sender, MouseButtonEventArgs e)
        {
            // The clicked Border's Tag carries the ExamInfo; clicks whose sender or Tag is
            // anything else are ignored.
            var border = sender as Border;
            if (border != null && border.Tag is ExamInfo)
            {
                var data = border.Tag as ExamInfo;
                if (viewModel != null)
                {
                    // Starts as null, so if no class matches the current class, the exam's
                    // per-class fields are left as they are and the report is not opened.
                    ClassInfo classInfo= null;
                    if (data.classList!=null)
                    {
                        // The first class whose classId equals the current VncInfo.classId is
                        // taken and the search stops.
                        foreach (var classes in data.classList)
                        {
                            if (classes.classId == ContextService.AddInDataCtx.VncInfo.classId)
                            {
                                classInfo = classes;
                                break;
                            }
                        }
                    }
                    if(data != null && classInfo!= null)
                    {
                        // The exam's top-level fields are overwritten in place with the matched
                        // class's values, so the loaded report shows that class, and the bound
                        // list item now holds these values too.
                        data.classId=classInfo.classId;
                        data.className=classInfo.className;
                        data.status=classInfo.status;
                        data.avgScore=classInfo.avgScore;
                        data.passNum=classInfo.passNum;
                        data.finishTime=classInfo.finishTime;
                        data.isTimeLimit=classInfo.isTimeLimit;
                        data.submitStudentNum=classInfo.submitStudentNum;
                        data.totalStudentNum=classInfo.totalStudentNum;
                        ResourceMetaType resourceMetaType = new ResourceMetaType()
                        {
                            TypeHot = HotType.SamrtExamReport,
                            ShowType = ResourceShowType.OtherType,
                            UageEnvironment = ResourceEnvironment.PrepareCenter
                        };
                        // The service is fetched from CoreFactory on every click and given the
                        // updated exam with OtherType, Part and One.
                        var service = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>(null);
                        service.LoadMedia (data, ResourceShowType.OtherType,
                                                     null, ResourceJoint.Part,
                                                     ResourceLevel.One);
                    }
                }
            }
        }
        private void BtnMorePrepareLog_OnClick(object sender, RoutedEventArgs e)
        {
            if (viewModel != null)
            {
                // The flag and the incremented page index are set before GetSmartExamInfo runs, so
                // that call sees the next page.
                viewModel.IsGetMore = true;
                viewModel.ExamPageIndex++;
                viewModel.GetSmartExamInfo();
            }
        }
        #endregion
    }
}
