/*
 * Builds and holds the option lists of the resource filter panel, and turns the user's checks into
 * a ResultModel. The constructor runs InitData, which reads the current chapter, lesson package,
 * login user, app config and dictionary service. From these it fills four lists of
 * DictInfoViewModel: scenes for the current subject, fixed file types, fixed sort keys, and a
 * share range that depends on the user's organization. GetResult gathers checked values and names
 * from those lists, and InitSelected pushes a saved ResultModel back onto them. Both rely on the
 * lists InitData built, which the constructor guarantees.
 */
using AddinService.Model.ResourceCenter;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.BookCatalog;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using RalmeNix.ResourceCenter.Service;
using RalmeNix.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;



namespace RalmeNix.ResourceCenter.Controls
{
    /// <summary>
    ///全部 我的 学校 区域 全网
    /// </summary>
    public class ScreenControlModel : ViewModelBase
    {
        /// <summary>
        /// Starts true, so InitData, called from the constructor, always adds the Mine entry; see
        /// HasMy.
        /// </summary>
        private bool hasMy = true;

        private string _chapterId;

        private string _chapterName;

        public ScreenControlModel()
        {
            InitData();
        }

        private ObservableCollection<DictInfoViewModel> _sceneList;
        /// <summary>
        /// Each list getter creates an empty collection on first read. The setters raise change
        /// notifications, so bound lists refresh when InitData replaces them.
        /// </summary>
        public ObservableCollection<DictInfoViewModel> SceneList { get { return _sceneList ?? (_sceneList = new ObservableCollection<DictInfoViewModel>()); } set { _sceneList = value; RaisePropertyChanged("SceneList"); } }

        private ObservableCollection<DictInfoViewModel> _fileTypeList;
        public ObservableCollection<DictInfoViewModel> FileTypeList { get { return _fileTypeList?? (_fileTypeList = new ObservableCollection<DictInfoViewModel>()); } set { _fileTypeList = value; RaisePropertyChanged("FileTypeList"); } }

        private ObservableCollection<DictInfoViewModel> _sortTypeList;
        public ObservableCollection<DictInfoViewModel> SortTypeList { get { return _sortTypeList ?? (_sortTypeList = new ObservableCollection<DictInfoViewModel>()); } set { _sortTypeList = value; RaisePropertyChanged("SortTypeList"); } }

        private ObservableCollection<DictInfoViewModel> _shareRangeList;
        public ObservableCollection<DictInfoViewModel> ShareRangeList { get { return _shareRangeList ?? (_shareRangeList = new ObservableCollection<DictInfoViewModel>()); } set { _shareRangeList = value; RaisePropertyChanged("ShareRangeList"); } }

        /// <summary>
        /// Raw scene dictionary entries of the current subject. GetResult copies their dictValue
        /// into AllSceneValueList, so this stays an empty list when no subject or scene was found.
        /// </summary>
        public IEnumerable<DictInfo> allSceneList=new List<DictInfo>();

        public string ChapterId
        {
            get { return _chapterId; }
            set { _chapterId = value; }
        }

        public string ChapterName
        {
            get { return _chapterName; }
            set { _chapterName = value; RaisePropertyChanged("ChapterName"); }
        }

        /// <summary>
        /// 是否含有我
        /// </summary>
        public bool HasMy
        {
            get { return hasMy; }
            // Setting false rebuilds ShareRangeList without the entry whose DictValue is "1",
            // which is the Mine option added in InitData. Setting true again doesn't restore it,
            // because only InitData adds that entry and it runs in the constructor.
            set { if (value == false) { ShareRangeList = CollectionUtils.ToObservableCollection(ShareRangeList.Where(o => !o.DictValue.Equals("1"))); } hasMy = value; }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData()
        {
            // Everything read here comes from shared context and service singletons, so the lists
            // reflect the state at construction time.
            ChapterInfo currentChapterInfo = ContextService.AddInDataCtx.CurrentChapterInfo;
            string enabled = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.ResourceCenterAllNetworkEnabled, false);
            JsonModel.Other.PrepareLogin.UserInfo curUserInfo = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();

            #region  场景初始化
            SceneList = new ObservableCollection<DictInfoViewModel>();
            // Stays empty when there is no current lesson package.
            var curSubjectId = "";
            if (ContextService.AddInDataCtx.CurrentLessonPackage != null)
            {
                 curSubjectId = ContextService.AddInDataCtx.CurrentLessonPackage.subjectId;
            }

            DictInfo[] sourceScene = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary();

            if (sourceScene != null)
            {

                
                //当前课程dictinfo
                var curSubjectDict = sourceScene.FirstOrDefault(o => o.dictTypeId == "SUBJECT" && o.dictValue != null && (o.dictValue.Equals(curSubjectId)));

                if (curSubjectDict != null)
                {
                    // Keeps the CONTENT_SCENE_TYPE entries whose parentDictId equals the subject's
                    // dictId, that is, the scenes of that subject.
                    allSceneList = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "CONTENT_SCENE_TYPE" &&o.parentDictId!=null&& o.parentDictId.Equals(curSubjectDict.dictId)).ToList();

                    // The All option and the scenes are added only when the subject has at least
                    // one scene. Otherwise SceneList stays empty and GetResult reports no scene
                    // text.
                    if (CollectionUtils.IsEmpty(allSceneList) == false)
                    {

                        //添加全部
                        SceneList.Add(new DictInfoViewModel() { DictValue = "all", DictName = LanguageFactory.GetStringByKey("GlobalLanguage_All"), IsChecked = true });
                        
                        //添加课程对应的场景
                        foreach (var item in allSceneList)
                        {
                            SceneList.Add(new DictInfoViewModel(item));
                        }
                    }
                    // Assigning the collection to itself goes through the setter, which raises the
                    // SceneList notification again now that the items are in it.
                    var scenes = SceneList;
                    SceneList = scenes;
                }
            }
            #endregion

            #region 文件类型

            // File types are fixed: a checked All entry followed by six entries whose DictValue is
            // the type code passed on in FileTypeValueList.
            FileTypeList = new ObservableCollection<DictInfoViewModel>();
            FileTypeList.Add(new DictInfoViewModel() { DictName = LanguageFactory.GetStringByKey("GlobalLanguage_All"), DictValue = "all", IsChecked = true });
            FileTypeList.Add(new DictInfoViewModel() { DictName = LanguageFactory.GetStringByKey("GlobalLanguage_Animation"), DictValue = "CNBJTW0100000000003" });
            FileTypeList.Add(new DictInfoViewModel() { DictName = LanguageFactory.GetStringByKey("GlobalLanguage_Text"), DictValue = "CNBJTW0100000000005" });
            FileTypeList.Add(new DictInfoViewModel() { DictName = LanguageFactory.GetStringByKey("GlobalLanguage_Picture"), DictValue = "CNBJTW0100000000004" });
            FileTypeList.Add(new DictInfoViewModel() { DictName = LanguageFactory.GetStringByKey("GlobalLanguage_Video"), DictValue = "CNBJTW0100000000002" });
            FileTypeList.Add(new DictInfoViewModel() { DictName = LanguageFactory.GetStringByKey("ResourceCenter_Hyperlink"), DictValue = "CNBJTW0100000000007" });
            FileTypeList.Add(new DictInfoViewModel() { DictName = LanguageFactory.GetStringByKey("GlobalLanguage_Other"), DictValue = "CNBJTW0100000009999" });
            #endregion

            #region 排序方式

            // Each sort option keeps the sort field in DictValue and the direction in SortNo, and
            // time is checked by default. For example, checking Name makes GetResult return
            // SortValue "resourcesName" and SortMethod "ASC".
            SortTypeList = new ObservableCollection<DictInfoViewModel>();
            SortTypeList.Add(new DictInfoViewModel() { DictName = LanguageFactory.GetStringByKey("GlobalLanguage_Time"), DictValue = "lastUpdateTime", SortNo = "DESC", IsChecked = true });
            SortTypeList.Add(new DictInfoViewModel() { DictName = LanguageFactory.GetStringByKey("GlobalLanguage_Hots"), DictValue = "heat", SortNo = "DESC" });
            SortTypeList.Add(new DictInfoViewModel() { DictName = LanguageFactory.GetStringByKey("GlobalLanguage_Scores"), DictValue = "score", SortNo = "DESC" });
            SortTypeList.Add(new DictInfoViewModel() { DictName = LanguageFactory.GetStringByKey("GlobalLanguage_Name"), DictValue = "resourcesName", SortNo = "ASC" });

            #endregion

            #region  共享范围

            // Share range always starts with a checked All entry and ends with the whole-network
            // entry. Mine, School and District come in between, depending on HasMy, the user and
            // the config.
            ShareRangeList = new ObservableCollection<DictInfoViewModel>();
            ShareRangeList.Add(new DictInfoViewModel() { DictName = LanguageFactory.LanguageKeys.GlobalLanguage_All, DictValue = "all", IsChecked = true });

            if (HasMy)
            {
                ShareRangeList.Add(new DictInfoViewModel() { DictName = LanguageFactory.GetStringByKey("GlobalLanguage_Mine"), DictValue = "1" });
            }

            //个人与其他类型用户需要添加学校
            if (!curUserInfo.orgType.Equals(EnumUtils.EnumToString(JsonModel.Other.PrepareLogin.OrganizationTypeEnum.School)))
            {
                ShareRangeList.Add(new DictInfoViewModel() { DictName = LanguageFactory.LanguageKeys.GlobalLanguage_School, DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.School) });
            }
            // District is offered when the user's parent organization is a district, or when the
            // ResourceCenterAllNetworkEnabled config value is "1".
            if ((curUserInfo.isParentOrgTypeDistrict) || (!String.IsNullOrEmpty(enabled) && enabled == "1"))
            {
                ShareRangeList.Add(new DictInfoViewModel() { DictName = LanguageFactory.LanguageKeys.GlobalLanguage_District, DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.District) });
            }
            //全网必须添加
            ShareRangeList.Add(new DictInfoViewModel() { DictName = LanguageFactory.LanguageKeys.GlobalLanguage_Lorlatia, DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.All) });

            #endregion

            // The chapter comes from the current chapter info. When none is set it falls back to
            // the lesson package's catalog, and it stays null when neither exists.
            if (currentChapterInfo != null)
            {
                ChapterId = currentChapterInfo.ChapterId;
                ChapterName = currentChapterInfo.ChapterName;
            }
            else
            {
                if (ContextService.AddInDataCtx.CurrentLessonPackage != null)
                {
                    ChapterId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId;
                    ChapterName = ContextService.AddInDataCtx.CurrentLessonPackage.catalogName;
                }
            }


        }

        /// <summary>
        /// 获取筛选结果
        /// </summary>
        /// <returns></returns>
        public ResultModel GetResult(bool getSceneValue, bool getFileType)
        {
            // ResultText is built in a fixed order: scene, type, order, range. Each part except
            // the last ends with " | ", and the scene and type parts appear only when their flag
            // is true.
            var model = new ResultModel();

            if (getSceneValue)
            {
                // Values of the checked scenes, which can include "all" when the All option is
                // checked.
                model.SceneValueList = GetSelectedValue(SceneList);
                // Every scene value of the subject, whatever is checked. The All option isn't in
                // allSceneList, so "all" never appears here.
                model.AllSceneValueList = allSceneList.Select(dictInfoViewModel => dictInfoViewModel.dictValue).ToList();

                // Scene text is added only when some scene is checked, while the file type text
                // below is added even when nothing is checked.
                if (model.SceneValueList.Any())
                {
                    model.ResultText += LanguageFactory.GetStringByKey("ResourceCenter_Scene") + String.Join("、", GetSelectedName(SceneList).ToArray()) + " | ";
                }
            }

            if (getFileType)
            {
                model.FileTypeValueList = GetSelectedValue(FileTypeList);
                model.ResultText += LanguageFactory.GetStringByKey("ResourceCenter_Type") + String.Join("、", GetSelectedName(FileTypeList).ToArray()) + " | ";
            }

            // Only the first checked sort option's field and direction are used; both are null
            // when none is checked.
            model.SortValue = GetSelectedValue(SortTypeList).FirstOrDefault();
            model.SortMethod = SortTypeList.Where(o => o.IsChecked).Select(o => o.SortNo).ToList().FirstOrDefault();
            // ResourceCenter_OrderBy is used as a format string whose {0} receives the checked
            // sort name.
            model.ResultText += LanguageFactory.GetStringByKey("ResourceCenter_Order") + String.Format(LanguageFactory.GetStringByKey("ResourceCenter_OrderBy"), GetSelectedName(SortTypeList).FirstOrDefault()) + " | ";

            model.ShareRangeValueList = GetSelectedValue(ShareRangeList);
            model.ResultText += LanguageFactory.GetStringByKey("ResourceCenter_Range") + String.Join("、", GetSelectedName(ShareRangeList).ToArray());

            model.ChapterId = ChapterId;
            model.ChapterName = ChapterName;

            return model;
        }

        /// <summary>
        /// Restores checks from a saved result. Each group changes only when its saved value is
        /// present, so a null or empty list leaves that group's current checks as they are.
        /// </summary>
        public void InitSelected(ResultModel selected)
        {
            if (selected == null) { return; }

            if (selected.SceneValueList != null && selected.SceneValueList.Count > 0)
            {
                // Clearing first means only the saved values end up checked; a saved value with no
                // matching option checks nothing.
                ClearSelected(SceneList);
                foreach (var value in selected.SceneValueList)
                {
                    foreach (var item in SceneList)
                    {
                        if (item.DictValue.Equals(value))
                        {
                            item.IsChecked = true;
                        }
                    }
                }
            }

            if (selected.FileTypeValueList != null && selected.FileTypeValueList.Count > 0)
            {
                ClearSelected(FileTypeList);
                foreach (var value in selected.FileTypeValueList)
                {
                    foreach (var item in FileTypeList)
                    {
                        if (item.DictValue.Equals(value))
                        {
                            item.IsChecked = true;
                        }
                    }
                }

                // If none of the saved file types matched, the first entry (All, as built in
                // InitData) is checked, so this group never ends with nothing selected.
                if (!FileTypeList.Any(o => o.IsChecked))
                {
                    FileTypeList[0].IsChecked = true;
                }
            }


            if (!StringUtils.IsEmpty(selected.SortValue))
            {
                ClearSelected(SortTypeList);
                // After clearing, the option whose DictValue equals the saved SortValue is
                // checked.
                SortTypeList.FirstOrDefault(o => o.DictValue.Equals(selected.SortValue)).IsChecked = true;
            }

            if (selected.ShareRangeValueList != null && selected.ShareRangeValueList.Count > 0)
            {
                ClearSelected(ShareRangeList);
                foreach (var value in selected.ShareRangeValueList)
                {
                    foreach (var item in ShareRangeList)
                    {
                        if (item.DictValue.Equals(value))
                        {
                            item.IsChecked = true;
                        }
                    }
                }
            }

            // Chapter fields are always overwritten from the saved result, unlike the option
            // groups above.
            ChapterId = selected.ChapterId;
            ChapterName = selected.ChapterName;
        }

        /// <summary>
        /// Unchecks every option of one group; each change raises an IsChecked notification.
        /// </summary>
        private void ClearSelected(IEnumerable<DictInfoViewModel> dictList)
        {
            foreach (var item in dictList)
            {
                item.IsChecked = false;
            }
        }

        /// <summary>
        /// Both helpers keep list order, so the values and names of the same group line up index by
        /// index.
        /// </summary>
        private List<string> GetSelectedValue(IEnumerable<DictInfoViewModel> dictList)
        {
            return dictList.Where(dictInfoViewModel => dictInfoViewModel.IsChecked).Select(dictInfoViewModel => dictInfoViewModel.DictValue).ToList();
        }


        private List<string> GetSelectedName(IEnumerable<DictInfoViewModel> dictList)
        {
            return dictList.Where(dictInfoViewModel => dictInfoViewModel.IsChecked).Select(dictInfoViewModel => dictInfoViewModel.DictName).ToList();
        }


        public void Reset()
        {

        }


    }

}
