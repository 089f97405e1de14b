/*
 * Keeps one shared queue of local file downloads. A messenger handler receives a resource and asks
 * the user where to save it. It then starts the download, or queues the task as Waiting when five
 * tasks are already Downloading. Each task's completion callback moves a finished task to the
 * downloaded list and starts the next Waiting task. After any change, both lists are re-sorted if
 * the UI is open and a refresh message is broadcast. InitData restores the lists from a JSON file
 * in the data folder and SaveDownloadInfo writes them back; the UI-facing methods find tasks by
 * SessionId.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using AddinService;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.PrepareCenter.Converter;
using RalmeNix.PrepareCenter.Enums;
using RalmeNix.PrepareCenter.Models;
using MelroRex.LaunchUtils;

namespace RalmeNix.PrepareCenter.Business
{
    internal class LocalDownloadManager
    {
        /// <summary>
        /// Created on the first GetInstance call; every caller then shares this instance and its
        /// two task lists.
        /// </summary>
        private static LocalDownloadManager _instance;

        /// <summary>
        /// Registering here means download requests are only accepted once GetInstance has been
        /// called at least once.
        /// </summary>
        private LocalDownloadManager()
        {
            IsUiOpen = false;
            RegisterMessage();
        }

        public static LocalDownloadManager GetInstance()
        {
            return _instance ?? (_instance = new LocalDownloadManager());
        }

        /// <summary>
        /// Cap on tasks in Downloading state, checked through GetDownloadingCount before a new,
        /// promoted-after-failure or redownloaded task is started; anything over the cap is set to
        /// Waiting.
        /// </summary>
        private const int MAX_DOWNLOADINGTASK_COUNT = 5;
        /// <summary>
        /// Appended directly to SystemConstValue.DATA_PATH with no separator added, so that path
        /// has to end with one.
        /// </summary>
        private const string DownloadInfoFileName = "MyDownLoad.json";
        /// <summary>
        /// Set while OrderDownloadingList or OrderDownloadedList rebuilds its list; the sort
        /// methods skip re-entry and WaitOrder polls these flags.
        /// </summary>
        private bool _isOrderDownloading;
        private bool _isOrderDownloaded;
        /// <summary>
        /// When false, NotifyRefresh skips re-sorting and only broadcasts the refresh message.
        /// </summary>
        public bool IsUiOpen { get; set; }

        /// <summary>
        /// Holds the Waiting, Downloading, Canceled and failed tasks; the list object itself serves
        /// as the lock for changes to it.
        /// </summary>
        private List<LocalDownloadTaskModel> _downloadingTasks;

        public List<LocalDownloadTaskModel> DownloadingTasks
        {
            get { return _downloadingTasks ?? (_downloadingTasks = new List<LocalDownloadTaskModel>()); }
            set { _downloadingTasks = value; }
        }

        /// <summary>
        /// Holds tasks that reported success, plus tasks restored from the file in Downloaded
        /// state.
        /// </summary>
        private List<LocalDownloadTaskModel> _downloadedTasks;

        public List<LocalDownloadTaskModel> DownloadedTasks
        {
            get { return _downloadedTasks ?? (_downloadedTasks = new List<LocalDownloadTaskModel>()); }
            set { _downloadedTasks = value; }
        }

        private void RegisterMessage()
        {
            // The handler is registered with this instance as recipient, which is what
            // UnRegisterMessage uses to remove it.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<object>(LocalDownloadMsg.MSG_ADDLOCALDOWNLOADTASK, AcceptDownloadTask, this);
        }

        private void UnRegisterMessage()
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(LocalDownloadMsg.MSG_ADDLOCALDOWNLOADTASK, this);
        }

        /// <summary>
        /// 收到下载任务添加信息
        /// </summary>
        /// <param name="obj"></param>
        private void AcceptDownloadTask(object obj)
        {
            // Any payload that is not a ResourceInfo is ignored.
            var downloadRes = obj as ResourceInfo;
            if (downloadRes == null)
                return;

            var sd = new System.Windows.Forms.SaveFileDialog();

            // For example, the extension "pdf" gives the filter "(*.pdf)|*.pdf".
            sd.Filter = @"(*." + downloadRes.TypeInfo.FileExtension + @")|*." + downloadRes.TypeInfo.FileExtension;

            // Strips path separators and punctuation, in both ASCII and full-width forms, from the
            // title so it can serve as the default file name; double quotes are removed on the
            // next line.
            string replaceRes = Regex.Replace(downloadRes.Title, @"[\\\\//~'!@#$%^&:<>?|*()+~！@#￥%&*（）]", String.Empty, RegexOptions.Compiled);
            sd.FileName = replaceRes.Replace("\"", "");
            // The WPF main window's handle is wrapped so the WinForms dialog opens with that
            // window as owner.
            IntPtr mainHandler = new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle;
            if (sd.ShowDialog(new IWin32WindowConverter(mainHandler)) == System.Windows.Forms.DialogResult.OK)
            {
                // An existing file at the chosen path is deleted before the task is created.
                if (File.Exists(sd.FileName)) //文件名相同直接删除
                {
                    System.IO.File.Delete(sd.FileName);
                }
                // A chosen path whose file name without extension comes back empty shows a message
                // and creates no task.
                if (string.IsNullOrEmpty(FileUtils.GetFileNameNoneExt(sd.FileName)))
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_LocalDownloadFileNameNull"));
                    return;
                }

                // RemoteUri is preferred as the download source, and Uri is used only when
                // RemoteUri is empty; SessionId is the key every later lookup uses.
                var taskInfo = new LocalDownloadTaskModel
                {
                    ResourceId = downloadRes.Id,
                    ResourceNo = downloadRes.No,
                    SubContentType = downloadRes.SubContentType,
                    ResourceName = downloadRes.Title,
                    DownloadUrl = string.IsNullOrEmpty(downloadRes.UriInfo.RemoteUri) ? downloadRes.UriInfo.Uri : downloadRes.UriInfo.RemoteUri,
                    LocalFilePath = sd.FileName,
                    SessionId = GuidTo16String(),
                    CreateTime = DateTime.Now,
                    Icon = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(downloadRes.TypeInfo.TypeHot,
                        downloadRes.TypeInfo.TypeFile)
                };
                var downloadingCount = GetDownloadingCount();
                WaitOrder();
                // For example, with 5 tasks already Downloading, the new task is only added as
                // Waiting and is started later by DownloadComplete.
                if (downloadingCount < MAX_DOWNLOADINGTASK_COUNT)
                {
                    taskInfo.DownloadState = LocalDownloadState.Downloading;
                    // ReSharper disable once InconsistentlySynchronizedField
                    lock (DownloadingTasks)
                        DownloadingTasks.Add(taskInfo);
                    // DownloadComplete is passed as the callback, so this task finishing is what
                    // moves the queue forward.
                    taskInfo.StartDownload(DownloadComplete);
                }
                else
                {
                    taskInfo.DownloadState = LocalDownloadState.Waiting;
                    // ReSharper disable once InconsistentlySynchronizedField
                    lock (DownloadingTasks)
                        DownloadingTasks.Add(taskInfo);
                }
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("PrepareCenter_SaveAndDownload"), true);
                NotifyRefresh();
            }
        }

        /// <summary>  
        /// 由GUID得到16进制字符串  
        /// </summary>  
        /// <returns></returns>  
        private string GuidTo16String()
        {
            Int64 iRes = 1;
            var guid = Guid.NewGuid();
            foreach (var b in guid.ToByteArray())
            {
                // Each factor is byte + 1, so a zero byte never zeroes the product, which starts
                // at 1.
                iRes *= b + 1;
            }
            // Subtracts the current Ticks and formats the result with x, giving a lowercase
            // hexadecimal string; a negative result prints in two's-complement form.
            return string.Format("{0:x}", iRes - DateTime.Now.Ticks);
        }


        /// <summary>
        /// Counts only Downloading tasks; Waiting, Canceled and failed entries do not take up a
        /// slot.
        /// </summary>
        private int GetDownloadingCount()
        {
            // ReSharper disable once InconsistentlySynchronizedField
            return
                (DownloadingTasks.Where(
                    t => Equals(t.DownloadState, LocalDownloadState.Downloading))).ToList().Count;
        }

        /// <summary>
        /// 任务下载完成
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="result"></param>
        private void DownloadComplete(string sessionId, bool result)
        {
            // A failed download stays in DownloadingTasks; a waiting task may then take the
            // freed queue slot.
            if (result)
            {
                // ReSharper disable once InconsistentlySynchronizedField
                var current = DownloadingTasks.FirstOrDefault(t => Equals(t.SessionId, sessionId));
                // An unknown session id is ignored and no refresh is sent.
                if (current != null)
                {
                    // Waits for any running list sort before the lists are changed.
                    WaitOrder();
                    // ReSharper disable once InconsistentlySynchronizedField
                    lock (DownloadingTasks)
                        DownloadingTasks.Remove(current);
                    // ReSharper disable once InconsistentlySynchronizedField
                    lock (DownloadedTasks)
                        DownloadedTasks.Add(current);
                    // ReSharper disable once InconsistentlySynchronizedField
                    var waitTask = DownloadingTasks.FirstOrDefault(t => Equals(t.DownloadState, LocalDownloadState.Waiting));
                    // The finished task freed a slot, so the first Waiting task in list order is
                    // started without checking the count again.
                    if (waitTask != null)
                    {
                        waitTask.DownloadState = LocalDownloadState.Downloading;
                        waitTask.StartDownload(DownloadComplete);
                    }

                    NotifyRefresh();
                }
            }
            else
            {
                WaitOrder();
                // ReSharper disable once InconsistentlySynchronizedField
                var waitTask = DownloadingTasks.FirstOrDefault(t => Equals(t.DownloadState, LocalDownloadState.Waiting));
                // Unlike the success branch, this one checks the count before promoting a Waiting
                // task.
                if (waitTask != null && GetDownloadingCount() < MAX_DOWNLOADINGTASK_COUNT)
                {
                    waitTask.DownloadState = LocalDownloadState.Downloading;
                    waitTask.StartDownload(DownloadComplete);
                }

                NotifyRefresh();
            }
        }

        /// <summary>
        /// Polls every 10 ms and gives up after 100 tries, about one second; it only loops while
        /// both sort flags are set at the same time.
        /// </summary>
        private void WaitOrder()
        {
            int i = 0;
            while (_isOrderDownloading && _isOrderDownloaded)
            {
                i++;
                Thread.Sleep(10);
                if (i >= 100)
                    break;
            }
        }

        /// <summary>
        /// The message is sent whether or not the lists were sorted.
        /// </summary>
        private void NotifyRefresh()
        {
            if (IsUiOpen)
            {
                OrderDownloadingList();
                OrderDownloadedList();
            }
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(LocalDownloadMsg.MSG_REFRESHDOWNLOADVIEW);
        }

        private void OrderDownloadingList()
        {
            if (_isOrderDownloading)
                return;
            _isOrderDownloading = true;
            // ReSharper disable once InconsistentlySynchronizedField
            lock (DownloadingTasks)
            {
                try
                {
                    // Groups are ordered by the enum's numeric value (None, Downloading,
                    // Downloaded, Waiting, Canceled, DownloadFailed), and each group is ordered
                    // newest first by CreateTime; for example, a Downloading task created at 9:00
                    // comes before a Waiting task created at 10:00.
                    var tempTasks = DownloadingTasks.GroupBy(t => t.DownloadState).ToList().OrderBy(ts => ts.Key).ToList();

                    // The same list instance is cleared and refilled, so references already handed
                    // to callers see the new order.
                    DownloadingTasks.Clear();

                    for (int i = 0; i < tempTasks.Count; i++)
                    {
                        DownloadingTasks.AddRange(tempTasks[i].OrderByDescending(t => t.CreateTime));
                    }
                }
                catch (Exception e)
                {
                    // Errors are only logged; the flag below is still reset.
                    Log.Write(Log.LogType.Error, e, "下载列表排序出错", "");
                }
            }
            // The flag is reset after the lock is released, even when sorting threw.
            _isOrderDownloading = false;
        }

        private void OrderDownloadedList()
        {
            if (_isOrderDownloaded)
                return;
            _isOrderDownloaded = true;
            // ReSharper disable once InconsistentlySynchronizedField
            lock (DownloadedTasks)
            {
                try
                {
                    // Same grouping and newest-first order as the downloading list.
                    var tempTasks = DownloadedTasks.GroupBy(t => t.DownloadState).ToList().OrderBy(ts => ts.Key).ToList();

                    DownloadedTasks.Clear();

                    for (int i = 0; i < tempTasks.Count; i++)
                    {
                        DownloadedTasks.AddRange(tempTasks[i].OrderByDescending(t => t.CreateTime));
                    }
                }
                catch (Exception e)
                {
                    Log.Write(Log.LogType.Error, e, "下载完成列表排序出错", "");
                }
            }
            _isOrderDownloaded = false;
        }

        public void InitData()
        {
            var path = SystemConstValue.DATA_PATH + DownloadInfoFileName;
            if (File.Exists(path))
            {
                var tasks = JsonConvertUtils.JsonFileToObject<List<LocalDownloadTaskModel>>(path);
                // A null or empty task list in the file leaves both lists as they are.
                if (tasks == null || !tasks.Any())
                    return;
                foreach (var task in tasks)
                {
                    // Tasks are split by saved state: Downloaded goes to the finished list, and
                    // every other state, including Waiting and Canceled, goes back to the queue.
                    if (Equals(task.DownloadState, LocalDownloadState.Downloaded))
                    {
                        DownloadedTasks.Add(task);
                    }
                    else
                    {
                        DownloadingTasks.Add(task);
                    }
                }
            }
            // Every task saved as Downloading is restarted here, while Waiting tasks stay queued
            // until a slot frees up.
            foreach (var downloadingTask in DownloadingTasks)
            {
                if (Equals(downloadingTask.DownloadState, LocalDownloadState.Downloading))
                {
                    downloadingTask.StartDownload(DownloadComplete);
                }
            }
        }

        public List<LocalDownloadTaskModel> GetDownloadingTask()
        {
            OrderDownloadingList();
            return DownloadingTasks;
        }

        public List<LocalDownloadTaskModel> GetDownloadedTask()
        {
            // File existence is checked on every call, so a file removed outside the program shows
            // up as deleted in the list.
            foreach (var ordersMyDownloaditmInfo in DownloadedTasks)
            {
                ordersMyDownloaditmInfo.IsFileDelete = !File.Exists(ordersMyDownloaditmInfo.LocalFilePath);
            }
            OrderDownloadedList();
            return DownloadedTasks;
        }


        /// <summary>
        /// Writes both lists, stops running downloads and unregisters the handler, so no new tasks
        /// are accepted afterwards.
        /// </summary>
        public void SaveDownloadInfo()
        {
            var path = SystemConstValue.DATA_PATH + DownloadInfoFileName;
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            // The tasks are written before StopDownload runs, so the saved states are those from
            // before stopping, and InitData restarts the ones saved as Downloading.
            var tasks = DownloadingTasks;
            tasks.AddRange(DownloadedTasks);
            JsonConvertUtils.ObjectToJsonFile(path, tasks, false);
            // ReSharper disable once InconsistentlySynchronizedField
            foreach (var downloadingTask in DownloadingTasks)
            {
                if (Equals(downloadingTask.DownloadState, LocalDownloadState.Downloading))
                {
                    downloadingTask.StopDownload();
                }
            }
            UnRegisterMessage();
        }

        public void ReDownload(string sessionId, bool isDownloadPage)
        {
            // The slot count is taken once, before either branch runs.
            var downloadingCount = GetDownloadingCount();
            if (isDownloadPage)
            {
                // ReSharper disable once InconsistentlySynchronizedField
                var arrStep = DownloadingTasks.FirstOrDefault(t => Equals(t.SessionId, sessionId));
                if (arrStep != null)
                {
                    // For example, with 5 tasks Downloading, the task is only marked Waiting and
                    // DownloadComplete starts it later.
                    if (downloadingCount >= MAX_DOWNLOADINGTASK_COUNT)
                    {
                        arrStep.IsRedownload = true;
                        arrStep.DownloadState = LocalDownloadState.Waiting;
                    }
                    else
                    {
                        arrStep.IsRedownload = true;
                        arrStep.DownloadState = LocalDownloadState.Downloading;
                        arrStep.StartDownload(DownloadComplete);
                    }
                }
            }
            else
            {
                // ReSharper disable once InconsistentlySynchronizedField
                var arrStep = DownloadedTasks.FirstOrDefault(t => Equals(t.SessionId, sessionId));
                // A finished task is moved back into the download queue as Waiting or Downloading;
                // IsRedownload is not set on this path.
                if (arrStep != null)
                {
                    if (downloadingCount >= MAX_DOWNLOADINGTASK_COUNT)
                    {
                        arrStep.DownloadState = LocalDownloadState.Waiting;
                    }
                    else
                    {
                        arrStep.DownloadState = LocalDownloadState.Downloading;
                        arrStep.StartDownload(DownloadComplete);
                    }
                    DownloadedTasks.Remove(arrStep);
                    DownloadingTasks.Add(arrStep);
                }
            }
            NotifyRefresh();
        }

        public void CancelAll()
        {
            // ReSharper disable once InconsistentlySynchronizedField
            foreach (var downloadingTask in DownloadingTasks)
            {
                // Canceled tasks stay in the list but are never promoted, because promotion only
                // looks for Waiting tasks.
                if (Equals(downloadingTask.DownloadState, LocalDownloadState.Downloading) ||
                    Equals(downloadingTask.DownloadState, LocalDownloadState.Waiting))
                {
                    downloadingTask.DownloadState = LocalDownloadState.Canceled;
                    downloadingTask.StopDownload();
                }
            }
            NotifyRefresh();
        }

        public void ClearList(bool isDownloadPage)
        {
            // On the download page every task is stopped before the list is emptied; on the
            // downloaded page only the in-memory list is cleared and no local file is deleted.
            if (isDownloadPage)
            {
                // ReSharper disable once InconsistentlySynchronizedField
                foreach (var downloadingTask in DownloadingTasks)
                {
                    downloadingTask.StopDownload();
                }
                // ReSharper disable once InconsistentlySynchronizedField
                DownloadingTasks.Clear();
            }
            else
            {
                // ReSharper disable once InconsistentlySynchronizedField
                DownloadedTasks.Clear();
            }
            NotifyRefresh();
        }

        public void Removeitem(string sessionId, bool isDownloadPage)
        {
            // A null or empty id is ignored without a refresh.
            if (string.IsNullOrEmpty(sessionId))
                return;
            if (isDownloadPage)
            {
                // ReSharper disable once InconsistentlySynchronizedField
                var delItem = DownloadingTasks.FirstOrDefault(t => Equals(t.SessionId, sessionId));
                if (delItem != null)
                {
                    delItem.StopDownload();
                    DownloadingTasks.Remove(delItem);
                }
            }
            else
            {
                // ReSharper disable once InconsistentlySynchronizedField
                var delItem = DownloadedTasks.FirstOrDefault(t => Equals(t.SessionId, sessionId));
                if (delItem != null)
                {
                    // ReSharper disable once InconsistentlySynchronizedField
                    DownloadedTasks.Remove(delItem);
                }
            }
            NotifyRefresh();
        }

        public void StopDownLoad(string sessionId)
        {
            if (string.IsNullOrEmpty(sessionId))
                return;
            // ReSharper disable once InconsistentlySynchronizedField
            var arrStep = DownloadingTasks.FirstOrDefault(t => Equals(t.SessionId, sessionId));
            // The task is stopped but stays in the queue; a refresh is sent only when the id was
            // found.
            if (arrStep != null)
            {
                arrStep.StopDownload();
                NotifyRefresh();
            }
        }
    }
}
