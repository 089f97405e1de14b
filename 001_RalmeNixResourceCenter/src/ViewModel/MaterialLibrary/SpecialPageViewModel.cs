/*
 * Drives the theme page. Selecting an item loads a recently used theme list and the full theme
 * list for the current courseware's school section and subject; both are fetched with callbacks
 * that apply results through DispatcherInvoke. The full list is kept in a private cache, and
 * LoadMore copies it into AllThemeList one page at a time using ResourcePaperInfo's page index and
 * size, so paging does not refetch. SyncResource sends a synchronous cloud download request for
 * one theme and marks it with status "2" on success.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ResourceOperate.downloadCloud;
using RalmeNix.JsonModel.ResourceOperate.getRecentlyThemeList;
using RalmeNix.JsonModel.ResourceOperate.getResourcesNumber;
using RalmeNix.JsonModel.ResourceOperate.getThemeList;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourceCenter.Controls;

using RalmeNix.ResourceCenter.Service;
using RalmeNix.UIResources.Enums;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using AddinService.Model.Pagination;

namespace RalmeNix.ResourceCenter.ViewModel.MaterialLibrary
{
    public class SpecialPageViewModel : ViewModelBase, ITableItemViewModel
    {
        private string itemNo = "";
        private ObservableCollection<Theme> _recentlyThemeList;

        public ObservableCollection<Theme> RecentlyThemeList
        {
            get
            {
                // Each list getter creates an empty collection when the field is null, so
                // assigning null reads back as an empty list rather than null.
                return _recentlyThemeList ?? (_recentlyThemeList = new ObservableCollection<Theme>());
            }
            set
            {
                _recentlyThemeList = value;
                RaisePropertyChanged("RecentlyThemeList");
            }
        }

        private ObservableCollection<Theme> _allThemeList;
        public ObservableCollection<Theme> AllThemeList
        {
            get
            {
                return _allThemeList ?? (_allThemeList = new ObservableCollection<Theme>());
            }
            set
            {
                _allThemeList = value;
                RaisePropertyChanged("AllThemeList");
            }
        }

        private PaginationInfo _resourcePaperInfo;
        public PaginationInfo ResourcePaperInfo
        {
            get
            {
                // SearchAllThemeList sets IsReLoad and TotalNum on this paging state, and LoadMore
                // reads PageIndex and PageSize from it; PageSize is a string that LoadMore parses.
                return _resourcePaperInfo ?? (_resourcePaperInfo = new PaginationInfo());
            }
            set
            {
                _resourcePaperInfo = value;
                RaisePropertyChanged("ResourcePaperInfo");
            }
        }

        public void SearchRecentlyThemeList()
        {
            GetRecentlyThemeListReq req = new GetRecentlyThemeListReq();
            req.schoolsection = ContextService.AddInDataCtx.CurrentCourseware.schoolSection;
            req.subjectid = ContextService.AddInDataCtx.CurrentCourseware.subjectId;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetRecentlyThemeListReq, GetRecentlyThemeListResp>()
                .GetJsonData(req, (result, resp, ex) =>
                {
                    // Every branch assigns through DispatcherInvoke. An empty list, a failed call
                    // or a null response all set the property to null, which the getter then turns
                    // into a new empty collection.
                    if (result && resp != null)
                    {
                        if (resp.themeInformationList != null && resp.themeInformationList.Count > 0)
                        {
                            DispatcherInvoke(() =>
                            {

                              RecentlyThemeList = new ObservableCollection<Theme>(resp.themeInformationList);

                            });
                        }
                        else
                        {
                            DispatcherInvoke(() =>
                            {
                                RecentlyThemeList=null;
                            });
                        }
                    }
                    else
                    {
                        DispatcherInvoke(() =>
                        {
                            RecentlyThemeList = null;
                        });
                    }
                }, true);
        }
        //搜索栏目列表
        public void SearchAllThemeList()
        {
            // The reload is flagged and the visible list is reset first, so the next read yields a
            // fresh empty collection and LoadMore copies from index 0.
            ResourcePaperInfo.IsReLoad = true;
            AllThemeList = null;
            GetThemeListReq req = new GetThemeListReq()
            {
                schoolsection = ContextService.AddInDataCtx.CurrentCourseware.schoolSection,
                subjectid = ContextService.AddInDataCtx.CurrentCourseware.subjectId,
                shareRange = "",
                parentthemeid = "0",
            };
            // orgId is sent only when a logged-in user with user info exists; otherwise it stays
            // unset.
            if (ContextService.AddInDataCtx.CurrentLoginUser != null && ContextService.AddInDataCtx.CurrentLoginUser.UserInfo != null)
            {
                req.orgId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.orgId;
            }
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetThemeListReq, GetThemeListResp>()
                .GetJsonData(req, (result, resp, ex) =>
                {
                    if (result)
                    {
                        if (resp.themeInformationList != null && resp.themeInformationList.Count > 0)
                        {
                            DispatcherInvoke(() =>
                            {
                                // The full response goes into the cache rather than the visible
                                // list, and TotalNum tells the paging state how many items exist.
                                _cacheThemeList = new ObservableCollection<Theme>(resp.themeInformationList);
                                ResourcePaperInfo.TotalNum = _cacheThemeList.Count;
                            });
                        }
                        else
                        {
                            DispatcherInvoke(() =>
                            {
                                _cacheThemeList = null;
                                ResourcePaperInfo.TotalNum = 0;
                            });
                        }
                    }
                    else
                    {
                        DispatcherInvoke(() =>
                        {
                            _cacheThemeList = null;
                            ResourcePaperInfo.TotalNum = 0;
                        });
                    }
                    // LoadMore is dispatched in every outcome, including failure, where the empty
                    // cache makes it clear the visible list.
                    DispatcherInvoke(LoadMore);
                }, true);
        }
        private ObservableCollection<Theme> _cacheThemeList;
        public void LoadMore()
        {

            if (_cacheThemeList == null || _cacheThemeList.Count == 0)
            {
                AllThemeList = null;
            }
            else
            {
                // Only the missing items are appended, from the current visible count up to
                // PageIndex * pageSize, capped at the cache size. Example: with 7 shown, PageIndex
                // 2, PageSize "10" and 15 cached, count is 15, so items 7 to 14 are added. An
                // unparsable PageSize gives 0, and nothing is added.
                int currAllCount = AllThemeList.Count;
                int pageSize = 0;
                int.TryParse(ResourcePaperInfo.PageSize, out pageSize);
                int currCacheCount = ResourcePaperInfo.PageIndex * pageSize;
                int count = currCacheCount < _cacheThemeList.Count ? currCacheCount : _cacheThemeList.Count;
                for (int i = currAllCount; i < count; i++)
                {
                    AllThemeList.Add(_cacheThemeList[i]);
                }
            }
            RaisePropertyChanged("AllThemeList");
        }

        /// <summary>
        /// 类目概况条目选中事件
        /// </summary>
        public void ItemSelected(string itemNo)
        {
            // Both searches are started in turn, and each applies its own result through its
            // callback.
            this.itemNo = itemNo;
            SearchRecentlyThemeList();
            SearchAllThemeList();
        }
        /// <summary>
        /// 资源同步
        /// </summary>
        public void SyncResource(Theme specialTreeModel)
        {
            // Status "2" shows a warning and then, because it is not "1", reaches the return
            // below; only status "1" goes on to the download request.
            if (!string.IsNullOrEmpty(specialTreeModel.downloadstatus) && specialTreeModel.downloadstatus.Equals("2"))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourceCenter_SpecialCatalogSynchronizing"), MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Warning"), ShowModes.Alert);
            }
            if (string.IsNullOrEmpty(specialTreeModel.downloadstatus) || !specialTreeModel.downloadstatus.Equals("1"))
            {
                return;
            }
            var branchCode = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(RalmeNix.JsonModel.Enum.ConfigKeyEnum.BranchNumber, false);
            // An empty branch configuration value is sent as null instead of an empty string.
            DownloadCloudResReq task = new DownloadCloudResReq
            {
                fileUrl = string.Empty,
                resourcesId = specialTreeModel.themeId,
                resourcesType = "50",
                contentNo = specialTreeModel.themeId,
                branchCode = string.IsNullOrEmpty(branchCode) ? null : branchCode,
            };
            DownloadCloudResRsp res;
            // The call is synchronous and returns its response through res. On failure, the
            // server's result message, when present, is appended to the localized download-failed
            // text.
            bool requestResult = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DownloadCloudResReq, DownloadCloudResRsp>().GetJsonData(task, out res, true);
            if (!requestResult)
            {
                string resultorMessage = LanguageFactory.GetStringByKey("GlobalLanguage_DownLoadFaile");
                if (res.serverResult != null && res.serverResult.resultMessage != null)
                {
                    resultorMessage += res.serverResult.resultMessage;
                }
                MsgBoxService.ShowMsg(resultorMessage, MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Warning"), ShowModes.Alert);
                return;
            }
            // After a successful request the theme is marked "2" locally, so a repeated sync shows
            // the warning instead of sending another download.
            specialTreeModel.downloadstatus = "2";
            this.RaisePropertyChanged("downloadstatus");
        }
    }

}
