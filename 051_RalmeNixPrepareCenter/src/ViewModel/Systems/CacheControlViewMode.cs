/*
 * Drives a cache management screen: a header row plus one row per ManagedCacheType, a scan that
 * fills each row with usage figures and a running total, a delete that clears caches and then
 * rescans, and a free-space readout for the drive that holds the working directory. Scan and
 * delete both disable the two buttons, show the progress bar, submit a usage record and run the
 * cache manager call through AsyncInvokeUtils. ProgressChanged pushes each progress report through
 * DispatcherUtils to update the rows, the percentage and the total. Completed and Callback hide
 * the progress bar and re-enable both buttons; only Completed also refreshes disk space.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Cache;
using RalmeNix.JsonModel.Cache.DeleteCache;
using RalmeNix.JsonModel.Cache.GetCacheDetails;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.Enum;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using static RalmeNix.PrepareCenter.Language.LanguageFactory;
using MelroRex.LaunchUtils;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessLaunchCommon;

namespace RalmeNix.PrepareCenter.ViewModel.Systems
{
    public class CacheControlViewMode : ViewModelBase
    {
        private bool _scanEnable = true;

        private bool _deleteEnable = true;

        private string _freeDiskSize;

        private ICommand _reScanningCommand;

        private ICommand _deleteCommand;

        private ObservableCollection<CacheStruct> _caches;

        private int _searchPercent = 0;

        private Visibility _proVisible;

        private Visibility _scanVisibility;

        private Visibility _freeDiskTipsVisible;

        private string _totalCacheSize;

        /// <summary>
        /// Free-space threshold in GB for GetHardDiskSpace: 1.8 GB free shows the low-disk tip, 2.5
        /// GB does not. The tip is only ever set to Visible in this class, so once shown it stays
        /// shown.
        /// </summary>
        private const double WarningSize = 2.1;

        public CacheControlViewMode()
        {
            // Only Completed or Callback turn delete back on, so delete first becomes usable after
            // a scan finishes.
            DeleteEnable = false;   //第一次进入不需要显示删除的按钮可点击，禁用删除按钮

            ProVisible = Visibility.Collapsed;
            this.FreeDiskTipsVisible = Visibility.Collapsed;
            //记录数据集合；
            Caches = new ObservableCollection<CacheStruct>();
            //加载缓存数据；
            OnDataInit();



        }
        public int SearchPercent
        {
            get
            {
                return _searchPercent;
            }
            set
            {
                _searchPercent = value;
                RaisePropertyChanged("SearchPercent");
            }
        }

        public Visibility ScanVisibility
        {
            get
            {
                return _scanVisibility;
            }
            set
            {
                _scanVisibility = value;
                RaisePropertyChanged("ScanVisibility");
            }
        }

        public string FreeDiskSize
        {
            get
            {
                return _freeDiskSize;
            }
            set
            {
                _freeDiskSize = value;
                RaisePropertyChanged("FreeDiskSize");
            }
        }

        public string TotalCacheSize
        {
            get
            {
                return _totalCacheSize;
            }
            set
            {
                _totalCacheSize = value;
                RaisePropertyChanged("TotalCacheSize");
            }
        }

        public ObservableCollection<CacheStruct> Caches
        {
            get
            {
                return _caches;
            }
            set
            {
                _caches = value;
                RaisePropertyChanged("Caches");
            }
        }

        public ICommand ReScanningCommand
        {
            get
            {
                if (this._reScanningCommand == null)
                {
                    this._reScanningCommand = new RelayCommand(new Action(this.ReScanningCommand_Excute));
                }
                return this._reScanningCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                if (this._deleteCommand == null)
                {
                    this._deleteCommand = new RelayCommand(new Action(this.DeleteCommand_Excute));
                }
                return this._deleteCommand;
            }
        }

        public Visibility ProVisible
        {
            get
            {
                return _proVisible;
            }
            set
            {
                _proVisible = value;
                RaisePropertyChanged("ProVisible");
            }
        }
        public Visibility FreeDiskTipsVisible
        {
            get
            {
                return _freeDiskTipsVisible;
            }
            set
            {
                _freeDiskTipsVisible = value;
                RaisePropertyChanged("FreeDiskTipsVisible");
            }
        }

        public bool SacnEnable
        {
            get
            {
                return _scanEnable;
            }
            set
            {
                _scanEnable = value;
                RaisePropertyChanged("SacnEnable");
            }
        }

        public bool DeleteEnable
        {
            get
            {
                return _deleteEnable;
            }
            set
            {
                _deleteEnable = value;
                RaisePropertyChanged("DeleteEnable");
            }
        }
        /// <summary>
        /// SacnEnable works as a busy flag: scan and delete both clear it and only their completion
        /// callbacks set it again, so a second click during a run returns here without starting
        /// another request.
        /// </summary>
        public void ReScanningCommand_Excute()
        {
            if (!SacnEnable)
            {
                return;
            }
            IRecordCommonService recordCommonService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            SubmitUseRecordCommonReq req = recordCommonService.GetReq(RecordCommonType.ScanCacheBtnClick);
            // The first entry of the record list gets its action type overwritten before
            // submitting; this class uses "16" for a scan and "5" for a delete under the same
            // ScanCacheBtnClick type.
            req.useRecordList[0].actionType = "16";
            recordCommonService.SubmitRecordCommon(RecordCommonType.ScanCacheBtnClick, req);
            SacnEnable = false;
            DeleteEnable = false;
            ScanVisibility = Visibility.Visible;
            ProVisible = Visibility.Visible;
            // Resets the progress bar before the new request so the percentage from the previous
            // run is not shown.
            SearchPercent = 0;
            // The service call runs through AsyncInvokeUtils, and every handler it receives
            // (ProgressChanged, Completed) goes back through DispatcherUtils before it touches
            // bound properties.
            AsyncInvokeUtils.Invoke(() =>
            {
                var detailsReq = new GetCacheDetailsReq()
                {
                    UserAccount = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount,
                    ProgressChanged = ProgressChanged
                };
                BusinessFactory.GetInstance().GetCacheManagerService().GetCacheDetails(detailsReq, Completed);
            });

        }

        /// <summary>
        /// The success flag and response are ignored: the buttons come back and disk space is
        /// re-read whether or not the scan worked.
        /// </summary>
        private void Completed(bool success, GetCacheDetailsResp getCacheDetailsResp)
        {
            DispatcherUtils.BeginInvoke(() =>
            {
                GetHardDiskSpace();
                ProVisible = Visibility.Collapsed;
                SacnEnable = true;
                DeleteEnable = true;
            });
        }

        /// <summary>
        /// Updates the first non-header row whose type matches and copies the name and the three
        /// usage columns into it. If no row matches, the reported struct is appended. The header
        /// row is skipped because its ManagedCacheType is left at the enum default and could
        /// otherwise match that type.
        /// </summary>
        private void ProgressImpl1(ManagedCacheType managedCacheType, CacheStruct cacheStruct)
        {
            bool add = false;
            foreach (CacheStruct item in Caches)
            {
                if (!item.IsHead && item.ManagedCacheType == managedCacheType)
                {
                    item.Name = cacheStruct.Name;
                    item.LastMonthUse = cacheStruct.LastMonthUse;
                    item.OneMonthUse = cacheStruct.OneMonthUse;
                    item.ThreeMonthUse = cacheStruct.ThreeMonthUse;
                    add = true;
                    break;
                }
            }
            if (!add)
            {
                Caches.Add(cacheStruct);
            }
        }

        private void ProgressImpl2(long percent, long currentTotalSize)
        {
            // Truncates the percentage to int for the bar. The byte total is re-formatted on every
            // report, so TotalCacheSize grows as the scan proceeds.
            SearchPercent = (int)percent;
            TotalCacheSize = FileUtils.FileSize2(currentTotalSize);
        }

        /// <summary>
        /// Used as the progress handler by both scan and delete requests. It sends two separate
        /// dispatcher calls: first the row update, then the percentage and total.
        /// </summary>
        private void ProgressChanged(long percent, ManagedCacheType managedCacheType, CacheStruct cacheStruct, long currentTotalSize)
        {
            DispatcherUtils<ManagedCacheType, CacheStruct>.Invoke(new Action<ManagedCacheType, CacheStruct>(ProgressImpl1), managedCacheType, cacheStruct);
            DispatcherUtils<long, long>.Invoke(new Action<long, long>(ProgressImpl2), percent, currentTotalSize);
        }

        /// <summary>
        /// Unlike the scan, there is no SacnEnable guard here. The scan panel is collapsed while
        /// the progress bar shows. The request carries a ToList snapshot of every row, the header
        /// included.
        /// </summary>
        public void DeleteCommand_Excute()
        {
            SacnEnable = false;
            DeleteEnable = false;
            ScanVisibility = Visibility.Collapsed;
            ProVisible = Visibility.Visible;

            AsyncInvokeUtils.Invoke(() =>
            {
                DeleteCacheReq req = new DeleteCacheReq()
                {
                    UserAccount = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount,
                    ProgressChanged = ProgressChanged,
                    CacheList = Caches.ToList()
                };
                // A details request is issued right after the delete so the rows and the total
                // show what remains. Both requests share ProgressChanged, so reports from either
                // update the same rows.
                BusinessFactory.GetInstance().GetCacheManagerService().DeleteCache(req, Callback);

                //获取缓存数据；
                var req1 = new GetCacheDetailsReq()
                {
                    UserAccount = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount,
                    ProgressChanged = ProgressChanged
                };

                BusinessFactory.GetInstance().GetCacheManagerService().GetCacheDetails(req1, Completed);

                // 缓存管理
                IRecordCommonService recordCommonService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                SubmitUseRecordCommonReq submitUseRecordCommonReq = recordCommonService.GetReq(RecordCommonType.ScanCacheBtnClick);
                submitUseRecordCommonReq.useRecordList[0].actionType = "5";
                recordCommonService.SubmitRecordCommon(RecordCommonType.ScanCacheBtnClick, submitUseRecordCommonReq);
            });
        }

        /// <summary>
        /// The result is ignored. This does not refresh disk space; the follow-up details request's
        /// Completed does.
        /// </summary>
        private void Callback(bool isSuccess, DeleteCacheResp deleteCacheResp)
        {
            DispatcherUtils.BeginInvoke(() =>
            {
                ProVisible = Visibility.Collapsed;
                SacnEnable = true;
                DeleteEnable = true;
            });
        }

        /// <summary>
        /// Rebuilds the list: header row first, holding the column captions in its usage fields,
        /// then one row per ManagedCacheType value. Row names come from EnumToString when the
        /// current language is zh_CN and from EnumToEnglishString otherwise. The total starts at
        /// the formatted size of 0 bytes.
        /// </summary>
        private void OnDataInit()
        {
            if (Caches != null && Caches.Count > 0)
            {
                Caches.Clear();
            }
            Caches.Add(new CacheStruct() { IsHead = true, ThreeMonthUse = LanguageKeys.PrepareCenter_ThreeMonthsNotUsed, OneMonthUse = LanguageKeys.PrepareCenter_OneMonthsNotUsed,LastMonthUse = LanguageFactory.GetStringByKey("GlobalLanguage_RecentlyUsed")});//增加表头
            var map = Enum.GetValues(typeof(ManagedCacheType));
            foreach (var item in map)
            {
                string name = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == AddinService.Enum.LanguageType.zh_CN ? ((ManagedCacheType)item).EnumToString() : ((ManagedCacheType)item).EnumToEnglishString();
                Caches.Add(new CacheStruct() { IsHead = false, Name = name, ManagedCacheType = (ManagedCacheType)item, });
            }
            TotalCacheSize = FileUtils.FileSize(0);
            GetHardDiskSpace();
        }
        private void GetHardDiskSpace()
        {
            // Finds the drive whose name equals the root of the current directory. If none
            // matches, both sizes stay 0: the tip shows and the text reads "0.0/0.0G". Sizes are
            // converted from bytes to GB, so 53687091200 bytes total gives "50.0". TotalFreeSpace
            // is used, which ignores per-user quotas.
            DirectoryInfo dir = new DirectoryInfo(Environment.CurrentDirectory);
            DirectoryInfo root = dir.Root;
            double drive_Space = 0;
            double drive_FreeSpace = 0;
            foreach (System.IO.DriveInfo drive in System.IO.DriveInfo.GetDrives().Where(drive => drive.Name == root.Name))
            {
                //单位为GB
                drive_Space = drive.TotalSize / 1024d / 1024 / 1024;
                drive_FreeSpace = drive.TotalFreeSpace / 1024d / 1024 / 1024;
            }
            if (drive_FreeSpace < WarningSize)
            {
                this.FreeDiskTipsVisible = Visibility.Visible;
            }
            FreeDiskSize = drive_FreeSpace.ToString("0.0") + "/" + drive_Space.ToString("0.0") + "G";

        }
    }
}
