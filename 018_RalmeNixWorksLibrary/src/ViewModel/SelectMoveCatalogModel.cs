/*
 * Loads picture catalogs from the JSON data service, builds them into a tree for a catalog picker,
 * and then moves the chosen works into the picked catalog. The constructor fetches the catalogs
 * synchronously and fills CatalogList with the root nodes. SelectCatalog starts as the item passed
 * in, and the view later binds the user's choice to it. SaveOk reads that choice, the class id and
 * the works given at construction, and sends them in a single move request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.LaunchMVVM.ViewModel;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.WorksLibrary.getPicAndCatalog;
using RalmeNix.JsonModel.WorksLibrary.moveClassPicture;

namespace RalmeNix.WorksLibrary.ViewModel
{
    public class SelectMoveCatalogModel : ViewModelBase
    {
        #region 变量

        /// <summary>
        /// Set to true only after SaveOk's move request succeeds; nothing in this class sets it
        /// back to false.
        /// </summary>
        public bool isSuccess = false;
        private ObservableCollection<ClassGalleryLevelInfo> _catalogList = new ObservableCollection<ClassGalleryLevelInfo>();
        /// <summary>
        /// Replaced by the constructor with the caller's item; Bind reads its Id for every node, so
        /// a null selectItem fails as soon as the service returns any catalog.
        /// </summary>
        private ClassGalleryLevelInfo _selectCatalog = new ClassGalleryLevelInfo(null);
        private readonly ObservableCollection<ClassWorkItem> selectList = new ObservableCollection<ClassWorkItem>();
        private readonly string classId = null;
        #endregion

        #region 属性

        public ObservableCollection<ClassGalleryLevelInfo> CatalogList
        {
            // Recreates the collection lazily if it was set to null, so bindings never receive
            // null.
            get { return _catalogList ?? (_catalogList = new ObservableCollection<ClassGalleryLevelInfo>()); }
            set
            {
                _catalogList = value;
                RaisePropertyChanged("PersonalGalleryLevelInfoList");
            }
        }

        public ClassGalleryLevelInfo SelectCatalog
        {
            get { return _selectCatalog; }
            set
            {
                _selectCatalog = value;
                RaisePropertyChanged("SelectCatalog");
            }
        }
        #endregion
        #region method

        /// <summary>
        /// 目录结构转换 平铺结构变成树形结构
        /// </summary>
        /// <param name="nodeList"></param>
        /// <returns></returns>
        private List<ClassGalleryLevelInfo> Bind(ObservableCollection<ClassGalleryLevelInfo> nodeList)
        {
            // Builds the tree in one pass: nodes whose parent id is empty or "0" become roots, and
            // every other node is attached to the parent that FindDownward finds; a node whose
            // parent id matches no node ends up in neither place.
            var firstSubList = new List<ClassGalleryLevelInfo>();

            for (var i = 0; i < nodeList.Count; i++)
            {
                // Marks the node that matches the current selection so the picker opens with it
                // highlighted; this must happen before the expansion check below reads IsSelected.
                if (nodeList[i].Id == SelectCatalog.Id)
                {
                    nodeList[i].IsSelected = true;
                }
                if (string.IsNullOrEmpty(nodeList[i].ParentCatalogid) || nodeList[i].ParentCatalogid.Equals("0"))
                {
                    firstSubList.Add(nodeList[i]);
                }
                else
                {
                    ClassGalleryLevelInfo parentInfo = FindDownward(nodeList, nodeList[i].ParentCatalogid);
                    if (parentInfo != null)
                    {
                        if (parentInfo.ChildLevelList == null)
                            parentInfo.ChildLevelList = new ObservableCollection<ClassGalleryLevelInfo>();
                        parentInfo.ChildLevelList.Add(nodeList[i]);
                        // Every node starts with isLeaf = true, so a node becomes a branch only
                        // here, once it gets a first child.
                        parentInfo.isLeaf = false;

                        // Only the immediate parent is expanded: either it is a top-level node
                        // whose parent id is exactly "0" (a root with an empty parent id is not
                        // covered), or the child being attached is the selected one.
                        if (parentInfo.ParentCatalogid == "0" || nodeList[i].IsSelected)
                            parentInfo.IsExpanded = true;
                    }
                }
            }
            return firstSubList;
        }

        /// <summary>
        /// Depth-first search that checks each node and then its subtree before moving to the next
        /// sibling, and returns the first node whose Id matches or null; a null list ends a branch
        /// that has no children.
        /// </summary>
        private ClassGalleryLevelInfo FindDownward(ObservableCollection<ClassGalleryLevelInfo> nodeList, string parentCatalogid)
        {

            if (nodeList == null)
                return null;

            for (var j = 0; j < nodeList.Count; j++)
            {
                if (nodeList[j].Id == parentCatalogid)
                    return nodeList[j];

                ClassGalleryLevelInfo info = FindDownward(nodeList[j].ChildLevelList, parentCatalogid);
                if (info != null)
                    return info;
            }
            return null;
        }
        #endregion
        public SelectMoveCatalogModel(ObservableCollection<ClassWorkItem> InfoList, ClassGalleryLevelInfo selectItem, string id)
        {
            selectList = InfoList;
            SelectCatalog = selectItem;
            classId = id;

            var req = new GetPicAndCatalogReq();
            // Only an empty string sends catalogType "2" with no class id; a null id takes the
            // else branch and sends "1" with a null classId.
            if (classId == "")
            {
                req.catalogType = "2";
            }
            else
            {
                req.catalogType = "1";
                req.classId = classId;
            }
            GetPicAndCatalogResp resp;
            IService<GetPicAndCatalogReq, GetPicAndCatalogResp> bll = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPicAndCatalogReq, GetPicAndCatalogResp>();
            string errMsg;
            // Blocking call; on failure CatalogList stays empty and errMsg is not shown.
            bool success = bll.GetJsonData(req, out resp, out errMsg, true);
            if (success)
            {
                ObservableCollection<ClassGalleryLevelInfo> list = new ObservableCollection<ClassGalleryLevelInfo>();
                var locals = resp.pictureCatalogList;
                foreach (ClassPictureCatalog classPictureCatalog in locals)
                {
                    // Catalogs of type "3" are left out of the picker.
                    if (classPictureCatalog.catalogType != "3")
                    {
                        list.Add(new ClassGalleryLevelInfo(null)
                        {
                            Name = classPictureCatalog.Name,
                            ParentCatalogid = classPictureCatalog.parentCatalogId,
                            Id = classPictureCatalog.catalogId,
                            CatalogType = "2",
                            catalogPicCount = classPictureCatalog.PictureCount,
                            isLeaf = true,
                            isDefault = classPictureCatalog.isDefault
                        });
                    }
                }
                // Appends only the roots; nested catalogs are reached through ChildLevelList.
                CollectionUtils.AddRange(CatalogList, Bind(list));
            }
        }

        internal bool SaveOk()
        {
            MoveClassPictureReq req = new MoveClassPictureReq();
            // Target catalog for the move; each work also sends its current CatalogId below as the
            // source.
            req.catalogId = SelectCatalog.Id;
            req.classId = classId;
            req.catalog2PictureList = new List<RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog.Catalog2Picture>();
            foreach(var info in selectList)
            {
                RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog.Catalog2Picture ctg=new RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog.Catalog2Picture();
                ctg.catalogId=info.CatalogId;
                ctg.picId=info.RemoteId;
                ctg.resourceType=info.resourceType;
                req.catalog2PictureList.Add(ctg);
            }
            MoveClassPictureResp resp;
            IService<MoveClassPictureReq, MoveClassPictureResp> bll = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<MoveClassPictureReq, MoveClassPictureResp>();
            string errMsg;
            bool success = bll.GetJsonData(req, out resp, out errMsg, true);
            // On success sets the flag, shows the localized success text and returns true;
            // otherwise shows the service's error text and returns false.
            if (success)
            {
                this.isSuccess = true;
                ShowMsg(LanguageFactory.GetStringByKey("WorksLibrary_MoveSuccess"));
                return true;
            }
            else
            {
                ShowMsg(errMsg);
            }
            return false;
        }


        private void ShowMsg(string msg)
        {
            MsgBoxService.ShowPopupMsg(msg, true);
        }
    }

   }
