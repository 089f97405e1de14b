/*
 * Implements the courseware service. ShowCourseWare fetches preparelog details through a callback
 * and opens the resource player as a dialog. GetBookHotList fetches book hotspot data
 * synchronously using ids taken from the current context. The remaining members return the
 * teach-process control or store the lists passed to them, and the storage resource response is
 * created lazily and reused.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Context;
using AddinService.Interface.Courseware.Service;
using AddinService.Interface.ResourcePlayer;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Courseware.Language;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.PrepareLog.GetPreparelogDetailInfo;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using MelroRex.LaunchUtils;
using System;

namespace RalmeNix.Courseware.Service
{
    /// <summary>
    /// 课件服务类
    /// </summary>
    public class CourcewareService : ICourcewareService
    {
        private List<BookHot> _listBookHots;
        private GetStorageResourcesListResp _storageResourceListResp;

        /// <summary>
        /// Failures show the server's result message when there is one, and otherwise the localized
        /// courseware data error. Both the error popup and the player are created through
        /// DispatcherUtils.Invoke, so the UI work happens on the dispatcher.
        /// </summary>
        public void ShowCourseWare(string preparelogId, string courseHourId, Window parentWindow, bool bIsEdit)
        {
            var serviceFactory = BusinessLaunchCommonFactory.GetInstance();

            var reqParams = new GetPreparelogDetailInfoReq()
            {
                prepareId = preparelogId,
                courseHourId = courseHourId
            };

            var dataService = serviceFactory.GetJsonDataService<GetPreparelogDetailInfoReq, GetPreparelogDetailInfoResp>();
            dataService.GetJsonData(reqParams, (b, resp, arg3) =>
            {
                if (!b)
                {
                    string error = LanguageFactory.LanguageKeys.CourseWare_CourseWareDataError;
                    if (resp != null && resp.serverResult != null && !string.IsNullOrEmpty(resp.serverResult.resultMessage))
                        error = resp.serverResult.resultMessage;
                    DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(error));
                    Log.Write(Log.LogType.Error, "获取课件信息错误", "", "");
                }
                else
                {
                    // When termId is set, the term id and name are copied into the semester fields
                    // before the data reaches the player.
                    if (!string.IsNullOrEmpty(resp.prepareLogInfo.termId))
                    {
                        resp.prepareLogInfo.semesterId = resp.prepareLogInfo.termId;
                        resp.prepareLogInfo.semesterName = resp.prepareLogInfo.termName;
                    }

                    DispatcherUtils.Invoke(() =>
                    {
                        var data = resp.prepareLogInfo;
                        // bIsEdit false opens the courseware in preview mode. The same object is
                        // passed as both the resource and the extra argument to GetResourceLoader,
                        // and the dialog is anchored bottom-right of parentWindow.
                        data.IsPreview = !bIsEdit;
                        var playerService = CoreService.PlayerFactory.GetResourceLoader(data, AddinService.Enum.ResourcePlayer.ResourceEnvironment.Courseware, AddinService.Enum.Resource.ResourceShowType.Default, data);
                        playerService.ShowAsDialog(parentWindow, AddinService.Enum.ResourcePlayer.ResourceJoint.BOTTOM_RIGHT);
                    });
                }
            }, true);
        }

        /// <summary>
        /// 获取课件系统右侧的展开操作区控件
        /// </summary>
        /// <returns></returns>
        public UserControl GetProcessInTeach()
        {
            return CourseWareFloatService.CreateTeachProcessControl();
        }

        /// <summary>
        /// 获取上课资源列表
        /// </summary>
        /// <returns></returns>
        public GetStorageResourcesListResp GetStorageResourcesList()
        {
            // Created empty on the first call. The same instance is returned on every later call.
            if (_storageResourceListResp == null)
                _storageResourceListResp = new GetStorageResourcesListResp();
            return _storageResourceListResp;
        }

        /// <summary>
        /// 获取上课资源-书本简笔画
        /// </summary>
        /// <returns></returns>
        public List<BookHot> GetBookHotList()
        {
            var reqParams = new GetBookHotListReq();

            var context = ContextService.AddInDataCtx;
            // Requires the current context to hold a lesson package with a preparelog and a
            // current courseware; otherwise these dereferences throw.
            reqParams.prepareLogId = context.CurrentLessonPackage.prepareLog.preparelogId;
            reqParams.bookId = context.CurrentCourseware.bookId;

            var serviceFactory = BusinessLaunchCommonFactory.GetInstance();

            var dataService = serviceFactory.GetJsonDataService<GetBookHotListReq, GetBookHotListResp>();

            GetBookHotListResp resp = null;
            // Blocking call. A failed request or a missing bookHotList returns null. A successful
            // one keeps only entries whose status is 1, so statuses 1, 0, 1 give a list of two.
            var bResult = dataService.GetJsonData(reqParams, out resp, true);
            if (!bResult || resp.bookHotList == null) return null;
            var activeBookHots = from bookHot in resp.bookHotList where bookHot.status == 1 select bookHot;

            return activeBookHots.ToList();
        }

        /// <summary>
        /// 刷新书本简笔画数据列表
        /// </summary>
        /// <param name="listBookHots"></param>
        public void RefreshBookHotList(List<BookHot> listBookHots)
        {
            _listBookHots = listBookHots;
        }

        /// <summary>
        /// 刷新上课资源列表
        /// </summary>
        /// <param name="resp"></param>
        public void RefreshStorageResourceList(GetStorageResourcesListResp resp)
        {
        }
    }
}
