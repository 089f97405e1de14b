using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using RalmeNix.Core.Model;
using RalmeNix.GeoPanel.ViewModel;

namespace RalmeNix.GeoPanel.View
{
    /// <summary>
    /// 几何画板视图：资源播放器按与视图模型相同的资源契约找到它，在面板里嵌入外部几何画板程序的窗口，
    /// 并作为面板的编辑（保存、另存为）和推送组件。
    /// </summary>
    // 授课
    [ResourceContract(TypeHot = HotType.TeacherSoftware, ShowType = ResourceShowType._PREPARE_LESSON, UsageEnvironment = ResourceEnvironment._COURSE_WARE_STAND_ALONE)]
    [ResourceContract(TypeHot = HotType.TeacherSoftware, ShowType = ResourceShowType._ONLY_BROWSE, UsageEnvironment = ResourceEnvironment._COURSE_WARE_STAND_ALONE)]
    [ResourceContract(TypeHot = HotType.TeacherSoftware, ShowType = ResourceShowType._COURSE_BROWSER, UsageEnvironment = ResourceEnvironment._COURSE_WARE_STAND_ALONE)]
    // 备课
    [ResourceContract(TypeHot = HotType.TeacherSoftware, ShowType = ResourceShowType._ONLY_BROWSE, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.TeacherSoftware, ShowType = ResourceShowType._COURSE_BROWSER, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.GeometryPainting, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Middle)]
    [ResourceContract(TypeHot = HotType.GeoPanel, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.GeoPanel, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Video)]
    [ResourceContract(TypeHot = HotType.GeoPanel, UsageEnvironment = ResourceEnvironment.MasterViceDesk, ShowType = ResourceShowType.Default)]
    public partial class GeoPanelView : UserControl, IResourceView, IEditer, IResourcePush
    {
        private GeoPanelViewModel _viewModel;
        private bool _opened;

        public GeoPanelView()
        {
            InitializeComponent();
        }

        public void SetViewModel(object viewModel)
        {
            _viewModel = viewModel as GeoPanelViewModel;
            DataContext = _viewModel;
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public bool IsWinFormHostable()
        {
            return true;
        }

        /// <summary>
        /// Opens the Sketchpad once the host window exists; opening waits for the program's window,
        /// so it runs off the UI thread and reports back through the dispatcher.
        /// </summary>
        private void GeoPanelView_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_viewModel == null || _opened)
            {
                return;
            }
            _opened = true;
            _viewModel.InAction.SetPrepareLessonProperties();
            _viewModel.OutAction.SetGeoHandle(GeoPanelHost.Handle);
            var invoker = new InvokeContext(end: arg =>
            {
                if (!Ended(arg))
                {
                    return;
                }
                var hwnd = arg.Item1 is IntPtr ? (IntPtr)arg.Item1 : IntPtr.Zero;
                if (hwnd != IntPtr.Zero)
                {
                    GeoPanelHost.RefreshSize(hwnd, 0);
                    _viewModel.OutAction.SetGeoWidHeigh(GeoPanelHost.Width, GeoPanelHost.Height);
                }
            });
            var inAction = _viewModel.InAction;
            ThreadPool.QueueUserWorkItem(state => inAction.OpenGeo(invoker));
        }

        private void GeoPanelView_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_viewModel != null && _viewModel.Model.Hwnd != IntPtr.Zero)
            {
                GeoPanelHost.RefreshSize(_viewModel.Model.Hwnd, 0);
                _viewModel.OutAction.SetGeoWidHeigh(GeoPanelHost.Width, GeoPanelHost.Height);
            }
        }

        /// <summary>
        /// True on success; otherwise the failure is logged and shown.
        /// </summary>
        private bool Ended(InvokeArg arg)
        {
            if (arg.Message == InvokeArg.Sccuess)
            {
                return true;
            }
            if (_viewModel != null)
            {
                _viewModel.OutAction.WriteErrorLog(arg.Exception, arg.Message, arg.Item1 as string);
                _viewModel.OutAction.ShowMessageBox(arg.Message, Window.GetWindow(this));
            }
            return false;
        }

        #region IEditer

        public void Save()
        {
            SaveAs(string.Empty, string.Empty);
        }

        public bool CanSaveExecute()
        {
            return _viewModel != null && _viewModel.Model.CanSave;
        }

        /// <summary>
        /// An empty title saves the open file in place; a title saves a new copy (Id cleared).
        /// </summary>
        public void SaveAs(string saveAsTitle, string shareRange, Action<bool, ResourceInfo, string> saveAsCompleted = null)
        {
            var outAction = _viewModel.OutAction;
            var invoker = new InvokeContext(end: arg =>
            {
                var success = Ended(arg);
                if (success)
                {
                    outAction.RefreshResourceList();
                }
                if (saveAsCompleted != null)
                {
                    saveAsCompleted(success, outAction.Model.ResourceInfo, saveAsTitle);
                }
            });
            ThreadPool.QueueUserWorkItem(state => outAction.Save(invoker, saveAsTitle, shareRange));
        }

        public bool CanSaveAsExecute()
        {
            return _viewModel != null && _viewModel.Model.CanSaveAs;
        }

        public string GetSaveAsDefaultName()
        {
            return _viewModel.Model.ResourceInfo.Title + "-" + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Counterpart;
        }

        public string GetSaveAsDiagTitle()
        {
            return GetSaveAsDefaultName();
        }

        public Visibility SaveAsState
        {
            get { return _viewModel.Model.SaveAsState; }
            set { _viewModel.Model.SaveAsState = value; }
        }

        public Visibility SaveState
        {
            get { return _viewModel.Model.SaveState; }
            set { _viewModel.Model.SaveState = value; }
        }

        /// <summary>
        /// The longest title a copy may have.
        /// </summary>
        public int MaxLength
        {
            get { return 60; }
        }

        #endregion

        /// <summary>
        /// Pushes a picture of the Sketchpad window to the students.
        /// </summary>
        public void Push(ResourceInfo resourceInfo, bool needGroup)
        {
            var outAction = _viewModel.OutAction;
            var hwnd = _viewModel.Model.Hwnd;
            double width = GeoPanelHost.Width, height = GeoPanelHost.Height;
            var invoker = new InvokeContext(end: arg => Ended(arg));
            ThreadPool.QueueUserWorkItem(state => outAction.Push(invoker, hwnd, width, height, null, needGroup));
        }

        public void Dispose()
        {
            GeoHost.Dispose();
        }
    }
}
