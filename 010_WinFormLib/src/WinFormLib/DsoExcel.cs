/*
 * Hosts an Excel workbook in the inherited framer control and adds workbook-level save, save-as
 * and close handling through the Excel interop objects. Opening goes through the base class. When
 * its OpenAsyncOk event fires for this instance, the opened path is added to a list shared by
 * every DsoExcel. CloseFile removes the path again. When asked to exit and no workbook is left in
 * any instance, it quits Excel and kills that process by id, with a one-shot timer that tries the
 * kill again 3 seconds later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using Microsoft.Office.Interop.Excel;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Diagnostics;

namespace WinFormLib
{
    public class DsoExcel: DsoOfficeBase
    {
        public const string ExcelProgId = "Excel.Sheet";

        /// <summary>
        /// Paths opened by any DsoExcel instance. Being static, it is shared across instances and
        /// is separate from the list in DsoPPT; CloseFile quits Excel only once it is empty.
        /// </summary>
        protected static List<string> ListOpenFile = new List<string>();

        public DsoExcel()
        {
        }

        public override void OpenAsync(string filePath, string progId, bool bReadOnly=false)
        {
            // Subscribed on every open and removed in CloseFile, so a path is recorded only after
            // the base class reports a successful open.
            OpenAsyncOk += OnDocumentOpened;
            base.OpenAsync(filePath, progId, bReadOnly);
        }

        private void OnDocumentOpened(object o)
        {
            if(o.Equals(this))
            {
                ListOpenFile.Add(StrCurrentOpenFile);
            }
        }

        public Workbook GetDocument()
        {
            // Null when nothing is open, when GetDoc returns nothing, or when the active document
            // is not a Workbook.
            return GetDoc() as Workbook;
        }

        public Microsoft.Office.Interop.Excel.Application GetApp()
        {
            try
            {
                // The Application is reached through the workbook, so this returns null when no
                // workbook is open or when any of these COM calls throws.
                Workbook wb = GetDoc() as Workbook;
                if (null != wb)
                {
                    return wb.Application;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// 激活文档
        /// </summary>
        /// <returns>true 成功， false失败</returns>
        public bool ActiveDoc()
        {
            try
            {
                // Returns false only when Activate throws; the error is logged, not rethrown.
                axFramerControl1.Activate();
            }
            catch (Exception exception)
            {
                Log.Write(Log.LogType.Warn, "excel ActiveDoc error", exception.ToString(), "");
                return false;
            }
            return true;
        }

        //是否被修改过
        public bool IsDirty()
        {
            try
            {
                // Reads the framer control's flag, not Workbook.Saved; a failed read is logged and
                // reported as not modified.
                return axFramerControl1.IsDirty;
            }
            catch (Exception exception)
            {
                Log.Write(Log.LogType.Warn, "excel IsDirty error", exception.ToString(), "");
                return false;
            }
        }

        public override void Save()
        {
            Workbook wb = GetDoc() as Workbook;
            if (wb != null)
            {
                wb.Save();
                // Marks the workbook as unmodified after the explicit save.
                wb.Saved = true;
            }
        }

        public string SaveAs(string strPath, bool needSaveSource = true)
        {
            string strSaveDocPath = string.Empty;
            Workbook wb = GetDoc() as Workbook;
            if (null != wb)
            {
                try
                {
                    // Captured before wb.SaveAs runs, so the caller gets the path that was open at
                    // that point. Errors are swallowed, so the same path comes back even when the
                    // save-as fails; an empty string comes back when there is no workbook.
                    strSaveDocPath = StrCurrentOpenFile;
                    wb.SaveAs(strPath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    if(needSaveSource)
                    {
                        Save();
                    }
                }
                catch (Exception)
                {
                }
            }
            return strSaveDocPath;
        }

		public override bool CloseFile(bool bExit=false)
        {
            //excel
            OpenAsyncOk -= OnDocumentOpened;
            if (!string.IsNullOrEmpty(StrCurrentOpenFile))
            {
                Microsoft.Office.Interop.Excel.Application app = GetApp();
                if (app != null)
                {
                    try
                    {
                        // Counted before base.CloseFile closes this workbook, so a count of 1
                        // means this was the only workbook in that Excel instance.
                        int nCount = app.Workbooks.Count;
                        ListOpenFile.Remove(StrCurrentOpenFile);
                        bool bClose = base.CloseFile(bExit);
                        // Example: two DsoExcel controls each hold a file. Closing the first with
                        // bExit leaves one path in the list, so Excel keeps running. Closing the
                        // second then empties the list, and Excel is quit.
                        if (bExit && 1 == nCount && 0 == ListOpenFile.Count)
                        {
                            // Only the process of the hosted Excel window is killed, not another
                            // Excel the user has open.
                            int pid = GetExcelProcessId(app);
                            // Armed before Quit so the process is still ended 3 seconds later if
                            // Quit or the immediate kill throws.
                            KillProcessInTimer(pid);
                            try
                            {
                                app.Quit();
                                //强制关闭进程
                                KillExcelProcess(pid);
                            }
                            catch (Exception ex)
                            {
                                Log.Write(Log.LogType.Warn, "EXCEL CloseFile-Quit error", ex.ToString(), "");
                            }
                        }
                        // Reached whether or not Excel was quit; failures in the quit block are
                        // only logged.
                        return bClose;
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Warn, "EXCEL CloseFile-Quit error", ex.ToString(), "");
                    }
                }
            }
            // Also reached when no path is open, when no Application was found, or when the block
            // above threw. If base.CloseFile already ran there, the path is empty and this call
            // just returns true.
            return base.CloseFile(bExit);
        }

        /// <summary>
        /// One-shot fallback that ends the EXCEL process pid 3000 ms later, on a thread-pool thread.
        /// </summary>
        private void KillProcessInTimer(int pid)
        {
            //timer
            Timer time = new Timer(3000);
            // Ignores events from any other timer; with AutoReset off it fires once.
            time.Elapsed += delegate(object sender, ElapsedEventArgs args)
            {
                if (sender != time)
                    return;
                time.Stop();
                try
                {
                    //强制关闭进程
                    KillExcelProcess(pid);
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Warn, "EXCEL timer CloseFile-Quit error", ex.ToString(), "");
                }
            };
            time.AutoReset = false;
            time.Enabled = true;
        }

        private static int GetExcelProcessId(Microsoft.Office.Interop.Excel.Application app)
        {
            try
            {
                IntPtr pid;
                // Asks Windows which process owns Excel's main window handle.
                User32ImportUtils.GetWindowThreadProcessId(new IntPtr(app.Hwnd), out pid);
                return (int)pid;
            }
            catch (Exception)
            {
                // 0 marks an unknown process, and KillExcelProcess treats it as nothing to kill.
                return 0;
            }
        }

        private static void KillExcelProcess(int pid)
        {
            if (pid == 0) return;
            // Matching on both name and id means a process that happens to share the id but is not
            // named EXCEL is left alone.
            foreach (Process p in Process.GetProcessesByName("EXCEL"))
            {
                if (p.Id == pid)
                    p.Kill();
            }
        }
    }
}
