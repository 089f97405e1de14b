/*
 * Uploads a packaged file to per-class picture catalogs on a server and drives the dialog that
 * picks the target catalogs. Loaded fills the class list, preselects the first class and loads
 * that class's catalog tree, which InitLibrary builds from a flat server list and caches per
 * class. CatalogSelecte and CatalogUnSelecte keep at most one chosen catalog per class.
 * SetPackageInfo must supply the file path, MD5 and title before UpLoad runs. UpLoad asks the
 * server whether a file with that MD5 is already stored; if so it only saves picture records for
 * the catalogs that lack it, otherwise it uploads the file first and then saves records for every
 * selected catalog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.JsonModel.Topic.GetTeachClassList;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.JsonModel.WorksLibrary.CheckIsExistPicture;
using RalmeNix.JsonModel.WorksLibrary.getPicAndCatalog;
using RalmeNix.JsonModel.WorksLibrary.SavePicture;
using RalmeNix.LaunchMVVM.ViewModel;
using System.Collections.ObjectModel;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.MindMap.Service;
using MelroRex.LaunchUtils;

namespace RalmeNix.MindMap.ViewModel
{
    public class UpLoadToWorksLibraryViewModel : ViewModelBase
    {
        /// <summary>
        /// Stored through the base class's keyed GetValue/SetValue rather than a field; Loaded sets
        /// it at the end, true only when the environment is PrepareCenter.
        /// </summary>
        public bool IsPrepareCenter
        {
            get { return GetValue<bool>("IsPrepareCenter"); }
            set { SetValue("IsPrepareCenter", value); }
        }

        /// <summary>
        /// Set only by SetPackageInfo and read by CheckExist and UpLoad; they stay null until
        /// SetPackageInfo runs.
        /// </summary>
        private string _packagePath;
        private string _packageMd5;
        private string _title;
        /// <summary>
        /// Class id to catalog tree, filled by InitLibrary. Switching back to a class hands out the
        /// same collection instance, so node state such as IsSelected carries over between visits.
        /// </summary>
        private readonly Dictionary<string, ObservableCollection<ClassGalleryLevelInfo>> _classCatalogeDictionary = new Dictionary<string, ObservableCollection<ClassGalleryLevelInfo>>();

        /// <summary>
        /// Class id to chosen catalog id. CatalogSelecte refuses a second entry for a class, so
        /// each class contributes at most one catalog to an upload.
        /// </summary>
        private readonly Dictionary<string, string> _selectedCatalogDic = new Dictionary<string, string>();


        /// <summary>
        /// Loaded makes this Visible only in the SuperLesson environment and Collapsed otherwise.
        /// </summary>
        private Visibility _titleVisibility;
        public Visibility TitleVisibility
        {
            get { return _titleVisibility; }
            set
            {
                _titleVisibility = value;
                RaisePropertyChanged("TitleVisibility");
            }
        }

        private ObservableCollection<TeachClassInfo> _teachClasses;
        public ObservableCollection<TeachClassInfo> TeachClasses
        {
            // Created lazily so callers never see null; the setter swaps the whole collection and
            // raises the change notification.
            get { return _teachClasses??(_teachClasses= new ObservableCollection<TeachClassInfo>()); }
            set
            {
                _teachClasses = value;
                RaisePropertyChanged("TeachClasses");
            }
        }
        private ObservableCollection<ClassGalleryLevelInfo> _classPictureCatalogs;
        public ObservableCollection<ClassGalleryLevelInfo> ClassPictureCatalogs
        {
            get { return _classPictureCatalogs ?? (_classPictureCatalogs = new ObservableCollection<ClassGalleryLevelInfo>()); }
            set
            {
                _classPictureCatalogs = value;
                RaisePropertyChanged("ClassPictureCatalogs");
            }
        }
        /// <summary>
        /// Clears the list first, so a failed request, a null response or a null class list all
        /// leave TeachClasses empty. Only the failed request is logged.
        /// </summary>
        private void InitClass()
        {
            TeachClasses.Clear();
            var req = new GetTeacherClassReq {isCharge = "3"};
            GetTeacherClassListRsp clsRsp;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeacherClassReq, GetTeacherClassListRsp>().GetJsonData(req, out clsRsp))
            {
                if (clsRsp != null && clsRsp.classInfoList != null)
                {
                    // Duplicate rows for one class are merged by keeping the first per classId;
                    // for example two rows with classId "7" yield one entry. The result is ordered
                    // by className descending.
                    ObservableCollection<TeachClassInfo> col = clsRsp.classInfoList.GroupBy(t => t.classId).Select(g => g.First()).OrderByDescending(t => t.className).ToObservableCollection();
                    TeachClasses = col;
                }
            }
            else
            {
                Log.Write(Log.LogType.Error, "获取任教班级失败");
            }
        }
        /// <summary>
        /// Returns one catalog id per class that has a selection, in the dictionary's enumeration
        /// order; empty when nothing is selected.
        /// </summary>
        private List<string> GetSelectedCatalogs()
        {
            List<string> catalogList = new List<string>();
            foreach (var item in _selectedCatalogDic)
            {
                catalogList.Add(item.Value);
            }
            return catalogList;
        }
        /// <summary>
        /// Sends the selected catalog ids with the package MD5, title and resource type "2".
        /// Returns true only if the request succeeds and at least one result has isExist "1"; then
        /// it hands back the server's stored picture and snapshot URLs and the catalog ids that
        /// already hold the file. On every other path both URLs are empty. existCatalogsList is
        /// always a non-null list, even when the request fails.
        /// </summary>
        private bool CheckExist(List<string> catalogList, out string picUrl, out string snapShotUrl, out List<string> existCatalogsList)
        {
            var req = new CheckIsExistPictureReq();
            req.catalogIdList = catalogList;
            req.md5file = _packageMd5;
            req.resourceType = "2";
            req.name = _title;
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<CheckIsExistPictureReq, CheckIsExistPictureResp>();
            existCatalogsList = new List<string>();
            CheckIsExistPictureResp rsp;
            if (service.GetJsonData(req, out rsp) && rsp != null && rsp.checkResultList != null)
            {
                if (rsp.checkResultList.Any(c => !string.IsNullOrEmpty(c.isExist) && c.isExist == "1"))
                {
                    bool isExist = false;
                    foreach (var checkResult in rsp.checkResultList)
                    {
                        if (!string.IsNullOrEmpty(checkResult.isExist) && checkResult.isExist == "1")
                        {
                            isExist = true;
                            existCatalogsList.Add(checkResult.catalogId);
                        }
                    }
                    if (isExist)
                    {
                        picUrl = rsp.picUrl;
                        snapShotUrl = rsp.snapshotUrl;
                        return true;
                    }
                }
            }
            picUrl = string.Empty;
            snapShotUrl = string.Empty;
            return false;
        }
        /// <summary>
        /// Maps one flat catalog record to a tree node. Each node starts as a leaf with CatalogType
        /// "1". A null input yields null.
        /// </summary>
        private ClassGalleryLevelInfo CreateNode(ClassPictureCatalog classPictureCatalog)
        {
            if (classPictureCatalog == null) return null;
            var catalogInfo = new ClassGalleryLevelInfo
            {
                Name = classPictureCatalog.Name,
                ParentCatalogid = classPictureCatalog.parentCatalogId,
                Id = classPictureCatalog.catalogId,
                CatalogType = "1",
                catalogPicCount = classPictureCatalog.PictureCount,
                isLeaf = true,
                isDefault = classPictureCatalog.isDefault
            };
            return catalogInfo;
        }
        /// <summary>
        /// Builds the tree by rescanning the whole flat list at every level. In root mode it takes
        /// records whose parent is empty or "0"; otherwise it takes records whose parent equals
        /// parentId. Example: A(parent "0"), B(parent A), C(parent B) gives A &gt; B &gt; C. The
        /// recursion ends only if the parent links contain no cycle.
        /// </summary>
        private ObservableCollection<ClassGalleryLevelInfo> CreateTreeNode(List<ClassPictureCatalog> classPicCatalogList, string parentId = "", bool isRoot = false)
        {
            var nodes = new ObservableCollection<ClassGalleryLevelInfo>();
            if (CollectionUtils.IsEmpty(classPicCatalogList))
            {
                return nodes;
            }
            foreach (ClassPictureCatalog classPictureCatalog in classPicCatalogList)
            {
                ClassGalleryLevelInfo catalogInfo = CreateNode(classPictureCatalog);
                if (isRoot)
                {
                    if (string.IsNullOrEmpty(catalogInfo.ParentCatalogid) || catalogInfo.ParentCatalogid.Equals("0"))
                    {
                        // The recursive call leaves isRoot false, so below the root only exact
                        // parent-id matches attach.
                        catalogInfo.ChildLevelList = CreateTreeNode(classPicCatalogList, catalogInfo.Id);
                        nodes.Add(catalogInfo);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(catalogInfo.ParentCatalogid) && catalogInfo.ParentCatalogid == parentId)
                    {
                        catalogInfo.ChildLevelList = CreateTreeNode(classPicCatalogList, catalogInfo.Id);
                        nodes.Add(catalogInfo);
                    }
                }
            }
            return nodes;
        }

        /// <summary>
        /// Serves a cached tree when one exists. Otherwise it requests catalogs with catalogType
        /// "1" and drops records whose catalogType is empty or "3". If the request fails,
        /// ClassPictureCatalogs keeps whatever tree it held, nothing is cached, and the next call
        /// for that class tries again.
        /// </summary>
        public void InitLibrary(string classId)
        {
            if (_classCatalogeDictionary.ContainsKey(classId))
            {
                ClassPictureCatalogs = _classCatalogeDictionary[classId];
                return;
            }
            var req = new GetPicAndCatalogReq {classId = classId, catalogType = "1"};
            GetPicAndCatalogResp rsp;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPicAndCatalogReq, GetPicAndCatalogResp>().GetJsonData(req, out rsp) && rsp != null && rsp.pictureCatalogList != null)
            {
                var classPicCatList = rsp.pictureCatalogList.Where(p => !string.IsNullOrEmpty(p.catalogType) && p.catalogType != "3").ToList();
                ClassPictureCatalogs = CreateTreeNode(classPicCatList, isRoot: true);
                _classCatalogeDictionary.Add(classId, ClassPictureCatalogs);
            }
        }

        /// <summary>
        /// The order matters. Classes are loaded first, then in SuperLesson the lesson's class is
        /// ensured at the front, and only then is the first class selected and its catalogs loaded.
        /// </summary>
        public void Loaded()
        {
            TitleVisibility = ContextService.AddInDataCtx.Environment != ResourceEnvironment.SuperLesson ? Visibility.Collapsed : Visibility.Visible;
            InitClass();
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.SuperLesson)
            {
                if (TeachClasses == null)
                {
                    TeachClasses=new ObservableCollection<TeachClassInfo>();
                }
                var classId = ContextService.AddInDataCtx.VncInfo.classId;
                // Inserted at index 0 so the current lesson's class is the one preselected below.
                if (!TeachClasses.Any(o => o.classId.Equals(classId)))
                {
                    TeachClasses.Insert(0, new TeachClassInfo { classId = classId, className = ContextService.AddInDataCtx.VncInfo.className });
                }
            }
            if (TeachClasses.IsNotEmpty())
            {
                // Selecting the first class sets the key that CatalogSelecte and CatalogUnSelecte
                // use.
                TeachClasses[0].IsSelected = true;
                InitLibrary(TeachClasses[0].classId);
            }

            IsPrepareCenter = ContextService.AddInDataCtx.Environment == ResourceEnvironment.PrepareCenter;
        }

        /// <summary>
        /// Returns true when the picture records are saved, or when every selected catalog already
        /// holds the file. Returns false after showing a popup on any failure. Requires
        /// SetPackageInfo to have been called.
        /// </summary>
        public bool UpLoad()
        {
            List<string> selectedCatalogs = GetSelectedCatalogs();
            if (!selectedCatalogs.Any())
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("MindMap_Select1Dir"));
                return false;
            }
            string picUrl;
            string snapShotUrl;
            List<string> existCatalogsList;
            // Existing-file path. Records are saved only for selected catalogs missing from
            // existCatalogsList, and they reuse the server's URLs. Example: selected X and Y with
            // the file already in X saves a record for Y only.
            if (CheckExist(selectedCatalogs, out picUrl, out snapShotUrl, out existCatalogsList))
            {
                var pictureCatalogList = new List<PicCatalog>();
                foreach (string selectedCatalog in selectedCatalogs)
                {
                    if (!existCatalogsList.Contains(selectedCatalog))
                    {
                        pictureCatalogList.Add(
                            new PicCatalog { catalogId = selectedCatalog, picName = _title });
                    }
                }
                // Every selected catalog already holds the file, so no save request is sent.
                if (!pictureCatalogList.Any())
                {
                    return true;
                }
                var savePicReq = new SavePictureReq();
                var pictureInfo = new PictureInfo();
                pictureInfo.resourceType = "2";
                pictureInfo.pictureCatalogList = pictureCatalogList;
                // Creator fields are filled only when login user info is available; otherwise they
                // are left unset.
                if (ContextService.AddInDataCtx.CurrentLoginUser != null && ContextService.AddInDataCtx.CurrentLoginUser.UserInfo != null)
                {
                    pictureInfo.creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                    pictureInfo.creatorType = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userType;
                }
                pictureInfo.fileMd5 = _packageMd5;
                pictureInfo.picUrl = picUrl;
                pictureInfo.snapshotUrl = snapShotUrl;
                savePicReq.pictureInfo = pictureInfo;
                SavePictureResp rsp;
                // Only the call's success flag is checked; the contents of the response are not
                // inspected.
                if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SavePictureReq, SavePictureResp>().GetJsonData(savePicReq, out rsp))
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            // New-file path: upload the package and then save records for all selected catalogs.
            var uploadService = BusinessFactory.GetInstance().GetUpLoadService();
            var url = ServerUriService.HttpUploadPath;
            // Waits for the file to become readable, checking up to five times with a 100 ms sleep
            // after each check. The sleep runs even when the first check succeeds, the calling
            // thread blocks for up to about 500 ms, and the upload is attempted even if the file
            // never becomes readable.
            for (int i = 0; i < 5; i++)
            {
                bool canRead = FileUtils.IsCanRead(_packagePath);
                Thread.Sleep(100);
                if (canRead) break;
            }
            FileUpRsp upRsp;
            if (uploadService.UpFileSync(url, _packagePath, out upRsp))
            {
                if (upRsp != null)
                {
                    // Result codes 0 and 1 both count as accepted, but any entry in failFiles
                    // still fails the upload.
                    if (upRsp.serverResult.resultCode == 0 || upRsp.serverResult.resultCode == 1)
                    {
                        if (upRsp.failFiles != null && upRsp.failFiles.Count > 0)
                        {
                            Log.Write(Log.LogType.Error, LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed+"："+upRsp.failReason);
                            MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                            return false;
                        }
                        // The server reports stored URLs keyed by the package's file name. A
                        // missing key counts as a failure.
                        string key = FileHelper.GetFileName(_packagePath);
                        if (upRsp.succFiles != null && upRsp.succFiles.ContainsKey(key))
                        {
                            var savePicReq = new SavePictureReq();
                            var pictureInfo = new PictureInfo();
                            pictureInfo.resourceType = "2";
                            pictureInfo.pictureCatalogList = new List<PicCatalog>();
                            // Unlike the existing-file path, every selected catalog gets a record
                            // here because the file is newly stored.
                            foreach (var selectedCatalog in selectedCatalogs)
                            {
                                pictureInfo.pictureCatalogList.Add(new PicCatalog { catalogId = selectedCatalog, picName = _title });
                            }
                            if (ContextService.AddInDataCtx.CurrentLoginUser != null && ContextService.AddInDataCtx.CurrentLoginUser.UserInfo != null)
                            {
                                pictureInfo.creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                                pictureInfo.creatorType = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userType;
                            }
                            pictureInfo.fileMd5 = _packageMd5;
                            pictureInfo.picUrl = upRsp.succFiles[key];
                            // Derives the snapshot URL by cutting the picture URL at its last dot;
                            // for example ".../abc.zip" becomes ".../abc/snapshot/snapshot.jpg".
                            // The picture URL must contain a dot, or Substring receives -1 and
                            // throws.
                            var extensionFile = pictureInfo.picUrl.Substring(0, pictureInfo.picUrl.LastIndexOf(".", StringComparison.Ordinal));
                            pictureInfo.snapshotUrl = extensionFile + "/snapshot/snapshot.jpg";
                            savePicReq.pictureInfo = pictureInfo;
                            SavePictureResp rsp;
                            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SavePictureReq, SavePictureResp>().GetJsonData(savePicReq, out rsp))
                            {
                                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                                return false;
                            }
                        }
                        else
                        {
                            MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                            return false;
                        }
                    }
                    else
                    {
                        Log.Write(Log.LogType.Error, LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" + upRsp.failReason);
                        MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                        return false;
                    }
                }
                else
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                    return false;
                }
            }
            else
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                return false;
            }
            // Reached only after the upload succeeded and the picture records were saved.
            return true;
        }

        /// <summary>
        /// Records the catalog for the class currently marked selected. If that class already has a
        /// catalog, the new one is unticked and a message is shown, so the user must unselect the
        /// old catalog before choosing another.
        /// </summary>
        public void CatalogSelecte(ClassGalleryLevelInfo catalog)
        {
            if (catalog == null) { return; }
            var teachClass = TeachClasses.FirstOrDefault(t => t.IsSelected);
            if (teachClass == null) { return; }
            if (_selectedCatalogDic.ContainsKey(teachClass.classId))
            {
                catalog.IsSelected = false;
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("MindMap_ClassOnly1Dir"));
                return;
            }
            catalog.IsSelected = true;
            if (_selectedCatalogDic.ContainsKey(teachClass.classId))
            {
                _selectedCatalogDic.Remove(teachClass.classId);
            }
            _selectedCatalogDic.Add(teachClass.classId, catalog.Id);
        }

        /// <summary>
        /// Removes the class's entry only when the stored id equals this catalog's id, so unticking
        /// some other node leaves the existing selection intact.
        /// </summary>
        public void CatalogUnSelecte(ClassGalleryLevelInfo catalog)
        {
            if (catalog == null) { return; }
            var teachClass = TeachClasses.FirstOrDefault(t => t.IsSelected);
            if (teachClass == null) { return; }
            if (_selectedCatalogDic.ContainsKey(teachClass.classId))
            {
                string selectedCatalogId;
                _selectedCatalogDic.TryGetValue(teachClass.classId, out selectedCatalogId);
                if (selectedCatalogId == catalog.Id)
                {
                    _selectedCatalogDic.Remove(teachClass.classId);
                }
            }
        }

        /// <summary>
        /// 设置包数据
        /// </summary>
        /// <param name="md5Code">压缩文件的md5</param>
        public void SetPackageInfo(string zipPath, string md5Code, string title)
        {
            // Values are stored without checks and simply overwrite any earlier package; UpLoad
            // reads them as they are.
            _packagePath = zipPath;
            _packageMd5 = md5Code;
            _title = title;
        }
    }
}
