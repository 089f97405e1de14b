/*
 * Drives a spreadsheet opened in an external process by sending "el:<command>[:param]" strings
 * through eo.SendPipeMsg. OnMessageCallBack parses replies of the same shape and dispatches them
 * to the callbacks stored by LoadFile, SaveAs and CloseFile. IsDirty is the one synchronous query
 * and blocks until a reply or a timeout. When the owning window closes, Disposex requests a close
 * with exit and tears down eo and wfh once the close reply arrives.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO;
using WinFormOffice;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.MsgBoxService;

namespace WinFormOffice
{
    /// <summary>
    /// ExcelControl.xaml 的交互逻辑
    /// </summary>
    public partial class ExcelControl : UserControl
    {
        /// <summary>
        /// These codes are sent as the second field of each message and matched against the second
        /// field of replies, so the receiving process must use the same numbers.
        /// </summary>
        public enum ElOperateCommand
        {
            cmdOpen = 1224,
            cmdReload = 1225,
            cmdIsDirty = 1226,
            cmdSave = 1227,      
            cmdSaveAs = 1228,    
            cmdClose = 1229,
        }

        /// <summary>
        /// The window's Closed event is hooked only on Loaded, because Window.GetWindow needs the
        /// control to be inside a window.
        /// </summary>
        public ExcelControl()
        {
            InitializeComponent();
            Loaded += (sender,args) =>
            {
                Window win = Window.GetWindow(this);
                win.Closed += wnd_Closed;
            };
            eo.OnMessageCallBack += OnMessageCallBack;
        }

        /// <summary>
        /// First field of every outgoing message. Replies with any other first field are ignored.
        /// </summary>
        const string docType = "el";
        /// <summary>
        /// Each field holds only the latest callback passed in, so a second LoadFile, SaveAs or
        /// CloseFile before the reply replaces the earlier callback.
        /// </summary>
        private Action _onOpenCallBack;
        private Action<bool> _onSaveCallBack;
        private Action<bool> _closeCallBack;

        void wnd_Closed(object sender, EventArgs e)
        {
            Disposex();
        }

        /// <summary>
        /// Replies with fewer than three fields are dropped. For example, "el:1228:true" calls the
        /// save callback with true. int.Parse and bool.Parse throw on malformed fields.
        /// </summary>
        private void OnMessageCallBack(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return;
            }
            var strArr = s.Split(':');
            if (strArr.Length < 3 || strArr[0] != docType)
            {
                return;
            }
            int cmd = int.Parse(strArr[1]);
            if (cmd == (int)ElOperateCommand.cmdOpen)
            {
                // An open payload without ';' is a completion flag. With ';', the second part is
                // an error tag, and only the tag compared below gets its own message.
                var e = strArr[2].Split(';');
                if(e.Length == 1)
                {
                    var isOpenCompleted = bool.Parse(strArr[2]);
                    // A false completion flag is ignored.
                    if (isOpenCompleted)
                    {
                        if (_onOpenCallBack != null)
                        {
                            _onOpenCallBack();
                        }
                    } 
                }
                else
                {
                    string errMsg = string.Empty;
                    if (e[1] == "Wps setup")
                    {
                        errMsg = "文件打开失败，请检查是否安装过wps或使用注册表清理工具清理wps残余项";
                    }
                    else
                    {
                        errMsg = "文件打开失败，请检查office是否安装正常或者文件是否损坏。";
                    }
                    // The popup goes through the UI dispatcher, and the raw tag is logged together
                    // with the message.
                    DispatcherUtils.Invoke(() => { MsgBoxService.ShowPopupMsg(errMsg, true); });
                    Log.Write(Log.LogType.Warn, errMsg+"   "+e[1]);
                }
            }
            else if (cmd == (int)ElOperateCommand.cmdSaveAs)
            {
                if (_onSaveCallBack != null)
                {
                    var res = bool.Parse(strArr[2]);
                    _onSaveCallBack(res);
                }
            }
            else if (cmd == (int)ElOperateCommand.cmdClose)
            {
                if (_closeCallBack != null)
                {
                    var res = bool.Parse(strArr[2]);
                    _closeCallBack(res);
                }
            }
        }

        public string CaptureImg()
        {
            return eo.CaptureImg();
        }

        /// <summary>
        /// 校验文件安全性
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool IsSafeFile(string filePath)
        {
            // Lower-casing makes the extension test case-insensitive. The file must then exist,
            // end in xls or xlsx, and start with the four bytes expected for that extension.
            filePath = filePath.ToLower();
            if (!FileUtils.Exists(filePath))
            {
                return false;
            }
            var ext = FileUtils.GetFileExtNonePoint(filePath);
            if (ext != ("xls") && ext != ("xlsx"))
            {
                return false;
            }
            using (FileStream FileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                byte[] FileHead = new byte[4];
                // In a file shorter than four bytes the unread slots stay zero, so the header
                // comparison fails.
                FileStream.Read(FileHead, 0, 4);
                if (ext == ("xls"))
                {
                    if (FileHead[0] != 0xD0 || FileHead[1] != 0xCF || FileHead[2] != 0x11 || FileHead[3] != 0xE0) return false;
                    return true;
                }
                else if (ext == ("xlsx"))
                {
                    if (FileHead[0] != 0x50 || FileHead[1] != 0x4B || FileHead[2] != 0x03 || FileHead[3] != 0x04) return false;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public void LoadFile(string path, Action onOpenCallBack = null)
        {
            // The callback is stored before the checks, so it stays set even when no open request
            // is sent. The open result arrives later through OnMessageCallBack.
            _onOpenCallBack = onOpenCallBack;
            if (eo == null)
                return;
            if (!IsSafeFile(path))
            {
                Log.Write(Log.LogType.Warn, ("excel文件头数据和文件不匹配"+path));
                DispatcherUtils.Invoke(() =>
                {
                    MsgBoxService.ShowPopupMsg(@"打开失败，不可识别的文件", true);
                });
                return;
            }
            eo.SendPipeMsg(docType, (int)ElOperateCommand.cmdOpen, path);
        }

        public string CopyFileAndGetCopyPath(string path)
        {
            return eo.CopyFileAndGetCopyPath(path);
        }

        public bool IsDirty()
        {
            // Blocks for up to three seconds. It returns true only for the reply "el:1226:true";
            // no reply, another command or a false flag all give false.
            if (eo == null)
                return false;
            string msg;
            eo.SendPipeMsg(docType, (int)ElOperateCommand.cmdIsDirty, out msg);
            if (string.IsNullOrEmpty(msg))
                return false;
            var strArr = msg.Split(':');
            return strArr.Length >= 3
                   && strArr[0] == docType
                   && int.Parse(strArr[1]) == (int)ElOperateCommand.cmdIsDirty
                   && bool.Parse(strArr[2]);
        }

        public void SaveAs(string path, Action<bool> onSaveCallBack = null)
        {
            if (eo == null)
                return;
            // The target path is sent lower-cased. The outcome arrives through the cmdSaveAs
            // branch of OnMessageCallBack.
            _onSaveCallBack = onSaveCallBack;
            eo.SendPipeMsg(docType, (int)ElOperateCommand.cmdSaveAs, path.ToLower());
        }

        public void CloseFile(bool bExit = false,Action<bool> closeCallBack = null)
        {
            if (eo == null)
                return;
            _closeCallBack = closeCallBack;
            // With bExit true, "exit" is sent as the third field. With bExit false, the empty
            // parameter is dropped and the message is just "el:1229".
            if (!bExit)
            {
                eo.SendPipeMsg(docType, (int)ElOperateCommand.cmdClose,"");
            }
            else
            {
                eo.SendPipeMsg(docType, (int)ElOperateCommand.cmdClose, @"exit");
            }
        }

        public void Disposex()
        {
            _onSaveCallBack = null;
            _onOpenCallBack = null;
            // With no process, wfh is cleared and disposed at once.
            if (eo == null || eo.process == null)
            {
                wfh.Child = null;
                wfh.Dispose();
                if (eo != null)
                {
                    eo.OnMessageCallBack = null;
                }
                return;
            }
            // Otherwise a close with exit is requested, and the teardown (kill the process if it
            // is still running, dispose eo, clear wfh) runs only when the close reply reaches this
            // callback.
            CloseFile(true, (b)=>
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
            // Detaches the window and waits up to one second for the process to exit, swallowing
            // any exception.
            try
            {
                eo.FreeWnd();    // 不能销毁，否则出错
                eo.process.WaitForExit(1000);
            }
            catch
            {
                
            }
        }
    }
}
