/*
 * Lists the current user's shared works for an optional date range and keyword, lets the user
 * cancel sharing of the selected works, and opens a work's details in a dialog. A search builds a
 * paged request from KeyWords, ResourcePaperInfo and the range in selectedDate, then appends the
 * returned items to sharePicList on the dispatcher. Register must be called before the messenger
 * callbacks work: a range change reloads the list, and the delete and rename messages act on
 * curSelectPicture, which OpenWorksInfo sets. UnRegister removes the same three subscriptions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RalmeNix.WorksLibrary.ViewModel;
using System.Windows.Input;
using RalmeNix.JsonModel.WorksLibrary.getSharedPicture;
using RalmeNix.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog;
using AddinService.Interface.BusinessCommon;
using MelroRex.LaunchUtils;
using AddinService.Model.Pagination;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.WorksLibrary.removePictureFromClassCatalog;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.WorksLibrary.Helper;
using static AddinService.Interface.CoreService;
using RalmeNix.JsonModel.WorksLibrary;
using AddinService.Model.WorksLibrary;
using AddinService.Model.Resource;
using RalmeNix.WorksLibrary.View;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.ResourceCenter;
using AddinService.Message;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.LaunchMVVM.Command;

namespace RalmeNix.WorksLibrary.ViewModel
{
    /// <summary>
    /// 我的分享作品
    /// </summary>
    public class MyShareWorksViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplies the current time for every request's end bound, which is formatted as the end
        /// of that day.
        /// </summary>
        private readonly ISystemTimeService timeService = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService();
        /// <summary>
        /// Backing store that SearchResource appends to and that cancel, delete and search read
        /// directly, so results reach the view through this one instance.
        /// </summary>
        private ObservableCollection<Catalog2Picture> sharePicList = new ObservableCollection<Catalog2Picture>();
        /// <summary>
        /// 当前查看详情的作品
        /// </summary>
        Catalog2Picture curSelectPicture;
        /// <summary>
        /// The optional range becomes the first search filter; when it is null, no dateRange or
        /// startTime is sent.
        /// </summary>
        public MyShareWorksViewModel(CommboDataModel data = null)
        {
            selectedDate = data;
        }

        #region 属性

        /// <summary>
        /// 搜索关键字
        /// </summary>
        private string keyWords;
        public string KeyWords
        {
            // Never returns null: a null field is replaced by an empty string, so the request's
            // picName is at least empty.
            get { return keyWords ?? (keyWords = ""); }
            set
            {
                keyWords = value;
                RaisePropertyChanged("KeyWords");
            }
        }

        /// <summary>
        /// 是否全选
        /// </summary>
        private bool isAllSelect;
        public bool IsAllSelect
        {
            get { return isAllSelect; }
            set
            {
                isAllSelect = value;
                RaisePropertyChanged("IsAllSelect");
            }
        }

        /// <summary>
        /// 已选中数量
        /// </summary>
        int selectNum;
        public int SelectNum
        {
            get { return selectNum; }
            set
            {
                selectNum = value;
                RaisePropertyChanged("SelectNum");
            }
        }

        /// <summary>
        /// 分享图片
        /// </summary>
        public ObservableCollection<Catalog2Picture> SharePicList
        {
            get { return sharePicList ?? (sharePicList = new ObservableCollection<Catalog2Picture>()); }
            set
            {
                sharePicList = value;
                RaisePropertyChanged("SharePicList");
            }
        }

        /// <summary>
        /// 分享的总作品
        /// </summary>
        public int TotalNum
        {
            // Stored in the base class's value bag rather than in a field, and set from the
            // response's totalCount.
            get { return GetValue<int>("TotalNum"); }
            set { SetValue("TotalNum", value); }
        }
        /// <summary>
        /// 分享图片范围
        /// </summary>
        private CommboDataModel selectedDate;

        private PaginationInfo _resourcePaperInfo;

        /// <summary>
        /// 资源分页信息
        /// </summary>
        public PaginationInfo ResourcePaperInfo
        {
            get
            {
                return _resourcePaperInfo ?? (_resourcePaperInfo = new PaginationInfo());
            }
            set
            {
                _resourcePaperInfo = value;
                RaisePropertyChanged("ResourcePaperInfo");
            }
        }

        #endregion

        #region ICommand
        private ICommand _searchCommand;
        /// <summary>
        /// 搜索作品
        /// </summary>
        public ICommand SearchCommand
        {
            // Created on first access; a search always clears the list and the selection, then
            // reloads from page one.
            get { return _searchCommand ?? (_searchCommand = new RelayCommand(SearchSharePictureCommandExcule)); }
        }
        /// <summary>
        /// 搜索作品命令处理
        /// </summary>
        private void SearchSharePictureCommandExcule()
        {
            ReloadClassWorks(true);
        }

        private ICommand _cancelShareCommand;

        /// <summary>
        /// 取消分享
        /// </summary>
        public ICommand CancelShareCommand
        {
            // The command is enabled only while SelectNum is above zero.
            get { return _cancelShareCommand ?? (_cancelShareCommand = new RelayCommand(CancelShareCommandExcule, CanCancelShareCommandExec)); }
        }

        /// <summary>
        /// 取消分享
        /// </summary>
        private void CancelShareCommandExcule()
        {
            RemovePictureFromClassCatalogReq removePictureFromClassCatalogReq = new RemovePictureFromClassCatalogReq();
            removePictureFromClassCatalogReq.catalog2PictureList = new List<Catalog2Picture>();
            // Only items flagged IsSelected go into the removal request.
            foreach (var model in sharePicList)
            {
                if (model.IsSelected)
                    removePictureFromClassCatalogReq.catalog2PictureList.Add(model);
            }
            string resultMsg;
            RemovePictureFromClassCatalogResp resp;
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RemovePictureFromClassCatalogReq, RemovePictureFromClassCatalogResp>();
            // On success the list is cleared and reloaded from page one, so cancelled items
            // disappear; on failure the service's message is shown and the list stays as it is.
            if (service.GetJsonData(removePictureFromClassCatalogReq, out resp, out resultMsg, true))
            {
                ShowMsg(LanguageFactory.GetStringByKey("WorksLibrary_CancelShareSuccess"));
                ReloadClassWorks();
            }
            else
            {
                ShowMsg(resultMsg);
            }
        }

        private bool CanCancelShareCommandExec()
        {
            return SelectNum > 0;
        }

        #endregion

        #region 方法

        /// <summary>
        /// 作品共享view Model初始化
        /// </summary>
        public void Register()
        {
            // Each subscription is removed for this instance before it is added again, so calling
            // Register twice does not attach duplicate handlers.
            var msg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            msg.UnRegister(WorksLibraryMsg.MSG_REFRESHDATETYPEPERSONL, this);
            msg.Register<CommboDataModel>(WorksLibraryMsg.MSG_REFRESHDATETYPEPERSONL, DateTypeChangedCallback, this);
            msg.UnRegister(WorksLibraryMsg.MSG_DELETEWORK, this);
            msg.Register(WorksLibraryMsg.MSG_DELETEWORK, DeleteCurrentPicture, this);
            msg.UnRegister(WorksLibraryMsg.MSG_EDITWORKNAME, this);
            msg.Register<string>(WorksLibraryMsg.MSG_EDITWORKNAME, EditCurrentPictureName, this);
        }

        public void UnRegister()
        {
            var msg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            msg.UnRegister(WorksLibraryMsg.MSG_REFRESHDATETYPEPERSONL, this);
            msg.UnRegister(WorksLibraryMsg.MSG_DELETEWORK, this);
            msg.UnRegister(WorksLibraryMsg.MSG_EDITWORKNAME, this);
        }

        /// <summary>
        /// 设置数据参数
        /// </summary>
        /// <param name="Date"></param>
        public void SetData(CommboDataModel Date)
        {
            // Only stores the range; nothing reloads until ReloadClassWorks or a search runs.
            selectedDate = Date;
        }

        /// <summary>
        /// 刷新作品
        /// </summary>
        public void ReloadClassWorks(bool clear = true)
        {
            // With clear set, the selection count, the list and the select-all flag are reset
            // together, so no count refers to items that are gone; with clear false, new results
            // are appended to the existing items.
            if (clear)
            {
                SelectNum = 0;
                SharePicList.Clear();
                IsAllSelect = false;
            }

            // Always restarts at page one, which SearchResource sends as pageNum 0.
            ResourcePaperInfo.PageIndex = 1;
            SearchResource();

        }

        /// <summary>
        /// 查询作品
        /// </summary>
        public void SearchResource()
        {
            GetSharedPictureReq getSharedMyPictureReq = new GetSharedPictureReq();
            getSharedMyPictureReq.userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            // PageSize is held as a string; int.Parse throws if it is not numeric.
            getSharedMyPictureReq.numPerPage = int.Parse(ResourcePaperInfo.PageSize);
            // The server page is zero-based: PageIndex 1 becomes pageNum 0, and PageIndex 3
            // becomes 2.
            getSharedMyPictureReq.pageNum = ResourcePaperInfo.PageIndex - 1;
            getSharedMyPictureReq.picName = KeyWords;
            if (selectedDate != null)
            {
                // A range Value of 6 sends dateRange "3" and any other value sends "4"; the same
                // Value, cast to GetDataDateType, gives the start time, and a non-numeric Value
                // makes int.Parse throw.
                getSharedMyPictureReq.dateRange = int.Parse(selectedDate.Value) == 6 ? "3" : "4";
                //6表示本周，7表示本月
                getSharedMyPictureReq.startTime = CommonHelper.GetDataTypeStartTimes((GetDataDateType)int.Parse(selectedDate.Value));
            }
            // The end bound is today's date with a fixed 23:59:59 time, so works shared at any
            // hour today are included; a current time of 10:15 still yields that day's 23:59:59.
            getSharedMyPictureReq.endTime = timeService.GetNow().ToString("yyyy-MM-dd 23:59:59");
            GetSharedPictureResp getMyPictureResp;
            string resultMsg;
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSharedPictureReq, GetSharedPictureResp>();


            if (service.GetJsonData(getSharedMyPictureReq, out getMyPictureResp, out resultMsg, true))
            {
                // Items are appended, not replaced, so a fresh result set depends on
                // ReloadClassWorks having cleared the list first; TotalNum changes only when
                // shareList is present.
                DispatcherInvoke(() =>
                {
                    if (getMyPictureResp.shareList != null)
                    {
                        CollectionUtils.AddRange<Catalog2Picture>(sharePicList, getMyPictureResp.shareList);
                        TotalNum = getMyPictureResp.totalCount;
                    }

                });
                // Assigning the same instance again raises SharePicList's change notification.
                SharePicList = sharePicList;

            }
            else
            {
                // A failed query leaves the list and TotalNum unchanged and shows the service's
                // message.
                ShowMsg(resultMsg);
            }


        }

        /// <summary>
        /// 刷新日期范围
        /// </summary>
        /// <param name="obj"></param>
        private void DateTypeChangedCallback(CommboDataModel obj)
        {
            // Keeps the new range for later searches and reloads from page one with the list
            // cleared.
            selectedDate = obj;
            ReloadClassWorks();
        }

        /// <summary>
        /// 打开详情界面
        /// </summary>
        /// <param name="pic"></param>
        internal void OpenWorksInfo(Catalog2Picture pic)
        {
            // Remembered so that later delete and rename messages know which item to change.
            curSelectPicture = pic;

            // The parameters describe one work (WorksCount "1") and reuse the list's range start
            // when a range is set, or an empty start otherwise.
            WorkDetailParam param = new WorkDetailParam()
            {
                CatalogId = pic.catalogId,
                PicId = pic.picId,
                FileSortOrder = "4",//按照最新排序
                ViewTypeDetail = "detail",//传入列表页或者详情，是否加载详情界面局部刷新（除删除命令）
                WorksCount = "1",
                StartTime = selectedDate != null ? CommonHelper.GetDataTypeStartTimes((GetDataDateType)int.Parse(selectedDate.Value)) : "",
                EndTime = timeService.GetNow().ToString("yyyy-MM-dd 23:59:59"),
                IsNotMySelf = "1",
                ResxTypes = pic.resourceType
            };

            ResourceInfo info = new ResourceInfo() { AddInfo = new ResourceAddInfo() };
            info.AddInfo.Reserve = param;
            WorkEvaluateDetail workEvaluateDetail = new WorkEvaluateDetail(info);

            // The detail viewer is shown as a dialog owned by the current owner window.
            PlayerFactory.GetResourceLoader(workEvaluateDetail,
                 ResourceEnvironment.TEA,
                 LanguageFactory.GetStringByKey("WorksLibrary_WorksDetail"),
                 null)
                 .ShowAsDialog(OwnWindowService.GetOwnWindow(),
                 ResourceJoint.MEDC); ;
        }

        /// <summary>
        /// 删除当前作品
        /// </summary>
        private void DeleteCurrentPicture()
        {
            // Removes the remembered item from the list; TotalNum and SelectNum are left
            // unchanged.
            sharePicList.Remove(curSelectPicture);
        }

        /// <summary>
        /// 编辑当前作品
        /// </summary>
        /// <param name="name"></param>
        private void EditCurrentPictureName(string name)
        {
            // Renames the remembered item in place; this requires OpenWorksInfo to have run first,
            // because curSelectPicture starts out null.
            curSelectPicture.picName = name;
        }

        /// <summary>
        /// 显示提示消息
        /// </summary>
        /// <param name="msg">The MSG.</param>
        private void ShowMsg(string msg)
        {
            MsgBoxService.ShowPopupMsg(msg, true);
        }
        #endregion
    }

}
