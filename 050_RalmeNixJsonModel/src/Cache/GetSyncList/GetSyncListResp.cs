/*
 * Models the sync list: the response holds SyncWork entries, each pairing one WorkTasks item with
 * an observable collection of further WorkTasks. Only SyncStatus and Tips report changes through
 * RaisePropertyChanged; the other WorkTasks fields are plain auto-properties.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.Cache.GetSyncList
{
    public class GetSyncListResp:IRespBase
    {
        public List<SyncWork> SyncList { get; set; }

        public ServerResult serverResult { get; set; }
    }

    public class SyncWork
    {
        public WorkTasks Work { get; set; }

        /// <summary>
        /// ObservableCollection reports additions and removals to bound lists, unlike the plain
        /// List used for SyncList.
        /// </summary>
        public ObservableCollection<WorkTasks> Tasks { get; set; }
    }

    public class WorkTasks : ModelBase
    {
        public string TaskType { get; set; }
        public string TaskName { get; set; }
        public string SubContentType { get; set; }
        public string ModifyTime { get; set; }
        public string Format { get; set; }

        private string _syncStatus;
        public string SyncStatus
        {
            get
            {
                return _syncStatus;
            }
            set
            {
                _syncStatus = value;
                RaisePropertyChanged("SyncStatus");
            }
        }
        private string _tips;
        public string Tips
        {
            get
            {
                return _tips;
            }
            set
            {
                _tips = value;

                RaisePropertyChanged("Tips");
            }
        }
        public string ResourceId { get; set; }

    }
}
