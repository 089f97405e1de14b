/*
 * Hosts the main window of a separately launched executable inside a WinForms control and
 * exchanges text commands with it through WM_COPYDATA. The constructor starts the process, polls
 * for its main window handle, reparents that window under this control and keeps it sized on
 * Resize. Outgoing commands are built as type:command[:param] strings by SendPipeMsg and pushed by
 * SendString. Replies arrive in DefWndProc, which stores the text in strReturn, wakes a waiting
 * synchronous sender through the shared static lock and also forwards the text to
 * OnMessageCallBack. While _appWin is zero, each SendPipeMsg overload returns without sending.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;
using MelroRex.LaunchUtils;
using DllImportUtils = MelroRex.LaunchUtils.DllImportUtils;
using RalmeNix.BusinessCommon.ConstValue;
using System.Drawing;

namespace WinFormOffice
{
    /// <summary>
    /// 在控件里嵌入外部的Office程序窗口，并通过WM_COPYDATA与之收发消息
    /// </summary>
    public class EmbedOffice : UserControl
    {
        /// <summary>
        /// Sequential layout makes the marshaller keep the three fields in declaration order,
        /// matching the native structure that WM_COPYDATA carries in lParam.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;    // 用于传递用户定义的数据 
            public int cbData;       // 指定lpData内存区域的字节数 
            public IntPtr lpData;    // 传递的数据（其大小由cbData指定）
        }

        /// <summary>
        /// Passing the struct by ref hands its address to the receiver as lParam. SendMessage
        /// blocks until the target window has processed the message.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam); 

        /// <summary>
        /// Passing IntPtr.Zero as the new parent, as FreeWnd does, turns the child back into a
        /// top-level window.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetParent", SetLastError = true)]
        static extern long SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll", EntryPoint = "MoveWindow", SetLastError = true)]
        static extern bool MoveWindow(IntPtr hwnd, int x, int y, int cx, int cy, bool repaint);
        /// <summary>
        /// The message buffer is declared as a ref string so GetSysErrMsg receives the formatted
        /// text directly.
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern int FormatMessage(
             int flag, // source and processing options
             ref IntPtr source, // message source
             int msgid, // message identifier
             int langid, // language identifier
             ref String buf, // message buffer
             int size, // maximum size of message buffer
             ref IntPtr args // array of message inserts
         );

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool UpdateWindow(IntPtr hWnd);

        /// <summary>
        /// Stays null if Process.Start returned null or threw. ExcelControl reads it to wait for
        /// the process or kill it on disposal.
        /// </summary>
        public Process process;
        private const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// Zero until StartApplication finds the hosted main window. All moves and messages target
        /// this handle.
        /// </summary>
        private IntPtr _appWin = IntPtr.Zero;

        /// <summary>
        /// Separates the type, command and optional parameter fields. ExcelControl splits replies
        /// on the same character.
        /// </summary>
        private string splitFlag = ":";
        /// <summary>
        /// Static, so one lock is shared by every EmbedOffice instance. It pairs a synchronous
        /// SendPipeMsg with the DefWndProc call that receives the reply.
        /// </summary>
        private static object obj = new object();

        /// <summary>
        /// True while a synchronous SendPipeMsg is waiting on obj for a reply.
        /// </summary>
        private static bool waitingReply;

        /// <summary>
        /// Written by DefWndProc and cleared by the synchronous overloads before they send, so it
        /// stays empty if no reply arrives within the wait.
        /// </summary>
        private string strReturn;

        /// <summary>
        /// Called for every WM_COPYDATA text, through DispatcherUtils.Invoke.
        /// </summary>
        public Action<string> OnMessageCallBack;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The external process is launched and reparented as soon as the control is constructed.
        /// Resize is hooked afterwards so that later size changes reach the hosted window.
        /// </summary>
        public EmbedOffice()
        {
            // 初始化组建
            InitializeComponent();
            //启动应用程序
            StartApplication();

            this.Resize += new EventHandler(EmbedOffice_Resize);
        }

        /// <summary>
        /// 拷贝源文件生出一个临时的文件并返回这个路径
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string CopyFileAndGetCopyPath(string path)
        {
            // The GUID makes every copy name unique, so copying the same source twice yields two
            // separate files under TEMP_DATA_PATH.
            string outPath = string.Empty;
            outPath += SystemConstValue.TEMP_DATA_PATH;
            outPath += "\\";
            outPath += FileUtils.GetFileNameNoneExt(path);
            outPath += "_";
            outPath += Guid.NewGuid();
            outPath += "_temp";
            outPath += FileUtils.GetFileExt(path);
            FileUtils.Copy(path, outPath);
            return outPath;
        }

        /// <summary>
        /// 截屏
        /// </summary>
        /// <returns>图片文件</returns>
        public string CaptureImg()
        {
            // Asks PrintWindow to draw this control's window into a bitmap of the control's
            // current size, then saves it under a CaptureImg folder beside the executable.
            try
            {
                Graphics g = this.CreateGraphics();
                Bitmap bitmap = new Bitmap(this.Size.Width, this.Size.Height, g);
                Graphics memory = Graphics.FromImage(bitmap);
                // PrintWindow needs a native device context, so the managed Graphics hands one out
                // here and takes it back right after drawing.
                IntPtr hdc = memory.GetHdc();
                DllImportUtils.User32ImportUtils.PrintWindow(this.Handle, hdc, 0);
                memory.ReleaseHdc(hdc);
                string path = AppDomain.CurrentDomain.BaseDirectory + "CaptureImg";
                string imagePath = path + "\\" + "temp"+Guid.NewGuid() + @"+.png";
                // Creates the folder on first use and does nothing when it already exists.
                System.IO.Directory.CreateDirectory(path);
                bitmap.Save(imagePath);
                return imagePath;
            }
            catch(Exception e)
            {
                // Every failure is only logged, and the method falls through to return null, so
                // callers must check for null.
                Log.Write(Log.LogType.Warn, e.StackTrace);
            }
            return null;
        }

        //启动程序
        private void StartApplication()
        {
            // 有了一个找不到句柄的问题，找了很久，最终在msdn上的一个贴子找到答案，加上过等一会儿再试试能不能解决。
            string embedApp = Application.StartupPath + @"\RalmeNix.Office.exe";
            try
            {
                // If no process is returned, _appWin stays zero and every later SendPipeMsg call
                // returns early.
                process = Process.Start(embedApp);
                if (process == null)
                {
                    return;
                }
                // Waits at most one second for the process to become idle. The main window handle
                // can still be zero after that, hence the polling loop.
                process.WaitForInputIdle(1000);
                _appWin = process.MainWindowHandle;
                int i = 0;
                // Refresh is needed each round because Process caches MainWindowHandle. With 10 ms
                // sleeps and at most 1000 tries, the loop gives up after roughly ten seconds.
                while (_appWin == IntPtr.Zero)
                {
                    process.Refresh();
                    Thread.Sleep(10);
                    _appWin = process.MainWindowHandle;
                    if (++i >= 1000)
                    {
                        break;
                    }
                }
                // When no window appeared, the process is asked to close and the Process object is
                // released.
                if (_appWin == IntPtr.Zero)
                    
                {
                    process.CloseMainWindow();
                    process.Close();
                    string lastErrMgs = GetSysErrMsg(Marshal.GetLastWin32Error());
                    new WaitHandleCannotBeOpenedException("不能创建内嵌的程序，找不到句柄," + lastErrMgs);
                }
                // The window becomes a child of this control's Handle. The y offset of -5 places
                // its top five pixels above the control's client area.
                SetParent(_appWin, Handle);
                if (!MoveWindow(_appWin, 0, -5, Width, Height, true))
                {
                    string lastErrMg = GetSysErrMsg(Marshal.GetLastWin32Error());
                    new WaitHandleCannotBeOpenedException("不能创建内嵌的程序，找不到句柄," + lastErrMg);
                }
            }
            catch(Exception e)
            {
                Log.Write(Log.LogType.Warn, "不能创建内嵌的程序，找不到句柄", e.ToString());
            }
        }

        /// <summary>
        /// Moves the hosted window under any other window handle and sizes it to w by h, with the
        /// same -5 vertical offset as the initial embedding.
        /// </summary>
        public void SetParent(IntPtr handle,int w,int h)
        {
            IntPtr hwndNewParent = handle;//新父类的句柄
            SetParent(_appWin, hwndNewParent);
            MoveWindow(_appWin, 0, -5, w, h, true);
        }

        /// <summary>
        /// Detaches the hosted window to the desktop and shrinks it to 3 by 3 pixels at (-5,-5).
        /// ExcelControl calls this during disposal.
        /// </summary>
        public void FreeWnd()
        {
            SetParent(_appWin, IntPtr.Zero);
            MoveWindow(_appWin, -5, -5, 3, 3, true);
        }

        /// <summary>
        /// Does nothing until a window was found. Otherwise it refits the hosted window to the new
        /// size and forces an immediate repaint.
        /// </summary>
        public void EmbedOffice_Resize(object sender, EventArgs e)
        {
            if (_appWin != IntPtr.Zero)
            {
                MoveWindow(_appWin, 0, -5, Width, Height, true);
                UpdateWindow(_appWin);
            }
        }

        /// <summary>
        /// Sends without waiting for a reply. For example, ("el", 1224, path) gives "el:1224:"
        /// followed by the path, and an empty parameter is left out entirely.
        /// </summary>
        public void SendPipeMsg(string strType, int strCmd,string strAppendParam="")
        {
            if (_appWin == IntPtr.Zero)
            {
                return;
            }
            string message = strType + splitFlag + strCmd;
            if (!string.IsNullOrEmpty(strAppendParam))
            {
                message += splitFlag + strAppendParam;
            }
            SendString(message);
        }

        /// <summary>
        /// Sends type:cmd, then waits on the shared lock for DefWndProc to store a reply and pulse.
        /// If nothing arrives within the wait, retMsg is the empty string set before sending.
        /// </summary>
        public void SendPipeMsg(string strType, int strCmd,out string retMsg)
        {
            if (_appWin == IntPtr.Zero)
            {
                retMsg = "appWin intptr null";
                return;
            }
            // Cleared so that a reply to an earlier command is not returned as this command's
            // result.
            strReturn = string.Empty;
            string message = strType + splitFlag + strCmd;
            SendString(message);
            lock (obj)
            {
                waitingReply = true;
                // Wait releases obj, which lets DefWndProc enter the lock, set strReturn and
                // pulse. Without a pulse it returns after 3000 ms.
                Monitor.Wait(obj, 3000);
                waitingReply = false;
                retMsg = strReturn;
                // Wakes DefWndProc, which waits up to 1500 ms after pulsing whenever waitingReply
                // was set.
                Monitor.Pulse(obj);

            }
        }

        /// <summary>
        /// Uses the same handshake as the two-argument overload, with the parameter appended as a
        /// third field when it is non-empty.
        /// </summary>
        public void SendPipeMsg(string strType, int strCmd, string strAppendParam, out string retMsg)
        {
            if (_appWin == IntPtr.Zero)
            {
                retMsg = "appWin intptr null";
                return;
            }
            strReturn = string.Empty;
            string message = strType + splitFlag + strCmd;
            if (!string.IsNullOrEmpty(strAppendParam))
            {
                message += splitFlag + strAppendParam;
            }
            SendString(message);
            lock (obj)
            {
                waitingReply = true;
                Monitor.Wait(obj, 3000);
                waitingReply = false;
                retMsg = strReturn;
                Monitor.Pulse(obj);

            }
        }

        /// <summary>
        /// Encodes the text as UTF-8, copies it into unmanaged memory and passes its address and
        /// byte length through WM_COPYDATA, with this control's handle in dwData. No terminating
        /// zero is added, so cbData is the only length.
        /// </summary>
        public bool SendString(string str)
        {
            try
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
                int len = bytes.Length;
                COPYDATASTRUCT cds;
                cds.dwData = Handle;
                cds.cbData = len;                   // 指定lpData内存区域的字节数
                cds.lpData = Marshal.AllocHGlobal(len);  // 发送给目标窗口所在进程的数据
                Marshal.Copy(bytes, 0, cds.lpData, len);
                SendMessage(_appWin, WM_COPYDATA, IntPtr.Zero, ref cds);
                // Freed only after SendMessage returns, because the receiver reads the buffer
                // during that call.
                Marshal.FreeHGlobal(cds.lpData);
                return true;
            }
            catch(Exception e)
            {
                // Failures are shown in a message box and reported as false, with no retry.
                MessageBox.Show(e.Message);
                return false;
            }
        }

        /// <summary>
        /// lParam is marshalled back into COPYDATASTRUCT, and exactly cbData bytes are copied out
        /// and decoded with Encoding.Default.
        /// </summary>
        protected override void DefWndProc(ref Message m)
        {
            if (m.Msg == WM_COPYDATA)
            {
                strReturn = string.Empty;
                COPYDATASTRUCT cds = new COPYDATASTRUCT();
                Type t = cds.GetType();
                cds = (COPYDATASTRUCT)m.GetLParam(t);
                byte[] destination = new byte[cds.cbData];
                //将指针内封装的数据转换为Char型数组
                Marshal.Copy(cds.lpData, destination, 0, destination.Length);
                //将byte型数组转换为字符串
                string strMsg = Encoding.Default.GetString(destination);
                // Pulses first and then sets strReturn while still holding the lock, so a woken
                // sender cannot read it until this block releases obj or enters Wait. When a
                // sender is waiting, this thread then waits up to 1500 ms for that sender's
                // answering pulse.
                lock (obj)
                {
                    Monitor.Pulse(obj);
                    strReturn = strMsg;
                    if (waitingReply)
                    {
                        Monitor.Wait(obj, 1500);
                    }
                }
                // Every reply also goes to the callback, including replies already consumed by a
                // synchronous sender.
                if (OnMessageCallBack != null)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        OnMessageCallBack(strMsg);
                    });
                }
            }
            // All messages, WM_COPYDATA included, still get the default handling.
            base.DefWndProc(ref m);
        }

        /// <summary> 
        /// 获取系统错误信息描述 
        /// </summary> 
        /// <param name="errCode">系统错误码</param> 
        /// <returns></returns> 
        public static string GetSysErrMsg(int errCode)
        {
            // Gets the system text for a Win32 error code, limited to 255 characters. The result
            // stays null if nothing is written.
            IntPtr tempptr = IntPtr.Zero;
            string msg = null;
            FormatMessage(0x1300, ref tempptr, errCode, 0, ref msg, 255, ref tempptr);
            return msg;
        }

        /// <summary> 
        /// 释放资源 
        /// </summary> 
        /// <param name="disposing"></param> 
        protected override void Dispose(bool disposing)
        {
            // Only the component container is released here. The hosted process is stopped by
            // ExcelControl.Disposex, not by this method.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// 初始化组件 
        /// </summary> 
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // EmbedOffice 
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Name = "EmbedOffice";
            this.ResumeLayout(false);

        }
    }
}
