/*
 * Writes rows of cell descriptors into a new Excel workbook through COM automation, and hands
 * document open, activate and close requests to the shared OfficeDocEmployWatcher singleton.
 * OpenDoc stores an attach object and a callback, subscribes to the watcher's events, then asks it
 * to watch the file once. Watcher events are passed to that callback together with the stored
 * object. CloseDoc either closes the document or only leaves full screen, then FreeWatchDoc stops
 * watching and clears the callback. The callback and attach object are single instance fields, so
 * each OpenDoc replaces the ones from an earlier call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using AddinService.Interface.BusinessFramework;
using MelroRex.LaunchUtils;
using Microsoft.Office.Interop.Excel;

namespace RalmeNix.BusinessFramework.Services
{
    public class OfficeDocService : IOfficeDocService
    {
        /// <summary>
        /// Returns true only when the sheet was filled and saved. Each list element is one row:
        /// element j of row i goes to Excel's 1-based cell (i+1, j+1). Any exception quits Excel if
        /// it was started, and the method returns false.
        /// </summary>
        public bool WriteExcel(string path, List<WritesInfo[]> content)
        {
            var injection = path;
            // Missing.Value is passed for each optional COM parameter so Excel applies its own
            // defaults.
            object missing = Missing.Value;

            Microsoft.Office.Interop.Excel.Application excelApp = null;

            try
            {
                // Creates a COM object from a fixed CLSID and casts it to the Excel Application
                // interface.
                excelApp = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"))) as Microsoft.Office.Interop.Excel.Application;
                excelApp.Application.Workbooks.Add(true);
                var xlBooks = excelApp.Workbooks;

                var xlBook = xlBooks.Add(missing);
                var xlSheet = xlBook.ActiveSheet as Worksheet;
                // If the active sheet is not a Worksheet, Excel is quit and released before
                // returning false.
                if (xlSheet == null)
                {
                    excelApp.Quit();
                    Marshal.ReleaseComObject(excelApp);
                    return false;
                }
                // The sheet name is the first four characters of the file name. A name shorter
                // than four characters is used whole.
                var sheetName = FileUtils.GetFileName(path);
                xlSheet.Name = sheetName.Substring(0, Math.Min(4, sheetName.Length));

                for (int i = 0; i < content.Count; i++)
                {
                    var wri = content[i];
                    for (int j = 0; j < wri.Length; j++)
                    {
                        var info = content[i][j];
                        Range range;
                        // A crossColumns value of 0 or 1 means a single cell, and larger values
                        // merge cells to the right. Example: i=0, j=2, crossColumns=3 merges cells
                        // (1,3) through (1,5), that is C1:E1.
                        if (info.crossColumns <= 1)
                            range = excelApp.Cells[i + 1, j + 1] as Range;
                        else
                        {
                            var left = xlSheet.Cells[i + 1, j + 1];
                            var right = xlSheet.Cells[i + 1, j + 1 + (info.crossColumns - 1)];
                            range = xlSheet.Range[left, right];
                            range.Merge(range.MergeCells);
                        }

                        if (range != null)
                        {
                            // The "@" format marks the range as text, so Excel keeps values as
                            // written instead of turning them into numbers or dates.
                            range.NumberFormat = "@";
                            range.NumberFormatLocal = "@";
                            range.HorizontalAlignment = Constants.xlLeft;
                            range.WrapText = true;
                            range.Font.Size = 11;
                            range.Font.Name = "宋体";
                            // This assignment runs after the left alignment above, so the range
                            // ends up centred.
                            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;

                            if (info.isBlod) { range.Font.Bold = true; }

                            // Each value is written with a leading space in front of the
                            // descriptor's text.
                            range.Value = " " + info.text;
                            range.BorderAround(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, XlBorderWeight.xlThin, XlColorIndex.xlColorIndexAutomatic, System.Drawing.Color.Black.ToArgb());
                        } 
                    }
                }

                xlSheet.SaveAs(injection, missing, missing, missing, missing, missing,
                    XlSaveAsAccessMode.xlNoChange, missing, missing, missing);

                xlBook.Close(false, missing, missing);
                xlBooks.Close();

                excelApp.Quit();

                // Each COM wrapper is released and then GC.Collect runs, so no runtime references
                // keep the Excel process alive.
                Marshal.ReleaseComObject(xlSheet);
                Marshal.ReleaseComObject(xlBook);
                Marshal.ReleaseComObject(xlBooks);
                Marshal.ReleaseComObject(excelApp);

                GC.Collect();
            }
            catch (Exception)
            {
                // excelApp stays null if creating the COM object failed. Errors during cleanup are
                // ignored so that the method still returns false.
                if (excelApp != null)
                {
                    try
                    {
                        excelApp.Quit();
                        Marshal.ReleaseComObject(excelApp);
                        GC.Collect();
                    }
                    catch (Exception)
                    {
                    }
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Set by OpenDoc and cleared by FreeWatchDoc. Its arguments are the path, the attach
        /// object, the result, and a flag that this class always passes as true.
        /// </summary>
        private Action<string, object, ReturnVal, bool> _employChange;
        private Action<string, object, ReturnVal, bool> EmployChange
        {
            get
            {
                if (_employChange == null) { return null; }
                return _employChange;
            }
            set
            {
                _employChange = value;
            }
        }
        /// <summary>
        /// Holds the object given to OpenDoc and returns it unchanged with each callback.
        /// </summary>
        private object _attachObj;
        public void OpenDoc(string filepath, object attachObj, Action<string, object, ReturnVal, bool> onEmployChange = null, bool bAutoRemain = false)
        {
            _attachObj = attachObj;
            // Handlers are attached only when a callback is given. Each such call keeps a single
            // subscription on the shared watcher.
            if (onEmployChange != null)
            {
                EmployChange = onEmployChange;
                OfficeDocEmployWatcher.GetInstance().OnDocEmployEvent -= OfficeDocService_OnDocEmployEvent;
                OfficeDocEmployWatcher.GetInstance().OnDocEmployEvent += OfficeDocService_OnDocEmployEvent;
                OfficeDocEmployWatcher.GetInstance().OnPptExitFullscreenEvent -= OnOnPptExitFullscreenEvent;
                OfficeDocEmployWatcher.GetInstance().OnPptExitFullscreenEvent += OnOnPptExitFullscreenEvent;
            }
            // Watching starts even when no callback is given. bAutoRemain is passed to the watcher
            // as it is.
            OfficeDocEmployWatcher.GetInstance().WatchFileOnce(filepath, bAutoRemain);
        }

        private void OnOnPptExitFullscreenEvent(object sender, PptExitFullScreenEventArgs e)
        {
            // When the watcher reports that a presentation has left full screen, the file path is
            // started again with its default shell handler.
            Process.Start(e.Path);    
        }

        private void OfficeDocService_OnDocEmployEvent(object sender, DocEmployHandleEventArgs e)
        {
            // Events that arrive after FreeWatchDoc has cleared the callback are dropped.
            if (EmployChange == null) { return; }
            EmployChange(e.Path, _attachObj, e.IsSuccess, true);
        }

        public void ActiveDoc(string filepath, ActiveOpr opr = ActiveOpr.Max, bool bAnotherPpt = false)
        {
            var instance = OfficeDocEmployWatcher.GetInstance();
            // ActOprPre calls TurnPage with false, while ActOprNext relies on its default
            // argument. Values not listed here do nothing.
            switch (opr)
            {
                case ActiveOpr.Max:
                    instance.ActiveDoc(filepath);
                    break;
                case ActiveOpr.ActOprMini:
                    instance.MinimizeDoc(filepath,bAnotherPpt);
                    break;
                case ActiveOpr.ActOprNext:
                    instance.TurnPage(filepath);
                    break;
                case ActiveOpr.ActOprPre:
                    instance.TurnPage(filepath, false);
                    break;
            }
        }

        public void CloseDoc(string filepath, bool bRemain = false)
        {
            // With bRemain the document stays open. Full screen is left only when the count from
            // GetFileHandles is lower than the number of window entries. Example: a count of 1
            // with 2 entries calls CloseFullScreen, while a count of 2 with 2 entries does not.
            if (!bRemain)
            {
                OfficeDocEmployWatcher.GetInstance().CloseDoc(filepath);
            }
            else
            {
                Dictionary<IntPtr, string> wndsTyps;
                int unCloseFullScreenCount = OfficeDocEmployWatcher.GetInstance().GetFileHandles(filepath, out wndsTyps);
                if (wndsTyps != null && unCloseFullScreenCount < wndsTyps.Count)
                {
                    OfficeDocEmployWatcher.GetInstance().CloseFullScreen(filepath);
                }
            }
            
            // Both branches finish by ending the watch and clearing the callback.
            FreeWatchDoc(filepath);
        }

        public void FreeWatchDoc(string filepath)
        {
            OfficeDocEmployWatcher.GetInstance().FreeWatchFile(filepath);
            // The field is shared, so this instance gets no more callbacks for any file until
            // OpenDoc supplies a new one.
            _employChange = null;
        }

        public void CloseAllDocs()
        {
            OfficeDocEmployWatcher.GetInstance().CloseAllDocs();
        }
    }
    /// <summary>
    /// Carries the path and ReturnVal result that OfficeDocService_OnDocEmployEvent passes to the
    /// callback.
    /// </summary>
    class DocEmployHandleEventArgs : EventArgs
    {
        private string _path;
        private ReturnVal _isSuccess;

        public DocEmployHandleEventArgs(string path, ReturnVal isSuccess)
        {
            _path = path;
            _isSuccess = isSuccess;
        }

        public string Path { get { return _path; } }
        public ReturnVal IsSuccess { get { return _isSuccess; } }
    }

    /// <summary>
    /// Carries the path that OnOnPptExitFullscreenEvent starts again.
    /// </summary>
    class PptExitFullScreenEventArgs:EventArgs
    {
        private string _path;

        public string Path
        {
            get { return _path; }
        }

        public PptExitFullScreenEventArgs(string path)
        {
            _path = path;
        }
    }

    /// <summary>
    /// Mutable per-file record of a process name, the starting pid, window counts, a full-screen
    /// handle and a map from handle to type. The map starts empty rather than null.
    /// </summary>
    class FileProperty
    {
        public string processName;
        public int initPid;
        public int initWnds;
        public int curWnds;
        public IntPtr fullscreenPtr;
        public Dictionary<IntPtr, string> wndsTyps = new Dictionary<IntPtr, string>();
    }

}
