/*
 * DsoWord hosts a Word document in the framer control it inherits. OpenAsync hooks
 * OnDocumentOpened to the base class's OpenAsyncOk and then opens the file. When the open
 * completes, OnDocumentOpened restores the arrow cursor, records the file in a list shared by all
 * instances, and caches the Word Document and Application. Save, SaveAs and IsDirty work through
 * that cached document. CloseFile removes the file from the shared list; on exit, when this was
 * Word's only document and the list is empty, it finds Word's process id, quits Word and kills
 * that process, with a 3-second timer trying the kill again. The two sink classes handle
 * PowerPoint and Word application events; each handler prints its event name, and the PowerPoint
 * slide show start also ends the show.
 */
using MelroRex.LaunchUtils;
using DllImportUtils = MelroRex.LaunchUtils.DllImportUtils;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Timers;
using HWND = System.IntPtr;

namespace WinFormLib
{
    /// <summary>
    /// 简单件的实现
    /// </summary>
    public class DsoWord : DsoOfficeBase
    {
        /// <summary>
        /// Set in OnDocumentOpened; null until a document opens or when the active document is not
        /// a Word document.
        /// </summary>
        Microsoft.Office.Interop.Word.Document doc;
        /// <summary>
        /// The Word application taken from the document; CloseFile needs it for the document count,
        /// the window caption and Quit.
        /// </summary>
        Microsoft.Office.Interop.Word.Application app;
        /// <summary>
        /// Filled by GetWordProcessId just before quitting; 0 means the process was not found.
        /// </summary>
        int wordProcessId;
        System.Reflection.EventInfo evi;
        System.Reflection.MethodInfo met;
        Delegate dele;
        public DsoWord()
        {
            
        }
        /// <summary>
        /// The handler is attached before the base open starts, so the OpenAsyncOk completion
        /// raised by the base reaches it.
        /// </summary>
        public override void OpenAsync(string filePath, string progId, bool bReadOnly = false)
        {
            OpenAsyncOk += OnDocumentOpened;
            base.OpenAsync(filePath, progId, bReadOnly);
        }
        void OnDocumentOpened(object o)
        {
            // Loads the stock arrow cursor and sets it as the current cursor.
            DllImportUtils.User32ImportUtils.SetCursor(DllImportUtils.User32ImportUtils.LoadCursor(IntPtr.Zero, DllImportUtils.User32ImportUtils.CursorType.IDC_ARROW));
            // The file is added to the shared list only when the sender is this instance.
            if (o.Equals(this))
            {
                // ListOpenFile is static, so every DsoWord adds to the same list, and CloseFile
                // checks its count before quitting Word.
                ListOpenFile.Add(StrCurrentOpenFile);
            }

            // Locks the control so this read does not overlap the other members of this class that
            // lock the same object.
            lock (axFramerControl1)
            {
                // Reads ActiveDocument first and falls back to GetDoc if that throws. If GetDoc
                // throws too, the method returns and leaves doc and app as they were.
                try
                {
                    doc = axFramerControl1.ActiveDocument as Microsoft.Office.Interop.Word.Document;
                }
                catch (Exception )
                {
                    try
                    {
                        doc = GetDoc() as Microsoft.Office.Interop.Word.Document;
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
                 
                
            }
            

            // The "as" cast gives null when the active object is not a Word document, and then no
            // application is cached.
            if (doc == null) return;

            app = doc.Application as Microsoft.Office.Interop.Word.Application;
        }
        private void OnWindowSelectionChange(Microsoft.Office.Interop.Word.Selection Sel)
        {
        }

        /// <summary>
        /// Returns null until a Word document has opened.
        /// </summary>
        public Microsoft.Office.Interop.Word.Document GetDocument()
        {
            return doc;
        }
        public Microsoft.Office.Interop.Word.Application GetApp()
        {
            return app;
        }
        /// <summary>
        /// Returns false and writes an error to the log if activating the control throws; otherwise
        /// returns true.
        /// </summary>
        public bool ActiveDoc()
        {
            try
            {
                lock (axFramerControl1)
                {
                    axFramerControl1.Activate();
                }
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, "word ActiveDoc error", e.ToString());
                return false;
            }
            return true;
        }
        /// <summary>
        /// 文档是否被修改
        /// </summary>
        /// <returns></returns>
        public bool IsDirty()
        {
            try
            {
                // With no document, or when reading Saved throws, the result is false.
                if (doc == null) { return false; }
                // Saved is true when there are no unsaved changes, so the result is its negation.
                return !doc.Saved;
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, "word IsDirty error", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 是否允许编辑
        /// </summary>
        /// <returns></returns>
        public bool GetEnable()
        {
            lock (axFramerControl1)
            {
                // Reads the control's Enabled state while holding the same lock as the other
                // members of this class.
                return axFramerControl1.Enabled;
            }
        }


        /// <summary>
        /// Calling this with no argument disables the control, because bEnable defaults to false.
        /// </summary>
        public void SetEnable(bool bEnable = false)
        {
            lock (axFramerControl1)
            {
                axFramerControl1.Enabled = bEnable;
            }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        public override void Save()
        {
            // Without a document there is nothing to save, and the base save is skipped as well.
            if (doc == null)
            {
                return;
            }
            base.Save();
            // Marking the document saved after the base save makes IsDirty return false.
            doc.Saved = true;
        }
        /// <summary>
        /// 保存到新路径, 不改变原有文件
        /// </summary>
        /// <param name="strPath"></param>
        public string SaveAs(string strPath, bool needSaveSource = true)
        {
            // Returns the path that was current before the call, or an empty string when no
            // document is loaded.
            string strOldPath = string.Empty;
            if (doc != null)
            {
                strOldPath = StrCurrentOpenFile;
                // Missing.Value fills each optional parameter that is not set, so Word uses its
                // own default for it.
                object missObj = System.Reflection.Missing.Value;
                var saveFormat = WdSaveFormat.wdFormatDocumentDefault;
                object val = saveFormat;
                // Sixteen arguments: the path, the format, then fourteen Missing values.
                doc.SaveAs(
                        strPath, 
                        val, //FileFormat
                        missObj, 
                        missObj, 
                        missObj, 
                        missObj, 
                        missObj, 
                        missObj, 
                        missObj, 
                        missObj,
                        missObj,
                        missObj,
                        missObj,
                        missObj,
                        missObj,
                        missObj);
                doc.Saved = true;
                // When needSaveSource is true, Save runs afterward; it calls the base save and
                // marks the document saved again.
                if(needSaveSource)
                {
                    Save();
                }
            }
            return strOldPath;
        }

        /// <summary>
        /// The files opened by any DsoWord instance; an entry is added on open and removed in
        /// CloseFile.
        /// </summary>
        protected static List<string> ListOpenFile = new List<string>();
        public override bool CloseFile(bool bExit = false)
        {
            // Removes the open handler here so a later open does not call this instance's handler.
            OpenAsyncOk -= OnDocumentOpened;
            // Word's quit path is taken only when a file is open and an application has been
            // cached; otherwise only the base close runs.
            if (!string.IsNullOrEmpty(StrCurrentOpenFile) && app != null)
            {
                try
                {
                    // Read before the base close, so a count of 1 means this file was the only
                    // document in that Word instance.
                    int documentCount = app.Documents.Count;
                    ListOpenFile.Remove(StrCurrentOpenFile);
                    bool isClosed = base.CloseFile(bExit);
                    // Word is quit only on exit, when it held just this document and no DsoWord
                    // still lists an open file.
                    if (bExit && documentCount == 1 && ListOpenFile.Count == 0)
                    {
                        // The process id is found before Quit, because finding it requires setting
                        // the Word window's caption.
                        wordProcessId = GetWordProcessId();
                        // Sets up a delayed kill of the same process, 3 seconds later, in case it
                        // has not ended by then.
                        KillProcessInTimer();
                        object nullobject = System.Reflection.Missing.Value;
                        object falseobject = false;
                        // Passing false as the first Quit argument, SaveChanges, makes Word close
                        // without saving.
                        app.Quit(ref falseobject, ref nullobject, ref nullobject);
                        // Kills only the winword process that this control used, if it is still running.
                        KillWordProcess(wordProcessId);
                    }
                    return isClosed;
                }
                catch (Exception e)
                {
                    // After the error is logged, control falls through to the base close below.
                    Log.Write(Log.LogType.Error, "word CloseFile-Quit error", e.ToString());
                }
            }
            return base.CloseFile(bExit);
        }
        /// <summary>
        /// Copies wordProcessId into a local when the timer is created, so a later change to the
        /// field does not change which process is killed.
        /// </summary>
        void KillProcessInTimer()
        {
            int pid = wordProcessId;
            Timer time = new Timer(3000);
            // Runs once, 3000 ms later, on a thread-pool thread; any error during the kill is
            // logged, not thrown.
            time.Elapsed += delegate(System.Object sender, ElapsedEventArgs args) 
            {
                // Acts only when the event comes from this timer.
                if (sender != time)
                {
                    return;
                }
                time.Stop();
                try
                {
                    KillWordProcess(pid);
                }
                catch (Exception e)
                {
                    Log.Write(Log.LogType.Error, "word timer CloseFile-Quit error", e.ToString());
                }
            };
            // AutoReset false makes Elapsed fire just once; setting Enabled then starts the
            // countdown.
            time.AutoReset = false;
            time.Enabled = true;
        }

        private int GetWordProcessId()
        {
            try
            {
                // A fresh GUID makes the caption unique, so FindWindow matches this application's
                // window and no other.
                string caption = Guid.NewGuid().ToString();
                app.Caption = caption;
                // Looks for a window with class "OpusApp" and the new caption; if none is found,
                // or any step throws, the result is 0.
                HWND hwnd = DllImportUtils.User32ImportUtils.FindWindow("OpusApp", caption);
                if (hwnd == HWND.Zero) return 0;
                IntPtr pid;
                // Gets the id of the process that owns the window, then narrows it to an int.
                DllImportUtils.User32ImportUtils.GetWindowThreadProcessId(hwnd, out pid);
                return (int)pid;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private static void KillWordProcess(int pid)
        {
            // An id of 0 means the process was not found, so nothing is killed.
            if (pid == 0) return;
            // Kills a process only if it is among those named "winword" and has the given id, so a
            // process of another name with that id is left alone.
            foreach (Process p in Process.GetProcessesByName("winword"))
            {
                if (p.Id == pid)
                {
                    p.Kill();
                }
            }
        }

    }

    #region Onlyoffice connect event
    /// <summary>
    /// Receives PowerPoint application events through the EApplication interface. It is visible to
    /// COM and generates no class interface, and it is hidden in the type library. Every handler
    /// except SlideShowBegin only writes its event name to the console.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public class EApplicationSink : EApplication
    {
        public void WindowSelectionChange(Microsoft.Office.Interop.PowerPoint.Selection Sel)
        {
            Console.WriteLine("EApplicationSink    WindowSelectionChange");
        }
        /// <summary>
        /// Cancel is left as received.
        /// </summary>
        public void WindowBeforeRightClick(Microsoft.Office.Interop.PowerPoint.Selection Sel, ref bool Cancel)
        {
            Console.WriteLine("EApplicationSink   WindowBeforeRightClick ");
        }
        public void WindowBeforeDoubleClick(Microsoft.Office.Interop.PowerPoint.Selection Sel, ref bool Cancel)
        {
            Console.WriteLine("EApplicationSink   WindowBeforeDoubleClick ");
        }
        public void PresentationClose(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
        {
            Console.WriteLine("EApplicationSink    PresentationClose");
        }
        public void PresentationSave(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
        {
            Console.WriteLine("EApplicationSink   PresentationSave ");
        }
        public void PresentationOpen(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
        {
            Console.WriteLine("EApplicationSink  PresentationOpen  ");
        }
        public void NewPresentation(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
        {
            Console.WriteLine("EApplicationSink   NewPresentation ");
        }
        public void PresentationNewSlide(Microsoft.Office.Interop.PowerPoint.Slide Sld)
        {
            Console.WriteLine("EApplicationSink   PresentationNewSlide ");
        }
        public void WindowActivate(Microsoft.Office.Interop.PowerPoint.Presentation Pres, Microsoft.Office.Interop.PowerPoint.DocumentWindow Wn)
        {
            Console.WriteLine("EApplicationSink   WindowActivate ");
        }
        public void WindowDeactivate(Microsoft.Office.Interop.PowerPoint.Presentation Pres, Microsoft.Office.Interop.PowerPoint.DocumentWindow Wn)
        {
            Console.WriteLine("EApplicationSink   WindowDeactivate ");
        }
        /// <summary>
        /// Ends each slide show as soon as it starts; a COMException from Exit is ignored so the
        /// console line is still written.
        /// </summary>
        public void SlideShowBegin(Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn)
        {
            try
            {
                Wn.View.Exit();
            }
            catch (COMException)
            {
                
            }
            
            Console.WriteLine("EApplicationSink   SlideShowBegin ");
        }
        public void SlideShowNextBuild(Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn)
        {
            Console.WriteLine("EApplicationSink   SlideShowNextBuild ");
        }
        public void SlideShowNextSlide(Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn)
        {
            Console.WriteLine("EApplicationSink    SlideShowNextSlide");
        }
        public void SlideShowEnd(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
        {
            Console.WriteLine("EApplicationSink  SlideShowEnd  ");
        }
        public void PresentationPrint(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
        {
            Console.WriteLine("EApplicationSink   PresentationPrint ");
        }
        public void SlideSelectionChanged(Microsoft.Office.Interop.PowerPoint.SlideRange SldRange)
        {
            Console.WriteLine("EApplicationSink   SlideSelectionChanged ");
        }
        public void ColorSchemeChanged(Microsoft.Office.Interop.PowerPoint.SlideRange SldRange)
        {
            Console.WriteLine("EApplicationSink    ColorSchemeChanged");
        }
        public void PresentationBeforeSave(Microsoft.Office.Interop.PowerPoint.Presentation Pres, ref bool Cancel)
        {
            Console.WriteLine("EApplicationSink    PresentationBeforeSave");
        }
        public void SlideShowNextClick(Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn, Microsoft.Office.Interop.PowerPoint.Effect nEffect)
        {
            Console.WriteLine("EApplicationSink    SlideShowNextClick");
        }
        public void AfterNewPresentation(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
        {
            Console.WriteLine("EApplicationSink    AfterNewPresentation");
        }
        public void AfterPresentationOpen(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
        {
            Console.WriteLine("EApplicationSink    AfterPresentationOpen");
        }
        public void PresentationSync(Microsoft.Office.Interop.PowerPoint.Presentation Pres, Microsoft.Office.Core.MsoSyncEventType SyncEventType)
        {
            Console.WriteLine("EApplicationSink   PresentationSync ");
        }
        public void SlideShowOnNext(Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn)
        {
            Console.WriteLine("EApplicationSink   SlideShowOnNext ");
        }
        public void SlideShowOnPrevious(Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn)
        {
            Console.WriteLine("EApplicationSink   SlideShowOnPrevious ");
        }
               
    };
    /// <summary>
    /// Receives Word application events through ApplicationEvents2 without a generated class
    /// interface. Each handler only writes its event name to the console and changes no ref
    /// argument.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class ApplicationEventsSink : ApplicationEvents2
    {
        public void Startup()
        {
            Console.WriteLine("ApplicationEventsSink    Startup");
        }
        public void Quit()
        {
            Console.WriteLine("ApplicationEventsSink    Quit");
        }
        public void DocumentChange()
        {
            Console.WriteLine("ApplicationEventsSink    DocumentChange");
        }
        public void DocumentOpen(Microsoft.Office.Interop.Word.Document Doc)
        {
            Console.WriteLine("ApplicationEventsSink    DocumentOpen");
        }
        public void DocumentBeforeClose(Microsoft.Office.Interop.Word.Document Doc, ref bool Cancel)
        {
            Console.WriteLine("ApplicationEventsSink    DocumentBeforeClose");
        }
        public void DocumentBeforePrint(Microsoft.Office.Interop.Word.Document Doc, ref bool Cancel)
        {
            Console.WriteLine("ApplicationEventsSink    DocumentBeforePrint");
        }
        public void DocumentBeforeSave(Microsoft.Office.Interop.Word.Document Doc, ref bool SaveAsUI, ref bool Cancel)
        {
            Console.WriteLine("ApplicationEventsSink    DocumentBeforeSave");
        }
        public void NewDocument(Microsoft.Office.Interop.Word.Document Doc)
        {
            Console.WriteLine("ApplicationEventsSink    NewDocument");
        }
        public void WindowActivate(Microsoft.Office.Interop.Word.Document Doc, Microsoft.Office.Interop.Word.Window Wn)
        {
            Console.WriteLine("ApplicationEventsSink    WindowActivate");
        }
        public void WindowDeactivate(Microsoft.Office.Interop.Word.Document Doc, Microsoft.Office.Interop.Word.Window Wn)
        {
            Console.WriteLine("ApplicationEventsSink    WindowDeactivate");
        }
        public void WindowSelectionChange(Microsoft.Office.Interop.Word.Selection Sel)
        {
            Console.WriteLine("ApplicationEventsSink    WindowSelectionChange");
        }
        public void WindowBeforeRightClick(Microsoft.Office.Interop.Word.Selection Sel, ref bool Cancel)
        {
            Console.WriteLine("ApplicationEventsSink    WindowBeforeRightClick");
        }
        public void WindowBeforeDoubleClick(Microsoft.Office.Interop.Word.Selection Sel, ref bool Cancel)
        {
            Console.WriteLine("ApplicationEventsSink    WindowBeforeDoubleClick");
        }
    }
    #endregion
}
