/*
 * Polls the sync list service and merges the results into SysncWorks. LoadData stops the timer
 * before each request, and Callback restarts it after merging, so the next 5-second tick comes
 * only after a response and polls do not overlap. The constructor only creates the timer; polling
 * begins when something calls LoadData. Dispose and Callback share a lock so a late response
 * cannot restart a disposed timer.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Cache;
using RalmeNix.JsonModel.Cache.DeleteCache;
using RalmeNix.JsonModel.Cache.GetCacheDetails;
using RalmeNix.JsonModel.Cache.GetSyncList;
using RalmeNix.JsonModel.Enum;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using static RalmeNix.PrepareCenter.Language.LanguageFactory;
using MelroRex.LaunchUtils;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;

namespace RalmeNix.PrepareCenter.ViewModel.Systems
{
    public class SyncCacheViewMode : ViewModelBase
    {
        private ObservableCollection<SyncWork> _syncWorks;

        private Timer refreshTimer = null;

        private readonly object timerLock = new object();

        private bool isDisposed = false;

        public SyncCacheViewMode()
        {

            // Interval in milliseconds: 5 * 1000 = 5 seconds.
            refreshTimer = new Timer(5 * 1000);
            refreshTimer.AutoReset = true;
            refreshTimer.Elapsed += (o, ex) =>
            {
                LoadData();
            };
        }
        public void LoadData()
        {
            refreshTimer.Stop();
            var req = new GetSyncListReq();
            BusinessFactory.GetInstance().GetSyncListService().GetSyncList(req, Callback);
        }
        /// <summary>
        /// Works already in the list are matched by ResourceId and SubContentType, and only their
        /// status and tips are updated, so bound items keep their identity. Tasks are matched the
        /// same way. Unmatched tasks are ignored and unmatched works are appended. Works missing
        /// from a response stay in the list. A failed call still restarts the timer.
        /// </summary>
        private void Callback(bool isSuccess, GetSyncListResp getSyncListResp)
        {
            if (SysncWorks == null)
            {
                SysncWorks = new ObservableCollection<SyncWork>();
            }
            if (isSuccess && getSyncListResp != null)
            {
                foreach (var syncItem in getSyncListResp.SyncList)
                {
                    SyncWork syncWork = SysncWorks.FirstOrDefault(e => e.Work.ResourceId == syncItem.Work.ResourceId && e.Work.SubContentType == syncItem.Work.SubContentType);
                    if (syncWork != null)
                    {
                        syncWork.Work.SyncStatus = syncItem.Work.SyncStatus;
                        syncWork.Work.Tips = syncItem.Work.Tips;
                        if (syncItem.Tasks != null && syncWork.Tasks != null)
                        {
                            foreach (var task in syncItem.Tasks)
                            {
                                var workTasks = syncWork.Tasks.FirstOrDefault(e => e.ResourceId == task.ResourceId && e.SubContentType == task.SubContentType);
                                if (workTasks != null)
                                {
                                    workTasks.SyncStatus = task.SyncStatus;
                                    workTasks.Tips = task.Tips;
                                }

                            }
                        }
                    }
                    else
                    {
                        SysncWorks.Add(syncItem);
                    }
                }
            }
            // Checking isDisposed under the lock that Dispose also takes means a response arriving
            // after Dispose leaves the timer stopped.
            lock (timerLock)
            {
                if (!isDisposed)
                {
                    refreshTimer.Start();
                }
            }
        }
        public ObservableCollection<SyncWork> SysncWorks
        {
            get
            {
                return _syncWorks;
            }
            set
            {
                _syncWorks = value;
                RaisePropertyChanged("SysncWorks");
            }
        }

        public override void Dispose()
        {

            lock (timerLock)
            {
                // The flag is set under the lock before the timer is stopped, so a Callback that
                // runs afterwards sees it and skips Start.
                isDisposed = true;
                if (refreshTimer != null)
                {
                    refreshTimer.Stop();
                    refreshTimer.Dispose();
                }
            }
            base.Dispose();
        }
    }
}
