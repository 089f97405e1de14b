/*
 * Drives a PowerPoint document by sending text commands through eo.SendPipeMsg, each tagged with
 * docType "pp" and a PpOperateCommand number, with arguments packed as "key:value;key:value".
 * Query methods read the answer synchronously from an out string and check that it echoes "pp" and
 * the same command before using the third field. Longer operations answer asynchronously through
 * OnMessageCallBack, which picks a branch by command number and calls the callback the starting
 * method stored. Opening takes two round trips: LoadFile sends cmdInit, and the cmdInit reply
 * sends cmdOpen with the saved path. The cmdPlay reply reapplies the remembered pen and erase
 * state and starts a background search for the slideshow window, which is then reparented under
 * eo.Handle.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Text;
using MelroRex.LaunchUtils.DllImportUtils;
using MelroRex.LaunchUtils;
using DllImportUtils = MelroRex.LaunchUtils.DllImportUtils;
using RalmeNix.BusinessCommon.MsgBoxService;

namespace WinFormOffice
{
    public partial class PowerPntControl : UserControl
    {
        /// <summary>
        /// Every outgoing command carries this tag, and OnMessageCallBack ignores any message whose
        /// first field differs from it.
        /// </summary>
        private const string docType = "pp";

        /// <summary>
        /// Set by LoadFile and called only when the cmdOpen reply is a single "true"; cleared by
        /// Disposex.
        /// </summary>
        private Action _onOpenCallBack;
        /// <summary>
        /// Holds the path from LoadFile until the cmdInit reply sends it with cmdOpen; a second
        /// LoadFile before that reply replaces it.
        /// </summary>
        private string strPptPath;
        /// <summary>
        /// Set by SaveAs and given the boolean from the cmdSaveAs reply; only the latest SaveAs
        /// callback is kept.
        /// </summary>
        private Action<bool> _onSaveCallBack;
        /// <summary>
        /// Set by Export and called for each cmdExport reply whose payload has the form
        /// "current;count".
        /// </summary>
        private Action<int, int> ExportProgress;
        private Action _onPlayQuitCallBack;

        /// <summary>
        /// Set by CloseFile and given the cmdClose reply's boolean; Disposex puts its process and
        /// window teardown in this callback.
        /// </summary>
        private Action<bool> _closeCallBack;
        public Action<bool> OnSlideShowBegin;
        public Action OnSlideShowEnd;

        public PowerPntControl()
        {
            InitializeComponent();
            // The window can only be found once the control is loaded, so the Closed hook is
            // attached here; closing that window runs Disposex.
            Loaded += (sender, args) =>
            {
                Window.GetWindow(this).Closed += wnd_Closed;
            };
            // All asynchronous replies reach the control through this one handler, which filters
            // them by docType.
            eo.OnMessageCallBack += OnMessageCallBack;
        }

        void wnd_Closed(object sender, System.EventArgs e)
        {
            Disposex();
        }

        /// <summary>
        /// Mirrors the last SetErase call so that the cmdPlay reply can turn erasing back on
        /// through SetEnable.
        /// </summary>
        private bool _enableErase = false;
        /// <summary>
        /// Accepts a path only when the file exists, has a ppt or pptx extension, and its first
        /// four bytes match the fixed signature for that extension. For example, a .pptx whose
        /// first four bytes are the .ppt signature returns false. The path is lowercased before any
        /// check.
        /// </summary>
        public bool IsSafeFile(string filePath)
        {
            filePath = filePath.ToLower();
            if (!FileUtils.Exists(filePath))
            {
                return false;
            }
            string fileExtNonePoint = MelroRex.LaunchUtils.FileUtils.GetFileExtNonePoint(filePath);
            if (fileExtNonePoint != "ppt" && fileExtNonePoint != "pptx")
            {
                return false;
            }
            using (System.IO.FileStream fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                // The array starts as zeros, so a file shorter than four bytes fails the
                // comparison.
                byte[] array = new byte[4];
                fileStream.Read(array, 0, 4);
                if (fileExtNonePoint == "ppt")
                {
                    if (array[0] != 208 || array[1] != 207 || array[2] != 17 || array[3] != 224)
                    {
                        return false;
                    }
                }
                else if (array[0] != 80 || array[1] != 75 || array[2] != 3 || array[3] != 4)
                {
                    return false;
                }
            }
            return true;
        }
        public bool SetOpenNeedSaved { get; set; }
        public bool GetEnable()
        {
            // Enabled is read and written under the same lock on eo, so GetEnable and SetEnable do
            // not interleave.
            lock (eo)
            {
                return eo.Enabled;
            }
        }
        public void SetEnable(bool bEnable = false)
        {
            lock (eo)
            {
                eo.Enabled = bEnable;
            }
        }

        /// <summary>
        /// Messages have the form "pp:command:payload". The command number selects the branch, and
        /// a branch that needs several values splits the payload again on ';'.
        /// </summary>
        private void OnMessageCallBack(string s)
        {
            if (string.IsNullOrEmpty(s)) return;
            string[] ss = s.Split(':');
            if (ss.Length < 2 || ss[0] != docType) return;
            int cmd = int.Parse(ss[1]);
            if (cmd == (int)PpOperateCommand.cmdOpen)
            {
                // An open reply is either a bare boolean or "flag;detail". Only a single "true"
                // counts as success. Anything else, including a bare "false", takes the error
                // branch with an empty detail and shows the generic message.
                string[] boolAndMsg = ss[2].Split(';');
                if (boolAndMsg.Length <= 1 && bool.Parse(boolAndMsg[0]))
                {
                    if (bool.Parse(ss[2]) && _onOpenCallBack != null)
                    {
                        _onOpenCallBack();
                    }
                    return;
                }
                else
                {
                    string detail = boolAndMsg.Length > 1 ? boolAndMsg[1] : string.Empty;
                    string errMsg = string.Empty;
                    // Only the detail "Wps setup" selects the WPS message; every other detail gets
                    // the Office or damaged-file message.
                    if (detail == "Wps setup")
                    {
                        errMsg = "文件打开失败，请检查是否安装过wps或使用注册表清理工具清理wps残余项";
                    }
                    else
                    {
                        errMsg = "文件打开失败，请检查office是否安装正常或者文件是否损坏。";
                    }
                    // The popup goes through DispatcherUtils.Invoke, while the log write runs on
                    // the thread that delivered the message.
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowPopupMsg(errMsg, true);
                    });
                    Log.Write(Log.LogType.Critical, errMsg + "   " + detail, "");
                }
            }
            else if (cmd == (int)PpOperateCommand.cmdInit)
            {
                // Init fails when the payload contains "FALSE" or parses to false. The failure is
                // only logged, so the saved path is never opened and no open callback fires.
                if (ss[2].Contains("FALSE"))
                {
                    Log.Write(Log.LogType.Critical, "初始化失败！", "");
                    return;
                }
                if (!bool.Parse(ss[2]))
                {
                    Log.Write(Log.LogType.Critical, "初始化失败！", "");
                    return;
                }
                //初始化成功就打开文档
                DispatcherUtils.Invoke(() =>
                {
                    eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdOpen, strPptPath);
                });
            }
            else if (cmd == (int)PpOperateCommand.cmdExport)
            {
                // Only payloads of the form "current;count" report progress; for example, "3;12"
                // calls ExportProgress(3, 12). Payloads without ';' are ignored.
                if (ss[2].Contains(";"))
                {
                    var progressParts = ss[2].Split(';');
                    int current = int.Parse(progressParts[0]);
                    int count = int.Parse(progressParts[1]);
                    if (ExportProgress != null)
                    {
                        ExportProgress(current, count);
                    }
                }
            }
            else if (cmd == (int)PpOperateCommand.cmdSaveAs)
            {
                // The result is parsed only when a callback is registered; a false result is
                // logged before the callback runs.
                if (_onSaveCallBack != null)
                {
                    if (!bool.Parse(ss[2]))
                    {
                        Log.Write(Log.LogType.Critical, "保存ppt失败(另存)", "");
                    }
                    _onSaveCallBack(bool.Parse(ss[2]));
                }
            }
            else if (cmd == (int)PpOperateCommand.cmdPlay)
            {
                // A failed play is only logged, and pen, erase and window reparenting are still
                // attempted.
                if (!bool.Parse(ss[2]))
                {
                    Log.Write(Log.LogType.Critical, "播放ppt失败", "");
                }
                //底图的画笔颜色
                if (!string.IsNullOrEmpty(_curRgbColor))
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        SetPen(true, _curRgbColor);
                    });

                }
                // Erasing is restored with SetEnable(true) rather than by resending cmdSetErase.
                if (_enableErase)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        SetEnable(_enableErase);
                    });
                }
                // Starts the background search that finds the slideshow window and reparents it.
                FindLastAndInsertForm();
            }
            else if (cmd == (int)PpOperateCommand.cmdOleInsertImg)
            {
                if (!bool.Parse(ss[2]))
                {
                    string errMsg = "添加图片到ppt失败";
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowPopupMsg(errMsg, true);
                    });
                    Log.Write(Log.LogType.Critical, errMsg, "");
                }
            }
            else if (cmd == (int)PpOperateCommand.cmdOleInsertObj)
            {
                if (!bool.Parse(ss[2]))
                {
                    string errMsg = "添加文件到ppt失败";
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowPopupMsg(errMsg, true);
                    });
                    Log.Write(Log.LogType.Critical, errMsg, "");
                }
            }
            else if (cmd == (int)PpOperateCommand.cmdPlayExit)
            {
                //关闭播放了ppt
                if (_onPlayQuitCallBack != null)
                {
                    _onPlayQuitCallBack();
                }
            }
            else if (cmd == (int)PpOperateCommand.cmdClose)
            {
                // Disposex's teardown runs inside this callback once the close reply arrives.
                if (_closeCallBack != null)
                {
                    _closeCallBack(bool.Parse(ss[2]));
                }
            }
            else if (cmd == (int)PpOperateEvent.EventSlideShowBegin)
            {
                // The begin event's payload is parsed as a bool and passed on; the handler is
                // invoked without DispatcherUtils.Invoke.
                if (OnSlideShowBegin != null)
                {
                    bool live = bool.Parse(ss[2]);
                    OnSlideShowBegin(live);
                }
            }
            else if (cmd == (int)PpOperateEvent.EventSlideShowEnd)
            {
                //Playback of every slide has ended   
                if (OnSlideShowEnd != null)
                {
                    OnSlideShowEnd();
                }
            }
        }
        /// <summary>
        /// Returns without sending anything when eo is null or IsSafeFile rejects the path; in the
        /// second case a popup is shown. Otherwise it only sends cmdInit, and onOpenCallBack fires
        /// after two replies: init, then open.
        /// </summary>
        public void LoadFile(string path, bool ifShow = true, Action onOpenCallBack = null)
        {
            if (eo == null)
            {
                return;
            }
            this._onOpenCallBack = onOpenCallBack;
            if (!IsSafeFile(path))
            {
                Log.Write(Log.LogType.Critical, "ppt文件头数据和文件不匹配" + path, "");
                DispatcherUtils.Invoke(() =>
                {
                    MsgBoxService.ShowPopupMsg("打开失败，不可识别的文件", true);
                });
                return;
            }
            //保存这个是为了在初始化完成之后用于打开文件
            strPptPath = path;
            //发送消息初始化(无论初始化成功还是失败，没有回应还是没有初始化操作都无法操作打开操作)
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdInit, "");
        }
        /// <summary>
        /// With no container, eo is parented to its own Handle at eo's Width and Height. Otherwise
        /// it is parented to the container window's handle at the container's Width and Height.
        /// </summary>
        public void SetEmbedWnd(Window container = null)
        {
            if (container == null)
            {
                eo.SetParent(eo.Handle, (int)eo.Width, (int)eo.Height);
                return;
            }

            var WindowHwnd = new WindowInteropHelper(container).Handle;
            eo.SetParent(WindowHwnd, (int)container.Width, (int)container.Height);
        }
        /// <summary>
        /// A synchronous query: the answer in res must echo "pp" and cmdSlideIndex, and any other
        /// answer returns 0.
        /// </summary>
        public int GetSlideIndex()
        {
            string res;
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdSlideIndex, out res);
            string[] ss = res.Split(':');
            if (ss.Length >= 3 && ss[0] == docType && int.Parse(ss[1]) == (int)PpOperateCommand.cmdSlideIndex)
            {
                return int.Parse(ss[2]);
            }
            return 0;
        }

        /// <summary>
        /// Expects a payload such as "SplitVertical,a;SplitHorizontal,b" and returns a and b with
        /// their prefixes removed. When the payload has another shape, both outputs stay empty and
        /// the result is false.
        /// </summary>
        public bool GetPptSplit(out string SplitVertical, out string SplitHorizontal)
        {
            SplitVertical = string.Empty;
            SplitHorizontal = string.Empty;
            string res;
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdGetSplit, out res);
            string[] ss = res.Split(':');
            if (ss.Length >= 3 && ss[0] == docType && int.Parse(ss[1]) == (int)PpOperateCommand.cmdGetSplit)
            {
                string[] split = ss[2].Split(';');
                if (split.Length == 2 && split[0].StartsWith("SplitVertical") && split[1].StartsWith("SplitHorizontal"))
                {
                    SplitVertical = split[0].Replace("SplitVertical,", "");
                    SplitHorizontal = split[1].Replace("SplitHorizontal,", "");
                    return true;
                }
            }
            return false;
        }
        public IntPtr getHandle()
        {
            return eo.Handle;
        }
        /// <summary>
        /// Returns 0 when the answer does not match; last() then sends that 0 as the target index.
        /// </summary>
        public int GetSlideCount()
        {
            string res;
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdSlideCount, out res);
            string[] ss = res.Split(':');
            if (ss.Length >= 3 && ss[0] == docType && int.Parse(ss[1]) == (int)PpOperateCommand.cmdSlideCount)
            {
                return int.Parse(ss[2]);
            }
            return 0;
        }
        /// <summary>
        /// A null eo, an empty answer and a mismatched answer all return false, so false also
        /// covers the case of no answer.
        /// </summary>
        public bool IsDirty()
        {
            if (eo == null)
            {
                return false;
            }
            string res;
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdIsDirty, out res);
            if (string.IsNullOrEmpty(res))
            {
                return false;
            }
            string[] ss = res.Split(':');
            if (ss.Length >= 3 && ss[0] == docType && int.Parse(ss[1]) == (int)PpOperateCommand.cmdIsDirty)
            {
                var isDirty = bool.Parse(ss[2]);
                return isDirty;
            }
            return false;
        }

        /// <summary>
        /// Returns the raw third field; an empty string covers a null eo, no answer and a
        /// mismatched answer alike.
        /// </summary>
        public string GetVersion()
        {
            if (eo == null)
            {
                return String.Empty;
            }
            string res;
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdGetVer, out res);
            if (string.IsNullOrEmpty(res))
            {
                return String.Empty;
            }
            string[] ss = res.Split(':');
            if (ss.Length >= 3 && ss[0] == docType && int.Parse(ss[1]) == (int)PpOperateCommand.cmdGetVer)
            {
                var appVersion = ss[2];
                return appVersion;
            }
            return String.Empty;
        }
        /// <summary>
        /// Returns the payload split on ';', or null when there is no matching answer, so a single
        /// tag cannot contain ';'.
        /// </summary>
        public string[] getTags()
        {
            string res;
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdGetTag, out res);
            if (string.IsNullOrEmpty(res))
            {
                return null;
            }
            string[] ss = res.Split(':');
            if (ss.Length >= 3 && ss[0] == docType && int.Parse(ss[1]) == (int)PpOperateCommand.cmdGetTag)
            {
                return ss[2].Split(';');
            }
            return null;
        }
        /// <summary>
        /// OnMessageCallBack has no cmdSave branch, so the caller is not told whether the save
        /// finished.
        /// </summary>
        public void Save()
        {
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdSave, "");
        }

        /// <summary>
        /// The path is lowercased before sending, and the outcome arrives through the cmdSaveAs
        /// branch.
        /// </summary>
        public void SaveAs(string path, Action<bool> onSaveCallBack = null)
        {
            _onSaveCallBack = onSaveCallBack;
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdSaveAs, path.ToLower());
        }

        public void Import(string path)
        {
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdImport, path); //导入一个文件
        }

        /// <summary>
        /// With the default size this builds, for example, "dir:d:\out;size:0,0". Progress arrives
        /// through ExportProgress.
        /// </summary>
        public void Export(string dirPath, int exportW = 0, int exportH = 0, Action<int, int> onExportProgress = null)
        {
            ExportProgress = onExportProgress;
            string param = string.Empty;
            param += "dir:" + dirPath; //存储地址
            param += ";size:" + exportW + "," + exportH;
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdExport, param);
        }
        /// <summary>
        /// The top-left corner of wfh is converted to screen coordinates, while the size is taken
        /// unconverted from ActualWidth and ActualHeight.
        /// </summary>
        public Rect getShowRec()
        {
            Point p = wfh.PointToScreen(new Point(0, 0));
            System.Windows.Size s = new System.Windows.Size(wfh.ActualWidth, wfh.ActualHeight);
            return new Rect(p, s);
        }
        /// <summary>
        /// Returns false for a null eo, an empty answer or a mismatched answer; otherwise it
        /// returns the parsed third field.
        /// </summary>
        public bool isPlaying()
        {
            if (eo == null)
            {
                return false;
            }
            string res;
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdIsPlay, out res);
            if (string.IsNullOrEmpty(res))
            {
                return false;
            }
            string[] ss = res.Split(':');
            if (ss.Length >= 3 && ss[0] == docType && int.Parse(ss[1]) == (int)PpOperateCommand.cmdIsPlay)
            {
                return bool.Parse(ss[2]);
            }
            return false;
        }
        /// <summary>
        /// Builds the index, the loop flag and the area corners; for example, index 1, looping and
        /// Rect(0,0,800,600) give "index:1;loop:1;area:0,0,800,600". The reply is handled in the
        /// cmdPlay branch.
        /// </summary>
        public void play(Rect rec, bool bLoop = true, int Index = 1)
        {
            if (eo == null)
            {
                return;
            }
            string args = "index:" + Index;
            if (bLoop)
            {
                args += ";loop:1";
            }
            else
            {
                args += ";loop:0";
            }
            args += ";area:" + rec.Left + "," + rec.Top + "," + rec.Right + "," + rec.Bottom;
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdPlay, args); //播放ppt
        }

        /// <summary>
        /// Same message as play, but the area value is left empty.
        /// </summary>
        public void playInArea(bool bLoop = true, int Index = 1)
        {
            if (eo == null)
            {
                return;
            }
            string args = "index:" + Index;
            if (bLoop)
            {
                args += ";loop:1";
            }
            else
            {
                args += ";loop:0";
            }
            args += ";area:";
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdPlay, args); //播放ppt
        }

        /// <summary>
        /// Starting at the foreground window, the search follows GetWindow(handle, 2) looking for
        /// the class name "screenClass". When that chain ends, it waits 100 ms, restarts from the
        /// new foreground window, and stops after 30 restarts, about 3 seconds in all. The match is
        /// reparented under eo.Handle and then redrawn.
        /// </summary>
        private void FindLastAndInsertForm()
        {
            IntPtr _pptWindowHandle = IntPtr.Zero;
            IntPtr startForceHandle = DllImportUtils.User32ImportUtils.GetForegroundWindow();
            int count = 0;
            new System.Threading.Thread(() =>
            {
                MelroRex.LaunchUtils.DllImportUtils.User32ImportUtils.RECT rc = new MelroRex.LaunchUtils.DllImportUtils.User32ImportUtils.RECT();
                while (true)
                {
                    // Walking one chain does not count as a retry; count rises only after a chain
                    // has ended in IntPtr.Zero.
                    if (startForceHandle != IntPtr.Zero)
                    {
                        StringBuilder strClass = new StringBuilder(256);
                        MelroRex.LaunchUtils.DllImportUtils.User32ImportUtils.GetClassName(startForceHandle, strClass, 256);
                        string targetClassName = strClass.ToString();
                        if (targetClassName.Equals("screenClass"))
                        {
                            _pptWindowHandle = startForceHandle;
                            break;
                        }
                        startForceHandle = DllImportUtils.User32ImportUtils.GetWindow(startForceHandle, 2);
                        continue;
                    }
                    if (count >= 30 || _pptWindowHandle != IntPtr.Zero)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(100);
                    startForceHandle = DllImportUtils.User32ImportUtils.GetForegroundWindow();
                    count++;
                }
                Log.Write(Log.LogType.Normal, _pptWindowHandle, "ppt全屏获得的句柄", "");
                // eo.Handle is read and SetParent is called inside DispatcherUtils.Invoke, on the
                // dispatcher rather than on this worker thread.
                Action onMainThread = () =>
                {
                    var parentHandle = eo.Handle;
                    DllImportUtils.User32ImportUtils.SetParent(_pptWindowHandle, parentHandle);
                };
                DispatcherUtils.Invoke(onMainThread);

                // If the control has no parent, the failure is logged and the redraw steps are
                // skipped.
                var pr = this.Parent;
                if (pr == null)
                {
                    Log.Write(Log.LogType.Critical, "ppt全屏异常", "NetOfficePpt ppt全屏父对象为空", "");
                    return;
                }

                // The window is invalidated and updated twice, 100 ms apart, with 0 and then 1 as
                // the last InvalidateRect argument. Join(100) on the current thread just waits
                // about 100 ms.
                DllImportUtils.User32ImportUtils.GetWindowRect(_pptWindowHandle, ref rc);
                System.Threading.Thread.CurrentThread.Join(100);
                DllImportUtils.User32ImportUtils.InvalidateRect(_pptWindowHandle, ref rc, 0);
                DllImportUtils.User32ImportUtils.UpdateWindow(_pptWindowHandle);
                System.Threading.Thread.CurrentThread.Join(100);
                DllImportUtils.User32ImportUtils.InvalidateRect(_pptWindowHandle, ref rc, 1);
                DllImportUtils.User32ImportUtils.UpdateWindow(_pptWindowHandle);
            }).Start();
        }

        /// <summary>
        /// Slide navigation during playback; first always sends index 1.
        /// </summary>
        public void first()
        {
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdPlayIndex, "index:1");
        }

        public void up()
        {
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdPlayUp, "");
        }

        public void dn()
        {
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdPlayDn, "");
        }

        public void last()
        {
            // Takes two round trips: a synchronous slide count, then the jump. If the count query
            // fails, it sends "index:0".
            int pageCount = GetSlideCount();
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdPlayIndex, "index:" + pageCount);
        }

        public void GotoSlide(int index)
        {
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdPlayIndex, "index:" + index);
        }

        public void playQuit(Action onPlayQuitCallBack = null)
        {
            // The stored callback fires when the cmdPlayExit reply arrives.
            _onPlayQuitCallBack = onPlayQuitCallBack;
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdPlayExit, "");
        }
        string _curRgbColor = string.Empty;
        /// <summary>
        /// rgbColor is parsed as hexadecimal and sent as a decimal number; for example, "0000ff"
        /// becomes 255 and "ff0000" becomes 16711680. Text that is not hexadecimal throws from
        /// Convert.ToInt32 before anything is sent.
        /// </summary>
        public void SetPen(bool enable, string rgbColor = "0000ff")
        {
            string param;
            if (enable)
            {
                _curRgbColor = rgbColor;
                param = "enable:1";
                int color = Convert.ToInt32(rgbColor, 16);
                param += ";color:" + color;
            }
            else
            {
                _curRgbColor = string.Empty;
                param = "enable:0";
            }
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdSetPen, param);
        }
        /// <summary>
        /// Enabling sends only "enable:1", so eraseAll matters only when disabling, where it adds
        /// ";clear:1" or ";clear:0".
        /// </summary>
        public void SetErase(bool enable, bool eraseAll = false)
        {
            string param;
            if (enable)
            {
                param = "enable:1";
                _enableErase = true;
            }
            else
            {
                _enableErase = false;
                param = "enable:0";
                if (eraseAll)
                {
                    param += ";clear:1";
                }
                else
                {
                    param += ";clear:0";
                }
            }
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdSetErase, param);
        }

        /// <summary>
        /// The payload "exit" tells a close-and-exit apart from a plain close, and the reply's
        /// boolean goes to closeCallBack.
        /// </summary>
        public void CloseFile(bool bExit = false, Action<bool> closeCallBack = null)
        {
            if (eo == null) return;
            _closeCallBack = closeCallBack;
            if (!bExit)
            {
                eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdClose, "");
            }
            else
            {
                eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdClose, "exit");
            }
        }

        /// <summary>
        /// Two teardown paths. Without eo or eo.process, wfh is disposed at once and the handler is
        /// detached. Otherwise a close-and-exit is sent, and its reply kills the process if it is
        /// still running, then disposes and nulls eo and disposes wfh.
        /// </summary>
        public void Disposex()
        {
            ExportProgress = null;
            _onSaveCallBack = null;
            _onOpenCallBack = null;
            _onPlayQuitCallBack = null;
            if (eo == null || eo.process == null)
            {
                wfh.Child = null;
                wfh.Dispose();
                if (eo != null)
                {
                    eo.OnMessageCallBack = null;
                }
            }
            else
            {

                CloseFile(true, (b) =>
                {
                    _closeCallBack = null;
                    if (eo == null || eo.process == null)
                    {
                        return;
                    }
                    if (!eo.process.HasExited)
                    {
                        eo.process.Kill();
                    }
                    eo.OnMessageCallBack = null;
                    eo.Dispose();
                    eo = null;
                    wfh.Child = null;
                    wfh.Dispose();
                });
                // Exceptions from FreeWnd or the wait of up to one second are swallowed, for
                // example a null eo if the close callback has already run.
                try
                {
                    eo.FreeWnd();
                    eo.process.WaitForExit(1000);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Builds "pt:x,y;path:p;size:w,h;name:n" plus an optional ";tag:t". The name defaults to
        /// the file name, so "c:\a\pic.png" gives "name:pic.png". A failure comes back as a popup
        /// from the cmdOleInsertImg branch.
        /// </summary>
        public void AddOleImg(System.Windows.Point screenPt, string strFilePath, int showWidth = 100, int showHeight = 100, string tag = null, string imgName = null)
        {
            string param = "pt:" + screenPt.X + "," + screenPt.Y;
            param += ";path:" + strFilePath;
            param += ";size:" + showWidth + "," + showHeight;
            if (string.IsNullOrEmpty(imgName))
            {
                param += ";name:" + new System.IO.FileInfo(strFilePath).Name;
            }
            else
            {
                param += ";name:" + imgName;
            }
            if (!string.IsNullOrEmpty(tag))
            {
                param += ";tag:" + tag;
            }
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdOleInsertImg, param);
        }
        public void AddOleObject(System.Windows.Point screenPt, string strFilePath, string name = null, int showWidth = 32, int showHeight = 32, string icoPath = null, string tag = null)
        {
            // Lowercasing happens before the name is derived, so a default name is lowercase too;
            // ";ico:" is added only when an icon path is given.
            strFilePath = strFilePath.ToLower();
            string param = "pt:" + screenPt.X + "," + screenPt.Y;
            param += ";path:" + strFilePath;
            param += ";size:" + showWidth + "," + showHeight;
            if (string.IsNullOrEmpty(name))
            {
                param += ";name:" + new System.IO.FileInfo(strFilePath).Name;
            }
            else
            {
                param += ";name:" + name;
            }
            if (!string.IsNullOrEmpty(icoPath))
            {
                param += ";ico:" + icoPath;
            }
            if (!string.IsNullOrEmpty(tag))
            {
                param += ";tag:" + tag;
            }
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdOleInsertObj, param);
        }
        /// <summary>
        /// The second field of every command and reply is one of these numbers, or a PpOperateEvent
        /// number, and OnMessageCallBack compares against them.
        /// </summary>
        public enum PpOperateCommand : int
        {
            cmdInit = 1368,
            cmdOpen = 1324,
            cmdReload = 1325,
            cmdIsDirty = 1326,
            cmdExport = 1327,
            cmdSave = 1328,
            cmdSaveAs = 1329,
            cmdImport = 1330,
            //播放PPT
            cmdPlay = 1331,
            cmdPlayExit = 1332,
            cmdPlayUp = 1333,
            cmdPlayDn = 1334,
            cmdPlayIndex = 1335,

            cmdOleInsertObj = 1336,
            cmdOleInsertImg = 1337,
            cmdSlideCount = 1338,
            cmdSlideIndex = 1339,
            cmdSetPen = 1340,
            cmdSetErase = 1341,


            cmdSetName = 1342, //设置标注名称
            cmdSetDel = 1343,
            cmdGetTag = 1344,
            cmdIsPlay = 1345,
            cmdGetVer = 1346, //获得版本
            cmdGetSplit = 1347, //目录分割线

            cmdClose = 1357,
        }

        /// <summary>
        /// These arrive in the same command field as the command numbers and are handled by the
        /// last two branches of OnMessageCallBack.
        /// </summary>
        public enum PpOperateEvent : int
        {
            //幻灯播放开始事件      
            EventSlideShowBegin = 4024,
            //幻灯播放结束事件      
            EventSlideShowEnd = 4025,
        }
        public string CopyFileAndGetCopyPath(string path)
        {
            return eo.CopyFileAndGetCopyPath(path);
        }

        public void SetReplaceHyperlinks(bool isReplaceHyperlinks)
        {
        }

        /// <summary>
        /// Sends "tag:&lt;resTag&gt;;name:&lt;name&gt;", so the shape is chosen by its tag;
        /// SetShapeDel sends the tag alone with cmdSetDel.
        /// </summary>
        public void SetShapeName(string name, string resTag)
        {
            string param = "tag:" + resTag;
            param += ";name:" + name;
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdSetName, param);
        }

        public void SetShapeDel(string resTag)
        {
            string param = "tag:" + resTag;
            eo.SendPipeMsg(docType, (int)PpOperateCommand.cmdSetDel, param);
        }
    }
}
