/*
 * Drives a material library view: it builds a tree of albums, tracks the selected album, and pages
 * that album's resources into ResourceObjectInfos for binding. FlashTree or OpenTheme sets
 * SpecialTreeList and SelectedSpecial, then calls FlashFileList. FlashFileList sends an
 * asynchronous request whose callback fills the list under a lock and through DispatcherInvoke.
 * Per-resource commands open a resource in a player dialog, toggle its favorite flag on the
 * server, or queue a local download by message. The sync command asks the server to download a
 * whole album and then rebuilds the tree from the root.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Model.Resource;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.downloadCloud;
using RalmeNix.ResourceCenter;
using RalmeNix.ResourceCenter.ResourceConverter;
using RalmeNix.ResourceCenter.ViewModel;
using MelroRex.LaunchUtils;
using RalmeNix.ResourceCenter.Model;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.JsonModel.ResourceOperate.getResourceForTheme;
using RalmeNix.BusinessCommon;
using RalmeNix.UIResources.Enums;
using RalmeNix.BusinessCommon.MsgBoxService;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.Resource;
using RalmeNix.JsonModel.ResourceOperate.getThemeTree;
using AddinService.Message;
using RalmeNix.BusinessCommon.ServerConfig;
using AddinService.Enum.BusinessFramework;
using AddinService.Enum.ResourceFlow;

namespace RalmeNix.ResourceCenter.ViewModel.MaterialLibrary
{
    /// <summary>
    ///  素材库
    /// </summary>
    public class SpecialLibraryViewModel : ResourceViewModelBase
    {
        #region 素材库类型

        /// <summary>
        /// 题库且从我的课件页打开素材中心时，为true
        /// </summary>
        public bool IsQuestionLib { get; set; }

        #endregion

        #region 树型

        /// <summary>
        /// The getter never returns null. After FlashTree assigns null, the next read creates an
        /// empty collection, so the view sees an empty tree rather than a null source.
        /// </summary>
        private ObservableCollection<SpecialTreeModel> _specialTreeList;
        /// <summary>
        /// 专辑头部列表
        /// </summary>
        public ObservableCollection<SpecialTreeModel> SpecialTreeList
        {
            get
            {
                if (_specialTreeList == null)
                {
                    _specialTreeList = new ObservableCollection<SpecialTreeModel>();
                }
                return _specialTreeList;
            }
            set
            {
                _specialTreeList = value;
                RaisePropertyChanged("SpecialTreeList");
            }
        }
        public List<string> Section { get; set; }

        public List<string> Subject { get; set; }

        public List<string> ShareRange { get; set; }

        /// <summary>
        /// This field is public, so assigning it directly skips the change notification that the
        /// ResourceObjectInfos setter raises.
        /// </summary>
        public ObservableCollection<resourceObjectInfo> _resourceObjectInfos;

        /// <summary>
        /// GetFileListCallBack clears and appends to this collection instead of replacing it, so
        /// views bound to it receive item-level change events.
        /// </summary>
        public ObservableCollection<resourceObjectInfo> ResourceObjectInfos
        {
            get
            {
                if (_resourceObjectInfos == null)
                {
                    _resourceObjectInfos = new ObservableCollection<resourceObjectInfo>();
                }
                return _resourceObjectInfos;
            }
            set
            {
                _resourceObjectInfos = value;
                RaisePropertyChanged("ResourceObjectInfos");
            }
        }

        private SpecialTreeModel _selectedSpecial;
        /// <summary>
        /// 选择的专辑
        /// </summary>
        public SpecialTreeModel SelectedSpecial
        {
            get
            {
                return _selectedSpecial;
            }
            set
            {
                _selectedSpecial = value;
                RaisePropertyChanged("SelectedSpecial");
            }
        }

        private bool _hasShareRangeFactor;

        /// <summary>
        /// Only CheckShowShareRangeControl sets this, and only to true. Nothing here resets it to
        /// false.
        /// </summary>
        public bool HasShareRangeFactor
        {
            get
            {
                return _hasShareRangeFactor;
            }
            set
            {
                _hasShareRangeFactor = value;
                RaisePropertyChanged("HasShareRangeFactor");
            }
        }

        /// <summary>
        /// Three conditions must all hold: the login type is TeachPortal or AudispVeriPortal, the
        /// system mode is not offline, and the resource path setting is non-empty. Otherwise the
        /// flag keeps its previous value.
        /// </summary>
        public void CheckShowShareRangeControl()
        {
            string selLogin = ServerUriService.protalLoginType;
            if ((selLogin.Equals(ServerUriService.PortalType.TeachPortal.EnumToString() ) || selLogin.Equals(ServerUriService.PortalType.AudispVeriPortal.EnumToString())) && ServerUriService.CurrentSystemMode != CCESystemModeEnum.OffLine.EnumToString() && !string.IsNullOrEmpty(GetECPResUrl()))
            {
                HasShareRangeFactor = true;
            }
        }
        /// <summary>
        /// If the config lookup throws, the exception is logged and an empty string is returned.
        /// The caller therefore treats a failed lookup the same as an unset path.
        /// </summary>
        private string GetECPResUrl()
        {
            string ecpResUrl = string.Empty;
            try
            {
                ecpResUrl = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigNecessaryValue(ConfigKeyEnum.resourceRealPath, true);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Critical, ex, "", "ResourceCenterTabView::GetCCEResUrl()");
            }
            return ecpResUrl;
        }

        private ICommand _explandTreeNodeCommand;
        /// <summary>
        /// 专辑树节点展开命令
        /// </summary>
        public ICommand ExplandTreeNodeCommand
        {
            get
            {
                if (_explandTreeNodeCommand == null)
                {
                    _explandTreeNodeCommand = new RelayCommand<Object>(this.ExplandTreeNode_Execute);
                }
                return _explandTreeNodeCommand;
            }
        }

        /// <summary>
        /// 主题树节点展开事件
        /// </summary>
        /// <param name="obj"></param>
        public void ExplandTreeNode_Execute(Object obj)
        {
            // Any parameter that is not a SpecialTreeModel, including null, is ignored.
            SpecialTreeModel theme = obj as SpecialTreeModel;
            if (theme != null)
            {
                // Child is reset to null before GetChild runs. The tree notification is raised
                // afterwards so that bindings re-read SpecialTreeList.
                theme.Child = null;
                theme.GetChild();
                RaisePropertyChanged("SpecialTreeList");
            }
        }

        /// <summary>
        /// Builds a one-node tree from the given theme, selects that node, loads its children and
        /// then its first file page. Unlike FlashTree, no tree request is sent to the server for
        /// the root level.
        /// </summary>
        public void OpenTheme(JsonModel.ResourceOperate.getThemeList.Theme parenttheme) 
        {
            //默认选中专辑
            SpecialTreeModel specialTreeModel = new SpecialTreeModel(parenttheme.themeName);
            specialTreeModel.Id = parenttheme.themeId;
            specialTreeModel.Name = parenttheme.themeName;
            specialTreeModel.IsLeaf = "1";
            specialTreeModel.ParentId = parenttheme.parentThemeId;
            specialTreeModel.ShareRange = parenttheme.shareRange;
            specialTreeModel.Downloadstatus = parenttheme.downloadstatus;
            this.SelectedSpecial = specialTreeModel;

            // A new collection replaces the whole tree, so only this album is shown as a root.
            SpecialTreeList = new ObservableCollection<SpecialTreeModel>();
            SpecialTreeList.Add(SelectedSpecial);

            SelectedSpecial.GetChild();

            FlashFileList();

        }

        /// <summary>
        /// The defaults request the root level (parent id "0") with share range "2". downloadstatus
        /// is not sent to the server; it is copied onto every built node, where LoadFileList checks
        /// it. With the default "1", the selected node's Downloadstatus is "1", which is non-empty
        /// and not "3". LoadFileList then shows the empty-data tooltip and sends no request.
        /// </summary>
        public void FlashTree(string parentthemeid = "0",string shareRange="2",string downloadstatus="1")
        {
            GetThemeTreeReq req = new GetThemeTreeReq
            {
                parentthemeid = parentthemeid,
                themetype = "1", //0课程式练习专辑 1其他专辑 
                shareRange = shareRange
            };

            GetThemeTreeResp resp;
            // This is a synchronous call. If the call fails or resultCode is non-zero, the tree
            // and selection are left as they were, but FlashFileList still runs for the old
            // selection.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetThemeTreeReq, GetThemeTreeResp>().GetJsonData(req, out resp, true))
            {
                if (resp.serverResult.resultCode.Equals(0))
                {
                    // Both are cleared before rebuilding. If themeList is empty, the getter
                    // supplies an empty tree and nothing is selected.
                    this.SelectedSpecial = null;
                    this.SpecialTreeList = null;
                    if (resp.themeList != null && resp.themeList.Count > 0)
                    {
                        // Each server theme becomes one node. All nodes share the request's parent
                        // id, share range and download status.
                        ObservableCollection<SpecialTreeModel> list = resp.themeList.Select(theme => new SpecialTreeModel(theme.name)
                        {
                            Id = theme.id,
                            Name = theme.name,
                            IsLeaf = "1",
                            ParentId = parentthemeid,
                            ShareRange = shareRange,
                            Downloadstatus = downloadstatus
                        }).ToObservableCollection();

                        this.SpecialTreeList = list;
                        // The first node is selected and flagged IsSelected so that the tree
                        // highlights it. Its files are loaded by the FlashFileList call below.
                        this.SelectedSpecial = SpecialTreeList.FirstOrDefault();
                        if (this.SelectedSpecial != null) { this.SelectedSpecial.IsSelected = true; }
                    }
                    else 
                    {
                        //没节点数据
                        this.SelectedSpecial = null;
                    } 
                }     

            }
            // This runs whether the tree request succeeded or not.
            FlashFileList();
        }

        #endregion

        #region 查找

        public void FlashFileList()
        {
            // Marks the pager as reloading, then requests the page that ResourcePaperInfo
            // currently points to.
            ResourcePaperInfo.IsReLoad = true;
            LoadFileList();
        } 

        /// <summary>
        /// Serializes GetFileListCallBack, so that responses arriving together apply their clear
        /// and append steps one after another.
        /// </summary>
        private readonly object _lockFileList = new object();
        /// <summary>
        /// 加载文件列表
        /// </summary>
        public void LoadFileList()
        {
            // With no selection, the tooltip is shown and no request is sent. The current list is
            // not cleared.
            if (SelectedSpecial == null) 
            {
                this.SearchDataIsNullToolTip = Visibility.Visible;
                return;
            }

            // Only nodes whose download status is empty or exactly "3" are queried. Any other
            // value shows the tooltip and leaves the current list unchanged.
            if (!string.IsNullOrEmpty(SelectedSpecial.Downloadstatus) && !SelectedSpecial.Downloadstatus.Equals("3"))
            {
                this.SearchDataIsNullToolTip = Visibility.Visible;
                return;
            }

            IService<GetResourceForThemeReq, GetResourceForThemeResp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetResourceForThemeReq, GetResourceForThemeResp>();
            // The offset is derived from the page number. For example, PageIndex 3 with PageSize
            // "20" gives start 40 and count 20. PageSize is held as a string and parsed here.
            GetResourceForThemeReq module = new GetResourceForThemeReq
            {                
                resourceObjectName = this.KeyWords,
                themeId = SelectedSpecial.Id,
                start = (ResourcePaperInfo.PageIndex - 1) * int.Parse(ResourcePaperInfo.PageSize),
                count = int.Parse(ResourcePaperInfo.PageSize)
            };
            // In question-library mode the request is limited to resourceType "2". Otherwise the
            // type is not set here.
            if (IsQuestionLib == true) module.resourceType = "2";
            // This asynchronous overload returns at once. The callback routes collection and
            // tooltip changes through DispatcherInvoke.
            service.GetJsonData(module, new Action<bool, GetResourceForThemeResp, Exception>(GetFileListCallBack), true);
        }

        /// <summary>
        /// Sent as resourceObjectName on every file request, so search results and paging both use
        /// the current keywords.
        /// </summary>
        public string KeyWords{ get; set; }

        private ICommand _searchCommand;
        /// <summary>
        /// 搜索文件
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    // Search reuses FlashFileList, so it sends the current KeyWords at the pager's
                    // current PageIndex. This command does not reset the page itself.
                    _searchCommand = new RelayCommand(this.FlashFileList);
                }
                return _searchCommand;
            }
        }

        /// <summary>
        /// 获取专辑文件数据并绑定
        /// </summary>
        private void GetFileListCallBack(bool result, GetResourceForThemeResp resp, Exception ex)
        {
            lock (_lockFileList)
            {
                if (result)
                {                    
                    if (resp.serverResult.resultCode.Equals(0))
                    {
                        // Only the first page clears the list. Later pages are appended after the
                        // items already shown.
                        if (ResourcePaperInfo.PageIndex == 1)//重新加载，清空数据
                        {
                            DispatcherInvoke(() => { ResourceObjectInfos.Clear();});
                        }

                        if (resp.resourceList != null && resp.resourceList.Count > 0)
                        {
                            foreach (var item in resp.resourceList) 
                            {
                                // Each item's allowed-use state is set before it is queued for
                                // adding to the UI collection.
                                SetResourceAllowUsed(item);
                                // Copied into a local so that each queued lambda adds its own
                                // item.
                                resourceObjectInfo rItem = item;
                                DispatcherInvoke(() => { ResourceObjectInfos.Add(rItem); });                               
                            }
                            SearchDataIsNullToolTip = Visibility.Collapsed;

                        }
                        else
                        {
                            DispatcherInvoke(() => { SearchDataIsNullToolTip = Visibility.Visible; });
                        }
                        // The server's total drives the pager. The error-code branch below sets it
                        // to 0.
                        ResourcePaperInfo.TotalNum = resp.totalNum;
                    }
                    else
                    {
                        DispatcherInvoke(() => { SearchDataIsNullToolTip = Visibility.Visible; });
                        ResourcePaperInfo.TotalNum = 0;
                    }
                    // This is raised for both server outcomes, but not when the call itself fails.
                    RaisePropertyChanged("ResourceObjectInfos");
                }
                else
                {
                    // On a failed call the tooltip is shown, while the list and TotalNum keep
                    // their previous values.
                    DispatcherInvoke(() => { SearchDataIsNullToolTip = Visibility.Visible; });
                    // resp may be null when the call itself failed, so the message is logged only when present.
                    if (resp != null && resp.serverResult != null)
                    {
                        Log.Write(Log.LogType.Critical, resp.serverResult.resultMessage, "", "getResourceForTheme");
                    }
                }
            }
        }

        #endregion

        #region 打开

        private ICommand _openResourceCommand;
        public ICommand OpenResourceCommand
        {
            get
            {
                if (_openResourceCommand == null)
                {
                    _openResourceCommand = new RelayCommand<resourceObjectInfo>(this.OpenResourceCommandExecute);
                }
                return _openResourceCommand;
            }
        }

        /// <summary>
        /// The owner window is optional. Without an OwnWindowService it stays null, and the dialog
        /// opens with no owner.
        /// </summary>
        private void OpenResourceCommandExecute(resourceObjectInfo selResource)
        {
            System.Windows.Window ownWindow = null;
            if (OwnWindowService != null)
            {
                ownWindow = OwnWindowService.GetOwnWindow();
            }
            PlayerFactory.GetResourceLoader(selResource, ResourceEnvironment.PaperCenter).ShowAsDialog(ownWindow, ResourceJoint.PaperCenter, ResourceLevel.None, true);
        }



        #endregion

        #region 收藏详解

        private ICommand _favoriteResourceCommand;
        public ICommand FavoriteResourceCommand
        {
            get
            {
                if (_favoriteResourceCommand == null)
                {
                    _favoriteResourceCommand = new RelayCommand<resourceObjectInfo>(this.FavoriteResourceCommandExecute);
                }
                return _favoriteResourceCommand;
            }
        }

        /// <summary>
        /// A favorite flag that is empty or "0" means not favorited, so "1" is sent; any other
        /// value sends "0". For example, isFavorite "1" sends "0" and picks the undo-favorite tip.
        /// After success the local flag becomes "0", and messages announce the tip and ask the
        /// cloud disk view to refresh.
        /// </summary>
        private void FavoriteResourceCommandExecute(resourceObjectInfo selResource)
        {
            var resourceInfo = selResource;
            AddinService.Interface.BusinessFramework.IService<JsonModel.ResourceOperate.addFavoriteItem.AddFavoriteItemReq, JsonModel.ResourceOperate.addFavoriteItem.AddFavoriteItemResp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<JsonModel.ResourceOperate.addFavoriteItem.AddFavoriteItemReq, JsonModel.ResourceOperate.addFavoriteItem.AddFavoriteItemResp>();

            //收藏与取消收藏统一调用addFavoriteItem接口，通过判断isFavorite参数的值来区分收藏、取消收藏
            JsonModel.ResourceOperate.addFavoriteItem.AddFavoriteItemReq module = new JsonModel.ResourceOperate.addFavoriteItem.AddFavoriteItemReq();
            JsonModel.ResourceOperate.addFavoriteItem.Favoriteitem favoriteitem = new JsonModel.ResourceOperate.addFavoriteItem.Favoriteitem()
            {
                objectcode = resourceInfo.fileCode,
                objecttype = resourceInfo.resourcetype,
                subContentType = resourceInfo.subContentType,
                directoryId = "-1"
            };
            module.favoriteitemlist.Add(favoriteitem);
            JsonModel.ResourceOperate.addFavoriteItem.AddFavoriteItemResp resp;
            string operateTip = string.Empty;
            if (StringUtils.IsEmpty(resourceInfo.isFavorite) || resourceInfo.isFavorite.Equals("0"))
            {
                module.isFavorite = "1";    //收藏
                operateTip = RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_FavoriteSuccess");
            }
            else
            {
                module.isFavorite = "0";   //取消收藏
                operateTip = RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_UndoFavoritesSuccess");
            }

            string errorMessage;
            // This call is synchronous. On failure, errorMessage is shown as the popup text and
            // the local flag stays unchanged.
            bool result = service.GetJsonData(module, out resp, out errorMessage, true);
            if (result) 
            {
                // The same test as above is repeated, so the local flag flips only after the
                // server accepted the request.
                if (StringUtils.IsEmpty(resourceInfo.isFavorite) || resourceInfo.isFavorite.Equals("0"))
                {
                    resourceInfo.isFavorite = "1";    //收藏
                }
                else
                {
                    resourceInfo.isFavorite = "0";   //取消收藏
                }
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_RESOURCENOTICE, operateTip);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_REFRESHMYCLOUDDISK);
            }
            else
            {
                MsgBoxService.ShowPopupMsg(errorMessage, errorMessage, MessageImage.None, false);
            }
        }

        #endregion

        #region 下载文件

        private ICommand _downResourceCommand;
        public ICommand DownResourceCommand
        {
            get
            {
                if (_downResourceCommand == null)
                {
                    _downResourceCommand = new RelayCommand<resourceObjectInfo>(this.DownResourceCommandExecute);
                }
                return _downResourceCommand;
            }
        }

        private void DownResourceCommandExecute(resourceObjectInfo selResource)
        {
            // Only isallowdownload exactly "1" proceeds. Any other value does nothing and shows no
            // message.
            if (selResource.isallowdownload.Equals("1"))
            {
                SpecialListFileConverter fileConverter = new SpecialListFileConverter();
                // The resource is converted to a ResourceInfo and handed off as a message, so this
                // method does not wait for the download.
                ResourceInfo tempResourceInfo = fileConverter.Convert(selResource);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(LocalDownloadMsg.MSG_ADDLOCALDOWNLOADTASK, tempResourceInfo);
            }
        }

        /// <summary>
        /// Reapplies allowed-use state to every item already listed. An empty list returns at once.
        /// </summary>
        protected override void SetResourceListAllowUsed()
        {
            if (!ResourceObjectInfos.Any())
            {
                return;
            }
            foreach (resourceObjectInfo curResourceInfo in ResourceObjectInfos)
            {
                SetResourceAllowUsed(curResourceInfo);
            }
        }

        #endregion

        #region 同步资源


        private ICommand _syncResourceCommand;
        public ICommand SyncResourceCommand
        {
            get
            {
                if (_syncResourceCommand == null)
                {
                    // Bound to the SpecialTreeModel overload below, not the resourceObjectInfo
                    // overload; the parameter type chooses between them.
                    _syncResourceCommand = new RelayCommand<SpecialTreeModel>(this.DownResourceCommandExecute);
                }
                return _syncResourceCommand;
            }
        }

        /// <summary>
        /// Asks the server to download a whole album, using the node Id for both resourcesId and
        /// contentNo. On failure, a modal warning is shown and the tree is kept. On success the
        /// tree is rebuilt from the root.
        /// </summary>
        private void DownResourceCommandExecute(SpecialTreeModel specialTreeModel)
        {

            string branchCode = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.BranchNumber, false);

            DownloadCloudResReq reqdmodule = new DownloadCloudResReq()
            {
                fileUrl = string.Empty,
                resourcesId = specialTreeModel.Id,
                resourcesType = "50",
                contentNo = specialTreeModel.Id,
                branchCode = string.IsNullOrEmpty(branchCode) ? null : branchCode,
            };
            DownloadCloudResRsp rspd;
            bool resultd = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DownloadCloudResReq, DownloadCloudResRsp>().GetJsonData(reqdmodule, out rspd, true);
            if (!resultd)
            {
                string errorMsg = LanguageFactory.GetStringByKey("GlobalLanguage_DownLoadFaile");
                // The server message is appended only when present.
                if (rspd != null && rspd.serverResult != null && rspd.serverResult.resultMessage != null)
                {
                    // The server's message is appended directly after the localized failure text,
                    // with no separator.
                    errorMsg += rspd.serverResult.resultMessage;
                }
                MsgBoxService.ShowMsg(errorMsg, MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Warning"),ShowModes.Modal);
                return;
            }
            // With its defaults, FlashTree reloads the root level. The opened album and its
            // selection are replaced by the first root node.
            FlashTree();
        }

        #endregion
    }
}
