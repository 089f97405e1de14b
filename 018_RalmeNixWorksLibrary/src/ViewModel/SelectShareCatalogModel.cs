/*
 * Lets the user share selected works into catalogs of one or more of the teacher's classes.
 * Construction loads the class list, removing duplicates and selecting the first class, and then
 * loads that class's catalog tree. Each later switch of CurrentClass loads that class's catalogs
 * on demand and keeps them on the class object, so each class holds its own tree and its own
 * SelectCatalog. SaveOk collects the selected catalog of every class and sends them together with
 * the works in one save request, showing a message either way.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.JsonModel.Topic.GetTeachClassList;
using RalmeNix.JsonModel.WorksLibrary.getPicAndCatalog;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog;
namespace RalmeNix.WorksLibrary.ViewModel
{
    public class SelectShareCatalogModel : ViewModelBase
    {
        #region 变量

        /// <summary>
        /// Set to true only when SaveOk's request succeeds.
        /// </summary>
        public bool isSuccess=false;

        /// <summary>
        /// Works to share, supplied by the caller; only SaveOk reads them.
        /// </summary>
        private readonly ObservableCollection<ClassWorkItem> picInfoList = new ObservableCollection<ClassWorkItem>();
        /// <summary>
        /// SaveOk does not read this property; it reads the SelectCatalog of each class instead.
        /// </summary>
        private ClassGalleryLevelInfo _selectCatalog = new ClassGalleryLevelInfo(null);
        private TeachClassInfo _currentClass;
        private List<TeachClassInfo> _classInfos;
        private ObservableCollection<ClassGalleryLevelInfo> _catalogList =new ObservableCollection<ClassGalleryLevelInfo>();
        #endregion

        #region 属性

        public ClassGalleryLevelInfo SelectCatalog
        {
            get { return _selectCatalog; }
            set
            {
                _selectCatalog = value;
                RaisePropertyChanged("SelectCatalog");
            }
        }

        public TeachClassInfo CurrentClass
        {
            get { return _currentClass; }
            set
            {
                // Captures the previous class id before the field is overwritten, because the
                // fetch below depends on whether a class was already current.
                var curClassId = _currentClass == null ? string.Empty : _currentClass.classId;
                _currentClass = value;

                // Fetches catalogs only when switching away from a class with a non-empty id to
                // one whose catalog list is still empty. The first assignment from ClassInfos has
                // no previous class, so the constructor loads that class itself. A class whose
                // catalog list came back empty is fetched again every time it is chosen.
                if (!string.IsNullOrEmpty(curClassId) && (_currentClass.CatalogList == null || _currentClass.CatalogList.Count < 1))
                    GetClassCatalog();
                RaisePropertyChanged("CurrentClass");
            }
        }

        public List<TeachClassInfo> ClassInfos
        {
            get { return _classInfos; }
            set
            {
                _classInfos = value;
                // A null or empty list leaves CurrentClass unchanged.
                if (_classInfos != null && _classInfos.Count > 0)
                {
                    // The first class becomes current and is also marked selected in the class
                    // list.
                    CurrentClass = ClassInfos[0];
                    CurrentClass.IsSelected = true;
                }
                RaisePropertyChanged("ClassInfos");
            }
        }

        #region #1 目录数据

        public ObservableCollection<ClassGalleryLevelInfo> CatalogList
        {
            get { return _catalogList??(_catalogList=new ObservableCollection<ClassGalleryLevelInfo>()); }
            set
            {
                _catalogList = value;
                RaisePropertyChanged("CatalogList");
            }
        }


        #endregion

        #endregion
        #region

        public SelectShareCatalogModel(ObservableCollection<ClassWorkItem> selectList)
        {
            this.picInfoList = selectList;
            // The order matters: InitClass sets CurrentClass, and GetClassCatalog returns at once
            // if no class was loaded.
            InitClass();
            GetClassCatalog();
        }

        private void InitClass()
        {
            var req = new GetTeacherClassReq { isCharge = "3" };
            var getTclbll = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeacherClassReq, GetTeacherClassListRsp>();
            GetTeacherClassListRsp resp;
            // This overload gives no error text; a failure is only logged, and ClassInfos stays
            // null.
            var isSuccess = getTclbll.GetJsonData(req, out resp, true);
            if (isSuccess)
            {
                if (resp != null && resp.classInfoList != null)
                {
                    // Keeps the first entry for each classId, then sorts by className in
                    // descending order; for example, entries a:"Class A", b:"Class B", a:"Class A"
                    // become b:"Class B", a:"Class A".
                    var classInfoList = resp.classInfoList.GroupBy(t => t.classId).Select(g => g.First()).OrderByDescending(t => t.className).ToList();
                    ClassInfos = classInfoList;
                }
            }
            else
            {
                //取得教师班级失败
                Log.Write(Log.LogType.Error, "获取任教班级失败", "", "");
            }
        }

        private void GetClassCatalog()
        {
            if (CurrentClass == null) return;
            var req = new GetPicAndCatalogReq { catalogType = "1", classId = CurrentClass.classId };
            GetPicAndCatalogResp resp;
            IService<GetPicAndCatalogReq, GetPicAndCatalogResp> bll = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPicAndCatalogReq, GetPicAndCatalogResp>();
            string errMsg;
            bool sucess = bll.GetJsonData(req, out resp, out errMsg, true);
            if (sucess)
            {
                if (CurrentClass.CatalogList == null)
                    CurrentClass.CatalogList = new ObservableCollection<ClassGalleryLevelInfo>();
                // The existing tree is cleared before it is refilled, so loading again does not
                // duplicate nodes; if the request fails, the old tree stays and nothing is shown.
                CurrentClass.CatalogList.Clear();
                if (resp.pictureCatalogList != null)
                {
                    // Catalogs of type "3" cannot be chosen as share targets.
                    var tempCatalogList = resp.pictureCatalogList.Where(p => p.catalogType != "3").ToList();
                    if (tempCatalogList != null)
                    {

                        var list = new ObservableCollection<ClassGalleryLevelInfo>();

                        foreach (var classPictureCatalog in tempCatalogList)
                        {
                            list.Add(new ClassGalleryLevelInfo(null)
                            {
                                Name = classPictureCatalog.Name,
                                ParentCatalogid = classPictureCatalog.parentCatalogId,
                                Id = classPictureCatalog.catalogId,
                                CatalogType = "1",
                                catalogPicCount = classPictureCatalog.PictureCount,
                                isLeaf = true,
                                isDefault=classPictureCatalog.isDefault
                            });
                        }
                        // Only the roots are stored, on the current class's own CatalogList rather
                        // than on this model's CatalogList property.
                        CollectionUtils.AddRange(CurrentClass.CatalogList, Bind(list));

                    }
                }

            }
        }

        /// <summary>
        /// 目录结构转换 平铺结构变成树形结构
        /// </summary>
        /// <param name="nodeList"></param>
        /// <returns></returns>
        private List<ClassGalleryLevelInfo> Bind(ObservableCollection<ClassGalleryLevelInfo> nodeList)
        {
            // Turns the flat list into a tree in one pass: nodes whose parent id is empty or "0"
            // become roots, and the rest are attached to their parent; a node with an unmatched
            // parent id is dropped. Unlike a picker that tracks a selection, this sets no
            // selection or expansion state.
            var firstSubList = new List<ClassGalleryLevelInfo>();

            for (var i = 0; i < nodeList.Count; i++)
            {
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
                        parentInfo.isLeaf = false;
                    }
                }
            }
            return firstSubList;
        }

        /// <summary>
        /// Depth-first search that returns the first node with a matching Id, or null; a null child
        /// list ends a branch.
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

        internal bool SaveOk()
        {
            SavePictureToClassCatalogReq req = new SavePictureToClassCatalogReq();
            req.catalogIdList = new List<string>();
            req.picInfoList = new List<PictureInfo>();
            // ClassInfos is null when loading the classes failed; no catalog is gathered then.
            foreach (TeachClassInfo info in ClassInfos ?? Enumerable.Empty<TeachClassInfo>())
            {
                // Each class adds at most one target, its own SelectCatalog; for example, three
                // classes with a choice made in two of them give two catalog ids.
                if (info.SelectCatalog != null)
                    req.catalogIdList.Add(info.SelectCatalog.Id);
            }

            // If no class has a chosen catalog, the user is prompted, no request is sent and the
            // method returns false.
            if (req.catalogIdList == null || req.catalogIdList.Count < 1)
            {
                ShowMsg(LanguageFactory.GetStringByKey("WorksLibrary_UnSelectShareCatalog"));
                return false;
            }

            // Every work goes into every chosen catalog in the same request.
            foreach (ClassWorkItem classWorkItem in picInfoList)
            {
                PictureInfo picInfo = new PictureInfo();
                picInfo.picId = classWorkItem.RemoteId;
                picInfo.picName = classWorkItem.Name;
                picInfo.resourceType = classWorkItem.resourceType;
                req.picInfoList.Add(picInfo);
            }

            SavePictureToClassCatalogResp resp;
            IService<SavePictureToClassCatalogReq, SavePictureToClassCatalogResp> bll = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SavePictureToClassCatalogReq, SavePictureToClassCatalogResp>();
            string errMsg;
            bool success = bll.GetJsonData(req, out resp, out errMsg, true);

            // On success sets the flag, shows the localized share text and returns true; otherwise
            // shows the service's error text and returns false.
            if (success)
            {
                this.isSuccess = true;
                ShowMsg(LanguageFactory.GetStringByKey("WorksLibrary_ShareSuccess"));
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
