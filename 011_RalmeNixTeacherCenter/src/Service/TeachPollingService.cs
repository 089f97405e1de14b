/*
 * Caches the students' status for the current class and refreshes it in the background while
 * callers keep asking. GetStudentStatus returns a copy of the cache or fetches at once. Each fetch
 * restarts a one-shot three-second timer that fetches again. Once ten seconds pass with no
 * GetStudentStatus call, the timer stops and the cache is cleared.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using AddinService.Interface.TeachCenter;
using RalmeNix.JsonModel.Schoolbag.GetStudentStatus;
using RalmeNix.BusinessCommon;

namespace RalmeNix.TeacherCenter.Service
{
    public class TeachPollingService : IPollingService
    {
        #region 轮询学生状态接口

        /// <summary>
        /// Milliseconds between background fetches.
        /// </summary>
        private const int PollingInterval = 3000;
        /// <summary>
        /// Seconds without a GetStudentStatus call after which polling stops.
        /// </summary>
        private const int AutoStopInterval = 10;

        private readonly Timer _refreshTimer = new Timer(PollingInterval) { AutoReset = false };
        private DateTime _lastGetTime;
        /// <summary>
        /// Null before the first successful fetch and after polling stops, which makes the next
        /// GetStudentStatus call fetch at once.
        /// </summary>
        List<StudentStatus> _listStudentStatus;

        protected object SyncRoot
        {
            get { return this; }
        }

        public TeachPollingService()
        {
            _refreshTimer.Elapsed += (sender, args) =>
            {
                lock (SyncRoot)
                {
                    RefreshStudentStatus(true);
                }
            };
        }

        /// <summary>
        /// 获取最新的学生状态
        /// </summary>
        public bool GetStudentStatus(out List<StudentStatus> listStudentStatus, bool bRealTime = false)
        {
            lock (SyncRoot)
            {
                // Every call, cached or not, counts as recent use and keeps the timer polling.
                _lastGetTime = DateTime.Now;

                if (!bRealTime && _listStudentStatus != null)
                {
                    listStudentStatus = new List<StudentStatus>();
                    // Callers get a new list, so adding to or removing from it leaves the cache
                    // unchanged.
                    listStudentStatus.AddRange(_listStudentStatus);
                    return true;
                }
                else
                {
                    var result = RefreshStudentStatus(false);
                    listStudentStatus = new List<StudentStatus>();
                    if (_listStudentStatus != null)
                    {
                        listStudentStatus.AddRange(_listStudentStatus);
                    }
                    return result;
                }
            }
        }

        private bool RefreshStudentStatus(bool bTimer)
        {
            // Without a class id nothing is fetched and the timer is not restarted.
            if (TeacherCenterBootstrapper.TeacherContext.VncInfo == null
                || string.IsNullOrEmpty(TeacherCenterBootstrapper.TeacherContext.VncInfo.classId))
            {
                return false;
            }

            // 超过指定时间未进行请求，则自动停止
            if (bTimer)
            {
                // For example, with the last call 12 seconds ago, 12 - 10 > 0, so polling stops.
                if ((DateTime.Now - _lastGetTime).TotalSeconds - AutoStopInterval > 0.000001)
                {
                    if (_refreshTimer != null)
                    {
                        _refreshTimer.Stop();
                    }

                    _listStudentStatus = null;
                    return false;
                }
            }

            // 更新学生状态
            if (_refreshTimer != null)
            {
                _refreshTimer.Stop();
            }

            var errorInfo = string.Empty;
            var classId = TeacherCenterBootstrapper.TeacherContext.VncInfo.classId;
            GetStudentStatusResp response;
            var bSuccess = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetStudentStatusReq, GetStudentStatusResp>()
                .GetJsonData(new GetStudentStatusReq { classId = classId }, out response, out errorInfo, true);
            // On failure the previous list is kept, but the timer is still restarted.
            if (bSuccess && response != null && response.studentStatusList != null)
            {
                _listStudentStatus = response.studentStatusList;
            }

            if (_refreshTimer != null)
            {
                _refreshTimer.Start();
            }

            return bSuccess;
        }

        #endregion
    }
}
