/*
 * Base user control that embeds the framer ActiveX control with its menu bar, title bar and
 * built-in file commands switched off, so documents are opened, saved and closed through these
 * methods. Opening runs on one-shot System.Timers timers, off the calling thread. It retries once
 * with the stored ProgID and read-only flag, records the path in StrCurrentOpenFile and then
 * raises OpenAsyncOk through DispatcherUtils.Invoke. Subclasses hook that event to fetch their
 * interop document, and GetDoc polls the control for the active document. Most calls into the
 * control lock on axFramerControl1, including those made from timer threads.
 */
using System;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using AxDSOFramer;
using DSOFramer;
using RalmeNix.BusinessCommon.MsgBoxService;
using Timer = System.Timers.Timer;

namespace WinFormLib
{
    public class DsoOfficeBase : UserControl
    {
        /// <summary>
        /// Only stored and returned by GetEditMode and SetEditMode; nothing in this class acts on
        /// it.
        /// </summary>
        protected bool IsEditMode = false;
        /// <summary>
        /// Set only after a successful Open and cleared by CloseFile. Null or empty means no
        /// document, which GetDoc and CloseFile check first.
        /// </summary>
        public string StrCurrentOpenFile { get; protected set; }
        /// <summary>
        /// Kept for the second, explicit open attempt in OpenAsync; the first attempt does not use
        /// them.
        /// </summary>
        private Object _progId;
        private Object _bReadOnly;
        /// <summary>
        /// Type.Missing, passed for the optional Open arguments.
        /// </summary>
        private object inType = Type.Missing;
        /// <summary>
        /// Raised with this instance as argument after a document opens; not raised when both open
        /// attempts fail.
        /// </summary>
        public event System.Action<object> OpenAsyncOk;

        private System.ComponentModel.IContainer components = null;
        protected AxFramerControl axFramerControl1;

        public DsoOfficeBase()
        {
            InitializeComponent();
            axFramerControl1.Menubar = false;
            axFramerControl1.Titlebar = false;
            axFramerControl1.set_EnableFileCommand(dsoFileCommandType.dsoFileNew, false);
            axFramerControl1.set_EnableFileCommand(dsoFileCommandType.dsoFileOpen, false);
            axFramerControl1.set_EnableFileCommand(dsoFileCommandType.dsoFileClose, false);
            axFramerControl1.set_EnableFileCommand(dsoFileCommandType.dsoFileSave, false);
            axFramerControl1.set_EnableFileCommand(dsoFileCommandType.dsoFileSaveAs, false);
            axFramerControl1.set_EnableFileCommand(dsoFileCommandType.dsoFilePageSetup, false);
            axFramerControl1.set_EnableFileCommand(dsoFileCommandType.dsoFilePrint, false);
            axFramerControl1.set_EnableFileCommand(dsoFileCommandType.dsoFileProperties, false);
        }


        public virtual void OpenAsync(string filePath, string progId, bool bReadOnly = false)
        {
            // bReadOnly and progId reach the control only on the retry; the first attempt opens by
            // path alone.
            _progId = progId;
            _bReadOnly = bReadOnly;
            // The method returns at once; the open happens about 50 ms later on a thread-pool
            // thread.
            Timer time = new Timer(50);
            time.Elapsed += delegate(object sender, ElapsedEventArgs args)
            {
                // Guard so the handler acts only for its own timer; with AutoReset false it runs
                // once.
                if (sender != time)
                    return;
                time.Stop();
                try
                {
                    lock (axFramerControl1)
                    {
                        // Any document already in the control is closed before the new one is
                        // loaded.
                        axFramerControl1.Close();
                        axFramerControl1.Open(filePath);
                    }
                    // Set before OpenAsyncOk is raised, so handlers already see the new path.
                    StrCurrentOpenFile = filePath;
                    DispatcherUtils.Invoke(delegate()
                    {
                        if (OpenAsyncOk != null)
                        {
                            OpenAsyncOk(this);
                        }
                    });
                }
                catch (Exception ex)
                {
                    // The failure is logged, and a second attempt is scheduled 50 ms later that
                    // passes the read-only flag and ProgID.
                    Log.Write(Log.LogType.Warn, "dso OpenAsync error     0\r\nfile=" + filePath, ex.ToString(), "");

                    System.Timers.Timer time2 = new Timer(50);
                    time2.Elapsed += delegate(object o, ElapsedEventArgs eventArgs)
                    {
                        if (o != time2)
                            return;
                        time2.Stop();
                        try
                        {
                            lock (axFramerControl1)
                            {
                                axFramerControl1.Close();
                                axFramerControl1.Open(filePath, _bReadOnly, _progId, inType, inType);
                            }
                            StrCurrentOpenFile = filePath;
                            DispatcherUtils.Invoke(delegate()
                            {
                                if (OpenAsyncOk != null)
                                {
                                    OpenAsyncOk(this);
                                }
                            });
                        }
                        catch (Exception ex2)
                        {
                            Log.Write(Log.LogType.Warn, "dso OpenAsync error     1\r\nfile=" + filePath, ex2.ToString(), "");
                            // The user sees an error popup only after both attempts fail;
                            // StrCurrentOpenFile then keeps its previous value.
                            MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OfficeOpenError, true);
                        }
                    };
                    time2.AutoReset = false;
                    time2.Enabled = true;
                }
            };
            time.AutoReset = false;
            time.Enabled = true;
        }

        /// <summary>
        /// 拷贝文件到俺temp地方返回拷贝的地址
        /// </summary>
        public string CopyFileAndGetCopyPath(string path)
        {
            // Builds TEMP_DATA_PATH, a backslash, the name without extension, "_temp" and the
            // result of FileUtils.GetFileExt. For a file named report, the copy is named
            // report_temp followed by that extension.
            string strCopyPath = string.Empty;
           
            strCopyPath += SystemConstValue.TEMP_DATA_PATH;
            strCopyPath += "\\";
            strCopyPath += FileUtils.GetFileNameNoneExt(path);
            strCopyPath += "_temp";
            strCopyPath += FileUtils.GetFileExt(path);
            FileUtils.Copy(path, strCopyPath);
            return strCopyPath;
        }

        public virtual object GetDoc()
        {
            // No open path means no document, so the control is not queried.
            if (string.IsNullOrEmpty(StrCurrentOpenFile))
            {
                return null;
            }
            // indx counts finished reads of ActiveDocument. Both indx and obj are written by timer
            // threads and read by this loop.
            int indx = 0;
            object obj = null;
            do
            {
                // Each pass schedules one read 50 ms later on a timer thread under the control
                // lock, then waits before checking again.
                System.Timers.Timer time = new Timer(50);
                time.Elapsed += delegate(object sender, ElapsedEventArgs args)
                {
                    if (sender != time)
                        return;
                    time.Stop();
                    try
                    {
                        lock (axFramerControl1)
                        {
                            obj = axFramerControl1.ActiveDocument;
                            indx++;
                        }
                    }
                    catch (Exception ex)
                    {
						Log.Write(Log.LogType.Warn, "dso GetDoc error", ex.ToString(), "");
                        // A failed read still counts toward the limit of five.
                        obj = null;
                        indx++;
                    }
                };
                time.AutoReset = false;
                time.Enabled = true;
                // Stops once five reads have finished, so null is returned if no document appears.
                // Example: if every read yields null, the loop ends at the first check that sees
                // indx at 5, after about five 100 ms waits.
                if (indx >= 5)
                {
                    break;
                }
                // Blocks the calling thread for 100 ms between checks.
                Thread.CurrentThread.Join(100);
            } while (obj == null);
            return obj;
        }

        public virtual void SaveAsync()
        {
            // Fire-and-forget save about 90 ms later on a timer thread. A failure is only logged;
            // the caller is not told.
            System.Timers.Timer time = new Timer(90);
            time.Elapsed += delegate(object sender, ElapsedEventArgs args)
            {
                if (!(sender is Timer) || time != sender)
                    return;
                (sender as Timer).Stop();
                try
                {
                    lock (axFramerControl1)
                    {
                        axFramerControl1.Save();
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Warn, "dso SaveAsync error", ex.ToString(), "");
                }
            };
            time.AutoReset = false;
            time.Enabled = true;
        }

        public virtual void Save()
        {
            // Synchronous counterpart of SaveAsync. Errors are logged, not thrown, so callers
            // cannot see that a save failed.
            try
            {
                lock (axFramerControl1)
                {
                    axFramerControl1.Save();
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Warn, "dso SaveAsync error", ex.ToString(), "");
            }
        }

        public virtual void SaveAs(string strFileName, object dwFileForma)
        {
            // Unlike Save, exceptions from the control are not caught here and reach the caller.
            lock (axFramerControl1)
            {
                axFramerControl1.SaveAs(strFileName, dwFileForma);
            }
        }

        #region 关闭文件
        public virtual bool CloseFile(bool bExit = false)
        {
            try
            {
                // With nothing open, this returns true without touching the control.
                if (!string.IsNullOrEmpty(StrCurrentOpenFile))
                {
                    lock (axFramerControl1)
                    {
                        axFramerControl1.Close();
                    }
                    // Cleared only after Close succeeds, so a failed close keeps the path and
                    // returns false.
                    StrCurrentOpenFile = string.Empty;
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Warn, "dso CloseFile error", ex.ToString(), "");
                return false;
            }
            return true;
        }
        #endregion

        public bool GetEditMode()
        {
            return IsEditMode;
        }

        public void SetEditMode(bool bEdit)
        {
            IsEditMode = bEdit;
        }

        #region 截图
        public string CaptureImg()
        {
            try
            {
                // PrintWindow draws the control's window into the bitmap's device context, so the
                // image comes from the window itself rather than from the screen.
                System.Drawing.Graphics g = axFramerControl1.CreateGraphics();
                System.Drawing.Bitmap objBmp = new System.Drawing.Bitmap(axFramerControl1.Size.Width, axFramerControl1.Size.Height, g);
                System.Drawing.Graphics objGraphics = System.Drawing.Graphics.FromImage(objBmp);
                IntPtr intPtr = objGraphics.GetHdc();
                User32ImportUtils.PrintWindow(this.axFramerControl1.Handle, intPtr, 0);
                objGraphics.ReleaseHdc(intPtr);

                // Saved as a uniquely named file in a CaptureImg folder under the application base
                // directory, which is created if missing. Returns the file path, or null after a
                // logged failure.
                string captureTempPath = AppDomain.CurrentDomain.BaseDirectory + "CaptureImg";
                string captureFilePath = captureTempPath + @"\temp" + Guid.NewGuid() + "+.png";
                System.IO.Directory.CreateDirectory(captureTempPath);
                objBmp.Save(captureFilePath);
                return captureFilePath;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Warn, ex.StackTrace, "", "");
            }
            return null;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup: the control fills this UserControl, and its ActiveX state is
        /// loaded from the resource entry axFramerControl1.OcxState.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DsoOfficeBase));
            this.axFramerControl1 = new AxFramerControl();
            ((System.ComponentModel.ISupportInitialize)(this.axFramerControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // axFramerControl1
            // 
            this.axFramerControl1.AllowDrop = true;
            this.axFramerControl1.Dock = DockStyle.Fill;
            this.axFramerControl1.Enabled = true;
            this.axFramerControl1.Location = new System.Drawing.Point(0, 0);
            this.axFramerControl1.Name = "axFramerControl1";
            this.axFramerControl1.OcxState = ((AxHost.State)(resources.GetObject("axFramerControl1.OcxState")));
            this.axFramerControl1.Size = new System.Drawing.Size(150, 150);
            this.axFramerControl1.TabIndex = 0;
            // 
            // DsoOfficeBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.axFramerControl1);
            this.Name = "DsoOfficeBase";
            ((System.ComponentModel.ISupportInitialize)(this.axFramerControl1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
