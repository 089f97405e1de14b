/*
 * Launches the system calculator as its own process, finds its top-level window by title, keeps
 * that window topmost and ties it to this WPF float window, so the float-window service can show,
 * hide and z-order the two together. The constructor runs StartCalc and then SetCalcHandle. Once
 * the handle is found the window registers itself with FloatWindowService, and Window_Closing
 * unregisters it. Show and Hide act on both windows, and the shadow flag lets an explicit hide
 * block the automatic show and hide that Refresh requests.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;
using AddinService.Enum;
using AddinService.Interface.BusinessCommon;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachCenter;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using MelroRex.LaunchUtils;
using DllImportUtils = MelroRex.LaunchUtils.DllImportUtils;

namespace RalmeNix.TeacherCenter.View.ToolImpls
{
    /// <summary>
    /// CalculatorWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CalculatorWindow : IFloatWindow
    {
        /// <summary>
        /// Set by an explicit Hide and cleared by an explicit Show; while it is set, Show(false)
        /// and Hide(false) return without acting.
        /// </summary>
        private bool _bShadowed;

        public IntPtr CalcHandle = IntPtr.Zero;

        public IntPtr WpfHandle = IntPtr.Zero;

        private IntPtr _windowPtr = IntPtr.Zero;

        private readonly AddinService.Enum.TeachCondition[] _hideConditions = { TeachCondition.TeachToolsbarToolsHide, TeachCondition.TeachToolsbarRecordsHide };

        public CalculatorWindow()
        {
            InitializeComponent();
            StartCalc();
            SetCalcHandle();
        }

        /// <summary>
        /// Fetches the use-calculator request from the record service, sets action type "1" on its
        /// first entry and submits it; the request must hold at least one entry.
        /// </summary>
        private void SubmitRecord()
        {
            IRecordCommonService service = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            var recordParam = service.GetReq(RecordCommonType.UseCalculator);
            recordParam.useRecordList[0].actionType = "1";
            service.SubmitRecordCommon(RecordCommonType.UseCalculator, recordParam);
        }

        /// <summary>
        /// 启动计算器并嵌入
        /// </summary>
        private void StartCalc()
        {
            if (CalcHandle != IntPtr.Zero)
            {
                return;
            }

            // appProc is kept so SetCalcHandle can refresh it while polling; a usage record is
            // submitted on each launch.
            appProc = Process.Start("calc.exe");
            SubmitRecord();
        }

        private Process appProc { get; set; }

        /// <summary>
        /// 获取计算器的句柄
        /// </summary>
        private void SetCalcHandle()
        {
            if (CalcHandle != IntPtr.Zero)
            {
                return;
            }
            // Polls up to 3000 times with no delay between passes; if no window with that title
            // appears, CalcHandle stays zero and Register is never called.
            for (var i = 0; i < 3000; i++)
            {
                appProc.Refresh();
                CalcHandle = DllImportUtils.User32ImportUtils.FindWindow(null, "计算器");
                if (CalcHandle != IntPtr.Zero)
                {
                    // 把计算器设为活动窗口
                    DllImportUtils.User32ImportUtils.SetActiveWindow(CalcHandle);
                    // In the Win32 SetWindowPos convention, -1 with flags 0x0001 | 0x0002 makes
                    // the window topmost without resizing or moving it.
                    DllImportUtils.User32ImportUtils.SetWindowPos(CalcHandle, -1, 0, 0, 0, 0, 0x0001 | 0x0002);
                    // WindowHandle is set before Register, so the float-window service sees the
                    // calculator's handle rather than the WPF one.
                    WindowHandle = CalcHandle;
                    Register();
                    break;
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var source = new WindowInteropHelper(this);
            WpfHandle = source.Handle;
            // Makes the calculator window the parent of this WPF window, then makes the calculator
            // topmost again.
            DllImportUtils.User32ImportUtils.SetParent(WpfHandle, CalcHandle);
            DllImportUtils.User32ImportUtils.SetWindowPos(CalcHandle, -1, 0, 0, 0, 0, 0x0001 | 0x0002);
        }

        public IntPtr WindowHandle
        {
            get => _windowPtr;
            set => _windowPtr = value;
        }

        public void Register()
        {
            TeacherCenterFactory.FloatWindowService.Register(this);
        }

        public void UnRegister()
        {
            TeacherCenterFactory.FloatWindowService.UnRegister(this);
            if (CalcHandle != IntPtr.Zero)
            {
                CalcHandle = IntPtr.Zero;
            }

            if (WpfHandle != IntPtr.Zero)
            {
                WpfHandle = IntPtr.Zero;
            }
        }

        public void Refresh(bool bShow)
        {
            // Acts only when the window found by title is the one captured at startup; no match or
            // a different window leaves both windows as they are.
            var intPtr = DllImportUtils.User32ImportUtils.FindWindow(null, "计算器");

            //要溢出的不是主窗口句柄

            if (intPtr == IntPtr.Zero || intPtr != CalcHandle)
            {
                return;
            }

            //隐藏状态实时跟随 显示状态由外部控制
            if (bShow)
            {
                // Automatic shows pass false so they cannot override an explicit Hide, and
                // ShowActivated false keeps the window from taking focus.
                ShowActivated = false;
                Show(false);
            }
            else
            {
                Hide(false);
            }
        }

        public TeachCondition[] HideConditions
        {
            get => _hideConditions;
            // The setter ignores its value, so the two hide conditions stay fixed.
            set { }
        }

        private void WindowOnActivated(object sender, EventArgs eventArgs)
        {
            TeacherCenterFactory.FloatWindowService.UpdateZIndex(this);
        }

        public void Window_Closing(object sender, CancelEventArgs e)
        {
            UnRegister();
        }

        public new void Show(bool bCapture = true)
        {
            if (bCapture)
            {
                _bShadowed = false;
            }
            else
            {
                if (_bShadowed)
                {
                    return;
                }
            }

            // ShowWindow commands 5 and 0 are the Win32 show and hide commands; the calculator is
            // shown before the WPF window and hidden after it.
            DllImportUtils.User32ImportUtils.ShowWindow(CalcHandle, 5);
            base.Show();
        }

        public new void Hide(bool bCapture = true)
        {
            if (bCapture)
            {
                _bShadowed = true;
            }
            else
            {
                if (_bShadowed)
                {
                    return;
                }
            }

            base.Hide();
            DllImportUtils.User32ImportUtils.ShowWindow(CalcHandle, 0);
        }
    }
}
