/*
 * Hosts a PowerPoint presentation in the inherited framer control and caches the Presentation and
 * its Application once the base class reports an open. Flags set before opening drive work done in
 * the open handler: rewriting relative hyperlinks, selecting a slide, and marking the presentation
 * as modified. The slide index and the modified flag are reset after use. Most other members work
 * on the cached doc and app, so they have nothing to act on until a document has opened. CloseFile
 * tracks open paths in a list shared by all DsoPPT instances; on exit with the last presentation,
 * it quits PowerPoint and kills a powerpnt process, with a timed kill 3 seconds later as backup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using AxDSOFramer;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Timer = System.Timers.Timer;
using System.Diagnostics;

namespace WinFormLib
{
    public class DsoPPT : DsoOfficeBase
    {
        public const string PPTProgId = "PowerPoint.Show";
        /// <summary>
        /// Shared by all DsoPPT instances and separate from DsoExcel's list; CloseFile quits
        /// PowerPoint only when it is empty.
        /// </summary>
        protected static List<string> ListOpenFile = new List<string>();


        /// <summary>
        /// When true at open time, the opened presentation is marked as modified, and the flag is
        /// then reset.
        /// </summary>
        public bool SetOpenNeedSaved { get; set; }

        /// <summary>
        /// Set through SetReplaceHyperlinks and read on every open; it is not reset.
        /// </summary>
        private bool _isReplaceHyperlinks = false;
        /// <summary>
        /// Filled in OnDocumentOpened; the Application is only taken from a non-null presentation.
        /// </summary>
        private Microsoft.Office.Interop.PowerPoint.Application app=null;
        private Presentation doc=null;
        public DsoPPT()
        {
            axFramerControl1.AllowDrop = true;
        }
		

        public override void OpenAsync(string filePath, string progId, bool bReadOnly=false)
        {
            OpenAsyncOk += OnDocumentOpened;
            base.OpenAsync(filePath, progId, bReadOnly);
        }

        public void SetReplaceHyperlinks(bool isReplaceHyperlinks)
        {
            _isReplaceHyperlinks = isReplaceHyperlinks;
        }

        private void OnDocumentOpened(object o)
        {
            // Resets the cursor to the standard arrow once the open has finished.
            User32ImportUtils.SetCursor(User32ImportUtils.LoadCursor(IntPtr.Zero, User32ImportUtils.CursorType.IDC_ARROW));
            if (o.Equals(this))
            {
                ListOpenFile.Add(StrCurrentOpenFile);
            }
			 //取得PPT文档
            lock (axFramerControl1)
            {
                try
                {
                // The control's ActiveDocument is tried first, with GetDoc as the fallback. If
                // that also throws, the handler stops here.
                doc = axFramerControl1.ActiveDocument as Presentation;
                }catch(Exception)
                {
                    try
                {
                doc = GetDoc() as Presentation;
                    } catch(Exception)
                    {
                        return;
                    }
               
                }
            }
            if (doc != null)
            {
                app = doc.Application;
            }
            // Without both objects, none of the post-open steps can run.
            if (app == null || doc == null) return;

            if(_isReplaceHyperlinks)
            {
                // rootPath is what StringUtils.SubsStringBeforeLastEnd returns for the open file
                // path and a backslash; relative hyperlink addresses are completed against it.
                string rootPath = StringUtils.SubsStringBeforeLastEnd(StrCurrentOpenFile, "\\");
                // Runs after doc is refreshed above, so it uses the newly opened presentation.
                ReplaceHyperlinks(rootPath);
            }

            //设置焦点 是否为需要跳转的地方
            if (SetSlideIndex != 0)
            {
                // Slides is 1-based, so SetSlideIndex must lie between 1 and the slide count; 0
                // means no slide is selected.
                doc.Slides[SetSlideIndex].Select();
                SetSlideIndex = 0;
            }

            if (SetOpenNeedSaved)
            {
                // Marks the presentation as unsaved so IsDirty reports it as modified right after
                // opening.
                doc.Saved = MsoTriState.msoFalse;
                SetOpenNeedSaved = false;
            }

        }

        public int SetSlideIndex { set; get; } = 0;

        public bool IsRibbonVisible()
        {
            // Depends on app, which is set only after a document opens. It returns whether the
            // GroupClipboard control is currently visible.
            return app.CommandBars.GetVisibleMso("GroupClipboard");
        }

        public void SetMinimizeRibbon()
        {
            //最小化功能区
            try
            {
                // Any failure, including having no Application yet, is swallowed.
                app.CommandBars.ExecuteMso("MinimizeRibbon");
            }
            catch (Exception)
            {
            }
        }

        public void ToolBarVisible(bool bVisible=true)
        {
            this.axFramerControl1.Toolbars = bVisible;
        }

        public Presentation GetDocument()
        {
            return doc;
        }

        public Microsoft.Office.Interop.PowerPoint.Application GetApp()
        {
            return app;
        }
        
        /// <summary>
        /// 激活文档
        /// </summary>
        /// <returns>true 成功， false失败</returns>
        public bool ActiveDoc()
        {
            // Returns false only when Activate throws; the error is logged.
            try {
                lock(axFramerControl1)
                {
                    axFramerControl1.Activate();
                }            }
            catch (Exception exception)
            {
                Log.Write(Log.LogType.Warn, "ppt ActiveDoc error", exception.ToString(), "");
                return false;
            }
            return true;
        }

        //是否被修改过
        public bool IsDirty()
        {
            try{
                // Uses the presentation's Saved state instead of the control's flag. Any value
                // other than msoTrue counts as modified, and no presentation counts as unmodified.
                if(doc!=null)
                return (doc.Saved!=MsoTriState.msoTrue);
                else
                return false;
            }
            catch (Exception exception)
            {
                Log.Write(Log.LogType.Warn, "ppt IsDirty error", exception.ToString(), "");
                return false;
            }
        }

        public bool GetEnable()
        {
            lock(axFramerControl1){
                return this.axFramerControl1.Enabled;
            }
        }

        /// <summary>
        /// Calling it without an argument disables the control.
        /// </summary>
        public void SetEnable(bool bEnable =  false)
        {
            lock(axFramerControl1){
                this.axFramerControl1.Enabled =  bEnable;
            }
        }

        public override void Save()
        {
            // Without a cached presentation nothing is saved, not even through the control.
            if(doc==null)return ;
            base.Save();
            // Marks the presentation as saved after the control has written it.
            doc.Saved = MsoTriState.msoCTrue;
        }

        public void SaveAs(string strPath, bool needSaveSource = true)
        {
            if (null == doc)
                return;
            try
            {
                // When the source is re-saved, a copy is written so the presentation keeps
                // referring to the source path for the Save call below.
                if (needSaveSource)
                    doc.SaveCopyAs(strPath, PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoTriStateMixed);
                else
                    doc.SaveAs(strPath, PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoTriStateMixed);
                doc.Saved = MsoTriState.msoCTrue;
                //重新保存源文件
                if(needSaveSource)
                {
                    Save();
                }
            }
            catch (Exception ex)
            {
                // Failures of either save are logged and not reported to the caller.
                Log.Write(Log.LogType.Warn, "ppt SaveAs error", ex.ToString(), "");
            }
        }
        
        //PowerPoint
        #region 关闭文件
        public override bool CloseFile(bool bExit = false)
        {
            OpenAsyncOk -= OnDocumentOpened;
            if (!string.IsNullOrEmpty(StrCurrentOpenFile))
            {
                if (app != null)
                {
                    // Stays 0 if counting fails, which rules out quitting PowerPoint below.
                    int nCount = 0;
                    try
                    {
                        nCount = app.Presentations.Count;
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Warn, "ppt CloseFile-Quit error", ex.ToString(), "");
                    }
                    // Removed before the base close, so the emptiness check below already leaves
                    // this file out.
                    ListOpenFile.Remove(StrCurrentOpenFile);
                    bool bClose =  base.CloseFile(bExit);
                    // Example: one DsoPPT with one presentation, closed with bExit. nCount is 1
                    // and the list is empty after removal, so PowerPoint is quit. If a second
                    // DsoPPT still holds a file, the list keeps one entry and PowerPoint stays
                    // open.
                    if (bExit && 1 == nCount && 0 == ListOpenFile.Count)
                    {
                        try
                        {
                            // The 3-second kill is armed first, so it still runs if Quit throws.
                            KillProcessInTimer();
                            app.Quit();
                            //强制关闭进程
                            Process[] myproc = Process.GetProcessesByName("powerpnt");
                            if (0 != myproc.Length)
                                myproc[0].Kill();
                        }
                        catch (Exception ex)
                        {
                            Log.Write(Log.LogType.Warn, "ppt CloseFile-Quit error", ex.ToString(), "");
                        }
                    }
                    return bClose;
                }
                else
                {
                    // No Application was cached, so only the list entry and the base close are
                    // handled.
                    ListOpenFile.Remove(StrCurrentOpenFile);
                    return base.CloseFile(bExit);
                }
            }
            // With nothing open, the base close just returns true.
            return base.CloseFile(bExit);
        }

        private void KillProcessInTimer()
        {
            //timer
            Timer time = new Timer(3000);
            time.Elapsed += delegate(object sender, ElapsedEventArgs args)
            {
                if (sender != time)
                    return;
                time.Stop();
                try
                {
                    //强制关闭进程
                    Process[] myproc = Process.GetProcessesByName("powerpnt");
                    // Runs on a timer thread 3 seconds after CloseFile; errors are only logged.
                    if (0 != myproc.Length)
                        myproc[0].Kill();
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Warn, "ppt timer CloseFile-Quit error", ex.ToString(), "");
                }
            };
            time.AutoReset = false;
            time.Enabled = true;
        }

        #endregion
        //将PPT中的相对路径链接补全为完整路径
        public void ReplaceHyperlinks(string rootPath)
        {
            // Needs a cached presentation, so it only has an effect after a document has opened.
            if (null == doc || null == doc.Slides)
                return;

            // Slides and Hyperlinks are 1-based interop collections, so both loops run from 1
            // through Count.
            for (int i = 1; i < doc.Slides.Count + 1; i++)
            {

                Slide slide = doc.Slides[i] as Slide;
                if ((null == slide) || (null == slide.Hyperlinks))
                {
                    continue;
                }

                for (int entriesId = 1; entriesId < slide.Hyperlinks.Count + 1; entriesId++)
                {
                    Hyperlink hyperLink = slide.Hyperlinks[entriesId] as Hyperlink;

                    // Addresses that StringUtils recognizes as starting with a network protocol
                    // are left as they are. Every other address is passed with rootPath to
                    // MakeUpAFullPath, and the result is written back.
                    if ((null == hyperLink) || (StringUtils.IsStartWithNetprotocolHeader(hyperLink.Address)))
                    {   //url destination    type: URL
                        continue;
                    }
                    //补全为完整路径
                    hyperLink.Address = StringUtils.MakeUpAFullPath(rootPath, hyperLink.Address);
                }
            }
        }
    }
}
