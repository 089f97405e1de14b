/*
 * Loads, pages, filters and selects textbooks (themes) for the exam center and lets the user
 * preview or delete them. Filter values come from the QueryOptions delegate, which is called again
 * on every read. CourseProperties is seeded from the user's teaching info and reordered by
 * SetPrepareDefault and SwapProperties. UpdateBookData sends one page request, and its callback
 * replaces or appends BookList, sets TotalCount and loads missing cover images.
 * RefreshSelecteBookList then brings CurSelectBookList in line with the IsSelected flags. Search
 * and delete both restart at page 1; load-more asks for the next page and appends it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalmeNix.ExamCenter.Service;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy;
using System.ComponentModel;
using RalmeNix.JsonModel.PublicInterface;
using System.Windows;
using RalmeNix.Core.Model;
using AddinService.Model.ResourcePlayer;
using RalmeNix.BusinessCommon.ConstValue;
using System.IO;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.CommonUIControl.PropertyControl;
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.Dimension.GetSubjectList;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using System.Windows.Input;
using RalmeNix.LaunchMVVM.Command;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.ExamCenter.deleteSmartThemeInfo;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using AddinService.Enum.Resource;
using AddinService.EventArgs.CommonUIControl;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using AddinService.Enum;

namespace RalmeNix.ExamCenter.ViewModel
{
    public class SwitchTextBookViewModel : ViewModelBase
    {
        /// <summary>
        /// Theme id set by InitFields; DeleteThemeCommand_Execute refuses to delete the theme with
        /// this id.
        /// </summary>
        string _selectedthemeId;
        /// <summary>
        /// 业务查询条件
        /// </summary>
        public Func<StudyFactorChangedArgs> QueryOptions { get; set; }


        bool _isUsed = false;
        /// <summary>
        /// When true, UpdateBookData keeps only books the server marks as used, plus books already
        /// in CurSelectBookList; all other books in the response are dropped.
        /// </summary>
        public bool IsUsed
        {
            get { return _isUsed; }
            set
            {
                _isUsed = value;
                RaisePropertyChanged("IsUsed");
            }
        }
        #region 查询条件
        /// <summary>
        /// Joins the non-null entries with commas, e.g. ["2", null, "9"] gives "2,9". A null or
        /// empty list gives null, but a list holding only nulls gives an empty string.
        /// </summary>
        private string GetOptionValue(List<string> values)
        {
            if (values == null) { return null; }
            if (values.Count == 0) { return null; }
            string str = "";
            foreach (string value in values)
            {
                if (value != null)
                {
                    str += value + ",";
                }
            }
            if (str.Length > 0)
            {
                str = str.Remove(str.Length - 1);
            }
            return str;
        }
        /// <summary>
        /// Comma-joined share range sent as the request's shareRange; null when no QueryOptions
        /// delegate is set.
        /// </summary>
        public string Sharerange
        {
            get
            {
                if (QueryOptions != null)
                {
                    return GetOptionValue(QueryOptions().ShareRangeList);
                }
                return null;
            }
        }
        /// <summary>
        /// Returns the raw share range list from a fresh QueryOptions call, without joining it.
        /// </summary>
        public List<string> SharerangeName
        {
            get
            {
                if (QueryOptions != null)
                {
                    return QueryOptions().ShareRangeList;
                }
                return null;
            }
        }
        /// <summary>
        /// 教学段
        /// </summary>
        public List<string> Section
        {
            // Each read of this and the other filter properties calls QueryOptions again, so a
            // value reflects the delegate's state at the time it is read.
            get
            {
                if (QueryOptions != null)
                {
                    return QueryOptions().SectionsList;
                }
                return null;
            }
        }
        /// <summary>
        /// 学科
        /// </summary>
        public List<string> Subject
        {
            get
            {
                if (QueryOptions != null)
                {
                    return QueryOptions().SubjectList;
                }
                return null;
            }
        }
        /// <summary>
        /// 年级
        /// </summary>
        public List<string> Grade
        {
            get
            {
                if (QueryOptions != null)
                {
                    return QueryOptions().GradeList;
                }
                return null;
            }
        }
        /// <summary>
        /// 册序
        /// </summary>
        public List<string> Term
        {
            get
            {
                if (QueryOptions != null)
                {
                    return QueryOptions().TermList;
                }
                return null;
            }
        }
        #endregion
        /// <summary>
        /// 输入查询的图书书名
        /// </summary>
        public string SearchBookName
        {
            get { return GetValue<string>("SearchBookName"); }
            set { SetValue("SearchBookName", value); }
        }
        /// <summary>
        /// 总的数量
        /// </summary>
        public int TotalCount
        {
            // Starts at -1 in the constructor, before any load. UpdateBookData sets it to 0 on a
            // refresh or an empty response, and otherwise to the server's totalNum.
            get { return GetValue<int>("TotalCount"); }
            set { SetValue("TotalCount", value); }
        }

        /// <summary>
        /// 每页数量
        /// </summary>
        public int PageSize
        {
            // Sent as numPerPage in every request; the constructor sets it to 12.
            get { return GetValue<int>("PageSize"); }
            set { SetValue("PageSize", value); }
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public int CurPageIndex
        {
            // One-based page number. SearchBook resets it to 1 and LoadMoreCommand_Execute
            // increments it.
            get { return GetValue<int>("CurPageIndex"); }
            set { SetValue("CurPageIndex", value); }
        }

        public string DefaultLogo
        {
            get { return GetValue<string>("DefaultLogo"); }
            set { SetValue("DefaultLogo", value); }
        }


        /// <summary>
        /// Backing field, exposed separately so it can be passed by ref to
        /// ResourcePropertyControl.GenerateItemSourceByUser.
        /// </summary>
        ObservableCollection<PropertyInfoModel> _courseProperties;
        /// <summary>
        /// 课程属性集合
        /// </summary>
        public ObservableCollection<PropertyInfoModel> CourseProperties
        {
            get { return _courseProperties; }
            set
            {
                if (_courseProperties != value)
                {
                    _courseProperties = value;
                    RaisePropertyChanged("CourseProperties");
                }
            }
        }
        /// <summary>
        /// 所有图书资源拥有的共同属性集合
        /// 包括教科书（<see cref="RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy.Theme"/>）和资源分类Book（暂无类型类）
        /// </summary>
        public ObservableCollection<IBookShowInfo> BookList
        {
            get { return GetValue<ObservableCollection<IBookShowInfo>>("BookList"); }
            set { SetValue("BookList", value); }
        }
        /// <summary>
        /// 当前选中图书集合
        /// </summary>
        public ObservableCollection<Theme> CurSelectBookList
        {
            get { return GetValue<ObservableCollection<Theme>>("CurSelectBookList"); }
            set { SetValue("CurSelectBookList", value); }
        }
        /// <summary>
        /// 当前选中图书
        /// </summary>
        public Theme CurSelectBook
        {
            get { return GetValue<Theme>("CurSelectBook"); }
            set { SetValue("CurSelectBook", value); }
        }
        /// <summary>
        /// 查询按钮是否可用
        /// </summary>
        public bool SearchEnabled
        {
            get { return GetValue<bool>("SearchEnabled"); }
            set { SetValue("SearchEnabled", value); }
        }

        private LanguageType _languageType;
        /// <summary>
        /// 当前语言的类型
        /// </summary>
        public LanguageType LanguageType
        {
            get { return _languageType; }
            set
            {
                _languageType = value;
                RaisePropertyChanged("LanguageType");
            }
        }

        /// <summary>
        /// Sets paging and search defaults, builds CourseProperties from the user's teaching info,
        /// then fills in a missing section or subject and orders the list.
        /// </summary>
        public SwitchTextBookViewModel()
        {
            SearchBookName = "";
            PageSize = 12;
            CurPageIndex = 1;
            // -1 marks that nothing has been loaded yet, so it is distinct from the 0 that a load
            // with no results sets.
            TotalCount = -1;
            BookList = new ObservableCollection<IBookShowInfo>();
            CurSelectBookList = new ObservableCollection<Theme>();
            SearchEnabled = true;
            DefaultLogo = RalmeNix.BusinessCommon.ConstValue.BookConstValue.DefaultBookLogo;
            CourseProperties = new ObservableCollection<PropertyInfoModel>();
            // The field is passed by ref, so if the call assigns a new collection the setter is
            // bypassed and no CourseProperties change notice is raised.
            ResourcePropertyControl.GenerateItemSourceByUser(ContextService.AddInDataCtx.UserTeachingInfo, ref _courseProperties);

            SetPrepareDefault();
            // Runs even when SetPrepareDefault returns early without reaching its own
            // SwapProperties call.
            SwapProperties();
        }

        /// <summary>
        /// Moves particular factors into fixed positions: index 1 should hold SectionFactor, index
        /// 2 SubjectFactor, and index 3 SectionFactor. For each position whose item has the wrong
        /// factor, it searches that index and the ones after it for the first matching item and
        /// swaps the two. Index 0 is never checked, and an item before the target index is never
        /// pulled forward.
        /// </summary>
        private void SwapProperties()
        {
            // Lists with fewer than four properties are left in their current order.
            if (CourseProperties.Count < 4)
            {
                return;
            }
            // Key is the target index and value is the factor wanted there. Example: [Grade,
            // Subject, Section, Term] becomes [Grade, Section, Subject, Term] at key 1. Key 2 then
            // already matches, and key 3 finds no SectionFactor at index 3 or later, so nothing
            // else moves.
            Dictionary<int, PropertyFactorEnum> dicPropertyFactor = new Dictionary<int, PropertyFactorEnum>();
            dicPropertyFactor.Add(1, PropertyFactorEnum.SectionFactor);
            dicPropertyFactor.Add(2, PropertyFactorEnum.SubjectFactor);
            dicPropertyFactor.Add(3, PropertyFactorEnum.SectionFactor);

            foreach (KeyValuePair<int, PropertyFactorEnum> propertyFactor in dicPropertyFactor)
            {
                for (int i = 0; i < CourseProperties.Count; i++)
                {
                    bool isBreak = false;
                    // Only the iteration where i equals the key can act. isBreak ends the scan of
                    // the other indexes only after a swap has happened.
                    if (i == propertyFactor.Key && CourseProperties[i].PropertyFactor != propertyFactor.Value)
                    {
                        for (int j = i; j < CourseProperties.Count; j++)
                        {
                            PropertyInfoModel temp = CourseProperties[j];
                            if (temp.PropertyFactor == propertyFactor.Value)
                            {
                                PropertyInfoModel tempProperty = CourseProperties[i];
                                CourseProperties[i] = temp;
                                CourseProperties[j] = tempProperty;
                                isBreak = true;
                                break;
                            }
                        }
                    }
                    if (isBreak)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure CourseProperties holds a section and a subject. A missing section is taken
        /// from the dictionary; a missing subject is the first subject of that section. The list is
        /// then reordered through SwapProperties.
        /// </summary>
        public void SetPrepareDefault()
        {
            string optionValues = string.Empty;
            // optionValues comes back empty when no section property is present.
            ResourcePropertyControl.GetProperty(CourseProperties, PropertyFactorEnum.SectionFactor, ref optionValues);
            if (string.IsNullOrEmpty(optionValues))
            {
                // Chooses top-level SCHOOL_SECTION entries (parentDictId "0") and uses the first
                // one. This needs at least one such entry, because lower[0] is indexed without a
                // check.
                var lower = RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null && o.parentDictId == "0").ToList();
                PropertyInfoModel sectionProperty = new PropertyInfoModel() { PropertyFactor = PropertyFactorEnum.SectionFactor, DictId = lower[0].dictId, DictValue = lower[0].dictValue, DictName = lower[0].dictName, IsChecked = true };
                CourseProperties.Add(sectionProperty);
                optionValues = sectionProperty.DictValue;
            }
            else
            {
                // Turns the stored section option into its DictValue, so the subject lookup below
                // compares against the section id.
                optionValues = ResourcePropertyControl.GetPropertyInfoModel(optionValues, PropertyFactorEnum.SectionFactor).DictValue;
            }

            string optionValues1;
            optionValues1 = string.Empty;
            //1获取学科所有数据
            ResourcePropertyControl.GetProperty(CourseProperties, PropertyFactorEnum.SubjectFactor, ref optionValues1);
            // The subject default is filled in only when no subject property exists; an existing
            // subject is kept as it is.
            if (string.IsNullOrEmpty(optionValues1))
            {
                var schoolSectionsSub = RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllSectionSubject();
                var boardList = schoolSectionsSub.ToList();
                PropertyInfoModel subjectProperty = null;
                // The loop does not stop at a match, so if several sections share the id, the last
                // one sets subjectProperty. It also reads subjectList[0], so the matching section
                // needs at least one subject.
                foreach (Section section in boardList)
                {
                    /*获取第一个教系段学科*/
                    if (section != null && section.sectionId == optionValues)
                    {
                        subjectProperty = new PropertyInfoModel()
                        {
                            DictId = section.subjectList[0].subjectId,
                            DictValue = section.subjectList[0].subjectId,
                            DictName = section.subjectList[0].subjectName,
                            PropertyFactor = PropertyFactorEnum.SubjectFactor,
                            IsChecked = true
                        };
                    }
                }
                // When no section matches, nothing is added and the SwapProperties call below is
                // skipped.
                if (null == subjectProperty) return;
                CourseProperties.Add(subjectProperty);
            }
            SwapProperties();
        }
        /// <summary>
        /// Static, so response callbacks from every instance of this view model run one at a time.
        /// </summary>
        static object ObjLocked = new object();

        /// <summary>
        /// 更新图书分页信息，绑定表格内容
        /// </summary>
        /// <param name="invoker">事件处理句柄</param>
        /// <param name="append">是否是加载更多图书资源数据，如果是的话采用UI插入图书资源对象方式，否则清空图书资源列表再予以插入</param>
        public void UpdateBookData(InvokeContext invoker, bool append)
        {
            // Marks the operation as started. Every branch of the callback that reports an outcome
            // ends it with invoker.SyncEnd.
            invoker.Begin(null, null, null);
            // Page, page size and search text are read once here, so the request uses their values
            // at call time even if the bound properties change while it is running.
            int pageSize = this.PageSize;
            int curPageIndex = this.CurPageIndex;
            string searchBookName = this.SearchBookName;
            _sharerange = this.Sharerange;

            // Every request uses scene "1" and themeId "0" and starts with an empty
            // searchConditionList; the filters are added below.
            var reqParams = new RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy.GetThemePaperHierarchyReq
            {
                scene = "1",
                searchConditionList = new List<JsonModel.Public.SearchCondition>(),
                pagination = new RalmeNix.JsonModel.Public.Pagination()
                {
                    numPerPage = pageSize.ToString(),
                    pageNo = System.Convert.ToString(curPageIndex)
                },
                themeId = "0"
            };

            // A filter list is attached only when it has at least one entry. An empty or null list
            // leaves that request field unset.
            if (this.Section != null && this.Section.Count > 0)
            {
                reqParams.schoolSectionList = this.Section;
            }
            if (this.Subject != null && this.Subject.Count > 0)
            {
                reqParams.subjectIdList = this.Subject;
            }
            if (this.Grade != null && this.Grade.Count > 0)
            {
                reqParams.gradeIdList = this.Grade;
            }
            if (this.Term != null && this.Term.Count > 0)
            {
                reqParams.termIdList = this.Term;
            }
            if (!string.IsNullOrEmpty(searchBookName))
            {
                reqParams.searchThemeName = searchBookName;
            }
            // Set even when null, unlike the list filters above.
            reqParams.shareRange = _sharerange;

            // The callback gets a success flag, the response and an exception. The final true
            // argument is passed to GetJsonData as given.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy.GetThemePaperHierarchyReq, RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy.GetThemePaperHierarchyResp>().GetJsonData(
                reqParams, (b, response, ex) =>
                {
                    try
                    {
                        // Clearing, filtering and adding to the collections all happen inside this
                        // lock. Collection changes are handed to the UI thread through
                        // DispatcherUtils.Invoke.
                        lock (ObjLocked)
                        {
                            // 不是加载更多，而是重新刷新表格则 需要清空老数据
                            if (!append)
                            {
                                // This runs before the success check, so a failed refresh leaves
                                // BookList empty with TotalCount 0. A failed append leaves the
                                // earlier pages in place.
                                DispatcherUtils.Invoke(() =>
                                {
                                    BookList.Clear();
                                    TotalCount = 0;
                                });

                            }
                            if (!b)
                            {
                                // A response with a nonzero resultCode is reported as a platform
                                // error together with the server message.
                                if (response != null && response.serverResult.resultCode != 0)
                                {
                                    invoker.SyncEnd("GetBookList platform error ", new Exception("platform:" + response.serverResult.resultMessage), null, null, null);
                                    return;
                                }
                                else
                                {
                                    // If there is neither a server error code nor an exception,
                                    // the callback returns without calling SyncEnd.
                                    if (ex != null)
                                    {
                                        invoker.SyncEnd("GetBookList abort error ", ex, null, null, null);
                                    }

                                    return;
                                }
                            }
                            // Books are first gathered here and added to BookList in one
                            // dispatcher call further down.
                            var tempBookList = new ObservableCollection<IBookShowInfo>();
                            if (response.ThemePaperHierarchyList != null)
                            {
                                foreach (var book in response.ThemePaperHierarchyList)
                                {
                                    // A server-side used flag always makes a book selected.
                                    // Otherwise the book is selected when its themeId is already
                                    // in CurSelectBookList, so selections survive paging and new
                                    // searches.
                                    if (book.isUsed == EnumUtils.EnumToString(BooleanEnum.True))
                                    {
                                        book.IsSelected = true;
                                    }
                                    else
                                    {
                                        book.IsSelected = CurSelectBookList.Any(t => !string.IsNullOrEmpty(t.themeId) && t.themeId == book.themeId);
                                    }

                                    // With IsUsed off, every returned book is kept.
                                    if (IsUsed)
                                    {
                                        if (book.isUsed == EnumUtils.EnumToString(BooleanEnum.True) || CurSelectBookList.Any(t => !string.IsNullOrEmpty(t.themeId) && t.themeId == book.themeId))
                                        {
                                            tempBookList.Add(book);
                                        }
                                    }
                                    else
                                    {
                                        tempBookList.Add(book);
                                    }
                                }
                                // Cover handling: a cached file named from BookId plus "theme" and
                                // the cover's extension, placed in BookLogoPath, is used when it
                                // exists. If not, and BookCoverUri is non-empty, the file is
                                // downloaded and BookCoverUri is switched to the local path once
                                // the download completes.
                                foreach (var book in tempBookList)
                                {
                                    string logoPath;
                                    if (book.BookCoverUri != null)
                                    {
                                        var downLoader = BusinessFactory.GetInstance().GetDownloadService();

                                        // logoPath is declared inside the loop, so each download
                                        // callback captures the path for its own book.
                                        logoPath = SystemConstValue.BookLogoPath + "\\" + book.BookId + "theme" + StringUtils.GetExt(book.BookCoverUri);
                                        if (File.Exists(logoPath))
                                        {
                                            book.BookCoverUri = logoPath;
                                        }
                                        else if (!string.IsNullOrEmpty(book.BookCoverUri))
                                        {
                                            // BookCoverUri may be a relative path or a file id; it
                                            // is turned into a full server URL here.
                                            string downloadUri = ServerUriService.GetServerUriByRelativePathOrFileId(book.BookCoverUri);//下载URL
                                            //图片下载成功 更新列表中相应的图片
                                            downLoader.OnReturnComplete = (result, msg, obj) =>
                                            {
                                                // The local path is swapped in only if the download
                                                // reports success and the file exists.
                                                if (result)
                                                {
                                                    if (!string.IsNullOrEmpty(logoPath) && (FileUtils.Exists(logoPath)))
                                                    {
                                                        book.BookCoverUri = logoPath;
                                                    }
                                                }
                                                else
                                                {
                                                    // A failed cover download is reported on the same
                                                    // invoker. This can happen after the success SyncEnd
                                                    // below has already run.
                                                    invoker.SyncEnd("GetBookList download image error ", new Exception(msg), null, null, null);
                                                }
                                            };
                                            string subContentTypeLogo = EnumUtils.EnumToString(SubContentTypeEnum.ImageBook);///暂时固定为图书资源类型值17
                                            string busiIdIcon = "them_partionInfo";
                                            // Each download is saved to logoPath, tagged with the
                                            // book id, the ImageBook sub-content type and the
                                            // business id given here.
                                            downLoader.DownFile(downloadUri, logoPath, null, book.BookId, subContentTypeLogo, busiIdIcon);
                                        }
                                    }
                                }
                                // This runs inside the lock but not on the UI thread, unlike the
                                // BookList changes.
                                TotalCount = System.Convert.ToInt32(response.totalNum);
                            }
                            else
                            {
                                TotalCount = 0;
                            }
                            // Appends the filtered page, then updates CurSelectBookList from the
                            // IsSelected flags set above.
                            DispatcherUtils.Invoke(() =>
                            {
                                // 将查出来的图书资源列表 Insert 到集合中
                                BookList.AddRange(tempBookList);
                                RefreshSelecteBookList();
                            });
                            // Success is reported right after the list update; cover downloads may
                            // still be running.
                            invoker.SyncEnd("SCCUESS", null, null, null, null);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception thrown while handling the response, including one from the
                        // conversion or a missing field, is reported here.
                        invoker.SyncEnd("GetBookList error", e, null, null, null);
                    }
                }, true);
        }
        #region 获取筛选条件
        /// <summary>
        /// 获取课程属性服务
        /// </summary>
        /// <param name="bShareAreaSel">共享范围选中学校时为True；否则为False</param>
        /// <returns></returns>
        public StudyFactorChangedArgs GetStudyFactorData(bool bShareAreaSel)
        {
            // Builds filter lists from the user's teaching info. Each list keeps distinct values
            // in the order they are first seen. Example: two entries with the same section and
            // different subjects give one section and two subjects.
            StudyFactorChangedArgs studyFactorChangedArgs = new StudyFactorChangedArgs();
            // With no teaching info, no values are added, not even the share range.
            if (ContextService.AddInDataCtx.UserTeachingInfos != null)
            {
                foreach (var ui in ContextService.AddInDataCtx.UserTeachingInfos)
                {
                    if (!studyFactorChangedArgs.SectionsList.Contains(ui.paragraphId))
                    {
                        studyFactorChangedArgs.SectionsList.Add(ui.paragraphId);
                    }
                    if (!studyFactorChangedArgs.GradeList.Contains(ui.grade))
                    {
                        studyFactorChangedArgs.GradeList.Add(ui.grade);
                    }
                    if (!studyFactorChangedArgs.TermList.Contains(ui.term))
                    {
                        studyFactorChangedArgs.TermList.Add(ui.term);
                    }
                    if (!studyFactorChangedArgs.SubjectList.Contains(ui.subjectId))
                    {
                        studyFactorChangedArgs.SubjectList.Add(ui.subjectId);
                    }
                }
                // False adds share range "9"; true adds "2", the school range.
                if (!bShareAreaSel)
                {
                    studyFactorChangedArgs.ShareRangeList.Add("9");
                }
                else
                {
                    studyFactorChangedArgs.ShareRangeList.Add("2");/* 学校范围 */
                }
            }
            return studyFactorChangedArgs;
        }
        #endregion

        #region 查询
        /// <summary>
        /// 查询Command
        /// </summary>
        ICommand _searchCommand;
        /// <summary>
        /// 获取查询Command
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                // Created on first access and reused after that.
                return _searchCommand ?? (_searchCommand = new RelayCommand(SearchBook));
            }
        }
        /// <summary>
        /// A new search always reloads from page 1 and replaces the current list. The InvokeContext
        /// is built with no handlers.
        /// </summary>
        private void SearchBook()
        {
            CurPageIndex = 1;//点击查询将当前页置为第一页
            UpdateBookData(new InvokeContext(null, null, null), false);
        }

        /// <summary>
        /// Written by UpdateBookData just before the request is built, and read only there.
        /// </summary>
        string _sharerange;
        #endregion



        /// <summary>
        /// Brings CurSelectBookList in line with the IsSelected flags of the Theme entries in
        /// BookList, matching by non-empty themeId. Books not in BookList keep their selection
        /// state, and entries that are not Theme are skipped.
        /// </summary>
        public void RefreshSelecteBookList()
        {
            foreach (var book in BookList)
            {
                var item = book as Theme;
                if (item != null)
                {
                    if (item.IsSelected)
                    {
                        // The duplicate check keeps each themeId at most once in the selection.
                        if (!CurSelectBookList.Any(t => !string.IsNullOrEmpty(t.themeId) && t.themeId == item.themeId))
                        {
                            CurSelectBookList.Add(item);
                        }
                    }
                    else
                    {
                        // Deselection removes the stored entry with the same id, which may be a
                        // different object from the one in BookList.
                        var book2 = CurSelectBookList.FirstOrDefault(t => !string.IsNullOrEmpty(t.themeId) && t.themeId == item.themeId);
                        if (book2 != null)
                        {
                            CurSelectBookList.Remove(book2);
                        }
                    }
                }
            }
        }

        #region 选择命令
        /// <summary>
        /// 选择命令
        /// </summary>
        ICommand _selectCommand;
        /// <summary>
        /// 选择命令
        /// </summary>
        public ICommand SelectCommand
        {
            get
            {
                // The command is enabled only when something is selected; its execute method does
                // nothing.
                return _selectCommand ?? (_selectCommand = new RelayCommand(SelectCommand_Excute, CanSelectCommand_Excute));
            }
        }
        private void SelectCommand_Excute()
        {
        }
        private bool CanSelectCommand_Excute()
        {
            if (CurSelectBookList != null && CurSelectBookList.Count > 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 删除文件夹
        /// <summary>
        /// 删除文件夹命令
        /// </summary>
        ICommand _deleteThemeCommand;
        /// <summary>
        /// 获取删除文件夹命令
        /// </summary>
        public ICommand DeleteThemeCommand
        {
            get
            {
                return _deleteThemeCommand ?? (_deleteThemeCommand = new RelayCommand<object>(DeleteThemeCommand_Execute));
            }
        }
        /// <summary>
        /// Deletes one theme after the user confirms, then refreshes the list. Anything that is not
        /// a Theme is ignored.
        /// </summary>
        private void DeleteThemeCommand_Execute(object obj)
        {
            var book = obj as Theme;
            if (book == null)
            {
                return;
            }

            // Selection is synced first, so IsSelected changes made in the list count before the
            // deletion is handled.
            RefreshSelecteBookList();
            // The book passed to InitFields as in use can never be deleted. The user is told and
            // nothing is sent.
            if (!string.IsNullOrEmpty(_selectedthemeId) && _selectedthemeId == book.themeId)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ReferenceBookIsUsing"), RalmeNix.UIResources.Enums.MsgButton.Yes, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            int count;
            // A paperCount that is missing or not a number is shown as 0 in the confirmation text.
            int.TryParse(book.paperCount, out count);
            string type = LanguageFactory.GetStringByKey("GlobalLanguage_Catalogs");
            // A theme with no parent, or with parent "0", is labeled a reference book; any other
            // theme is labeled a catalog.
            if (string.IsNullOrEmpty(book.parentThemeId) || "0".Equals(book.parentThemeId))
            {
                type = LanguageFactory.GetStringByKey("GlobalLanguage_ReferenceBook");
            }
            // Any answer other than OK cancels the delete, and no request is sent.
            if (MsgBoxService.ShowMsg(string.Format(Language.LanguageFactory.LanguageKeys.ExamCenter_DeletePaper3, type, count), RalmeNix.UIResources.Enums.MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) != RalmeNix.UIResources.Enums.MsgResult.OK)
            {
                return;
            }

            var deleteSmartThemeInfoReq = new DeleteSmartThemeInfoReq();
            deleteSmartThemeInfoReq.themeId = book.themeId;
            DeleteSmartThemeInfoResp deleteSmartThemeInfoResp;
            // Blocking call; the result arrives through the out parameter, not through a callback.
            bool deleteBookResult = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteSmartThemeInfoReq, DeleteSmartThemeInfoResp>()
                .GetJsonData(deleteSmartThemeInfoReq, out deleteSmartThemeInfoResp);

            if (deleteBookResult)
            {
                MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.ExamCenter_DeleteSuccess, RalmeNix.UIResources.Enums.MsgButton.Yes, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);

                #region 移除已删除教科书
                // The deleted theme's id is taken out of the selection so the refresh does not
                // mark it selected again.
                if (CurSelectBookList.IsNotEmpty())
                {
                    var deleteBook = CurSelectBookList.FirstOrDefault(IDbook => string.Equals(IDbook.themeId, book.themeId));
                    if (deleteBook != null)
                    {
                        CurSelectBookList.Remove(deleteBook);
                    }
                }
                #endregion

                // Runs the search command, which resets to page 1 and reloads the list without
                // appending.
                SearchCommand.Execute(null); /* 调用刷新 */
            }
            else
            {
                // The failure message is taken from the server result in the delete response.
                MsgBoxService.ShowMsg(deleteSmartThemeInfoResp.serverResult.resultMessage, RalmeNix.UIResources.Enums.MsgButton.Yes, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
        }
        #endregion


        #region 浏览
        /// <summary>
        /// 浏览命令
        /// </summary>
        ICommand _browserCommand;
        /// <summary>
        /// 浏览命令
        /// </summary>
        public ICommand BrowserCommand
        {
            get
            {
                return _browserCommand ?? (_browserCommand = new RelayCommand<object>(BrowserCommand_Execute));
            }
        }
        /// <summary>
        /// Opens the theme in a read-only preview dialog owned by the current window; anything that
        /// is not a Theme is ignored.
        /// </summary>
        private void BrowserCommand_Execute(object obj)
        {
            var book = obj as Theme;
            if (book != null)
            {
                ResourceMetaType meta = new ResourceMetaType()
                {
                    TypeHot = AddinService.Enum.Resource.HotType.PreviewDialog,
                    UageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Prepare_Solution_Edit,
                    ShowType = AddinService.Enum.Resource.ResourceShowType.Exe
                };
                // The owner window comes from the base class's window service.
                var win = base.OwnWindowService.GetOwnWindow();
                AddinService.Interface.CoreService.PlayerFactory.GetResourceLoader(meta, book).ShowAsDialog(win, AddinService.Enum.ResourcePlayer.ResourceJoint.ResType, AddinService.Enum.ResourcePlayer.ResourceLevel.ReadOnly);
            }
        }
        #endregion
        #region 加载更多
        /// <summary>
        /// 加载更多命令
        /// </summary>
        ICommand _loadMoreCommand;
        /// <summary>
        /// 获取加载更多命令
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get
            {
                return _loadMoreCommand ?? (_loadMoreCommand = new RelayCommand(LoadMoreCommand_Execute));
            }
        }

        private void LoadMoreCommand_Execute()
        {
            // The page index advances before the request is sent and stays advanced whatever the
            // outcome. The request is made with append true, so earlier pages stay in BookList.
            CurPageIndex = CurPageIndex + 1;
            UpdateBookData(new InvokeContext(null, null, null), true);
        }
        #endregion

        /// <summary>
        /// Sets the theme id that the delete guard protects and the current language type. Call it
        /// before deleting so the in-use check has a value.
        /// </summary>
        public void InitFields(string usingThemeId)
        {
            _selectedthemeId = usingThemeId;

            LanguageType = RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();
        }
    }
}
