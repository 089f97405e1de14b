/*
 * Tracks documents opened through the shell and drives their windows with Win32 calls.
 * WatchFileOnce starts a file and waits for a window whose title contains the file's name. It then
 * stores the owning process id and a baseline map of that process's windows in _filelist, and
 * optionally in _remainfiles. A singleton's background loop polls every watched entry and raises
 * OnDocEmployEvent with Closed once the file's window is gone. The other public methods compare
 * the current window set with the stored baseline to find extra slide-show windows, then activate,
 * minimize, page or close them, all under _filelist's SyncRoot lock. NativeMethods supplies the
 * window enumeration and title search they share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using MelroRex.LaunchUtils;
using AddinService.Interface.BusinessFramework;
using MelroRex.LaunchUtils.DllImportUtils;


namespace RalmeNix.BusinessFramework.Services
{
    
    /// <summary>
    /// Window-search helpers built on EnumWindows and EnumChildWindows; titles are matched by
    /// substring, so any window whose text contains the document name counts as a hit.
    /// </summary>
    static class NativeMethods
    {
        
        /// <summary>
        /// Collects the top-level windows of processId. It enumerates every desktop window and
        /// keeps those that belong to the process and have no owner window, provided they are
        /// visible. With bActive true, hidden unowned windows are also kept when their title
        /// contains the slide-show text, so a hidden full-screen presentation can still be found.
        /// </summary>
        internal static List<IntPtr> GetMainWindowHandle(int processId, bool bActive = false)
        {
            var topWindowHandle = new List<IntPtr>();
            // The process id travels to the callback as lParam and is compared with the pid
            // written by GetWindowThreadProcessId.
            User32ImportUtils.EnumWindows(delegate(IntPtr hWnd, IntPtr lParam)
            {

                if (hWnd == IntPtr.Zero)
                    return true;
                IntPtr pid;
                User32ImportUtils.GetWindowThreadProcessId(hWnd, out pid);
                if (pid == lParam)
                {
                    if (User32ImportUtils.GetWindow(hWnd, 4) == IntPtr.Zero) //是否存在owner窗口(是否是一级窗口)
                    {
               
                        if(User32ImportUtils.IsWindowVisible(hWnd))
                         topWindowHandle.Add(hWnd);
                        else if (bActive)
                        {
                            // Hidden windows count only in bActive mode and only when titled with
                            // the slide-show text, so other hidden windows of the process stay out
                            // of the list.
                            if (CompareWindowTitle(hWnd, "幻灯片放映"))
                            {
                                topWindowHandle.Add(hWnd);
                            }
                        }
                    
                    }

                }
                // Returning true keeps EnumWindows going, so the list holds every matching window,
                // not just the first.
                return true;
            }, new IntPtr(processId));
           
            return topWindowHandle;
        }

        /// <summary>
        /// 查找指定窗口句柄的子窗口句柄
        /// </summary>
        /// <param name="hWndParents"></param>
        /// <param name="title">子窗口名字</param>
        /// <param name="maxLevel">遍历子窗口的层数,3层一般够用</param>
        /// <returns></returns>
        private static IEnumerable<IntPtr> FindWindow(IEnumerable<IntPtr> hWndParents, string title, int maxLevel)
        {
            List<IntPtr> hwnds = new List<IntPtr>();
            // Matching uses the value returned by FileUtils.GetFileNameNoneExt, not the raw title
            // argument.
            title = FileUtils.GetFileNameNoneExt(title);
            // Breadth-first walk: the parents form level 0, and each pass queues every window
            // reported by EnumChildWindows for the next level, so maxLevel bounds the number of
            // passes. Unlike the public overload, this one does not stop at the first match.
            var current_level_hwnd = new Queue<IntPtr>();
            foreach (var hWnd in hWndParents)
                current_level_hwnd.Enqueue(hWnd);
            for (int i = 0; i < maxLevel; i++)
            {
                Queue<IntPtr> next_level_hwnd = new Queue<IntPtr>();
                while (current_level_hwnd.Count > 0)
                {
                    var current = current_level_hwnd.Dequeue();
                    if (CompareWindowTitle(current, title))
                    {
                        hwnds.Add(current);
                    }

                    User32ImportUtils.EnumChildWindows(current, delegate(IntPtr hWnd, IntPtr lParam)
                    {
                        if (CompareWindowTitle(hWnd, title))
                        {
                            hwnds.Add(current);
                        }
                        // Every child is queued whether or not it matched, so the next level
                        // searches beneath it too.
                        next_level_hwnd.Enqueue(hWnd);
                        return true;
                    }, IntPtr.Zero);


                }

                current_level_hwnd = next_level_hwnd;
            }

            return hwnds;

        }


        /// <summary>
        /// Maps each handle found by the three-level title search to its window class name,
        /// skipping handles whose GetClassName call returns 0. By default each handle appears once.
        /// With combineSaveType true only the first handle of each class name is kept, so two
        /// windows of class X and one of class Y yield two entries.
        /// </summary>
        public static Dictionary<IntPtr, string> GetWindowClassTypes(List<IntPtr> hWndParents, string title,
                                                                 bool combineSaveType = false)
        {
            var dicHwndClass = new Dictionary<IntPtr, string>();
            var hwnds = FindWindow(hWndParents, title, 3);
            foreach (var handler in hwnds)
            {
                var className = new StringBuilder(1024);
                if (User32ImportUtils.GetClassName(handler, className, 1024) != 0)
                {
                    if (!combineSaveType)
                    {
                        if (!dicHwndClass.ContainsKey(handler))
                            dicHwndClass.Add(handler, className.ToString());
                    }
                    else if (!dicHwndClass.ContainsValue(className.ToString()))
                    {
                        dicHwndClass.Add(handler, className.ToString());
                    }
                }
            }
            return dicHwndClass;
        }

       

        /// <summary>
        /// Returns a window whose title contains the document name, searching the parents and then
        /// their children level by level up to maxLevel. With findTableFirst true, a match among
        /// the parents is only remembered as a fallback and the search goes on into children; a
        /// deeper match is returned at once. Example: a matching top window with a matching child
        /// returns the child, with parentWndHandle set to the top window. With no matching child
        /// the top window is returned and parentWndHandle stays zero.
        /// </summary>
        public static IntPtr FindWindow(List<IntPtr> hWndParents, string title, int maxLevel, bool findTableFirst, out IntPtr parentWndHandle)
        {
            parentWndHandle = IntPtr.Zero;
            // An empty parent list means the process has no usable top-level window, so zero comes
            // back with parentWndHandle zero.
            if (hWndParents.Count == 0)
                return IntPtr.Zero;
            title = FileUtils.GetFileNameNoneExt(title);
            var tmpParentWindow = IntPtr.Zero;
            var findHwnd = IntPtr.Zero;
            var fstFindHwnd = IntPtr.Zero;
            var current_level_hwnd = new Queue<IntPtr>();
            foreach (var hWnd in hWndParents)
                current_level_hwnd.Enqueue(hWnd);
            for (int i = 0; i < maxLevel; i++)
            {
                Queue<IntPtr> next_level_hwnd = new Queue<IntPtr>();
                while (current_level_hwnd.Count > 0)
                {
                    var current = current_level_hwnd.Dequeue();
                    if (CompareWindowTitle(current, title))
                    {
                        if (findTableFirst)//如果找到一级窗口，那么查找其子窗口
                        {
                            if (i == 0)
                            {
                                fstFindHwnd = current;
                            }
                            else
                                return current;
                        }
                        else
                        {
                            return current;
                        }

                    }

                    // On the first hit the callback returns false to stop the enumeration and
                    // leaves findHwnd set. The checks after the call then publish the enumerated
                    // window as the parent and return the hit.
                    User32ImportUtils.EnumChildWindows(current, delegate(IntPtr hWnd, IntPtr lParam)
                    {
                        if (CompareWindowTitle(hWnd, title))
                        {
                            tmpParentWindow = current;
                            findHwnd = hWnd;
                            return false;
                        }
                        next_level_hwnd.Enqueue(hWnd);
                        return true;
                    }, IntPtr.Zero);

                    if (tmpParentWindow != IntPtr.Zero)
                        parentWndHandle = tmpParentWindow;
                    if (findHwnd != IntPtr.Zero)
                        return findHwnd;
                }

                current_level_hwnd = next_level_hwnd;
            }

            // Reached only when nothing matched at a deeper level: falls back to the level-0 match
            // recorded under findTableFirst, or zero.
            if (findHwnd == IntPtr.Zero)
                return fstFindHwnd;
            return findHwnd;
        }

        /// <summary>
        /// Substring test on the window text, read into a 1024-character buffer. A null or empty
        /// title never matches, which keeps an empty name from matching every window.
        /// </summary>
        static internal bool CompareWindowTitle(IntPtr hWnd,string title)
        {
            StringBuilder sb_windowTitle = new StringBuilder(1024);
            User32ImportUtils.GetWindowText(hWnd, sb_windowTitle, 1024);
            var titlename = sb_windowTitle.ToString();
            if (!String.IsNullOrEmpty(title) && titlename.Contains(title))
                return true;
            return false;
        }

        /// <summary>
        /// ps这个参数为了给wps表格用的，因为每个表格的tab页的窗口标题是一样的，所以必须通过窗口数目来判断
        /// </summary>
        /// <param name="processId"></param>
        /// <param name="title"></param>
        /// <returns>返回找到的窗口句柄</returns>
        public static IntPtr FindWindowHwndByProcess(int processId, string title)
        {
            
            // When more than one sibling shares the found window's class, titles alone cannot tell
            // those windows apart. In that case the search prefers a deeper match over a matching
            // top-level window; with one or none it accepts the first match.
            var canUserOtherType = GetTabNumber(processId, title) > 1;
            IntPtr parentWnd;
            var fildWnd = FindWindow(GetMainWindowHandle(processId), title, 3, canUserOtherType, out parentWnd);
           
            return fildWnd;
        }

        /// <summary>
        /// Counts the children of the matched window's parent that share the matched window's class
        /// name. If the search found nothing, GetClassName on the zero handle fails, so the method
        /// logs and returns 1; FindWindowHwndByProcess then treats the window as a single tab.
        /// </summary>
        public static int GetTabNumber(int processId, string title)
        {
            IntPtr parentWnd;
            var fildWnd = FindWindow(GetMainWindowHandle(processId), title, 3, true, out parentWnd);

            var className = new StringBuilder(1024);
            if (User32ImportUtils.GetClassName(fildWnd, className, 1024) == 0)
            {
                Log.Write(Log.LogType.Error, "获取窗口类型失败title=" + title, "processId=" + processId);
                return 1;
            }
            int count = 0;
            User32ImportUtils.EnumChildWindows(parentWnd, delegate(IntPtr hWndTmp, IntPtr lParam)
            {
                var winClassName = new StringBuilder(1024);
                if (User32ImportUtils.GetClassName(hWndTmp, winClassName, 1024) != 0)
                {
                    if (winClassName.ToString() == className.ToString())
                    {
                        ++count;
                    }
                        
                }

                return true;
            }, IntPtr.Zero);
            return count;
        }
    }

    /// <summary>
    /// Office勤务员，文档监控
    /// </summary>
    internal class OfficeDocEmployWatcher
    {
        /// <summary>
        /// ShowWindow commands and window-message ids passed to ShowWindow and PostMessage below.
        /// </summary>
        private const short SwShow = 5;
        private const short SwMinimize = 6;
        private const short SwRestore = 9;
        private const int WmPaint = 15;
        private const int WmClose = 16;
        private const int WmShowWindow = 24;
        private const int WmKeyDown = 256;
        private const int WmKeyUp = 257;
        private const int WmCommand = 273;
        /// <summary>
        /// Virtual-key codes posted as the wParam of key-down/key-up pairs to step slides.
        /// </summary>
        private const uint VkUp = 38u;
        private const uint VkDown = 40u;
        /// <summary>
        /// Command ids posted with WM_COMMAND to page documents when no show is running and the
        /// process name lacks wpp.
        /// </summary>
        private const uint CmdPrevPage = 65843u;
        private const uint CmdNextPage = 65844u;

        /// <summary>
        /// Runs WatchFileWorker for the life of the singleton; the constructor starts it and its
        /// loop never ends.
        /// </summary>
        private readonly BackgroundWorker _bgwFileWatcher;


        /// <summary>
        /// Singleton created on first use by GetInstance; creating it also starts the background
        /// poll.
        /// </summary>
        private static OfficeDocEmployWatcher _ode;

        public delegate void DocEmployHandle(object sender, DocEmployHandleEventArgs e);

        /// <summary>
        /// Subscribers are kept in a WeakEventManager rather than a plain delegate field.
        /// OnDocEmployEvent reports per-file results such as Fail, FileDamaged, GetTaskFail and
        /// Closed.
        /// </summary>
        private WeakEventManager<DocEmployHandle> _onDocEmployEvent = new WeakEventManager<DocEmployHandle>();
        public event DocEmployHandle OnDocEmployEvent
        {
            add { _onDocEmployEvent.Add(value); }
            remove { _onDocEmployEvent.Remove(value); }
        }

        /// <summary>
        /// Raises OnDocEmployEvent with the path and result code. The callers include the catch
        /// blocks of the public methods and the watcher loop, which raises it while holding the
        /// _filelist lock.
        /// </summary>
        private void OnDocEmployEventHandler(string strfilepath, ReturnVal isSuccess)
        {

            if (_onDocEmployEvent != null)
            {
                EventArgs e = new DocEmployHandleEventArgs(strfilepath, isSuccess);

                _onDocEmployEvent.Raise(this, e);

            }
        }


        public delegate void PptExitFullscreenHandler(object sender, PptExitFullScreenEventArgs e);

        private WeakEventManager<PptExitFullscreenHandler> _onPptExitFullscreenEvent = new WeakEventManager<PptExitFullscreenHandler>();
        public event PptExitFullscreenHandler OnPptExitFullscreenEvent
        {
            add { _onPptExitFullscreenEvent.Add(value); }
            remove { _onPptExitFullscreenEvent.Remove(value); }
        }

        /// <summary>
        /// Raises OnPptExitFullscreenEvent with a PptExitFullScreenEventArgs built from the given
        /// path.
        /// </summary>
        private void OnPptExitFullScreen(string path)
        {

            if (_onPptExitFullscreenEvent != null)
            {
                EventArgs e = new PptExitFullScreenEventArgs(path);

                _onPptExitFullscreenEvent.Raise(this, e);

            }
        }

        /// <summary>
        /// Returns the single instance, constructing it on the first call.
        /// </summary>
        public static OfficeDocEmployWatcher GetInstance()
        {
            if (_ode == null)
            {
                _ode = new OfficeDocEmployWatcher();
            }
            return _ode;
        }


        /// <summary>
        /// 监控文件集合,<key:文件全路径名,value:文件属性>
        /// </summary>
        private readonly Dictionary<string, FileProperty> _remainfiles = new Dictionary<string, FileProperty>();

        /// <summary>
        /// Files currently watched, keyed by the path passed to WatchFileOnce. Its SyncRoot is the
        /// lock shared by the public methods and the watcher loop, and wherever both dictionaries
        /// are locked, _filelist is taken first. Entries leave when the watcher finds the window
        /// gone, on CloseDoc, or on FreeWatchFile.
        /// </summary>
        private readonly Dictionary<string, FileProperty> _filelist = new Dictionary<string, FileProperty>();

        /// <summary>
        /// Private so instances come only from GetInstance; the polling worker starts at once,
        /// before any file is watched.
        /// </summary>
        private OfficeDocEmployWatcher()
        {
            _bgwFileWatcher = new BackgroundWorker();
            _bgwFileWatcher.DoWork += WatchFileWorker;
            _bgwFileWatcher.RunWorkerAsync();

        }

        /// <summary>
        /// 生成全屏播放子窗口句柄并且设置全屏播放ptr
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="curHandles"></param>
        /// <param name="pHandler">全屏播放顶层句柄，如果ppt没有全屏播放，那么这个返回值为0</param>
        /// <param name="hasSubFullscreen">ppt是否有全屏播放子窗口句柄</param>
        /// <param name="bActive"></param>
        /// <returns>返回文件句柄</returns>
        private IntPtr GetFullScreenPtr(string strFilePath, out Dictionary<IntPtr, string> curHandles, ref IntPtr pHandler, ref bool hasSubFullscreen, bool bActive = false)
        {
            // Indexing throws if the path is not watched, so the callers MinimizeDoc, TurnPage and
            // ActiveDoc check ContainsKey first under the same lock.
            var fileProp = _filelist[strFilePath];
            
            // initHandles is the window count recorded when the file was first watched. A
            // full-screen show adds windows, so a count no larger than that means no show is
            // running. Example: with a baseline of 2, two current windows return zero and point
            // pHandler at the first current window. Three current windows lead on to the search
            // for the new one.
            var initHandles = GetFileHandles(strFilePath, out curHandles, bActive);
            if (curHandles == null || initHandles >= curHandles.Count)
            {
                if(curHandles != null && curHandles.Count>0)
                    pHandler = curHandles.Keys.First();
                return IntPtr.Zero;
            }
            //进入全屏的时候是肯定有变化的
            
            foreach (var curKeyValue in curHandles.Keys)
            {
                IntPtr pSubHandler;
                bool bHasSub;
                //分别遍历找到有标题包含"幻灯片放映"且不在之前保存的句柄列表中
                if (!fileProp.wndsTyps.ContainsKey(curKeyValue))
                {
                    var sb_windowTitle = new StringBuilder(1024);
                    User32ImportUtils.GetWindowText(curKeyValue, sb_windowTitle, 1024);
                    if (sb_windowTitle.ToString().Contains("幻灯片放映"))
                    {
                        //<幻灯片模式>遍历子窗口
                        pSubHandler = IntPtr.Zero;
                        bHasSub = false;
                        // Inside the new slide-show window, looks for a child whose title also
                        // contains the slide-show text. When present, that child becomes pHandler,
                        // the target of TurnPage's key messages, and hasSubFullscreen tells
                        // MinimizeDoc how to hide the show.
                        User32ImportUtils.EnumChildWindows(curKeyValue, delegate(IntPtr hWnd, IntPtr lParam)
                        {
                            if (NativeMethods.CompareWindowTitle(hWnd, "幻灯片放映"))
                            {
                                pSubHandler = hWnd;
                                bHasSub = true;
                                return false;
                            }
                            return true;
                        }, IntPtr.Zero);
                        // 只要进入全屏，都会切换，不管是否存在子窗口
                        hasSubFullscreen = bHasSub;
                        if (pSubHandler == IntPtr.Zero)
                            pHandler = curKeyValue;
                        else
                            pHandler = pSubHandler;
                        return curKeyValue;//此时返回的是全屏播放窗口句柄
                    }
                    
                }
            }
            // No new slide-show window was among the extra handles: zero is returned and pHandler
            // keeps the caller's value.
            return IntPtr.Zero;


        }

        /// <summary>
        /// Shows the window, restoring it first if it is minimized, and brings it to the
        /// foreground. With bRepaint, a WM_PAINT is also posted so the window redraws after
        /// activation.
        /// </summary>
        private void ActiveWindow(IntPtr pWnd, bool bRepaint = false)
        {
            User32ImportUtils.ShowWindow(pWnd, User32ImportUtils.IsIconic(pWnd) ? SwRestore : SwShow);
            //显示文档
            User32ImportUtils.SetForegroundWindow(pWnd);

            if (bRepaint)
            {
                User32ImportUtils.PostMessage(pWnd, WmPaint, 0u, 0u);

            }
        }

        /// <summary>
        /// ppt一个进程中是否有多个主窗口，如果有，那么切换到下一个activex
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <returns></returns>
        private bool HasSameMainwndDoc(string strFilePath)
        {
            if (!_filelist.ContainsKey(strFilePath))
                return false;
            // Compares the first recorded handle of each watched file; two files that share it are
            // open in the same main window of one process.
            var myParentPtr = _filelist[strFilePath].wndsTyps.Keys.First();
            foreach (var key in _filelist.Keys)
            {
                if (key.Equals(strFilePath))
                    continue;
                var otherParentPtr = _filelist[key].wndsTyps.Keys.First();
                if (otherParentPtr == myParentPtr)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 文档最小化
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="bAnotherPpt">如果含有ppt而非别的，是指是否切换到另一个全屏主窗口，否则最小化</param>
        public void MinimizeDoc(string strFilePath, bool bAnotherPpt = false)
        {
            // Hides the document. It minimizes the recorded main window, except when bAnotherPpt
            // is set and another watched file shares that window. It then deals with any running
            // slide-show window found by GetFullScreenPtr. Any exception is reported as
            // ReturnVal.Fail and logged.
            try
            {
                lock (((ICollection)_filelist).SyncRoot)
                {
                    if (!_filelist.ContainsKey(strFilePath))
                        return;

                    var pHandle = IntPtr.Zero;
                    var hasSubFullscreen = false;
                    //非强制单实例，可能获取不到已经打开的文件的handles
                    Dictionary<IntPtr, string> curHandles;
                    var curfileHandle = GetFullScreenPtr(strFilePath, out curHandles, ref pHandle, ref hasSubFullscreen);

                    var fileProp = _filelist[strFilePath];
                    // memParentPtr is the first handle in the recorded map and is treated as the
                    // document's main window.
                    var memParentPtr = fileProp.wndsTyps.Keys.First();
                    if (memParentPtr != IntPtr.Zero)
                    {
                        if (!bAnotherPpt || !HasSameMainwndDoc(strFilePath))
                        {
                            User32ImportUtils.ShowWindow(memParentPtr, SwMinimize);
                        }
                    }
                    // 如果是全屏播放，点击最小化的时候，那么应该切换窗口到菜单栏页(除了ppt)
                    if (curfileHandle == IntPtr.Zero || curfileHandle == memParentPtr) return;
                    // With a slide-show child, the show window gets WM_SHOWWINDOW instead of being
                    // minimized. Its handle is saved in fullscreenPtr so ActiveDoc can bring the
                    // show back later.
                    if (hasSubFullscreen)
                    {
                        User32ImportUtils.PostMessage(curfileHandle, WmShowWindow, 0u,
                                                      2u /*最小化一般是0，切换主窗口是2*/);
                        fileProp.fullscreenPtr = curfileHandle;
                    }
                    else
                        User32ImportUtils.ShowWindow(curfileHandle, SwMinimize);
                }
            }
            catch(Exception ex)
            {
                OnDocEmployEventHandler(strFilePath, ReturnVal.Fail);
                Log.Write(Log.LogType.Error, "MinimizeDoc ex:" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Steps one page or slide. A file that is not watched is opened with Process.Start instead
        /// of paged.
        /// </summary>
        public void TurnPage(string strFilePath, bool bNextPage = false)
        {
            try
            {
                //当前进程被打开
                lock (((ICollection)_filelist).SyncRoot)
                {
                    if (!_filelist.ContainsKey(strFilePath))
                    {
                        Process.Start(strFilePath);
                        return;
                    }

                    var pHandle = IntPtr.Zero;
                    var hasSubFullscreen = false;
                    //非强制单实例，可能获取不到已经打开的文件的handles
                    Dictionary<IntPtr, string> curHandles;
                    var curfileHandle = GetFullScreenPtr(strFilePath, out curHandles, ref pHandle, ref hasSubFullscreen);
                    var parentPtr = IntPtr.Zero;
                    // Activation comes before the page message is posted. curHandles is null when
                    // the document window could not be found, which leaves parentPtr zero.
                    if (curHandles != null && curHandles.Count>0)
                    {
                        parentPtr = curHandles.Keys.First();
                        //在refresh之前需要激活窗口
                        ActiveWindow(parentPtr);

                    }
                    if (curfileHandle != IntPtr.Zero && curfileHandle != parentPtr)
                    {
                        // 这种情况存在的原因是之前的没有切换清除，现在切换到全屏播放的时候需要先激活主窗口
                        ActiveWindow(curfileHandle);
                    }

                    //ppt是个很特殊的文档
                    if (_filelist[strFilePath].processName.Contains("wpp") || curfileHandle != IntPtr.Zero)
                    {
                        // Processes whose name contains wpp, and any running show, are paged with
                        // an arrow-key down/up pair; other documents get a WM_COMMAND page id.
                        // Both go to pHandle, which GetFullScreenPtr sets to the show child, the
                        // show window or the first current window, or leaves zero.
                        var wmPageKey = bNextPage ? VkDown : VkUp;

                        User32ImportUtils.PostMessage(pHandle,
                                                      WmKeyDown, wmPageKey,
                                                      0u);
                        User32ImportUtils.PostMessage(pHandle,
                                                      WmKeyUp, wmPageKey,
                                                      0u);

                    }
                    else
                    {
                        var pageKey = bNextPage ? CmdNextPage : CmdPrevPage;
                        User32ImportUtils.PostMessage(pHandle,
                                                      WmCommand, pageKey,
                                                      0u);
                    }
                }
            }
            catch (Exception ex)
            {
                OnDocEmployEventHandler(strFilePath, ReturnVal.Fail);
                Log.Write(Log.LogType.Error, "ActiveDoc ex:" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Brings a watched document to the front, or opens it with Process.Start if it is not
        /// watched. GetFullScreenPtr runs with bActive true, so hidden slide-show windows are
        /// included in the search.
        /// </summary>
        public void ActiveDoc(string strFilePath)
        {
			try
            {
                //当前进程被打开
                lock (((ICollection)_filelist).SyncRoot)
                {
                    if (!_filelist.ContainsKey(strFilePath))
                    {
                        Process.Start(strFilePath);
                        return;
                    }

                    var youwantPid = IntPtr.Zero;
                    var hasSubFullscreen = false;
                    //非强制单实例，可能获取不到已经打开的文件的handles
                    Dictionary<IntPtr, string> curHandles;
                    var curfileHandle = GetFullScreenPtr(strFilePath, out curHandles, ref youwantPid, ref hasSubFullscreen, true);

                    
                    var fileProp = _filelist[strFilePath];

                    var parentWndHandle = fileProp.wndsTyps.Keys.First();
                    var istrue = fileProp.processName.Contains("wpp");
                    // With no running show, the recorded main window is activated, with a repaint
                    // when the process name contains wpp.
                    if (parentWndHandle != IntPtr.Zero && curfileHandle == IntPtr.Zero)
                    {
                        // 即使找到了也要激活子窗口，如果是非全屏播放的情况下，
                        // 如果找不到可能是全屏播放或者是存在多个窗口
                        ActiveWindow(parentWndHandle, istrue);
                    }

                    if (istrue)
                    {
                        // youwantPid is the pHandler from GetFullScreenPtr, replaced by
                        // curfileHandle when it is zero. If it differs from the main window it is
                        // activated with a repaint.
                        youwantPid = youwantPid == IntPtr.Zero ? curfileHandle : youwantPid;
                        if (parentWndHandle != youwantPid)
                        {
                            ActiveWindow(youwantPid, true);
                        }

                        else if (HasSameMainwndDoc(strFilePath))
                        {
                            //跳转到另一个主窗口的时候会用到，否则可能会全屏播放失败(windows的bug),由于是全局变量，所以另一个主窗口完成此操作不会出现冲突
                            Process.Start(strFilePath);
                        }
                    }
                    else
                    {
                        //ppt窗口激活
                        if (curfileHandle != IntPtr.Zero)
                            ActiveWindow(curfileHandle);
                        // 全屏最小化有子窗口的情况下，点击主窗口图标，需要切换到全屏播放窗口并且跳转到之前小屏幕左上角的页面
                        if (fileProp.fullscreenPtr != IntPtr.Zero)
                        {
                            // fullscreenPtr is set by MinimizeDoc when it hid a show that had a
                            // slide-show child; this post plus activation brings that show back.
                            User32ImportUtils.PostMessage(fileProp.fullscreenPtr, WmShowWindow, 1u, 4u);
                            //显示文档
                            ActiveWindow(fileProp.fullscreenPtr);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OnDocEmployEventHandler(strFilePath, ReturnVal.Fail);
                Log.Write(Log.LogType.Error, "ActiveDoc ex:" + ex.StackTrace);
            }
        }


        /// <summary>
        /// Ends a running show by posting WM_CLOSE to each current window that is not in the set
        /// recorded when the file was first watched; the recorded windows stay open. It returns
        /// without acting when the document window is gone or the count has not grown past the
        /// baseline. Unlike the other methods, this one logs exceptions and rethrows them.
        /// </summary>
        public void CloseFullScreen(string filepath)
        {
            lock (((ICollection)_filelist).SyncRoot)
            {
                if (!_filelist.ContainsKey(filepath))
                    return;
                var curFile = _filelist[filepath];
                Dictionary<IntPtr, string> curHandles = null;
                var nCurHandles = GetFileHandles(filepath, out curHandles);
                if (curHandles == null || curHandles.Count <= nCurHandles)//获取文档句柄已经失败，所以不应该继续检查是否全屏模式
                {
                    return;
                }
                try
                {
                    foreach (var curHandle in curHandles.Keys)
                    {
                        // 全屏关闭之前的复制到memWndTypes里的主窗口最好不要操作
                        if (!curFile.wndsTyps.ContainsKey(curHandle))
                            User32ImportUtils.PostMessage(curHandle, WmClose, 0u, 0u);
                    }
                    return;
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, "CloseFullScreen ex:" + ex.StackTrace);
                    throw;
                }
            }
        }

        /// <summary>
        /// 获取文档的句柄集合
        /// </summary>
        /// <param name="strfilepath"></param>
        /// <param name="curWnds"></param>
        /// <param name="bActive"></param>
        /// <returns></returns>
        public int GetFileHandles(string strfilepath, out Dictionary<IntPtr, string> curWnds, bool bActive = false)
        {
            // Returns the baseline window count. It also returns the current handle-to-class map,
            // but only when a window titled with the file is still found in the recorded process;
            // otherwise curWnds stays null. An unwatched path yields 0 and null, and callers
            // compare the count with curWnds.Count to spot extra windows.
            var initWnds = 0;
            curWnds = null;
            lock (((ICollection)_filelist).SyncRoot)
            {
                if (_filelist.ContainsKey(strfilepath))
                {
                    var fileProp = _filelist[strfilepath];
                    initWnds = fileProp.initWnds;
                    var initHandles2 = NativeMethods.GetMainWindowHandle(fileProp.initPid, bActive);
                    IntPtr pHandle;
                    if (NativeMethods.FindWindow(initHandles2, strfilepath, 3, true, out pHandle) != IntPtr.Zero)
                    {
                        curWnds = NativeMethods.GetWindowClassTypes(initHandles2, strfilepath);
                    }
                }
            }
            return initWnds;
            

        }

        /// <summary>
        /// 关闭文档
        /// </summary>
        /// <param name="strfilepath"></param>
        /// <param name="filep"></param>
        public void CloseDoc(string strfilepath, FileProperty filep = null)
        {
            // The entry is removed first, under the lock, so the watcher loop does not report this
            // file as Closed; the window work then runs outside the lock. When the path is not
            // watched, the FileProperty passed by CloseAllDocs is used instead.
            IntPtr handle;
            var fileP = filep;
            lock (((ICollection)_filelist).SyncRoot)
            {
                if (_filelist.ContainsKey(strfilepath))
                {
                    fileP = _filelist[strfilepath];
                    _filelist.Remove(strfilepath);

                }
            }
            if (fileP == null)
            {
                Log.Write(Log.LogType.Error, "close processId=" + fileP, "");
                return;
            }
            try
            {
                // GetProcessById throws when the recorded process has exited. The catch logs this
                // at Debug level, and the remain entry is still removed below.
                var whatProcess = Process.GetProcessById(fileP.initPid);

                // For a process named EXCEL, only the first top-level window of the process gets
                // WM_CLOSE. Other processes first get their extra unrecorded windows closed, then
                // the window found by file name.
                if (whatProcess.ProcessName.ToUpper() == "EXCEL")
                {
                    var handles=NativeMethods.GetMainWindowHandle(fileP.initPid);
                    foreach (var handler in handles)
                    {
                        if (handler != IntPtr.Zero)
                        {
                            handle = handler;
                            User32ImportUtils.PostMessage(handle, WmClose, 0u, 0u);
                            break;
                        }
                    }
                }
                else
                {
                    var fileName = FileUtils.GetFileName(strfilepath);
                    handle = NativeMethods.FindWindowHwndByProcess(fileP.initPid, fileName);
                    var hWnd = NativeMethods.GetMainWindowHandle(fileP.initPid);
                    var dictWnd = NativeMethods.GetWindowClassTypes(hWnd, strfilepath);
                    // Windows above the baseline count that were not recorded at startup are the
                    // extra ones, such as a show, and are closed before the document window.
                    if (dictWnd.Count > fileP.initWnds)
                    {
                        foreach (var key in dictWnd.Keys)
                        {
                            if (!fileP.wndsTyps.ContainsKey(key))
                            {
                                User32ImportUtils.PostMessage(key, WmClose, 0u, 0u);
                            }
                        }
                    }
                    User32ImportUtils.PostMessage(handle, WmClose, 0u, 0u);
                }
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Debug, e.StackTrace, "office进程已退出");
            }
            // Runs after the try even when it threw, so the file also leaves _remainfiles.
            // CloseAllDocs relies on this removal to make progress.
            RemainRemoveDoc(strfilepath);
        }

        /// <summary>
        /// Drops a path from the remain set; paths that are not present are ignored.
        /// </summary>
        public void RemainRemoveDoc(string strfilepath)
        {
            lock (((ICollection)_remainfiles).SyncRoot)
            {
                if (!_remainfiles.ContainsKey(strfilepath))
                    return;
                _remainfiles.Remove(strfilepath);
            }
        }

        /// <summary>
        /// Closes every file in the remain set while holding both locks for the whole loop.
        /// CloseDoc and RemainRemoveDoc re-enter those locks on the same thread. The loop relies on
        /// CloseDoc removing each entry through RemainRemoveDoc to reach an empty set.
        /// </summary>
        public void CloseAllDocs()
        {
            lock (((ICollection)_filelist).SyncRoot)
            lock (((ICollection)_remainfiles).SyncRoot)
            {
                while (_remainfiles.Count > 0)
                {
                    var curFile = _remainfiles.FirstOrDefault();
                    CloseDoc(curFile.Key, curFile.Value);
                }
                _remainfiles.Clear();
            }
        }

        /// <summary>
        /// 执行文件一次，外部阻塞调用
        /// </summary>
        /// <param name="strfilepath"></param>
        /// <param name="bAutoRemain"></param>
        public void WatchFileOnce(string strfilepath, bool bAutoRemain = false)
        {
            // Opens the file and blocks until its window appears or the wait gives up; missing
            // files are ignored. Any earlier watch entry for the path is dropped first, so a fresh
            // baseline is recorded.
            if (!FileUtils.Exists(strfilepath)) return;
            int initpid = -1;
            var processName = "";
            Dictionary<IntPtr, string> wndsInfo = null;
            FreeWatchFile(strfilepath);

            lock (((ICollection)_filelist).SyncRoot)
            {
                    Process whatProcess;
                    try
                    {
                        // A start failure is reported as FileDamaged. Process.Start returns null
                        // when no new process is started, for example when the file is handed to a
                        // running program, and then no pid is found below.
                        whatProcess = Process.Start(strfilepath);
                    }
            catch (Exception ex)
            {
                OnDocEmployEventHandler(strfilepath, ReturnVal.FileDamaged);
                Log.Write(Log.LogType.Error, "WatchFileOnce ex:" + ex.StackTrace);
                return;
            }                

                    
                    //如果已经打开过文档，可能接受不到task pane,所以需要判断
                    if (!_filelist.ContainsKey(strfilepath))
                    {
                        if (whatProcess != null)
                        {
                            Process[] processes;
                            try
                            {
                                // Every process that shares the started process's name is
                                // searched, since the window may belong to any of them. The wait
                                // runs while _filelist is locked, so the watcher loop and the
                                // other methods wait with it.
                                processes = Process.GetProcessesByName(whatProcess.ProcessName);
                                initpid=WaitForWindowLoaded(processes, strfilepath, out wndsInfo, out processName);

                            }
                            catch (Exception ex)
                            {
                                OnDocEmployEventHandler(strfilepath, ReturnVal.GetTaskFail);
                                Log.Write(Log.LogType.Error, "取进程name ex:" + ex.StackTrace);
                                return;
                            }

                        }
                        if (initpid != -1&&wndsInfo!=null)
                        {
                            // The window map found at startup becomes both the recorded set
                            // wndsTyps and the baseline count initWnds, which later code uses to
                            // spot added show windows.
                            var fileProperty = new FileProperty
                                                   {
                                                       initPid = initpid,
                                                       initWnds = wndsInfo.Count,
                                                       wndsTyps = wndsInfo,
                                                       processName = processName,
                                                       fullscreenPtr = IntPtr.Zero,
                                                       curWnds = wndsInfo.Count
                                                   };
                            _filelist[strfilepath] = fileProperty;
                            // With bAutoRemain, the same FileProperty object is also placed in
                            // _remainfiles so that CloseAllDocs will close it.
                            if (bAutoRemain)
                            {
                                RemainAddDoc(strfilepath,fileProperty);
                            }
                        }
                        else
                        {
                            // Reached when no process was started, no window matched within the
                            // wait, or every searched process had exited.
                            OnDocEmployEventHandler(strfilepath, ReturnVal.GetTaskFail);
                            Log.Write(Log.LogType.Error, "未获取到进程id");
                            return;
                        }
                    }

                
            }
            Log.Write(Log.LogType.Debug, "processId = " + initpid);

        }

        /// <summary>
        /// Adds a file to the remain set. If the path is already there, the existing entry is kept
        /// and its initWnds is copied into fileProp. From WatchFileOnce, fileProp is the object
        /// just stored in _filelist, so the original baseline carries over.
        /// </summary>
        public void RemainAddDoc(string strfilepath, FileProperty fileProp)
        {
            lock (((ICollection)_remainfiles).SyncRoot)
            {
                if (_remainfiles.ContainsKey(strfilepath))
                {
                    fileProp.initWnds = _remainfiles[strfilepath].initWnds;
                    return;
                }
                _remainfiles[strfilepath] = fileProp;
                
            }
        }


        /// <summary>
        /// 释放监控文件
        /// </summary>
        /// <param name="strfilepath"></param>
        public void FreeWatchFile(string strfilepath)
        {
            // Stops watching without closing anything and without raising Closed; the remain set
            // is left untouched.
            lock (((ICollection)_filelist).SyncRoot)
            {
                if (_filelist.ContainsKey(strfilepath))
                {
                    _filelist.Remove(strfilepath);
                }
            }
        }

        /// <summary>
        /// 阻塞等待主窗口句柄，便于记录文档句柄个数从而判断excel是否结束
        /// </summary>
        /// <param name="processList"></param>
        /// <param name="strfilepath"></param>
        /// <param name="wndsInfo"></param>
        /// <param name="processName"></param>
        /// <returns></returns>
        private int WaitForWindowLoaded(Process[] processList, string strfilepath, out Dictionary<IntPtr, string> wndsInfo, out string processName)
        {
            // Polls every 50 ms for up to 30000 ms, so at most 600 rounds. Each round checks every
            // running process for a window tree holding a window titled with the file name. The
            // first hit supplies the pid, the lower-cased process name and the class map. If every
            // process has exited, -1 is returned at once; a timeout also yields -1.
            wndsInfo = null;
            var pId = -1;
            processName = "";
            var ncount = 0;
            const int waittime = 50;
            const int tickout = 30000;
            var fileShortName = FileUtils.GetFileName(strfilepath);
            for (; ncount < tickout; ncount += waittime)
            {
                //多次尝试后进程为活动进程但是无响应，如下面的代码会抛出异常
                var nExitedCount = 0;
                foreach (var process in processList)
                {
                    try
                    {
                        if (!process.HasExited)
                        {
                            // nExitedCount counts processes that are still running; zero after a
                            // round means nothing is left to wait for.
                            ++nExitedCount;
                            IntPtr parentWnd;
                            var parentWindows = NativeMethods.GetMainWindowHandle(process.Id);
                            if (NativeMethods.FindWindow(parentWindows, fileShortName, 3, true, out parentWnd) !=
                                IntPtr.Zero)
                            {
                                wndsInfo = NativeMethods.GetWindowClassTypes(parentWindows, fileShortName);
                                pId = process.Id;
                                processName = process.ProcessName.ToLower();
                                // break leaves only the process loop; the pId check after it ends
                                // the wait.
                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An error from one process, such as reading HasExited, is logged, and
                        // that process is skipped for this round.
                        Log.Write(Log.LogType.Error, e.StackTrace, "遍历进程，访问HasExited报错了");
                    }
                }
                if (nExitedCount == 0)
                    return -1;
                if (pId != -1) return pId;
                Thread.Sleep(waittime);
            }
            return pId;
        }

        /// <summary>
        /// 后台线程监控是否正在关闭pid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WatchFileWorker(object sender, DoWorkEventArgs e)
        {
            // Endless poll on the worker thread, every 200 ms, holding _filelist's lock for each
            // pass.
            while (true)
            {

                Thread.Sleep(200);
                lock (((ICollection)_filelist).SyncRoot)
                {

                    // Keys are copied to an array first because entries are removed inside the
                    // loop, which would break a live enumeration of the keys.
                    var tmpDictionary = new string[_filelist.Keys.Count];
                    _filelist.Keys.CopyTo(tmpDictionary,0);
                    for (int i = 0; i <= tmpDictionary.Length - 1; ++i)
                    {
                        var strpath = tmpDictionary[i];
                        if (_filelist.ContainsKey(tmpDictionary[i]))
                        {
                            var curFile = _filelist[tmpDictionary[i]];
                            string curShortname = FileUtils.GetFileName(tmpDictionary[i]);
                            IntPtr parentWnd;
                            var parentWindows = NativeMethods.GetMainWindowHandle(curFile.initPid);
                            // curWnds is refreshed on every pass with the number of top-level
                            // windows of the recorded process.
                            curFile.curWnds = parentWindows.Count;

                            // If a window titled with the file name is still found, the document
                            // is open. Otherwise it is reported as Closed and removed from both
                            // dictionaries, so the event fires once per watch.
                            if (NativeMethods.FindWindow(parentWindows, curShortname, 3, true,out parentWnd) !=
                                IntPtr.Zero)
                                continue;

                            OnDocEmployEventHandler(strpath, ReturnVal.Closed);
                            if (_filelist.ContainsKey(tmpDictionary[i]))
                            {
                                _filelist.Remove(tmpDictionary[i]);
                            }
                            RemainRemoveDoc(strpath);

                        }


                    }
                }

            }

        }


    }
}
