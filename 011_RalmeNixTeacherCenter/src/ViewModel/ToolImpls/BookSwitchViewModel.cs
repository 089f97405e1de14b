/*
 * Backs a panel for picking a textbook and chapter. The current filters are turned into a paged
 * book-list request. The books in the response are added to BookList, each book's cover is
 * resolved from a local folder or downloaded, and the book whose id matches the current courseware
 * is selected. That book's flat chapter list is then fetched and built into a tree. UpdateBookData
 * and LocateBookData each send a request whose callback moves results onto the dispatcher and then
 * calls UpdateBookCatalog, which uses Bind and FindDownward to link parent and child nodes.
 * SwitchBookChapter needs both CurSelectBook and CurCatalogInfo to be set before it can open a
 * book. SetResourceInfo stores the resource whose Reserve flags are later read by CloseView and
 * CancelEnable.
 */
#region Using Namespaces

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventArgs.CommonUIControl;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using AddinService.Model;
using AddinService.Model.Resource;
using AddinService.Model.ResourcePlayer;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.Core.Model;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Book.GetBookCatalogList;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

#endregion

namespace RalmeNix.TeacherCenter.ViewModel.ToolImpls
{
    /// <summary>
    /// The contract tags this view model with a hot type, the TeachCenter environment and full show
    /// type; SwitchBookChapter chooses among other hot types for the book it opens.
    /// </summary>
    [ResourceContract(TypeHot = HotType.WizardBook, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Full)]
    public class BookSwitchViewModel : ViewModelBase, IResourceViewModel
    {
        #region Fields

        /// <summary>
        /// Static, so one lock object is shared by every instance; only the UpdateBookData callback
        /// takes it, which keeps one response's clear-and-fill steps from interleaving with
        /// another's.
        /// </summary>
        private static readonly object ObjLocked = new object();

        /// <summary>
        /// Null until SetResourceInfo runs; CloseView returns early while it is null.
        /// </summary>
        private ResourceInfo _currResourceInfo;

        /// <summary>
        /// Null or empty means UpdateBookData adds no book-name condition.
        /// </summary>
        private string _searchBookName = null;

        /// <summary>
        /// Starts Visible; in the code shown it is set to Hidden only in the failed-request
        /// branches of the two book-list callbacks.
        /// </summary>
        private Visibility _isProgressVisable = Visibility.Visible;

        /// <summary>
        /// Holds the server's total for the current query; it is reset to 0 on a fresh load, and
        /// LocateBookData sets it to -1 until its response arrives.
        /// </summary>
        private int _totalCount = 0;

        /// <summary>
        /// Sent unchanged as the request's pageNo string, so any paging base must already match
        /// what the server expects.
        /// </summary>
        private int _curPageIndex;

        /// <summary>
        /// Created lazily by the BookList getter, so the field itself may be null even though the
        /// property never is.
        /// </summary>
        private ObservableCollection<BookInfo> _bookList;

        /// <summary>
        /// Sent as numPerPage; until something sets it, the default 0 is sent as "0".
        /// </summary>
        private int _pageSize;

        /// <summary>
        /// Changed only through IsCourseBookLabel, which the CurSelectBook setter updates.
        /// </summary>
        private Visibility _isCourseBookLabel;

        private CatalogInfo _curCatalogInfo;

        private ObservableCollection<BookCatalogNode> _catalogList;

        #endregion

        #region IResourceViewModel 实现

        /// <summary>
        /// Every filter property below calls this delegate again on each read, so each read sees
        /// the delegate's current lists; if it is null, every filter reads as null.
        /// </summary>
        public Func<StudyFactorChangedArgs> QueryOptions { get; set; }

        /// <summary>
        /// Joins the non-null entries with commas, e.g. ["3","5",null] gives "3,5"; a null or empty
        /// list gives null, while a list of only nulls gives "", which callers using IsNullOrEmpty
        /// treat the same as null.
        /// </summary>
        private string GetOptionValue(List<string> values)
        {
            if (values == null) { return null; }
            if (values.Count == 0) { return null; }
            string value = "";
            foreach (string val in values)
            {
                if (val != null)
                {
                    value = value + val + ",";
                }
            }
            // Drops the trailing comma left by the loop; when nothing was appended, the string
            // stays empty.
            if (value.Length > 0)
            {
                value = value.Remove(value.Length - 1);
            }
            return value;
        }

        /// <summary>
        /// UpdateBookData compares this exact string to "1", "2" and "9"; a joined multi-value such
        /// as "1,2" matches none of them and takes the else branch, which adds the data-scope
        /// condition but leaves isQueryBaseBook unset.
        /// </summary>
        public string Sharerange
        {
            get
            {
                return QueryOptions != null ? GetOptionValue(QueryOptions().ShareRangeList) : null;
            }
        }

        /// <summary>
        /// Sent directly as the request's sectionIds instead of as a search condition.
        /// </summary>
        public string Section
        {
            get { return QueryOptions != null ? GetOptionValue(QueryOptions().SectionsList) : null; }
        }

        /// <summary>
        /// Comma-joined subject ids; UpdateBookData sends them with the In operator.
        /// </summary>
        public string Subject
        {
            get { return QueryOptions != null ? GetOptionValue(QueryOptions().SubjectList) : null; }
        }

        public string Grade
        {
            get { return QueryOptions != null ? GetOptionValue(QueryOptions().GradeList) : null; }
        }


        public string Term
        {
            get { return QueryOptions != null ? GetOptionValue(QueryOptions().TermList) : null; }
        }

        /// <summary>
        /// UpdateBookData trims the name before sending it; whitespace inside the name is kept.
        /// </summary>
        public string SearchBookName
        {
            get { return _searchBookName; }
            set
            {
                if (value != _searchBookName)
                {
                    _searchBookName = value;
                    RaisePropertyChanged("SearchBookName");
                }
            }
        }

        /// <summary>
        /// Bound to the progress indicator; only the two book-list callbacks change it.
        /// </summary>
        public Visibility IsProgressVisable
        {
            get { return _isProgressVisable; }
            set
            {
                if (value != _isProgressVisable)
                {
                    _isProgressVisable = value;
                    RaisePropertyChanged("IsProgressVisable");
                }
            }
        }

        /// <summary>
        /// Raises a change only when the value differs, so setting 0 twice notifies once.
        /// </summary>
        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                if (value != _totalCount)
                {
                    _totalCount = value;
                    RaisePropertyChanged("TotalCount");
                }
            }
        }

        public int CurPageIndex
        {
            get { return _curPageIndex; }
            set
            {
                if (value != _curPageIndex)
                {
                    _curPageIndex = value;
                    RaisePropertyChanged("CurPageIndex");
                }
            }
        }

        /// <summary>
        /// The getter never returns null, so callers can Clear or AddRange without a null check.
        /// </summary>
        public ObservableCollection<BookInfo> BookList
        {
            get { return _bookList ?? (_bookList = new ObservableCollection<BookInfo>()); }
            set
            {
                if (value != _bookList)
                {
                    _bookList = value;
                    RaisePropertyChanged("BookList");
                }
            }
        }

        /// <summary>
        /// 每页显示图书的数量
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                if (value != _pageSize)
                {
                    _pageSize = value;
                    RaisePropertyChanged("PageSize");
                }
            }
        }

        /// <summary>
        /// 课程绑定的BookId
        /// </summary>
        public string CourseBindBookId
        {
            // Recomputed on every read. The courseware's own bookId is preferred; when that is
            // empty, courseHour.bookId is used. Example: bookId "" with courseHour.bookId "B1"
            // gives "B1". With no courseware the result is null.
            get
            {
                var courseBindBookId = TeacherCenterBootstrapper.TeacherContext.CurrentCourseware;
                string bookid = null;
                if (courseBindBookId != null)
                {
                    if (string.IsNullOrEmpty(courseBindBookId.bookId))
                    {
                        if (courseBindBookId.courseHour != null)
                        {
                            bookid = courseBindBookId.courseHour.bookId;
                        }
                    }
                    else
                    {
                        bookid = courseBindBookId.bookId;
                    }
                }

                return bookid;
            }
        }

        /// <summary>
        /// 课程绑定的CatalogId (该值可能会为空)
        /// </summary>
        public string CourseBindCatalogId
        {
            get
            {
                // Reads catalogId straight from the current courseware; the result is null when
                // there is no courseware.
                var courseBindBookId = TeacherCenterBootstrapper.TeacherContext.CurrentCourseware;
                string catalogId = null;
                if (courseBindBookId != null)
                {
                    catalogId = courseBindBookId.catalogId;
                }
                return catalogId;
            }
        }

        /// <summary>
        /// 当前选中的图书
        /// </summary>
        public BookInfo CurSelectBook
        {
            // Stored through the base class's named-value storage rather than a backing field.
            get
            {
                return GetValue<BookInfo>("CurSelectBook");
            }
            set
            {
                SetValue("CurSelectBook", value);
                // Setting null leaves IsCourseBookLabel at its previous value.
                if (value != null)
                {
                    // The label is shown only when the selected book's bookId equals
                    // CourseBindBookId at the moment of selection.
                    IsCourseBookLabel = CourseBindBookId == value.bookId
                                            ? Visibility.Visible
                                            : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 课程绑定标签展示
        /// </summary>
        public Visibility IsCourseBookLabel
        {
            get { return _isCourseBookLabel; }
            set
            {
                if (value != _isCourseBookLabel)
                {
                    _isCourseBookLabel = value;
                    RaisePropertyChanged("IsCourseBookLabel");
                }
            }
        }

        /// <summary>
        /// 当前选中的图书章节
        /// </summary>
        public CatalogInfo CurCatalogInfo
        {
            // Set by UpdateBookCatalog when the requested catalogId is found; SwitchBookChapter
            // refuses to proceed while it is null.
            get { return _curCatalogInfo; }
            set
            {
                if (value != _curCatalogInfo)
                {
                    _curCatalogInfo = value;
                    RaisePropertyChanged("CurCatalogInfo");
                }
            }
        }

        /// <summary>
        /// 图书章节树
        /// </summary>
        public ObservableCollection<BookCatalogNode> CatalogList
        {
            // Lazily created, so the null checks on CatalogList elsewhere never fail.
            get { return _catalogList ?? (_catalogList = new ObservableCollection<BookCatalogNode>()); }
            set
            {
                if (value != _catalogList)
                {
                    _catalogList = value;
                    RaisePropertyChanged("CatalogList");
                }
            }
        }

        /// <summary>
        /// 是否允许取消
        /// </summary>
        public bool CancelEnable
        {
            // Derived in SetResourceInfo from the second Reserve flag; it is true when no flags
            // are supplied.
            get { return GetValue<bool>("CancelEnable"); }
            set { SetValue("CancelEnable", value); }
        }

        /// <summary>
        /// 查询条件更新的时候触发此事件，因此用作更新
        /// </summary>
        /// <returns></returns>
        public StudyFactorChangedArgs GetStudyFactorData()
        {
            // Builds filter lists from the current teacher's teaching records, adding each id only
            // once. Example: two classes in grade 7, one math and one physics, give one grade and
            // two subjects.
            var result = new StudyFactorChangedArgs();

            #region 学情分布

            // When this is null, nothing is added, including the share-range entry.
            var classInfos = TeacherCenterBootstrapper.TeacherContext.UserTeachingInfos;//获取当前老师的教学信息
            if (classInfos != null)
            {
                foreach (var classInfo in classInfos)
                {
                    if (!result.SectionsList.Contains(classInfo.paragraphId))
                    {
                        result.SectionsList.Add(classInfo.paragraphId);
                    }
                    if (!result.GradeList.Contains(classInfo.grade))
                    {
                        result.GradeList.Add(classInfo.grade);
                    }
                    if (!result.TermList.Contains(classInfo.term))
                    {
                        result.TermList.Add(classInfo.term);
                    }
                    if (!result.SubjectList.Contains(classInfo.subjectId))
                    {
                        result.SubjectList.Add(classInfo.subjectId);
                    }
                }

                //学情分布共享范围目前都是查询自己
                result.ShareRangeList.Add("2");
            }
            #endregion

            return result;
        }

        #endregion //IResourceViewModel 实现

        /// <summary>
        /// Fetches one page of books. With append false, the list is cleared inside the callback;
        /// with append true, results are added after the existing ones. All inputs are copied into
        /// locals first, so property changes made after this call do not alter the request.
        /// </summary>
        public void UpdateBookData(InvokeContext invoker, bool append)
        {
            // Paired with the SyncEnd calls in the callback; every exit of the callback ends the
            // invoker at least once.
            invoker.Begin();
            int pageSize = this.PageSize;
            int pageNo = this.CurPageIndex;
            string sectionId = this.Section;
            string subject = this.Subject;
            string gradeId = this.Grade;
            string terms = this.Term;
            string sharerange = this.Sharerange;
            string searchBookName = this.SearchBookName;

            string booklogo = BookConstValue.DefaultBookLogo;

            var currentCourseware = TeacherCenterBootstrapper.TeacherContext.CurrentCourseware;
            // Unlike CourseBindBookId, this uses only the courseware's own bookId, with no
            // courseHour fallback.
            var bindBookId = currentCourseware != null ? currentCourseware.bookId : null;

            var bindCatalogId = this.CourseBindCatalogId;

            // Pagination values are sent as strings; searchType is a fixed "1", and contentId
            // carries the bound id, which may be null.
            GetAllBookListReq requestParam = new GetAllBookListReq()
            {
                searchConditionList = new List<SearchCondition>(),
                pagination = new Pagination()
                {
                    numPerPage = pageSize.ToString(),
                    pageNo = Convert.ToString(pageNo)
                },
                sectionIds = sectionId,
                contentId = bindBookId,
                searchType = "1",
            };
            // Each non-empty filter becomes an In condition whose value is the comma-joined id
            // list from GetOptionValue.
            if (!string.IsNullOrEmpty(subject))
            {
                requestParam.searchConditionList.Add(new SearchCondition()
                {
                    key = EnumUtils.EnumToString(GetAllBookListReq.SearchKeyEnum.SubjectId),
                    value = subject,
                    @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.In)
                });
            }

            if (!string.IsNullOrEmpty(gradeId))
            {
                requestParam.searchConditionList.Add(new SearchCondition()
                {
                    key = EnumUtils.EnumToString(GetAllBookListReq.SearchKeyEnum.GradeId),
                    value = gradeId,
                    @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.In)
                });
            }

            if (!string.IsNullOrEmpty(terms))
            {
                requestParam.searchConditionList.Add(new SearchCondition()
                {
                    key = EnumUtils.EnumToString(GetAllBookListReq.SearchKeyEnum.TermId),
                    value = terms,
                    @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.In)
                });
            }

            if (!string.IsNullOrEmpty(sharerange))
            {
                // The "1" case filters by schoolNumber, using the logged-in user's account as the
                // value.
                if (sharerange == "1")//本校
                {
                    requestParam.searchConditionList.Add(new SearchCondition()
                    {
                        key = EnumUtils.EnumToString(GetAllBookListReq.SearchKeyEnum.schoolNumber),
                        @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal),
                        value = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.userAccount,
                    });
                }
                else//公开或者系统
                {
                    // Every other non-empty value adds this fixed data-scope condition, and
                    // isQueryBaseBook is then set only for exactly "2" or "9".
                    requestParam.searchConditionList.Add(new SearchCondition()
                    {
                        key = EnumUtils.EnumToString(GetAllBookListReq.SearchKeyEnum.dataScope),
                        @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal),
                        value = "9",
                    });

                    if (sharerange == "2")//公开
                    {
                        requestParam.isQueryBaseBook = "0";
                    }
                    else if (sharerange == "9")//官方
                    {
                        requestParam.isQueryBaseBook = "2";
                    }
                }
            }

            //设置图书名称搜索条件
            if (!string.IsNullOrEmpty(searchBookName))
            {
                // The null branch of the conditional cannot be taken here, because the surrounding
                // check already excludes null and empty.
                requestParam.searchConditionList.Add(new SearchCondition()
                {
                    key = EnumUtils.EnumToString(GetAllBookListReq.SearchKeyEnum.BookName),
                    @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.FuzzyMatch),
                    value = string.IsNullOrEmpty(searchBookName) ? null : searchBookName.Trim(),
                });
            }

            // The callback receives a success flag, the response object and an exception; all list
            // changes inside it go through DispatcherUtils so that the bound collections change on
            // the dispatcher.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetAllBookListReq, GetAllBookListRsp>().GetJsonData(requestParam, (b, o, arg3) =>
            {
                try
                {
                    lock (ObjLocked)
                    {
                        // The clear runs before the success check, so a failed non-append request
                        // still leaves the list empty with TotalCount 0.
                        if (!append)
                        {
                            DispatcherUtils.Invoke(() =>
                            {
                                BookList.Clear();
                                TotalCount = 0;
                            });
                        }
                        if (!b)
                        {
                            // A server-side error code ends the invoker with the platform message;
                            // a transport failure ends it with the exception, when one is given.
                            if (o != null && o.serverResult.resultCode != 0)
                            {
                                invoker.SyncEnd("GetBookList platform error ", new Exception("platform:" + o.serverResult.resultMessage));
                                return;
                            }

                            if (arg3 != null)
                            {
                                invoker.SyncEnd("GetBookList abort error ", arg3);
                            }
                            IsProgressVisable = Visibility.Hidden;
                            return;
                        }

                        // Books are collected in a local list and adjusted here, then added to
                        // BookList in one dispatcher call below.
                        var bookList = new ObservableCollection<BookInfo>();
                        if (o.bookList != null)
                        {
                            foreach (var book in o.bookList)
                            {
                                bookList.Add(book);
                            }

                            foreach (var book in bookList)
                            {
                                // The course label is matched on resourcesId here, whereas
                                // selection below matches on bookId.
                                if (!string.IsNullOrEmpty(bindBookId) && bindBookId == book.resourcesId)
                                {
                                    book.HasLabel = true;
                                }

                                // A book with no image name gets the default logo and skips the
                                // file lookup and download.
                                if (book.bookImage1 == null)
                                {
                                    book.bookImage2 = booklogo;
                                    continue;
                                }

                                // The download service is requested once per book inside the loop,
                                // and a completion handler is assigned to it for that book.
                                var downloadService = BusinessFactory.GetInstance().GetDownloadService();

                                string logoPath = string.Empty;
                                // In Local mode, the logo folder is scanned for the first file
                                // whose name without extension equals bookImage1; when no file
                                // matches, logoPath stays empty and File.Exists below is false.
                                if (TeacherCenterBootstrapper.TeacherContext.RunType == RunType.Local)
                                {
                                    foreach (var path in Directory.GetFiles(SystemConstValue.BookLogoPath)
                                        .Select(file => new { file, name = FileUtils.GetFileNameNoneExt(file) })
                                        .Where(a => a.name == book.bookImage1)
                                        .Select(a => a.file))
                                    {
                                        logoPath = path;
                                        break;
                                    }
                                }
                                else
                                {
                                    // Otherwise the path is bookId and versionNum run together,
                                    // plus bookImage1's extension, e.g. "B1" and "3" give a name
                                    // starting "B13".
                                    logoPath =
                                        SystemConstValue.BookLogoPath + "\\" + book.bookId + book.versionNum +
                                        StringUtils.GetExt(book.bookImage1);
                                }

                                if (File.Exists(logoPath))
                                {
                                    book.bookImage2 = logoPath;
                                }
                                else if (TeacherCenterBootstrapper.TeacherContext.RunType == RunType.Local)
                                {
                                    // In Local mode, a missing file falls back to the default logo
                                    // with no download.
                                    book.bookImage2 = booklogo;
                                }
                                else if (!string.IsNullOrEmpty(book.bookImage1))
                                {
                                    // The default logo is shown first; the completion handler
                                    // swaps in the downloaded file only if the download succeeds
                                    // and the file then exists at logoPath.
                                    string sourceFile = ServerUriService.GetServerUriByRelativePathOrFileId(book.bookImage1, null);
                                    book.bookImage2 = booklogo;
                                    downloadService.OnReturnComplete = (result, msg, obj) =>
                                    {
                                        if (result)
                                        {
                                            if (!string.IsNullOrEmpty(logoPath))
                                            {
                                                if (FileUtils.Exists(logoPath))
                                                    book.bookImage2 = logoPath;
                                            }
                                        }
                                        else
                                        {
                                            book.bookImage2 = booklogo;
                                            invoker.SyncEnd("GetBookList download image error ", new Exception(msg));
                                        }
                                    };
                                    downloadService.DownFile(sourceFile, logoPath, null, book.bookId,
                                        EnumUtils.EnumToString(SubContentTypeEnum.BookLogo_Mobile), "BookLogo_", false);
                                }
                            }
                            // A value that Convert.ToInt32 cannot parse throws and is reported
                            // through the catch block below.
                            TotalCount = Convert.ToInt32(o.totalNum);
                        }
                        else
                        {
                            TotalCount = 0;
                        }

                        // Appends to BookList, then selects the first new book whose bookId
                        // matches CourseBindBookId. If none matches, CurSelectBook keeps its
                        // earlier value, and UpdateBookCatalog loads that book's chapters.
                        DispatcherUtils.Invoke(() =>
                        {

                            BookList.AddRange(bookList);
                            if (bookList.Count > 0)
                            {
                                //select bookId == courseid.bookid
                                foreach (var book in bookList.Where(
                                    book => book.bookId == CourseBindBookId))
                                {
                                    CurSelectBook = book;
                                    break;
                                }
                                if (CurSelectBook != null)
                                {
                                    bookList.Remove(CurSelectBook);
                                    bookList.Insert(0, CurSelectBook);
                                }

                                // Passes the courseware's catalogId so the matching chapter is
                                // pre-selected once the tree arrives.
                                UpdateBookCatalog(bindCatalogId);
                            }
                        });
                        // Sent after the dispatcher call returns; image downloads started above
                        // can still finish later.
                        invoker.SyncEnd("SCCUESS");
                    }
                }
                catch (Exception e)
                {
                    invoker.SyncEnd("GetBookList error", e);
                }
            }, true);
        }

        /// <summary>
        /// 通过BookId定位书籍
        /// </summary>
        /// <param name="invoker"></param>
        public void LocateBookData(InvokeContext invoker)
        {
            // Locates the courseware's book by its contentId; with no id, this falls back to a
            // normal non-append UpdateBookData.
            var currentCourseware = TeacherCenterBootstrapper.TeacherContext.CurrentCourseware;
            var bindBookId = currentCourseware != null ? currentCourseware.contentId : null;

            var bindCatalogId = this.CourseBindCatalogId;

            if (string.IsNullOrEmpty(bindBookId))
            {
                UpdateBookData(invoker, false);
                return;
            }

            // Lists and selection are cleared synchronously before the request, so the callback
            // below only appends and does no clearing of its own.
            invoker.Begin();
            BookList.Clear();
            CatalogList.Clear();
            CurSelectBook = null;
            TotalCount = -1;

            int pageSize = this.PageSize;
            int pageNo = this.CurPageIndex;

            string booklogo = BookConstValue.DefaultBookLogo;

            // None of the study-factor filters or the search name are applied; only paging and the
            // bound id shape this request.
            GetAllBookListReq requestParam = new GetAllBookListReq()
            {
                searchConditionList = new List<SearchCondition>(),
                pagination = new Pagination()
                {
                    numPerPage = pageSize.ToString(),
                    pageNo = Convert.ToString(pageNo)
                },
                searchType = "1",
                contentId = bindBookId
            };

            // The null branch cannot be taken, because an empty bindBookId already returned above.
            requestParam.searchConditionList.Add(new SearchCondition()
            {
                key = EnumUtils.EnumToString(GetAllBookListReq.SearchKeyEnum.userAccount),
                @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.FuzzyMatch),
                value = string.IsNullOrEmpty(bindBookId) ? null : bindBookId.Trim(),
            });

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetAllBookListReq, GetAllBookListRsp>().GetJsonData(requestParam, (b, o, arg3) =>
            {
                try
                {
                    // This callback takes no lock, unlike the one in UpdateBookData.
                    if (!b)
                    {
                        if (o != null && o.serverResult.resultCode != 0)
                        {
                            invoker.SyncEnd("GetBookList platform error ", new Exception("platform:" + o.serverResult.resultMessage));
                            return;
                        }

                        if (arg3 != null)
                        {
                            invoker.SyncEnd("GetBookList abort error ", arg3);
                        }
                        IsProgressVisable = Visibility.Hidden;
                        return;
                    }

                    var bookList = new ObservableCollection<BookInfo>();
                    if (o.bookList != null)
                    {
                        foreach (var book in o.bookList)
                        {
                            bookList.Add(book);
                        }

                        foreach (var book in bookList)
                        {
                            if (!string.IsNullOrEmpty(bindBookId) && bindBookId == book.resourcesId)
                            {
                                book.HasLabel = true;
                            }

                            if (book.bookImage1 == null)
                            {
                                book.bookImage2 = booklogo;
                                continue;
                            }

                            var downloadService = BusinessFactory.GetInstance().GetDownloadService();

                            // The cached path is always bookId plus versionNum plus the image
                            // extension, whatever the run type.
                            string logoPath = SystemConstValue.BookLogoPath + "\\" + book.bookId + book.versionNum + StringUtils.GetExt(book.bookImage1);
                            if (File.Exists(logoPath))
                            {
                                book.bookImage2 = logoPath;
                                continue;
                            }

                            if (!string.IsNullOrEmpty(book.bookImage1))
                            {
                                book.bookImage2 = booklogo;
                                long fileSize = 0;
                                // Records the total size reported by progress events, so
                                // completion can compare it with the expected size.
                                downloadService.OnProcess += (percent, current, total) =>
                                {
                                    fileSize = total;
                                };
                                downloadService.OnReturnComplete = (result, msg, obj) =>
                                {
                                    if (result)
                                    {
                                        // The file is kept only if the reported total equals
                                        // bookImage1Size as a string. Example: total 20480 with
                                        // "20480" is kept; "20481", or no progress report at all
                                        // (size 0), deletes the file and leaves the default logo.
                                        if (fileSize != 0 && fileSize.ToString() == book.bookImage1Size)
                                        {
                                            book.bookImage2 = logoPath;
                                            return;
                                        }
                                        FileUtils.DeleteFile(logoPath);
                                        return;
                                    }
                                    book.bookImage2 = booklogo;
                                    invoker.SyncEnd("GetBookList download image error ", new Exception(msg));
                                };

                                // The source URL comes from GetServerEpubUri with the book id, not
                                // from the relative-path lookup used in UpdateBookData.
                                string fileServerUrl = ServerUriService.GetServerEpubUri(book.bookId, book.bookImage1);
                                downloadService.DownFile(fileServerUrl, logoPath, null, book.bookId,
                                    EnumUtils.EnumToString(SubContentTypeEnum.BookLogo_Mobile), "BookLogo_", false);
                            }
                        }
                        // Throws for an unparseable total, and the catch below reports it.
                        TotalCount = Convert.ToInt32(o.totalNum);
                    }
                    else
                    {
                        TotalCount = 0;
                    }

                    DispatcherUtils.Invoke(() =>
                    {

                        BookList.AddRange(bookList);
                        if (bookList.Count > 0)
                        {
                            //select bookId == courseid.bookid
                            foreach (var book in bookList.Where(
                                book => book.bookId == CourseBindBookId))
                            {
                                CurSelectBook = book;
                                break;
                            }

                            if (CurSelectBook != null)
                            {
                                bookList.Remove(CurSelectBook);
                                bookList.Insert(0, CurSelectBook);
                            }

                            UpdateBookCatalog(bindCatalogId);
                        }
                    });
                    invoker.SyncEnd("SCCUESS");
                }
                catch (Exception e)
                {
                    invoker.SyncEnd("GetBookList error", e);
                }
            }, true);
        }

        /// <summary>
        /// 刷新章节列表
        /// </summary>
        /// <param name="catalogId">章节id</param>
        public void UpdateBookCatalog(string catalogId = null)
        {
            // Does nothing without a selected book. Otherwise it clears the tree and chapter
            // selection at once and refills them when the catalog response arrives.
            BookInfo selBook = CurSelectBook;
            if (selBook != null)
            {
                if (CatalogList != null)
                {
                    CatalogList.Clear();
                }

                CurCatalogInfo = null;

                //获取章节信息
                GetBookCatalogListReq requestParam = new GetBookCatalogListReq();

                // A selected book with a null bookId leaves the tree empty and sends no request.
                if (selBook.bookId != null)
                {
                    requestParam.bookId = selBook.bookId;
                    BusinessLaunchCommonFactory.GetInstance()
                                               .GetJsonDataService<GetBookCatalogListReq, GetBookCatalogListRsp>()
                                               .GetJsonData(requestParam, (b, rootObject, args) =>
                                               {
                                                   // Failures here are only logged; the invoker is not
                                                   // involved, and the tree stays empty.
                                                   if (!b)
                                                   {
                                                       Log.Write(Log.LogType.Error, "GetBookCatalogList:发生异常!");
                                                       return;
                                                   }
                                                   if (rootObject.serverResult.resultCode != 0)
                                                   {
                                                       Log.Write(Log.LogType.Error,
                                                           string.Format("GetBookCatalogList:{0}!",
                                                               rootObject.serverResult.resultMessage));
                                                       return;
                                                   }
                                                   try
                                                   {
                                                       var nodes = new List<BookCatalogNode>();
                                                       BookCatalogNode curNode = null;
                                                       if (rootObject.bookCatalog.catalogList != null)
                                                       {
                                                           for (int i = 0; i < rootObject.bookCatalog.catalogList.Count; i++)
                                                           {
                                                               var node = new BookCatalogNode()
                                                               {
                                                                   CatalogNode = rootObject.bookCatalog.catalogList[i],
                                                                   IsLeaf = Visibility.Collapsed,
                                                               };
                                                               // Chapters whose parent is the book itself get an
                                                               // empty parent, so Bind treats them as roots.
                                                               // Example: in book "B1", a chapter with parent "B1"
                                                               // becomes a root, and a section with parent "C1" is
                                                               // placed under C1.
                                                               if (node.CatalogNode.parentCatalogId == selBook.bookId)
                                                               {
                                                                   node.CatalogNode.parentCatalogId = "";
                                                               }

                                                               // Remembers the node matching the requested
                                                               // catalogId; if none matches, CurCatalogInfo stays
                                                               // null.
                                                               if (node.CatalogNode.catalogId == catalogId)
                                                               {
                                                                   curNode = node;
                                                               }
                                                               nodes.Add(node);
                                                           }
                                                       }

                                                       // Building the tree and marking the selection happen
                                                       // together on the dispatcher, so the bound tree and
                                                       // CurCatalogInfo change in one step.
                                                       DispatcherUtils.Invoke(() =>
                                                       {
                                                           if (CatalogList != null)
                                                           {
                                                               CatalogList.AddRange(Bind(nodes));
                                                           }

                                                           if (curNode != null)
                                                           {
                                                               curNode.IsSelected = true;
                                                               CurCatalogInfo = curNode.CatalogNode;
                                                           }
                                                       });

                                                   }
                                                   catch (Exception e)
                                                   {
                                                       Log.Write(Log.LogType.Error, e.Message);
                                                   }
                                               }, true);
                }

            }
        }

        /// <summary>
        /// 绑定图书
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns></returns>
        private List<BookCatalogNode> Bind(List<BookCatalogNode> nodes)
        {
            // Converts the flat list into a tree in a single pass. Nodes with an empty parent id
            // become roots. Every other node is attached under the parent that FindDownward finds
            // in the whole flat list, so the server's order does not matter. A node whose parent
            // id matches nothing is left out of the result.
            var first = new List<BookCatalogNode>();

            for (int i = 0; i < nodes.Count; i++)
            {
                if (String.IsNullOrEmpty(nodes[i].CatalogNode.parentCatalogId))
                {
                    first.Add(nodes[i]);
                }
                else
                {
                    BookCatalogNode node = FindDownward(nodes, nodes[i].CatalogNode.parentCatalogId);
                    if (node != null)
                    {
                        nodes[i].Parent = node;
                        node.Nodes.Add(nodes[i]);
                        // IsLeaf starts Collapsed in UpdateBookCatalog and becomes Visible on any
                        // node that gains a child.
                        node.IsLeaf = Visibility.Visible;
                    }
                }
            }
            return first;
        }

        /// <summary>
        /// 查找图书章节属性
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private BookCatalogNode FindDownward(List<BookCatalogNode> nodes, string id)
        {
            if (nodes == null)
            {
                return null;
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].CatalogNode.catalogId == id)
                {
                    return nodes[i];
                }

                var node = FindDownward(nodes[i].Nodes, id);
                if (node != null)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// 进入图书
        /// </summary>
        /// <param name="invoker"></param>
        public void SwitchBookChapter(InvokeContext invoker)
        {
            // Opens the selected book at the selected chapter. A missing book or chapter ends the
            // invoker with a prompt instead of an error.
            try
            {
                BookInfo book = CurSelectBook;
                CatalogInfo bookChapter = CurCatalogInfo;
                invoker.Begin();

                if (book == null)
                {
                    invoker.SyncEnd(LanguageFactory.GetStringByKey("GlobalLanguage_PleaseSelectBook"));
                    return;
                }
                if (bookChapter == null)
                {
                    invoker.SyncEnd(Language.LanguageFactory.LanguageKeys.TeacherCenter_SelectChapter);
                    return;
                }

                ResourceMetaType resType = new ResourceMetaType();
                object[] resData = { book, bookChapter };
                // A user-defined flag of "1" takes priority over the epub type; books that are
                // neither user-defined nor the teaching epub type open as NormalBook, and every
                // case uses full show type.
                if (book.isUserDefinedBook == "1")
                {
                    resType.TypeHot = HotType.Wizard2Book;
                    resType.ShowType = ResourceShowType.Full;
                }
                else if (book.epubType == EnumUtils.EnumToString(EpubTypeEnum.epubTeach))
                {
                    resType.TypeHot = HotType.NewWizardBook;
                    resType.ShowType = ResourceShowType.Full;
                }
                else
                {
                    resType.TypeHot = HotType.NormalBook;
                    resType.ShowType = ResourceShowType.Full;
                }

                // Runs in this order: teaching marks are saved, the close-book message is
                // broadcast, and then the new book is loaded with the book and chapter passed in
                // that order.
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LayerManagerService.TrySaveTeachMark();
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                    TeachCenterBookMsg.MSG_CLOSEBOOK);
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(
                        resType,
                        resData,
                        ResourceJoint.幕布覆盖,
                        ResourceLevel.Second);

                invoker.SyncEnd("SCCUESS");
            }
            catch (Exception ex)
            {
                invoker.SyncEnd(Language.LanguageFactory.LanguageKeys.TeacherCenter_FailSwitchBook, ex, "NewCourse");
            }
        }

        /// <summary>
        /// Does nothing before SetResourceInfo has run. It always closes the resource, but
        /// broadcasts the return-to-desk message only when bSwitchBack is true and Reserve holds at
        /// least two flags with the first true. Example: {true,false} sends it; {false,true} does
        /// not. A Reserve that is not a bool array makes the cast throw.
        /// </summary>
        internal void CloseView(bool bSwitchBack = false)
        {
            if (_currResourceInfo == null)
            {
                return;
            }
            _currResourceInfo.Close();
            if (!bSwitchBack)
            {
                return;
            }
            if (_currResourceInfo.AddInfo == null ||
                _currResourceInfo.AddInfo.Reserve == null)
            {
                return;
            }
            bool[] reserv = (bool[])_currResourceInfo.AddInfo.Reserve;
            if (reserv == null ||
                reserv.Count() < 2 ||
                reserv[0] == false)
            {
                return;
            }
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_TRYRETURNDESK);
        }

        /// <summary>
        /// 消息处理
        /// </summary>
        /// <param name="message"></param>
        /// <param name="mainWindow"></param>
        internal void ShowMessageBox(string message, Window mainWindow)
        {
            // A null or empty message shows no box; any other message is shown with a single OK
            // button and the prompt title.
            if (!string.IsNullOrEmpty(message))
            {
                MsgBoxService.ShowMsg(message, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
        }

        /// <summary>
        /// 错误记录
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="describe"></param>
        /// <param name="interfaceName"></param>
        internal void WriteErrorLog(Exception exception, string describe = "", string interfaceName = "")
        {
            // A null exception writes nothing; otherwise only its message is logged, together with
            // the description and interface name.
            if (exception == null)
            {
                return;
            }
            Log.Write(Log.LogType.Error, exception.Message, describe, interfaceName);
        }

        #region IResourceViewModel 实现

        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // The title is set from the current language (Chinese for zh_CN, English otherwise)
            // before the resource is stored.
            resourceInfo.Title = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.zh_CN ? "切换教材" : "Textbook";
            _currResourceInfo = resourceInfo;
            if (_currResourceInfo == null ||
                _currResourceInfo.AddInfo == null ||
                _currResourceInfo.AddInfo.Reserve == null)
            {
                CancelEnable = true;
                return;
            }
            bool[] reserv = (bool[])_currResourceInfo.AddInfo.Reserve;
            if (reserv == null ||
                reserv.Count() < 2)
            {
                CancelEnable = true;
                return;
            }
            // Cancel is allowed unless the second Reserve flag is true. Example: {true,true}
            // disables cancel, and the first flag also makes CloseView broadcast when switching
            // back. A missing or short Reserve leaves cancel enabled.
            CancelEnable = !reserv[1];
        }

        public bool IsNeedDownload()
        {
            // This view model always reports that no download is needed.
            return false;
        }

        #endregion //IResourceViewModel 实现

    }
}
