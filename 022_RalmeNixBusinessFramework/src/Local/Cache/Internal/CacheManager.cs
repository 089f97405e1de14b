/*
 * Measures and clears the local cache for a user account. GetCacheDetails first surveys the
 * records of every ManagedCacheType in every DurationEnum bucket, sizing each record at a fixed
 * estimate. It then re-measures the types that own real files from their file sizes and reports
 * the result through a callback. The instance fields carry state between these steps: the survey
 * table and struct list built first are read by the measuring step, and the running totals and
 * percentage feed the progress handler. DeleteCacheDetails empties fixed temporary directories and
 * deletes the records in the buckets the user ticked, reporting progress per item.
 */
using System;
using System.Collections.Generic;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.DBCommon.CacheManager;
using RalmeNix.JsonModel.Cache.DeleteCache;
using RalmeNix.JsonModel.Cache.GetCacheDetails;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    /// <summary>
    /// 缓存管理
    /// </summary>
    internal class CacheManager
    {
        /// <summary>
        /// Estimated bytes per cached record, used as a resource's size before its files are
        /// measured; 5 records count as 102400 bytes.
        /// </summary>
        private const long RecordSize = 20480;
        /// <summary>
        /// Record keys per cache type and duration. GetCacheSurvey fills it and GetGacheInfoByByte
        /// reads it, so the database is queried only once per bucket. Entries are added with Add,
        /// so a second survey on the same instance would meet existing keys; use one instance per
        /// GetCacheDetails call.
        /// </summary>
        private readonly Dictionary<ManagedCacheType, Dictionary<DurationEnum, List<ResourcePrimaryKey>>> _resourceSurveyTable =
            new Dictionary<ManagedCacheType, Dictionary<DurationEnum, List<ResourcePrimaryKey>>>();
        /// <summary>
        /// Progress value: one point per cache type during the survey, then further points while
        /// files are measured.
        /// </summary>
        private long _percent;
        /// <summary>
        /// Running total in bytes: record estimates from the survey, plus measured file bytes added
        /// later.
        /// </summary>
        private long _totalSize;
        /// <summary>
        /// Number of surveyed records across all types; zero makes the measuring step return at
        /// once.
        /// </summary>
        private long _totalCount;
        private Dictionary<ManagedCacheType, CacheStruct> _cacheStructList;
        private CacheProgressHandler _progressChanged;
        private Action<bool, GetCacheDetailsResp> _completed;
        private Action<bool, DeleteCacheResp> _deleteCompleted;

        /// <summary>
        /// 获取缓存的分布
        /// </summary>
        /// <param name="req"></param>
        /// <param name="callback"></param>
        public void GetCacheDetails(GetCacheDetailsReq req, Action<bool, GetCacheDetailsResp> callback)
        {
            // The handlers are kept in fields because the private helpers report progress and
            // completion through them rather than through parameters.
            _progressChanged = req.ProgressChanged;
            _completed = callback;
            // The survey must run first: the measuring step reads _cacheStructList,
            // _resourceSurveyTable and _totalCount from it.
            _cacheStructList = GetCacheSurvey(req.UserAccount);
            GetCacheDetails(req.UserAccount);

            GetCacheDetailsResp resp = new GetCacheDetailsResp();
            resp.serverResult = new ServerResult() { resultCode = 0 };            
            // TotalSize is formatted after measurement, so it combines record estimates and
            // measured file bytes.
            resp.TotalSize = FileUtils.FileSize(_totalSize);
            resp.CacheList = new List<CacheStruct>();
            foreach (var item in _cacheStructList)
            {
                resp.CacheList.Add(item.Value);
            }
            // Both the progress handler and this callback run on the caller's thread before
            // GetCacheDetails returns.
            OnCompleted(true, resp);
        }

        /// <summary>
        /// 删除缓存
        /// </summary>
        /// <param name="req"></param>
        /// <param name="callback"></param>
        public void DeleteCacheDetails(DeleteCacheReq req, Action<bool, DeleteCacheResp> callback)
        {
            //列表中"文件/数据库"外的缓存清理,临时数据（temData,TempAttchImges,mindmapTempDir,prepareHotList）
            FileUtils.DeleteDirButSelf(BaseBusiness.SystemConstValueBiz.ResourcePath);
            FileUtils.DeleteDirButSelf(BaseBusiness.SystemConstValueBiz.TEMP_DATA_PATH);
            FileUtils.DeleteDirButSelf(BaseBusiness.SystemConstValueBiz.PREPAREHOTLIST_PATH);
            // These two folders are built from DATA_PATH with a backslash separator, so the paths
            // assume Windows-style separators.
            string tempImagePath = BaseBusiness.SystemConstValueBiz.DATA_PATH + "\\TempAttchImges";
            string mindmapTempDir = BaseBusiness.SystemConstValueBiz.DATA_PATH + "\\mindmapTempDir";

            FileUtils.DeleteDirButSelf(tempImagePath);
            FileUtils.DeleteDirButSelf(mindmapTempDir);
            //列表中"文件/数据库"的缓存清理
            DeleteCacheResp resp = new DeleteCacheResp() { serverResult = new ServerResult() {resultCode = 0 }};
            _progressChanged = req.ProgressChanged;
            _deleteCompleted = callback;
            // A null list means only the temporary folders are cleared; completion is still
            // reported as success.
            if (req.CacheList == null)
            {
                OnDeleteCompleted(true, resp);
            }
            else
            {
                // Progress steps use the number of ManagedCacheType values; e.g. with 10 values,
                // each non-head item adds 10 percent.
                Array arr = Enum.GetValues(typeof(ManagedCacheType));
                double percent = 0;
                foreach (var item in req.CacheList)
                {
                    // Head items are skipped and do not advance progress.
                    if (!item.IsHead)
                    {
                        // Each ticked bucket is queried again from the database rather than taken
                        // from an earlier survey, so this works on an instance that never ran
                        // GetCacheDetails.
                        if (item.LastMonthUserChecked)
                        {
                            CacheAccess access = new CacheAccess();
                            var list = access.GetResourceSurvey(req.UserAccount, item.ManagedCacheType, DurationEnum.Lately);
                            access.DeleteResource(req.UserAccount, list);
                            // "0B" is shorter than three characters, so ParseSize counts it as 0
                            // in later progress totals.
                            item.LastMonthUse = "0B";
                        }

                        if (item.OneMonthUserChecked)
                        {
                            CacheAccess access = new CacheAccess();
                            var list = access.GetResourceSurvey(req.UserAccount, item.ManagedCacheType, DurationEnum.LastMonth);
                            access.DeleteResource(req.UserAccount, list);
                            item.OneMonthUse = "0B";
                        }

                        if (item.ThreeMonthUserChecked)
                        {
                            CacheAccess access = new CacheAccess();
                            var list = access.GetResourceSurvey(req.UserAccount, item.ManagedCacheType, DurationEnum.LastThreeMonth);
                            access.DeleteResource(req.UserAccount, list);
                            item.ThreeMonthUse = "0B";
                        }

                        percent += (1.0 / arr.Length) * 100;
                        // currentTotalSize is passed as 0, but OnProgressChanged computes the
                        // reported total itself.
                        OnProgressChanged((long)percent, item.ManagedCacheType, item, 0);
                    }
                }

                OnDeleteCompleted(true, resp);
            }            
        }

        private void AllClear()
        { 
        }

        /// <summary>
        /// 读取和计算缓存资源的进度
        /// </summary>
        /// <param name="percent"></param>
        /// <param name="managedCacheType"></param>
        /// <param name="cacheStruct"></param>
        /// <param name="currentTotalSize"></param>
        private void OnProgressChanged(long percent, ManagedCacheType managedCacheType, CacheStruct cacheStruct, long currentTotalSize)
        {
            if (_progressChanged != null)
            {
                // The total handed to the handler is rebuilt from the size strings in
                // _cacheStructList rather than taken from currentTotalSize; with no struct list it
                // is 0.
                long totalSize = 0;
                if (_cacheStructList != null && _cacheStructList.Count > 0)
                {
                    foreach (var item in _cacheStructList)
                    {
                        if (item.Value != null)
                        {
                            var value = item.Value;
                            totalSize += ParseSize(value.LastMonthUse);
                            totalSize += ParseSize(value.OneMonthUse);
                            totalSize += ParseSize(value.ThreeMonthUse);
                        }
                    }
                }
                _progressChanged(percent, managedCacheType, cacheStruct, totalSize);
            }
        }

        /// <summary>
        /// 十进制字符串转byte数目
        /// </summary>
        /// <param name="sizeString">大小字符串，例如：1B 2KB 3GB</param>
        /// <returns>byte数目</returns>
        private long ParseSize(string sizeString)
        {
            // Parses the size strings shown in the cache list back to bytes using powers of 1024,
            // e.g. "3KB" gives 3072 and "2MB" gives 2097152.
            if (string.IsNullOrEmpty(sizeString.Trim()))
            {
                return 0;
            }
            sizeString = sizeString.Trim();
            // Strings shorter than three characters, such as "0B" or "9B", yield 0 because the
            // two-character unit split needs at least one digit in front of it.
            if (sizeString.Length < 3)
            {
                return 0;
            }
            string value = sizeString.Substring(0, sizeString.Length - 2);
            string size = sizeString.Substring(sizeString.Length - 2, 2);
            if (size == "KB" || size == "MB" || size == "GB" || size == "TB")
            {
                long l_value;
                // The number must be a whole integer; a value such as 1.5MB fails long.TryParse
                // and counts as 0.
                if (long.TryParse(value, out l_value))
                {
                    if (size == "TB")
                    {
                        return l_value * 1024 * 1024 * 1024 * 1024;
                    }
                    if (size == "GB")
                    {
                        return l_value * 1024 * 1024 * 1024;
                    }
                    if (size == "MB")
                    {
                        return l_value * 1024 * 1024;
                    }
                    if (size == "KB")
                    {
                        return l_value * 1024;
                    }
                }
            }
            else if (size.Contains("B"))
            {
                // Plain bytes: for "512B" the last two characters are "2B", so this branch strips
                // only the final B and returns 512.
                string value1 = sizeString.Substring(0, sizeString.Length - 1);
                long l_value1;
                if (sizeString.Substring(sizeString.Length - 1, 1) == "B" && long.TryParse(value1, out l_value1))
                {
                    return l_value1;
                }
            }
            // Unknown units and numbers that cannot be parsed give 0.
            return 0;
        }

        /// <summary>
        /// 缓存操作完成之后回传
        /// </summary>
        /// <param name="success">成功或失败</param>
        /// <param name="getCacheDetailsResp">结果集</param>
        private void OnCompleted(bool success, GetCacheDetailsResp getCacheDetailsResp)
        {
            if (_completed != null)
            {
                _completed(success, getCacheDetailsResp);
            }
        }

        /// <summary>
        /// 删除缓存操作完成之后回传
        /// </summary>
        /// <param name="success">成功或失败</param>
        /// <param name="deleteCacheResp">结果集</param>
        private void OnDeleteCompleted(bool success, DeleteCacheResp deleteCacheResp)
        {
            if (_deleteCompleted != null)
            {
                _deleteCompleted(success, deleteCacheResp);
            }
        }

        /// <summary>
        /// 获取缓存资源的分布统计
        /// </summary>
        /// <param name="userAccount"></param>
        /// <returns></returns>
        private Dictionary<ManagedCacheType, CacheStruct> GetCacheSurvey(string userAccount)
        {
            // Rebuilds the struct list from scratch, with one entry per ManagedCacheType value.
            _cacheStructList = new Dictionary<ManagedCacheType, CacheStruct>();
            foreach (ManagedCacheType mctItem in Enum.GetValues(typeof(ManagedCacheType)))
            {
                CacheStruct cacheStruct = new CacheStruct();
                cacheStruct.ManagedCacheType = mctItem;
                _cacheStructList.Add(mctItem, cacheStruct);
                int totalCount = 0;
                Dictionary<DurationEnum, List<ResourcePrimaryKey>> durationList = new Dictionary<DurationEnum, List<ResourcePrimaryKey>>();
                foreach (DurationEnum enumItem in Enum.GetValues(typeof(DurationEnum)))
                {
                    // One database query per type and duration; the list is kept in durationList
                    // for the measuring step.
                    var list = new CacheAccess().GetResourceSurvey(userAccount, mctItem, enumItem);
                    durationList.Add(enumItem, list);
                    totalCount += list.Count;
                    if (LanguageBiz.LanguageType == AddinService.Enum.LanguageType.zh_CN)
                    {

                        // The name is rewritten for every duration with the running count, so
                        // after the last duration it shows the type's total; e.g. lists of 2, 3
                        // and 1 end as "(6)".
                        cacheStruct.Name = EnumUtils.EnumToString(mctItem) + "(" + totalCount + ")";
                    }
                    else
                    {
                        cacheStruct.Name = EnumUtils.EnumToEnglishString(mctItem) + "(" + totalCount + ")";
                    }
                    // Every record adds the RecordSize estimate to _totalSize; measured file bytes
                    // are added on top later.
                    _totalSize += list.Count * RecordSize;
                    // Lately fills LastMonthUse, LastMonth fills OneMonthUse, and any other
                    // duration value fills ThreeMonthUse.
                    switch (enumItem)
                    {
                        case DurationEnum.Lately:
                            cacheStruct.LastMonthUse = FileUtils.FileSize(list.Count * RecordSize);
                            break;
                        case DurationEnum.LastMonth:
                            cacheStruct.OneMonthUse = FileUtils.FileSize(list.Count * RecordSize);
                            break;
                        default:
                            cacheStruct.ThreeMonthUse = FileUtils.FileSize(list.Count * RecordSize);
                            break;
                    }
                }
                _totalCount += totalCount;
                // Each surveyed type advances progress by exactly one point.
                _percent++;
                OnProgressChanged(_percent, mctItem, cacheStruct, _totalSize);
                _resourceSurveyTable.Add(mctItem, durationList);
            }
            return _cacheStructList;
        }

        /// <summary>
        /// 统计缓存资源
        /// </summary>
        /// <param name="userAccount"></param>
        private void GetCacheDetails(string userAccount)
        {
            foreach (ManagedCacheType mctItem in Enum.GetValues(typeof(ManagedCacheType)))
            {
                // Only types with real files are re-measured; the others keep their record
                // estimates.
                if (IsContainRealFile(mctItem))
                {
                    GetGacheInfoByByte(userAccount, mctItem);
                }
            }
        }

        /// <summary>
        /// 是否包含真实的文件资源
        /// </summary>
        /// <param name="managedCacheType"></param>
        /// <returns></returns>
        private bool IsContainRealFile(ManagedCacheType managedCacheType)
        {
            if (managedCacheType == ManagedCacheType.PrepareLog ||
                managedCacheType == ManagedCacheType.Image ||
                managedCacheType == ManagedCacheType.AudioVideo ||
                managedCacheType == ManagedCacheType.AudioVideo ||
                managedCacheType == ManagedCacheType.Text ||
                managedCacheType == ManagedCacheType.TeachingMaterialDIYData ||
                managedCacheType == ManagedCacheType.StorageCatlogResource)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取缓存资源大小
        /// </summary>
        /// <param name="userAccount"></param>
        /// <param name="managedCacheType"></param>
        private void GetGacheInfoByByte(string userAccount, ManagedCacheType managedCacheType)
        {
            // With no records at all there is nothing to measure, and returning here also keeps
            // the later division by _totalCount from dividing by zero.
            if (_totalCount == 0)
            {
                return;
            }
            var existCacheStruct = _cacheStructList[managedCacheType];
            foreach (DurationEnum durationEnum in Enum.GetValues(typeof(DurationEnum)))
            {
                var list = _resourceSurveyTable[managedCacheType][durationEnum];
                _percent += (list.Count / _totalCount) * (100 - Enum.GetValues(typeof(ManagedCacheType)).Length);
                switch (durationEnum)
                {
                    case DurationEnum.Lately:
                        // The estimated string from the survey is overwritten with the measured
                        // size, which is the record estimate plus file bytes.
                        existCacheStruct.LastMonthUse = FileUtils.FileSize(GetAccessResourceSizeByByte(userAccount, list, managedCacheType));
                        break;
                    case DurationEnum.LastMonth:
                        existCacheStruct.OneMonthUse = FileUtils.FileSize(GetAccessResourceSizeByByte(userAccount, list, managedCacheType));
                        break;
                    default:
                        existCacheStruct.ThreeMonthUse = FileUtils.FileSize(GetAccessResourceSizeByByte(userAccount, list, managedCacheType));
                        break;
                }
                OnProgressChanged(_percent, managedCacheType, existCacheStruct, _totalSize);
            }
        }

        /// <summary>
        /// 获取资源的大小
        /// </summary>
        /// <param name="userAccount"></param>
        /// <param name="resourcePrimaryKeys"></param>
        /// <param name="managedCacheType"></param>
        /// <returns></returns>
        private long GetAccessResourceSizeByByte(string userAccount, List<ResourcePrimaryKey> resourcePrimaryKeys, ManagedCacheType managedCacheType)
        {
            // Prepare logs are sized together with the books they reference; other types are sized
            // from their own files.
            if (managedCacheType == ManagedCacheType.PrepareLog)
            {
                return GetPrepareLogResourceSizeByByte(userAccount, resourcePrimaryKeys);
            }
            return GetResourceSelfSizeByByte(userAccount, resourcePrimaryKeys);
        }

        /// <summary>
        /// 获取单个资源大小
        /// </summary>
        /// <param name="userAccount"></param>
        /// <param name="resourcePrimaryKeys"></param>
        /// <returns></returns>
        private long GetResourceSelfSizeByByte(string userAccount, List<ResourcePrimaryKey> resourcePrimaryKeys)
        {            
            var cacheAccess = new CacheAccess();
            // File sizes come back as strings in KB; entries that are not numbers are skipped
            // below.
            var fileList = cacheAccess.GetResourceFileList(resourcePrimaryKeys);
            var fileSizeList = cacheAccess.GetResourceFileSizesByKB(fileList);
            // Worked example: 2 records with sizes "10" and "x" give 40960 + 10240 + 20480 = 71680
            // bytes, and _totalSize grows by 30720.
            double totalSize = resourcePrimaryKeys.Count * RecordSize;
            foreach (var item in fileSizeList)
            {
                double size;
                if (double.TryParse(item, out size))
                {
                    totalSize += (size = size*1024);
                    //由于库的大小 会被当成一个文件 所以加上库的大小
                    totalSize += 20480;
                }
            }
            // _totalSize already holds the record estimate from the survey, so only the file part
            // is added here.
            _totalSize += (long)totalSize - resourcePrimaryKeys.Count * RecordSize;
            return (long)totalSize; 
        }

        /// <summary>
        /// 获取备课记录的大小
        /// </summary>
        /// <param name="userAccount"></param>
        /// <param name="resourcePrimaryKeys"></param>
        /// <returns></returns>
        private long GetPrepareLogResourceSizeByByte(string userAccount, List<ResourcePrimaryKey> resourcePrimaryKeys)
        {
            var cacheAccess = new CacheAccess();
            var bookList = cacheAccess.GetBookInfoList(resourcePrimaryKeys);
            // Both calls add their file bytes to _totalSize, so the referenced books are counted
            // in the total as well.
            var plebSize = GetResourceSelfSizeByByte(userAccount, resourcePrimaryKeys);
            var bookSize = GetResourceSelfSizeByByte(userAccount, bookList);
            return plebSize + bookSize; 
        }

        private void DelteCache(ManagedCacheType managedCacheType, DurationEnum durationEnum)
        {
            var list = _resourceSurveyTable[managedCacheType][durationEnum];
        }
    }
}
