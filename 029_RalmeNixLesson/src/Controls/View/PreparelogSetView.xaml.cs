/*
 * Hosts a lesson-preparation panel whose buttons read Edit or View depending on the constructor
 * flag, and it forwards user actions to PreparelogSetViewModel commands. Two messenger
 * subscriptions work together. MSG_RESOURCEREF stores a pending reference in _objRef. Each
 * MSG_APPMOUSEUP starts a 10 ms one-shot timer that later runs OnGlobalMouseUp_ResRef, which
 * consumes that reference and runs the refer command if it is a PrepareLogInfo and the cursor is
 * over listContent. The three click handlers share one _bClick flag that blocks further clicks for
 * 1.5 seconds, and a separate handler opens a copy of a language-specific Word template.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AddinService.Message;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.Lesson.Controls.ViewModel;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using MelroRex.LaunchUtils.DllImportUtils;
using MelroRex.LaunchUtils;
using DllImportUtils = MelroRex.LaunchUtils.DllImportUtils;
using System.Windows.Media.Effects;

namespace RalmeNix.Lesson.Controls.View
{
    /// <summary>
    /// PreparelogSetView.xaml 的交互逻辑
    /// </summary>
    public partial class PreparelogSetView : UserControl
    {
        public bool IsShowBtn { get; private set; } //true 表示显示完整功能按钮，false表示只显示查看按钮

        private object _objRef = null;
        private bool _bClick = false;

        public PreparelogSetView(bool isShowBtn)
        {
            IsShowBtn = isShowBtn;

            // InitializeComponent must run first, because btnPe, btnOldTeach and btnNewTeach are
            // only assigned by it and are null before this call.
            InitializeComponent();
            if (IsShowBtn)
            {
                btnPe.Content = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Edit");
                btnOldTeach.Text = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Edit");
                btnNewTeach.Content = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Edit");
            }
            else
            {
                btnPe.Content = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_View");
                btnOldTeach.Text = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_View");
                btnNewTeach.Content = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_View");
            }
            
            // The view model receives the same flag that chose the labels above, so both are built
            // in the same mode.
            DataContext = new PreparelogSetViewModel(IsShowBtn);

            IMessangerService messExtractService = CoreFactory.GetInstance().GetMessangerService();
            messExtractService.GetMessanger()
                .Register<object>(SystemMsg.MSG_RESOURCEREF, (obj) =>
                {
                    // Only the latest reference is kept; a second message before the next mouse-up
                    // overwrites the first.
                    _objRef = obj;
                }
                , this);
            messExtractService.GetMessanger()
                .Register(SystemMsg.MSG_APPMOUSEUP, () =>
                {
                    // A new one-shot 10 ms timer is created per mouse-up. Its Elapsed event runs
                    // on a thread-pool thread, so the handler goes through DispatcherUtils.Invoke
                    // instead of being called directly. The delay also lets a MSG_RESOURCEREF that
                    // arrives within those 10 ms still be seen.
                    System.Timers.Timer time = new System.Timers.Timer(10);
                    time.Elapsed += (sender, args) =>
                    {
                        // Ignores Elapsed from any timer other than the one this closure created.
                        if (time != sender)
                            return;
                        time.Stop();
                        DispatcherUtils.Invoke(OnGlobalMouseUp_ResRef);
                    };
                    time.AutoReset = false;
                    time.Enabled = true;
                }
                , this);
        }

        private void OnGlobalMouseUp_ResRef()
        {
            if (null == _objRef)
                return;
            // The reference is taken and cleared before any check, so it is consumed exactly once.
            // If it is not a PrepareLogInfo, the cursor is outside listContent or there is no view
            // model, it is dropped rather than kept for a later mouse-up.
            object obj = _objRef;
            _objRef = null;

            PrepareLogInfo info = obj as PrepareLogInfo;
            if (null == info)
                return;

            if (!MouseInArea())
                return;

            PreparelogSetViewModel vm = DataContext as PreparelogSetViewModel;
            if (null == vm)
                return;

            vm.OnReferPPTFileCommand.Execute(info);
        }

        //打开教案编辑模板
        private void OpenEpub_Click(object sender, MouseButtonEventArgs e)
        {
            // _bClick is shared by all three click handlers, so a click on any of them blocks all
            // three for 1.5 seconds until the timer clears the flag. The flag is set before the
            // view-model check, so the lock holds even when no command runs.
            if (_bClick)
                return;
            _bClick = true;
            System.Timers.Timer time = new System.Timers.Timer(1500);
            time.Elapsed += (s, args) =>
            {
                time.Stop();
                _bClick = false;
            };
            time.AutoReset = false;
            time.Enabled = true;


            PreparelogSetViewModel vm = DataContext as PreparelogSetViewModel;
            if (null == vm)
                return;
            vm.PreparelogEditCommand.Execute(sender);
        }

        //预览PPT
        private void OpenPPT_Click(object sender, MouseButtonEventArgs e)
        {
            if (_bClick)
                return;
            _bClick = true;
            System.Timers.Timer time = new System.Timers.Timer(1500);
            time.Elapsed += (s, args) =>
            {
                time.Stop();
                _bClick = false;
            };
            time.AutoReset = false;
            time.Enabled = true;


            PreparelogSetViewModel vm = DataContext as PreparelogSetViewModel;
            if (null == vm)
                return;
            vm.OnViewPPTFileCommand.Execute(sender);
        }



        //打开教案编辑
        private void OpenTeach_Click(object sender, MouseButtonEventArgs e)
        {
            if (_bClick)
                return;
            _bClick = true;
            System.Timers.Timer time = new System.Timers.Timer(1500);
            time.Elapsed += (s, args) =>
            {
                time.Stop();
                _bClick = false;
            };
            time.AutoReset = false;
            time.Enabled = true;


            PreparelogSetViewModel vm = DataContext as PreparelogSetViewModel;
            if (null == vm)
                return;
            // Passes the spUp2 element rather than sender, so the command receives the same
            // element whichever part was clicked.
            vm.TeachPlanEditCommand.Execute(spUp2);
        }

        //判断鼠标是否在listContent内
        private bool MouseInArea()
        {
            // Compares the Win32 cursor position with listContent's screen rectangle. GetCursorPos
            // and PointToScreen both give screen coordinates, so the element's WPF size is scaled
            // by SystemDpiSize to match.
            var lpPoint = new DllImportUtils.User32ImportUtils.Win32Point();
            if (!DllImportUtils.User32ImportUtils.GetCursorPos(ref lpPoint))
            {
                return false;
            }
            Point ptCursor = new Point(lpPoint.X, lpPoint.Y);

            try
            {
                // PointToScreen throws when listContent is not connected to a presentation source;
                // the catch below turns that into false.
                Point ptOrigin = this.listContent.PointToScreen(new Point(0, 0));
                if (listContent.ActualWidth <= 0 || listContent.ActualHeight <= 0)
                    return false;
                // Subtracting 1 keeps the far edge outside, because Rect.Contains includes its
                // right and bottom edges. For example, width 400 with SystemDpiSize 1.5 gives 599,
                // so a rectangle starting at x=100 accepts x from 100 to 699.
                double fWidth = listContent.ActualWidth * UIResources.UIHelper.VisualHelper.SystemDpiSize - 1;
                double fHeight = listContent.ActualHeight * UIResources.UIHelper.VisualHelper.SystemDpiSize - 1;
                Size sizeContent = new Size(fWidth, fHeight);
                Rect rtContent = new Rect(ptOrigin, sizeContent);
                if (!rtContent.Contains(ptCursor))
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        private void PreviewTeachTemplate_OnMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            string path;
            if (BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == AddinService.Enum.LanguageType.en_US)
                path = BusinessCommon.ConstValue.SystemConstValue.CURRENT_PATH + "\\File\\en\\";
            else
                path = BusinessCommon.ConstValue.SystemConstValue.CURRENT_PATH + "\\File\\cn\\";
            path += "template.docx";
            // A GUID-named copy in TEMP_DATA_PATH is opened instead of the template under
            // CURRENT_PATH, so that file is not opened and each preview is a separate file.
            string newpath = BusinessCommon.ConstValue.SystemConstValue.TEMP_DATA_PATH + "\\" + Guid.NewGuid().ToString() + ".docx";
            FileUtils.Copy(path ,newpath);
            System.Diagnostics.Process.Start(newpath);
        }
    }
}
