/*
 * Drives a Word document through the same text protocol, tagged "wd": each command number from
 * WdOperateCommand is sent with eo.SendPipeMsg. LoadFile checks the file and sends cmdOpen
 * directly, with no init round trip. OnMessageCallBack handles the open, save-as and close replies
 * by calling the stored callbacks, and IsDirty reads its answer synchronously. Closing the hosting
 * window runs Disposex, which sends a close-and-exit and tears down the process and wfh when that
 * reply arrives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.MsgBoxService;

namespace WinFormOffice
{
    public partial class WordControl : UserControl
    {
        /// <summary>
        /// Prefixed to every command and required as the first field of every reply that is
        /// handled.
        /// </summary>
        private const string docType = "wd";

        /// <summary>
        /// Set by LoadFile and called only when the open payload is a single "true"; cleared by
        /// Disposex.
        /// </summary>
        private Action _onOpenCallBack;
        private Action<bool> _onSaveCallBack;
        private Action<bool> _closeCallBack;

        public WordControl()
        {
            InitializeComponent();
            Loaded += (sender, args) =>
            {
                Window.GetWindow(this).Closed += wnd_Closed;
            };
            eo.OnMessageCallBack += OnMessageCallBack;
        }

        void wnd_Closed(object sender, System.EventArgs e)
        {
            Disposex();
        }

        private void OnMessageCallBack(string s)
        {
            //每个消息回调都检测cmd对应的是否是自己
            if (string.IsNullOrEmpty(s)) return;
            string[] ss = s.Split(':');
            // A message needs all three fields before any branch runs; otherwise it is dropped.
            if (ss.Length < 3 || ss[0] != docType) return;
            int cmd = int.Parse(ss[1]);
            if (cmd == (int)WdOperateCommand.cmdOpen)
            {
                string[] boolAndMsg = ss[2].Split(';');
                // A single-field payload is a bare boolean: "true" fires the open callback and
                // "false" is dropped silently. Two or more fields mean failure, with the detail in
                // the second field, where "Wps setup" selects the WPS message.
                if (boolAndMsg.Length <= 1)
                {
                    if (bool.Parse(ss[2]) && _onOpenCallBack != null)
                    {
                        _onOpenCallBack();
                    }
                    return;
                }
                else
                {
                    string errMsg = string.Empty;
                    if (boolAndMsg[1] == "Wps setup")
                    {
                        errMsg = "文件打开失败，请检查是否安装过wps或使用注册表清理工具清理wps残余项";
                    }
                    else
                    {
                        errMsg = "文件打开失败，请检查office是否安装正常或者文件是否损坏。";
                    }
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowPopupMsg(errMsg, true);
                    });
                    Log.Write(Log.LogType.Critical, errMsg + "   " + boolAndMsg[1], "");
                }

            }
            else if (cmd == (int)WdOperateCommand.cmdSaveAs)
            {
                // The saveAs boolean is passed straight to the callback, with no logging.
                if (_onSaveCallBack != null)
                    _onSaveCallBack(bool.Parse(ss[2]));
            }
            else if (cmd == (int)WdOperateCommand.cmdClose)
            {
                // Disposex's teardown runs inside this callback once the close reply arrives.
                if (_closeCallBack != null)
                {
                    _closeCallBack(bool.Parse(ss[2]));
                }
            }
        }

        public string CopyFileAndGetCopyPath(string path)
        {
            return eo.CopyFileAndGetCopyPath(path);
        }

        public string CaptureImg()
        {
            return eo.CaptureImg();
        }

        /// <summary>
        /// Accepts only an existing doc or docx file whose first four bytes match the fixed
        /// signature for that extension; a short file leaves zeros and fails.
        /// </summary>
        public bool IsSafeFile(string filePath)
        {
            filePath = filePath.ToLower();
            if (!MelroRex.LaunchUtils.FileUtils.Exists(filePath))
            {
                return false;
            }
            string fileExtNonePoint = MelroRex.LaunchUtils.FileUtils.GetFileExtNonePoint(filePath);
            if (fileExtNonePoint != "doc" && fileExtNonePoint != "docx")
            {
                return false;
            }
            using (System.IO.FileStream fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                byte[] array = new byte[4];
                fileStream.Read(array, 0, 4);
                if (fileExtNonePoint == "doc")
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
        /// <summary>
        /// The callback is stored before the null check, and a valid path goes out in a single
        /// cmdOpen.
        /// </summary>
        public void LoadFile(string path, Action onOpenCallBack = null)
        {
            this._onOpenCallBack = onOpenCallBack;
            if (eo == null)
            {
                return;
            }
            if (!IsSafeFile(path))
            {
                Log.Write(Log.LogType.Critical, "word文件头数据和文件不匹配" + path, "");
                DispatcherUtils.Invoke(() =>
                {
                    MsgBoxService.ShowPopupMsg("打开失败，不可识别的文件", true);
                });
                return;
            }
            eo.SendPipeMsg(docType, (int)WdOperateCommand.cmdOpen, path);
        }

        /// <summary>
        /// Each pair is written as "key:value;", so {a:1, b:2} becomes "a:1;b:2;" in dictionary
        /// enumeration order; the string is sent, then logged.
        /// </summary>
        public void SetCourseWareData(Dictionary<string, string> keyValue)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in keyValue)
            {
                sb.Append(item.Key + ":" + item.Value + ";");
            }
            eo.SendPipeMsg(docType, (int)WdOperateCommand.cmdTabKV, sb.ToString());
            Log.Write(Log.LogType.Normal, "教案data：" + sb, "", "");
        }
        /// <summary>
        /// The value is sent unchanged with cmdTabVl and then logged.
        /// </summary>
        public void SetHotsData(string Value)
        {
            eo.SendPipeMsg(docType, (int)WdOperateCommand.cmdTabVl, Value);
            Log.Write(Log.LogType.Normal, "教案hots：" + Value, "", "");
        }

        /// <summary>
        /// A null eo, an empty answer and a mismatched answer all return false.
        /// </summary>
        public bool IsDirty()
        {
            if (eo == null)
            {
                return false;
            }
            string res;
            eo.SendPipeMsg(docType, (int)WdOperateCommand.cmdIsDirty, out res);
            if (string.IsNullOrEmpty(res))
            {
                return false;
            }
            string[] ss = res.Split(':');
            if (ss.Length >= 3 && ss[0] == docType && int.Parse(ss[1]) == (int)WdOperateCommand.cmdIsDirty)
            {
                var isDirty = bool.Parse(ss[2]);
                return isDirty;
            }
            return false;
        }
        /// <summary>
        /// The path is lowercased, and the result arrives through the cmdSaveAs branch.
        /// </summary>
        public void SaveAs(string path, Action<bool> onSaveCallBack = null)
        {
            if (eo == null) return;
            _onSaveCallBack = onSaveCallBack;
            eo.SendPipeMsg(docType, (int)WdOperateCommand.cmdSaveAs, path.ToLower());
        }


        /// <summary>
        /// The payload "exit" marks a close-and-exit, and the reply's boolean goes to
        /// closeCallBack.
        /// </summary>
        public void CloseFile(bool bExit = false, Action<bool> closeCallBack = null)
        {
            _closeCallBack = closeCallBack;
            if (!bExit)
            {
                eo.SendPipeMsg(docType, (int)WdOperateCommand.cmdClose, "");
            }
            else
            {
                eo.SendPipeMsg(docType, (int)WdOperateCommand.cmdClose, "exit");
            }
        }

        /// <summary>
        /// Without eo or eo.process, wfh is disposed at once. Otherwise a close-and-exit is sent,
        /// and its reply kills the process if it is still running, then disposes eo and wfh.
        /// FreeWnd and a wait of up to one second run here, with exceptions swallowed.
        /// </summary>
        public void Disposex()
        {
            _onSaveCallBack = null;
            _onOpenCallBack = null;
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
        /// The second field of each Word message is one of these numbers.
        /// </summary>
        public enum WdOperateCommand : int
        {
            cmdOpen = 1124,
            cmdReLoad = 1125,
            cmdIsDirty = 1126,
            cmdSave = 1127,
            cmdSaveAs = 1128,
            cmdTabKV = 1131, //自定义属性key-value
            cmdTabVl = 1132, //自定义属性values
            cmdClose = 1133,
        }
    }
}
