/*
 * Loads a paged list of user-defined books from a JSON service, using filters that a QueryOptions
 * delegate supplies and the isAll, isUsed and isMy flags, and fills CustomizeBookList. It links
 * each book's chapter tree through parent references and swaps covers for locally cached or
 * downloaded images. The add, delete and move commands edit a chapter list in place, resend the
 * whole book with editUserDefinedBook, and reassign CustomizeBookList to refresh bindings.
 * Confirming a choice takes one of two paths, picked by IsIntelligenceTestSelecteBook: it either
 * records the selected IDs as recent books or creates an intelligence test from the first selected
 * book and broadcasts the result. The constructor must run first, because it creates the selection
 * lists, the commands, the paging defaults and the ordered CourseProperties that the rest of the
 * class reads.
 */
#define Code
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventArgs.CommonUIControl;
using AddinService.Interface.BusinessFramework;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.Core.Model;
using RalmeNix.Courseware.Language;
using RalmeNix.Courseware.Service;
using RalmeNix.Courseware.View;
using RalmeNix.CommonUIControl.BookCatalog;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Book.DeleteUserDefinedBook;
using RalmeNix.JsonModel.Book.EditUserDefinedBook;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.Dimension.GetSubjectList;
using RalmeNix.JsonModel.IntelligenceLearnTest.NewIntelligenceBook;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Book.SelectBookList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using Log = MelroRex.LaunchUtils.Log;
using LanguageFactory = RalmeNix.Courseware.Language.LanguageFactory;
using System.IO;
using RalmeNix.CustomControls.Controls;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using ILearnToPracticeServiceFactory = AddinService.Interface.LearnToPractice.ILearnToPracticeServiceFactory;
using RalmeNix.Courseware.Language;



namespace RalmeNix.Courseware.ViewModel
{
    /// <summary>
    /// 自编教材viewmodel
    /// </summary>
    public class AddCustomizeBookViewModel : ViewModelBase
    {
        /// <summary>
        /// Because this lock is static, it serializes the body of every UpdateBookData callback
        /// across all instances. One page's clear-and-append therefore cannot interleave with
        /// another page's.
        /// </summary>
        private static readonly object ObjLocked = new object();
        #region 新增
        /// <summary>
        /// These are created in the constructor, and each one forwards its command parameter, a
        /// CatalogInfo or for OnDelBookCommand a BookInfo, to the matching private Execute method.
        /// </summary>
        public ICommand OnUpCataCommand { get; set; }
        public ICommand OnDownCataCommand { get; set; }
        public ICommand OnDelCataCommand { get; set; }
        public ICommand OnDelBookCommand { get; set; }
        public ICommand OnAddCataCommand { get; set; }
        public ICommand OnAddSubCataCommand { get; set; }

        /// <summary>
        /// 是否智能学练测自编教材
        /// </summary>
        public bool IsIntelligenceTestSelecteBook
        {
            // This is set once by the constructor. It decides whether recent books are preselected
            // into CurSelectBookList and which branch ChooseTeachBook runs.
            get { return GetValue<bool>("IsIntelligenceTestSelecteBook"); }
            set { SetValue("IsIntelligenceTestSelecteBook", value); }
        }

        private ObservableCollection<BookInfo> _customizeBookList;
        /// <summary>
        /// 自编教材数据集
        /// </summary>
        public ObservableCollection<BookInfo> CustomizeBookList
        {
            // Reading lazily creates the collection, so callers never see null here even after the
            // setter was given null. The catalog commands rely on this when they set the property
            // to null and back to raise two change notifications.
            get { return _customizeBookList ?? (_customizeBookList = new ObservableCollection<BookInfo>()); }
            set
            {
                _customizeBookList = value;
                RaisePropertyChanged("CustomizeBookList");
            }
        }

        private ObservableCollection<BookNode> _catalogList = null;
        /// <summary>
        /// 目录集合
        /// </summary>
        public ObservableCollection<BookNode> CatalogList
        {
            get { return _catalogList ?? (_catalogList = new ObservableCollection<BookNode>()); }
            set
            {
                _catalogList = value;
                RaisePropertyChanged("CatalogList");
            }
        }
        public LanguageType LanguageType //当前语言
        {
            get { return GetValue<LanguageType>("LanguageType"); }
            set { SetValue("LanguageType", value); }
        }

        private ObservableCollection<PropertyInfoModel> _courseProperties;

        /// <summary>
        /// 习题分类属性
        /// </summary>
        public ObservableCollection<PropertyInfoModel> CourseProperties
        {
            // There is no lazy creation here. The constructor assigns an empty collection before
            // GenerateItemSourceByUser fills the backing field by ref, and the setter ignores
            // assignment of the same reference.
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
        /// Every filter getter below invokes this delegate again, so each read takes a fresh
        /// snapshot of the filter UI. If no delegate is set, all the filters read as null.
        /// </summary>
        public Func<StudyFactorChangedArgs> QueryOptions { get; set; }

        /// <summary>
        /// The constructor overwrites the fresh instance with currentSearchCondition, so this holds
        /// null whenever the caller passed none.
        /// </summary>
        public StudyFactorChangedArgs defaultStudyArgs;

        #region 条件筛选 组件



        /// <summary>
        /// Joins the non-null entries with commas, so ["1", null, "3"] gives "1,3". A null or empty
        /// list gives null, and a list holding only nulls gives an empty string, which the
        /// IsNullOrEmpty checks in UpdateBookData treat the same as null.
        /// </summary>
        private string GetOptionValue(List<string> values)
        {
            if (values == null) return null;
            if (values.Count <= 0) return null;
            string strVal = "";
            foreach (string strV in values)
            {
                if (null == strV) continue;
                strVal += strV + ",";
            }
            // Drops the trailing comma that the loop leaves after the last value.
            if (strVal.Length > 0) strVal = strVal.Remove(strVal.Length - 1);
            return strVal;
        }
        /// <summary>
        /// Any selection of more than one value reaches UpdateBookData as a single comma-joined
        /// string, which changes how the share-range branches match it.
        /// </summary>
        public string Sharerange
        {
            get
            {
                if (QueryOptions == null) return null;
                return GetOptionValue(QueryOptions().ShareRangeList);
            }
        }
        /// <summary>
        /// This returns exactly the same joined ShareRangeList value as Sharerange.
        /// </summary>
        public string SharerangeName
        {
            get
            {
                if (QueryOptions == null) return null;
                return GetOptionValue(QueryOptions().ShareRangeList);
            }
        }
        public string Section
        {
            get
            {
                if (QueryOptions == null) return null;
                return GetOptionValue(QueryOptions().SectionsList);
            }
        }
        public string Subject
        {
            get
            {
                if (QueryOptions == null) return null;
                return GetOptionValue(QueryOptions().SubjectList);
            }
        }
        public string Grade
        {
            get
            {
                if (QueryOptions == null) return null;
                return GetOptionValue(QueryOptions().GradeList);
            }
        }
        public string Term
        {
            get
            {
                if (QueryOptions == null) return null;
                return GetOptionValue(QueryOptions().TermList);
            }
        }
        /// <summary>
        /// In UpdateBookData, isMy takes precedence. When it is false and isAll is also false,
        /// isUsed chooses between the IsRecent = 1 and IsRecent = 0 conditions. The constructor
        /// sets isAll to true.
        /// </summary>
        public bool isAll
        {
            get { return GetValue<bool>("isAll"); }
            set { SetValue("isAll", value); }
        }
        public bool isUsed
        {
            get { return GetValue<bool>("isUsed"); }
            set { SetValue("isUsed", value); }
        }
        public bool isMy
        {
            get { return GetValue<bool>("isMy"); }
            set { SetValue("isMy", value); }
        }
        public bool IsPrepareEnvironment
        {
            get { return ContextService.AddInDataCtx.Environment == ResourceEnvironment.预习; }
        }
        /// <summary>
        /// 资源中心加载动画图标的显示与隐藏
        /// </summary>
        public Visibility IsProgressVisable
        {
            get { return GetValue<Visibility>("IsProgressVisable"); }
            set { SetValue("IsProgressVisable", value); }
        }
        /// <summary>
        /// 总资源数
        /// </summary>
        public int TotalCount
        {
            // The constructor starts this at -1. A non-append reload resets it to 0, and a
            // successful load sets it to the server's totalNum rather than to the number of books
            // kept after status filtering.
            get { return GetValue<int>("TotalCount"); }
            set { SetValue("TotalCount", value); }
        }
        /// <summary>
        /// 总页数
        /// </summary>
        public int PageNumber
        {
            get { return GetValue<int>("PageNumber"); }
            set { SetValue("PageNumber", value); }
        }
        /// <summary>
        /// 当前页码
        /// </summary>
        public int CurPageIndex
        {
            // This is sent as pagination.pageNo, and PageSize is sent as numPerPage. The
            // constructor defaults are page 1 with 12 books per page.
            get { return GetValue<int>("CurPageIndex"); }
            set { SetValue("CurPageIndex", value); }
        }
        /// <summary>
        /// 当前页面中可显示的资源
        /// </summary>
        public int PageSize
        {
            get { return GetValue<int>("PageSize"); }
            set { SetValue("PageSize", value); }
        }
        /// <summary>
        /// 非智能学练测  当前选择的教材ID
        /// </summary>
        public ObservableCollection<string> CurSelectBookList
        {
            // ChooseTeachBook sends every ID in this list when recording recent books. In
            // intelligence mode it uses only the first ID.
            get { return GetValue<ObservableCollection<string>>("CurSelectBookList"); }
            set { SetValue("CurSelectBookList", value); }
        }
        /// <summary>
        /// 已选择的教材Id的集合
        /// </summary>
        public ObservableCollection<string> SelectBookList
        {
            // ExecuteDeleteBook refuses to delete any book whose ID appears here. The constructor
            // fills it from the recent user-defined books in both modes.
            get { return GetValue<ObservableCollection<string>>("SelectBookList"); }
            set { SetValue("SelectBookList", value); }
        }

        /// <summary>
        /// 资源中心 默认logo
        /// </summary>
        public string DefaultLogo
        {
            // This is used as the cover when a book has no image, and shown temporarily while a
            // cover download is in progress.
            get { return GetValue<string>("DefaultLogo"); }
            set { SetValue("DefaultLogo", value); }
        }
        /// <summary>
        /// 资源详情
        /// </summary>
        public ResourceInfo ResourceInfo
        {
            get { return GetValue<ResourceInfo>("ResourceInfo"); }
            set { SetValue("ResourceInfo", value); }
        }
        #endregion



        #endregion

        #region 方法
        /// <summary>
        /// 从自编目录集合中查找目录
        /// </summary>
        /// <param name="nodes">要查找的节点</param>
        /// <param name="id">目录id</param>
        private BookNode FindDownward(List<BookNode> nodes, string id)
        {
            if (nodes == null)
            {
                return null;
            }
            // The search is depth-first and pre-order, so the first node carrying the id wins: a
            // match at this level is checked before the node's descendants, and earlier siblings
            // are checked before later ones.
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].CatalogNode.catalogId == id)
                {
                    return nodes[i];
                }
                if (FindDownward(nodes[i].Nodes, id) != null)
                {
                    return FindDownward(nodes[i].Nodes, id);
                }
            }
            return null;
        }
        /// <summary>
        /// 将自编目录和书本绑定
        /// </summary>
        /// <param name="nodes">自编目录集合</param>
        private List<BookNode> Bind(List<BookNode> nodes)
        {
            // Each node with an empty parentCatalogId becomes a root and is labelled with the
            // localized book name. Every other node is attached to the node whose catalogId equals
            // its parent id.
            List<BookNode> rootCatalog = new List<BookNode>();
            for (int i = 0; i < nodes.Count; i++)
            {
                if (string.IsNullOrEmpty(nodes[i].CatalogNode.parentCatalogId))
                {
                    rootCatalog.Add(nodes[i]);
                    rootCatalog[rootCatalog.Count - 1].BookName = LanguageFactory.LanguageKeys.CourseWare_SelfMadeBook;
                }
                else
                {
                    // The search starts from the full flat list, so a parent that appears later in
                    // the input is still found. A node whose parent id matches nothing is left out
                    // of the returned tree.
                    BookNode temChapter = FindDownward(nodes, nodes[i].CatalogNode.parentCatalogId);
                    if (temChapter != null)
                    {
                        nodes[i].Parent = temChapter;
                        temChapter.Nodes.Add(nodes[i]);
                        temChapter.IsLeaf = System.Windows.Visibility.Visible;
                    }
                }
            }
            // Only roots are returned. Their descendants are reachable through Nodes, and each
            // attached child's Parent points back up.
            return rootCatalog;
        }

        /// <summary>
        /// 设置属性异学段
        /// </summary>
        internal void SetPrepareDefault()
        {
            //学段默认值
            string schoolSection = string.Empty;
            // GetProperty writes the section value already present in CourseProperties, if any,
            // into schoolSection through the ref argument.
            ResourcePropertyControl.GetProperty(CourseProperties, CommonUIControl.PropertyControl.PropertyFactorEnum.SectionFactor, ref schoolSection);
            if (string.IsNullOrEmpty(schoolSection))
            {
                // With no section chosen, the first SCHOOL_SECTION dictionary entry whose
                // parentDictId is "0" becomes the checked default. Indexing dicts[0] throws if the
                // dictionary has no such entry.
                List<DictInfo> dicts = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => (o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null && o.parentDictId == "0")).ToList();
                PropertyInfoModel m = new PropertyInfoModel { PropertyFactor = CommonUIControl.PropertyControl.PropertyFactorEnum.SectionFactor, DictId = dicts[0].dictId, DictValue = dicts[0].dictValue, DictName = dicts[0].dictName, IsChecked = true };
                CourseProperties.Add(m);
                schoolSection = m.DictValue;
            }
            else
            {
                // schoolSection is normalized to the dictionary value, because that is what the
                // subject lookup compares against sectionId.
                PropertyInfoModel m = ResourcePropertyControl.GetPropertyInfoModel(schoolSection, CommonUIControl.PropertyControl.PropertyFactorEnum.SectionFactor);
                schoolSection = m.DictValue;
            }

            //学科默认值
            string subject = string.Empty;
            // A subject default is added only when none exists yet. It is taken from the section
            // that matches schoolSection.
            ResourcePropertyControl.GetProperty(CourseProperties, CommonUIControl.PropertyControl.PropertyFactorEnum.SubjectFactor, ref subject);
            if (string.IsNullOrEmpty(subject))
            {
                List<Section> sections = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllSectionSubject().ToList();
                PropertyInfoModel m = null;
                foreach (Section section in sections)
                {
                    if (section == null)
                        continue;
                    // The loop does not break, so if several sections share the id, the first
                    // subject of the last matching section is used. Indexing subjectList[0] throws
                    // for a matching section with no subjects.
                    if (section.sectionId != schoolSection)
                    {
                        continue;
                    }
                    m = new PropertyInfoModel
                    {
                        DictId = section.subjectList[0].subjectId,
                        DictValue = section.subjectList[0].subjectId,
                        DictName = section.subjectList[0].subjectName,
                        PropertyFactor = CommonUIControl.PropertyControl.PropertyFactorEnum.SubjectFactor,
                        IsChecked = true
                    };

                }

                // When no section matches, the method returns before reordering. The constructor's
                // own SwapProperties call still sorts the list in that case.
                if (m == null) return;
                CourseProperties.Add(m);
            }
            // This reorders the list after any default was appended to its end.
            SwapProperties();
        }

        /// <summary>
        /// 调整属性控件出现顺序
        /// </summary>
        private void SwapProperties()
        {
            // Lists with fewer than four entries are left untouched, because positions 1 to 3 must
            // all exist to be filled.
            if (CourseProperties.Count < 4)
                return;
            // These are the target positions: index 1 holds the section, index 2 the grade and
            // index 3 the subject, while index 0 keeps whatever it had.
            Dictionary<int, CommonUIControl.PropertyControl.PropertyFactorEnum> dicPropertyFactor = new Dictionary<int, CommonUIControl.PropertyControl.PropertyFactorEnum>
                {
                    {1, CommonUIControl.PropertyControl.PropertyFactorEnum.SectionFactor},
                    {2, CommonUIControl.PropertyControl.PropertyFactorEnum.GradeFactor},
                    {3, CommonUIControl.PropertyControl.PropertyFactorEnum.SubjectFactor}
                };

            // For each target position, the first item at or after that position with the wanted
            // factor is swapped into place. Example: [X, Subject, Section, Grade] becomes [X,
            // Section, Subject, Grade] after key 1, then [X, Section, Grade, Subject] after key 2,
            // and key 3 then already matches.
            foreach (var kvPropertyFactor in dicPropertyFactor)
            {
                for (int i = 0; i < CourseProperties.Count; i++)
                {
                    bool isSwaped = false;
                    if (i == kvPropertyFactor.Key && CourseProperties[i].PropertyFactor != kvPropertyFactor.Value)
                    {
                        // The search starts at i, not 0, so items already placed at lower
                        // positions are never pulled back out.
                        for (int j = i; j < CourseProperties.Count; j++)
                        {
                            PropertyInfoModel cur = CourseProperties[j];
                            if (cur.PropertyFactor != kvPropertyFactor.Value)
                                continue;
                            PropertyInfoModel pre = CourseProperties[i];
                            CourseProperties[i] = cur;
                            CourseProperties[j] = pre;
                            isSwaped = true;
                            break;
                        }
                    }
                    if (!isSwaped)
                    {
                        continue;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// 获取筛选信息
        /// </summary>
        public StudyFactorChangedArgs GetStudyFactorData(bool bShareAreaSel)
        {
            // This builds filter defaults from the user's teaching assignments, adding each
            // section, grade, term and subject only once.
            StudyFactorChangedArgs score = new StudyFactorChangedArgs();
            // When UserTeachingInfos is null, every list stays empty, including the share range.
            if (ContextService.AddInDataCtx.UserTeachingInfos != null)
            {
                foreach (UserInitInfo info in ContextService.AddInDataCtx.UserTeachingInfos)
                {
                    if (!score.SectionsList.Contains(info.paragraphId))
                    {
                        score.SectionsList.Add(info.paragraphId);
                    }
                    if (!score.GradeList.Contains(info.grade))
                    {
                        score.GradeList.Add(info.grade);
                    }
                    if (!score.TermList.Contains(info.term))
                    {
                        score.TermList.Add(info.term);
                    }
                    if (!score.SubjectList.Contains(info.subjectId))
                    {
                        score.SubjectList.Add(info.subjectId);
                    }
                }
                // The share range is a single code, "9" when bShareAreaSel is false and "2" when
                // it is true. UpdateBookData then maps that code onto the Sharerange condition and
                // isQueryBaseBook.
                if (!bShareAreaSel)
                    score.ShareRangeList.Add("9");
                else
                    score.ShareRangeList.Add("2");
            }
            return score;
        }
        /// <summary>
        /// 目录列表显示
        /// </summary>
        public void ChooseTeachBook(InvokeContext invoker)
        {
            // Begin is paired with a SyncEnd on each path that reports back. In the
            // non-intelligence path, SyncEnd is called later from ModifyLastTeachmaterial's
            // asynchronous callback.
            invoker.Begin();
            if (!IsIntelligenceTestSelecteBook)
            {
                try
                {
                    // An empty selection ends immediately with a prompt, and no request is sent.
                    if (CurSelectBookList.Count <= 0)
                    {
                        invoker.SyncEnd(LanguageFactory.LanguageKeys.CourseWare_SelectTeachPlanFirst, item3: GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    }
                    else
                        ModifyLastTeachmaterial(invoker);//更新最近教材
                }
                catch (Exception ex)
                {
                    invoker.SyncEnd(LanguageFactory.LanguageKeys.CourseWare_SwitchTextBookFailed, ex, "ChooseTeachPlan");
                }
            }
            else
            {
                try
                {
                    if (CurSelectBookList.Count <= 0)
                    {
                        invoker.SyncEnd(LanguageFactory.LanguageKeys.CourseWare_SelectTeachPlanFirst, item3: GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    }
                    else
                    {
                        // Only the first selected ID is used. If that book is not in the currently
                        // loaded CustomizeBookList, book is null when it is passed to
                        // CreateIntelligence.
                        BookInfo book = CustomizeBookList.FirstOrDefault(b => !string.IsNullOrEmpty(b.bookId) && b.bookId == CurSelectBookList[0]);

                        // The learn-to-practice service is found through the core factory at call
                        // time, so nothing happens if no such factory is registered.
                        var serviceFactory = CoreFactory.GetInstance().GetServiceFactory<ILearnToPracticeServiceFactory>();
                        if (serviceFactory == null) return;
                        var service = serviceFactory.GetLearnToPracticeService();
                        string result;
                        NewIntelligenceBookResp bookCatalog;

                        // The result counts as success only when the call returns true and the
                        // response carries both a catalog and a non-empty themeId. Otherwise the
                        // service's result text is shown with the failure prompt.
                        if (service.CreateIntelligence(book, "1",out bookCatalog,out result))
                        {
                            if (bookCatalog == null || bookCatalog.bookCatalog == null || string.IsNullOrEmpty(bookCatalog.themeId))
                            {
                                invoker.SyncEnd("创建智能学练测失败:" + result, item3: GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                                return;
                            }

                            var obj = bookCatalog.bookCatalog;
                            // The theme ID is copied onto the catalog object because only that
                            // object is broadcast to listeners.
                            obj.IntelligenceThemeId = bookCatalog.themeId;

                            // The invoker is ended before the broadcast, so the caller's
                            // completion handling runs before listeners receive the selected
                            // catalog.
                            invoker.SyncEnd("SCCUESS");
                            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(IntelligenceLearnTestMsg.MSG_LEARNTEST_SELECTEDCUSTOMBOOK, obj);
                        }
                        else
                        {
                            invoker.SyncEnd("创建智能学练测失败:" + result, item3: GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        }

                    }
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex.StackTrace, "", "");
                    invoker.SyncEnd(LanguageFactory.LanguageKeys.CourseWare_SwitchTextBookFailed, ex, "ChooseTeachPlan");
                }
            }

        }
        /// <summary>
        /// 修改最近更改数据
        /// </summary>
        private void ModifyLastTeachmaterial(InvokeContext invoker)
        {

            // The request carries every selected book ID, the current user's account and type "1",
            // and completes asynchronously through the callback below.
            SelectBookListReq req = new SelectBookListReq();
            req.bookIdList = new List<string>();
            req.userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            req.type = "1";

            IService<SelectBookListReq, SelectBookListRsp> book = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SelectBookListReq, SelectBookListRsp>();
            for (int i = 0; i < CurSelectBookList.Count; i++)
                req.bookIdList.Add(CurSelectBookList[i]);

            book.GetJsonData(req, (b, o, ex) =>
            {

                try
                {
                    if (b == false)
                    {
                        // A non-zero server code is reported with the server's message and takes
                        // precedence over any transport exception, which is reported only when no
                        // server error was returned.
                        if (o != null && o.serverResult.resultCode != 0)
                        {
                            invoker.SyncEnd(LanguageFactory.LanguageKeys.CourseWare_SwitchTextBookFailed, new Exception("platform:" + o.serverResult.resultMessage), "SelectBookList error");
                            return;
                        }
                        if (ex != null)
                            invoker.SyncEnd(LanguageFactory.LanguageKeys.CourseWare_SwitchTextBookFailed, ex, "SelectBookListReq error");
                        return;
                    }
                    // After a successful update, a usage record of type 选择教材 is submitted. Any
                    // exception from building or submitting it is caught below and reported as
                    // "GetJsonData error".
                    var service = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();

                    //最近和我的处理
                    var req1 = service.GetReq(RecordCommonType.选择教材);
                    // This overwrites actionType on the first record only, so the request from
                    // GetReq must hold at least one entry.
                    req1.useRecordList[0].actionType = "3";
                    service.SubmitRecordCommon(RecordCommonType.选择教材, req1);

                    // The server response is handed back as item1 so the caller can use the
                    // returned book list.
                    invoker.SyncEnd("SCCUESS", item1: o);
                }
                catch (Exception e)
                {
                    invoker.SyncEnd("GetJsonData error", e);
                }
            });
        }

        /// <summary>
        /// 获取资源集合
        /// </summary>
        /// <param name="append">是否补充到集合。为true，则是直接补充到集合末端，false则清空后重新添加；
        /// **补充的情况指：获取资源时PageNo>1；
        /// **重新获取的情况指：获取资源时PageNo==1</param>
        public void UpdateBookData(InvokeContext invoker, bool append)
        {
            // All filter and paging values are read once here, before the request is built. A
            // filter that changes while the request is in flight does not alter this request.
            invoker.Begin();

            int pagesize = PageSize;
            int pageno = CurPageIndex;
            string sectionid = Section;
            string subjectid = Subject;
            string gradeid = Grade;
            string termid = Term;

            var sharerange = Sharerange;
            string defaultLogo = DefaultLogo;
            #region 封装请求查询参数

            GetAllBookListReq req = new GetAllBookListReq();
            req.searchConditionList = new List<SearchCondition>();
            // Both paging values are sent as strings. With the constructor defaults this gives
            // numPerPage "12" and pageNo "1".
            req.pagination = new Pagination { numPerPage = pagesize.ToString(), pageNo = System.Convert.ToString(pageno) };

            // The comma-joined section string is sent as a field of its own rather than as a
            // search condition.
            req.sectionIds = sectionid;

            //搜索类型为自编目录
            req.searchType = "1";
            // The search is limited to user-defined books, and the status condition below limits
            // it to status "1".
            req.IsUserDefined = "1";

            //状态正常
            req.searchConditionList.Add(new SearchCondition { key = GetAllBookListReq.SearchKeyEnum.Status.EnumToString(), value = "1", @operator = SearchCondition.OperatorEnum.Equal.EnumToString() });

            // Subject, grade and term are fuzzy-matched against their comma-joined values, and
            // each is left out when empty. For example, grades "7,8" are sent as one fuzzy value
            // "7,8".
            if (!string.IsNullOrEmpty(subjectid)) req.searchConditionList.Add(new SearchCondition { key = GetAllBookListReq.SearchKeyEnum.SubjectId.EnumToString(), value = subjectid, @operator = SearchCondition.OperatorEnum.FuzzyMatch.EnumToString() });
            if (!string.IsNullOrEmpty(gradeid)) req.searchConditionList.Add(new SearchCondition { key = GetAllBookListReq.SearchKeyEnum.GradeId.EnumToString(), value = gradeid, @operator = SearchCondition.OperatorEnum.FuzzyMatch.EnumToString() });
            if (!string.IsNullOrEmpty(termid)) req.searchConditionList.Add(new SearchCondition { key = GetAllBookListReq.SearchKeyEnum.TermId.EnumToString(), value = termid, @operator = SearchCondition.OperatorEnum.FuzzyMatch.EnumToString() });
            //我自编的：myUserId,模糊查询。  最近使用：isRecnet==1
            if (isMy) req.myUserId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;

            //最近使用
            else if (!isAll)
            {
                // This is reached only when isMy is false and isAll is false. Recent and
                // non-recent books are then mutually exclusive filters, and isAll true adds
                // neither.
                if (isUsed)
                    req.searchConditionList.Add(new SearchCondition { key = GetAllBookListReq.SearchKeyEnum.IsRecent.EnumToString(), value = "1", @operator = SearchCondition.OperatorEnum.Equal.EnumToString() });
                else
                    req.searchConditionList.Add(new SearchCondition { key = GetAllBookListReq.SearchKeyEnum.IsRecent.EnumToString(), value = "0", @operator = SearchCondition.OperatorEnum.Equal.EnumToString() });
            }

            #region 查询范围

            // The share-range value is matched as a whole string. "1" filters on the creator being
            // the current user, "all" adds no condition, and any other value, including a joined
            // one such as "2,9", adds the Sharerange = "9" condition.
            if (!string.IsNullOrEmpty(sharerange))
            {
                //查我共享的自编教材
                if (sharerange == "1")
                {
                    // The creator filter compares against the same account that isMy sends as
                    // myUserId.
                    req.searchConditionList.Add(new SearchCondition { key = GetAllBookListReq.SearchKeyEnum.CreateUser.EnumToString(), @operator = SearchCondition.OperatorEnum.Equal.EnumToString(), value = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount });
                }
                else if (sharerange != "all")
                {
                    // The Sharerange condition is always "9" here, whatever the incoming code. "2"
                    // and "9" differ only in isQueryBaseBook, and a joined value such as "2,9"
                    // gets this condition with isQueryBaseBook left unset.
                    req.searchConditionList.Add(new SearchCondition { key = GetAllBookListReq.SearchKeyEnum.Sharerange.EnumToString(), @operator = SearchCondition.OperatorEnum.Equal.EnumToString(), value = "9" });

                    if (sharerange == "2")
                    {//2：学校共享，9未公共资源，4是协同共享
                        req.isQueryBaseBook = "0";//isQueryBaseBook：为1代表查询学校共享包；为2代表查询基础包; 为0代表查询全部
                    }
                    else if (sharerange == "9")//资源库加载时，学校共享和协同共享的教材都需要加载，并且筛选条件（学段、年级等）也要进行筛选
                    {
                        req.isQueryBaseBook = "2";//isQueryBaseBook：为1代表查询学校共享包；为2代表查询基础包; 为0代表查询全部
                    }
                }
            }

            #endregion

            #endregion


            // The request is asynchronous. Everything after GetJsonData runs in the callback, so
            // callers must not expect CustomizeBookList to be updated when this method returns.
            IService<GetAllBookListReq, GetAllBookListRsp> knowledgeBook = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetAllBookListReq, GetAllBookListRsp>();
            knowledgeBook.GetJsonData(req, (b, o, arg3) =>
            {
                try
                {
                    // The whole result handling runs under the static lock, so overlapping page
                    // requests are applied one at a time.
                    lock (ObjLocked)
                    {
                        // A reload with append false clears the list and the count before the
                        // result is checked, so a failed first-page load leaves an empty list.
                        if (!append)
                        {
                            DispatcherUtils.Invoke(() =>
                            {
                                CustomizeBookList.Clear();
                                TotalCount = 0;
                            });
                        }
                        // On failure, a non-zero server code is reported first. Otherwise any
                        // transport exception is reported and the progress indicator is hidden.
                        if (b == false)
                        {
                            if (o != null && o.serverResult.resultCode != 0)
                            {
                                invoker.SyncEnd("GetBookList platform error ", new Exception("platform:" + o.serverResult.resultMessage));
                                return;
                            }
                            if (arg3 != null)
                                invoker.SyncEnd("GetBookList abort error ", arg3);
                            IsProgressVisable = Visibility.Hidden;
                            return;
                        }

                        // Books are collected into a separate list and added to CustomizeBookList
                        // on the dispatcher in one step, after their covers and catalog links are
                        // prepared.
                        ObservableCollection<BookInfo> bookList = new ObservableCollection<BookInfo>();

                        //分离已删除状态是正常的
                        if (o.bookList != null)
                        {
                            foreach (BookInfo book in o.bookList)
                            {
                                // Only books with status "1" or "2" are kept. TotalCount still
                                // uses the server's total, so it can exceed the number of books
                                // shown.
                                if (book.status == "1" || book.status == "2")
                                {
                                    bookList.Add(book);
                                }
                            }
                            TotalCount = System.Convert.ToInt32(o.totalNum);
                            #region 处理教材封面
                            foreach (var book in bookList)
                            {
                                // A book with no cover gets DefaultLogo. Otherwise the cover is
                                // looked for in the local cache and downloaded if missing.
                                if (book.bookImage1 == null)
                                {
                                    book.bookImage1 = DefaultLogo;
                                }
                                else
                                {
                                    IDownloadService downService = BusinessFactory.GetInstance().GetDownloadService();
                                    // The cache file name is the book ID followed by the version
                                    // number and the image's extension, so a new version number
                                    // leads to a fresh download instead of reuse.
                                    string logoPath = SystemConstValue.BookLogoPath + "\\" + book.bookId + book.versionNum + book.bookImage1.GetExt();
                                    // A cached file is used directly, and no download is started
                                    // for it.
                                    if (File.Exists(logoPath))
                                        book.bookImage1 = logoPath;
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(book.bookImage1))
                                        {
                                            string logoUri = ServerUriService.GetServerUriByRelativePathOrFileId(book.bookImage1);
                                            // DefaultLogo is shown until the download finishes. On
                                            // success the completion handler swaps in the cached
                                            // path if the file exists, and on failure it keeps the
                                            // default.
                                            book.bookImage1 = DefaultLogo;
                                            downService.OnReturnComplete = (result, msg, obj) =>
                                            {
                                                if (result){
                                                    if (!string.IsNullOrEmpty(logoPath) && logoPath.Exists()) book.bookImage1 = logoPath;
                                                }
                                                else
                                                    book.bookImage1 = DefaultLogo;
                                            };
                                            // The download writes to logoPath, the same path that
                                            // later loads check with File.Exists.
                                            downService.DownFile(logoUri, logoPath, null, book.bookId, EnumUtils.EnumToString(RalmeNix.JsonModel.Public.Enum.SubContentTypeEnum.CoverImage), "BookLogo_", false);
                                        }
                                    }
                                }

                                #region 处理目录获取目录父子关系
                                // Each book starts expanded, and catalog linking below is skipped
                                // for books without a catalog list.
                                book.IsExpanded = true;
                                if (book.teachMaterialCatalogList == null) continue;

                                // Three levels are linked. Top-level chapters get IsSon true and
                                // only ParentBook. Second- and third-level chapters get IsSon
                                // false, a Parent one level up and the same ParentBook, and deeper
                                // levels are not linked. The catalog commands rely on IsSon,
                                // Parent and ParentBook to find the list to edit.
                                foreach (var cat in book.teachMaterialCatalogList)
                                {
                                    cat.ParentBook = book;
                                    cat.IsSon = true;//一级
                                    if (cat.childTeachMaterialCatalogList == null) continue;//二级
                                    foreach (var ad in cat.childTeachMaterialCatalogList)
                                    {
                                        ad.IsSon = false;//二级
                                        ad.Parent = cat;
                                        ad.ParentBook = book;
                                        if (ad.childTeachMaterialCatalogList == null) continue;//三级
                                        foreach (var se in ad.childTeachMaterialCatalogList)
                                        {
                                            se.IsSon = false;//三级
                                            se.Parent = ad;
                                            se.ParentBook = book;
                                        }
                                    }
                                }
                                #endregion
                            }

                            #endregion
                        }
                        else
                            TotalCount = 0;
                        // In append mode, the new page's books go after the existing ones, because
                        // the clear above runs only when append is false.
                        DispatcherUtils.Invoke(() => CustomizeBookList.AddRange(bookList));
                        // Success is reported after the add has been dispatched.
                        invoker.SyncEnd("SCCUESS");
                    }
                }
                catch (Exception e)
                {
                    invoker.SyncEnd("GetBookList error", e);
                }
            });
        }

        /// <summary>
        /// 目录移动操作
        /// </summary>
        /// <param name="srcRes">移动的目录</param>
        /// <param name="dstCatalog">置于该目录之前</param>
        /// <param name="withinParent">是否降级移动</param>
        internal void DoMove(CatalogInfo srcRes, CatalogInfo dstCatalog, bool withinParent)
        {
            // withinParent true moves within srcRes.Parent's child list; false moves among the book's
            // top-level chapters. srcRes is reinserted before dstCatalog.
            if (withinParent)
            {
                // This path needs srcRes.Parent, so it applies only to second- or third-level
                // chapters, which UpdateBookData links to a parent.
                var parent = srcRes.Parent;
                // The original index is recorded before removal so that the entry can go back into
                // the same slot if dstCatalog is not found in the list. Example: in [A, B, C],
                // moving C before A removes C to give [A, B], then inserts it at A's index 0 to
                // give [C, A, B].
                int srcIndex = parent.childTeachMaterialCatalogList.IndexOf(srcRes);
                parent.childTeachMaterialCatalogList.Remove(srcRes);
                for (int i = 0; i < parent.childTeachMaterialCatalogList.Count; i++)
                {
                    if (parent.childTeachMaterialCatalogList[i] == dstCatalog)
                    {
                        parent.childTeachMaterialCatalogList.Insert(i, srcRes);
                        // Setting the property to null and back raises two change notifications,
                        // so bound views re-read a tree whose child lists were edited in place.
                        var array = CustomizeBookList;
                        CustomizeBookList = null;
                        CustomizeBookList = array;
                        // The whole book is resent and saved after the local reorder has already
                        // been made.
                        editUserDefinedBook(srcRes.ParentBook);
                        return;
                    }
                }
                if (srcIndex >= 0)
                    parent.childTeachMaterialCatalogList.Insert(srcIndex, srcRes);
            }
            else
            {
                var parent = srcRes.ParentBook;
                // Top-level chapters are reordered within the book's own catalog list, using the
                // same remove-then-insert-before scheme.
                int srcIndex = parent.teachMaterialCatalogList.IndexOf(srcRes);
                parent.teachMaterialCatalogList.Remove(srcRes);
                for (int i = 0; i < parent.teachMaterialCatalogList.Count; i++)
                {
                    if (parent.teachMaterialCatalogList[i] == dstCatalog)
                    {
                        parent.teachMaterialCatalogList.Insert(i, srcRes);
                        var array = CustomizeBookList;
                        CustomizeBookList = null;
                        CustomizeBookList = array;
                        editUserDefinedBook(srcRes.ParentBook);
                        return;
                    }
                }
                if (srcIndex >= 0)
                    parent.teachMaterialCatalogList.Insert(srcIndex, srcRes);
            }
            // Reached only when dstCatalog was not found, e.g. a chapter dropped on itself; the
            // entry is back in its original place and nothing is saved. The successful branches
            // save to the server before returning.
        }

        /// <summary>
        /// Sends the whole book, including its edited catalog tree, and blocks until the response
        /// arrives.
        /// </summary>
        internal void editUserDefinedBook(BookInfo selectBook)
        {
            EditUserDefinedBookReq req = new EditUserDefinedBookReq();
            req.book = selectBook;
            var obj = new EditUserDefinedBookResp();

            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<EditUserDefinedBookReq, EditUserDefinedBookResp>();
            service.GetJsonData(req, out obj);
            // Only a zero result code copies the new content ID and the update time back onto the
            // book. On any other code, the local edits stay on screen unsaved, with no message.
            if (obj.serverResult.resultCode == 0)
            {
                selectBook.contentId = obj.newContentId;
                selectBook.createDate = obj.updateTime;
            }
        }
        #endregion

        #region 用户控制绑定

        /// <summary>
        /// The dialog result is read after Show returns. The caller receives a
        /// StudyFactorChangedArgs built from the new book's non-empty section, grade, term, subject
        /// and share range, so it can reload with matching filters.
        /// </summary>
        internal void ShowCreateView(InvokeContext invoker, Window mainWindow)
        {
            invoker.Begin();
            try
            {
                AddUserBookView view = new AddUserBookView();

                // The modify-book dialog in ShowSetView is shown through the same popup helper,
                // with an extra Thickness argument.
                AiPopupWin.Show(mainWindow, view, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_CreateBook, ModelStatus.Close, true);
                var viewModel = view.DataContext as AddUserBookViewModel;
                if (viewModel == null) return;
                if (viewModel.info != null)
                {
                    // Each filter list gets at most one entry, and only fields the dialog actually
                    // filled are included.
                    StudyFactorChangedArgs studyFactor = new StudyFactorChangedArgs();
                    if (!string.IsNullOrEmpty(viewModel.info.schoolsection))
                        studyFactor.SectionsList.Add(viewModel.info.schoolsection);
                    if (!string.IsNullOrEmpty(viewModel.info.gradeId))
                        studyFactor.GradeList.Add(viewModel.info.gradeId);
                    if (!string.IsNullOrEmpty(viewModel.info.termId))
                        studyFactor.TermList.Add(viewModel.info.termId);
                    if (!string.IsNullOrEmpty(viewModel.info.subjectId))
                        studyFactor.SubjectList.Add(viewModel.info.subjectId);
                    if (!string.IsNullOrEmpty(viewModel.info.sharerange))
                        studyFactor.ShareRangeList.Add(viewModel.info.sharerange);
                    //加载新菜单
                    invoker.SyncEnd("SCCUESS", item1: studyFactor);
                }
            }
            catch (Exception e)
            {
                invoker.SyncEnd(LanguageFactory.LanguageKeys.CourseWare_UploadBookError, e);
            }
        }

        /// <summary>
        /// Nullable book is passed to the dialog. On save, the first value of each returned filter
        /// list, the dialog's dicData and the book itself are handed back as item1, item2 and
        /// item3.
        /// </summary>
        internal void ShowSetView(InvokeContext invoker, Window mainWindow, BookInfo book = null)
        {
            invoker.Begin();
            try
            {
                SetUserBookView view = new SetUserBookView(book);
                AiPopupWin.Show(mainWindow, view, new Thickness(0), GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_CreateBook, ModelStatus.Close, true);
                var viewModel = view.DataContext as SetUserBookViewModel;
                ObservableCollection<DictInfoViewModel> dictInfoModel = viewModel.dicData;
                if (viewModel == null) return;
                // When the dialog was not saved or returned no data, an exception is thrown and
                // caught below. Cancelling is therefore reported through the CourseWare_ModifyBook
                // error path.
                if (viewModel.isSave == true && viewModel.data != null)
                {
                    StudyFactorChangedArgs studyFactor = new StudyFactorChangedArgs();
                    if (viewModel.data.SectionsList != null && viewModel.data.SectionsList.Count > 0)
                        studyFactor.SectionsList.Add(viewModel.data.SectionsList[0]);
                    if (viewModel.data.SectionsList != null && viewModel.data.GradeList.Count > 0)
                        studyFactor.GradeList.Add(viewModel.data.GradeList[0]);
                    if (viewModel.data.SectionsList != null && viewModel.data.TermList.Count > 0)
                        studyFactor.TermList.Add(viewModel.data.TermList[0]);
                    if (viewModel.data.SectionsList != null && viewModel.data.SubjectList.Count > 0)
                        studyFactor.SubjectList.Add(viewModel.data.SubjectList[0]);
                    if (viewModel.data.SectionsList != null && viewModel.data.ShareRangeList.Count > 0)
                        studyFactor.ShareRangeList.Add(viewModel.data.ShareRangeList[0]);

                    invoker.SyncEnd("SCCUESS", item1: studyFactor, item2: dictInfoModel, item3: book);
                }
                else
                    throw new Exception("修改失败!");
            }
            catch (Exception e)
            {
                invoker.SyncEnd(LanguageFactory.LanguageKeys.CourseWare_ModifyBook, e);
            }
        }

        /// <summary>
        /// Deletion runs synchronously. A book that is currently selected cannot be deleted, and
        /// any answer other than Cancel continues with the deletion.
        /// </summary>
        private void ExecuteDeleteBook(BookInfo book)
        {
            if (book == null)
                return;
            // SelectBookList holds the IDs of books already in use. Deleting one of them is
            // refused with a prompt before the confirmation is shown.
            if(SelectBookList.FirstOrDefault(o => o == book.bookId) != null)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CourseWare_CantRemoveUsedBook, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            
            MsgResult result = MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CourseWare_ConfirmDeleteBook, MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            if (result == MsgResult.Cancel) return;
            var req = new DeleteUserDefinedBookReq();
            req.bookId = book.bookId;
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteUserDefinedBookReq, RalmeNix.JsonModel.Book.DeleteUserDefinedBook.DeleteUserDefinedBookRsp>();
            var obj = new RalmeNix.JsonModel.Book.DeleteUserDefinedBook.DeleteUserDefinedBookRsp();
            // The out parameter replaces the placeholder response created above.
            service.GetJsonData(req, out obj);

            if (obj.serverResult.resultCode == 0)
            {
                //加载新菜单
                MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_DeleteSuccess, true);
                // On success, the book is removed from the local list without a reload, and
                // listeners are told to refresh their own lists.
                CustomizeBookList.Remove(book);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(IntelligenceLearnTestMsg.MSG_LEARNTEST_REFRESHLIST);
            }
            else
            {
                // On failure, the server's code and message are logged before a generic retry
                // prompt is shown.
                string describe = string.Format("平台返回信息：code={0} message={1}", obj.serverResult.resultCode, obj.serverResult.resultMessage);
                MelroRex.LaunchUtils.Log.Write(Log.LogType.Error, "新建失败", describe, obj.serverResult.resultMessage);
                MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_DeleteFailRetry, true);
            }
        }

        /// <summary>
        /// Appends a new child at the end of obj's child list and saves the whole book.
        /// </summary>
        private void ExecuteAddSubCatalog(CatalogInfo obj)
        {
            if (obj == null) return;
            CatalogInfo addItem = new CatalogInfo();
            addItem.catalogName = LanguageFactory.LanguageKeys.CourseWare_ChildChapter;
            addItem.IsSon = false;
            // The page number is computed before the add, so a parent with 2 children gives the
            // new child "3".
            addItem.pageNum = System.Convert.ToString(obj.childTeachMaterialCatalogList.Count + 1);
            obj.childTeachMaterialCatalogList.Add(addItem);
            addItem.Parent = obj;
            addItem.ParentBook = obj.ParentBook;
            // The new entry has no catalogId of its own, only a parent link to obj's ID, before
            // the book is resent.
            addItem.parentCatalogId = obj.catalogId;
            editUserDefinedBook(obj.ParentBook);
        }

        private void ExecuteAddCatalog(CatalogInfo obj)
        {
            if (obj == null) return;
            // A new chapter is added at the end of the same level as obj. A top-level obj adds a
            // book-level chapter, and a lower-level obj adds a sibling under obj's parent.
            if (obj.IsSon)
            {
                BookInfo book = obj.ParentBook;
                if (book == null) return;
                CatalogInfo addItem = new CatalogInfo();
                addItem.catalogName = LanguageFactory.LanguageKeys.CourseWare_NewChapter;
                addItem.IsSon = true;
                addItem.pageNum = System.Convert.ToString(book.teachMaterialCatalogList.Count + 1);
                book.teachMaterialCatalogList.Add(addItem);
                addItem.ParentBook = book;
                // Top-level chapters carry the book ID as their parentCatalogId.
                // ExecuteDeleteCatalog relies on this to recognize the last remaining top-level
                // chapter.
                addItem.parentCatalogId = book.bookId;
                editUserDefinedBook(book);
            }
            else
            {
                // For a lower-level obj, the sibling gets the parent's ID as parentCatalogId, and
                // the parent's book is the one saved.
                CatalogInfo parent = obj.Parent;
                if (parent == null) return;
                CatalogInfo addItem = new CatalogInfo();
                addItem.catalogName = LanguageFactory.LanguageKeys.CourseWare_ChildChapter;
                addItem.IsSon = false;
                addItem.pageNum = System.Convert.ToString(parent.childTeachMaterialCatalogList.Count + 1);
                parent.childTeachMaterialCatalogList.Add(addItem);
                addItem.Parent = parent;
                addItem.ParentBook = parent.ParentBook;
                addItem.parentCatalogId = parent.catalogId;
                editUserDefinedBook(parent.ParentBook);
            }

            // This reassignment forces bindings to redraw the edited tree.
            var array = CustomizeBookList;
            CustomizeBookList = null;
            CustomizeBookList = array;
        }

        private void ExecuteDeleteCatalog(CatalogInfo obj)
        {
            if (obj == null) return;
            // A book must keep at least one top-level chapter. Its last top-level chapter,
            // identified by parentCatalogId equal to the book ID, cannot be removed.
            if (obj.ParentBook.bookId == obj.parentCatalogId && obj.ParentBook.teachMaterialCatalogList.Count == 1)
            {
                var r = MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CourseWare_SelfMadeBookMustOneChapter, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            // A chapter flagged as referenced cannot be deleted, and the user gets an OK-only
            // prompt.
            if ("1".Equals(obj.isHaveReferences))
            {
                MsgResult r = MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CourseWare_IsHaveReferences, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            // A chapter flagged as having course hours triggers a Yes/No prompt. Answering Yes
            // returns and keeps the chapter, and any other answer continues with the deletion.
            if ("1".Equals(obj.isHaveCourseHour))
            {
                var r = MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CourseWare_IsHaveCourseHour, MsgButton.YesNo, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                if (r == MsgResult.Yes)
                    return;
            }
            // The entry is removed by reference from the book's top-level list or from its
            // parent's child list, and then the whole book is saved.
            if (obj.IsSon)
            {
                BookInfo book = obj.ParentBook;
                if (book == null) return;
                for (int i = 0; i < book.teachMaterialCatalogList.Count; i++)
                {
                    if (book.teachMaterialCatalogList[i] == obj)
                    {
                        book.teachMaterialCatalogList.Remove(book.teachMaterialCatalogList[i]);
                        break;
                    }
                }
                editUserDefinedBook(book);
            }
            else
            {
                CatalogInfo parent = obj.Parent;
                if (parent == null) return;
                for (int i = 0; i < parent.childTeachMaterialCatalogList.Count; i++)
                {
                    if (parent.childTeachMaterialCatalogList[i] == obj)
                    {
                        parent.childTeachMaterialCatalogList.Remove(parent.childTeachMaterialCatalogList[i]);
                        break;
                    }
                }
                editUserDefinedBook(parent.ParentBook);
            }
            var array = CustomizeBookList;
            CustomizeBookList = null;
            CustomizeBookList = array;
        }

        /// <summary>
        /// Swaps obj with its next sibling at the same level and saves. Example: moving B down in
        /// [A, B, C] gives [A, C, B].
        /// </summary>
        private void ExecuteDnCatalogSubmit(CatalogInfo obj)
        {
            if (obj == null) return;
            if (obj.IsSon)
            {
                BookInfo book = obj.ParentBook;
                CatalogInfo temCatalog = null;
                if (book == null) return;
                for (int i = 0; i < book.teachMaterialCatalogList.Count; i++)
                {
                    if (book.teachMaterialCatalogList[i] == obj)
                    {
                        // A last entry has no next sibling, so nothing is swapped, but the book is
                        // still saved and the bindings refreshed.
                        if (i + 1 < book.teachMaterialCatalogList.Count)
                        {
                            temCatalog = book.teachMaterialCatalogList[i + 1];
                            book.teachMaterialCatalogList[i + 1] = obj;
                            book.teachMaterialCatalogList[i] = temCatalog;
                            // Without this break, the loop would meet obj again at i + 1 and keep
                            // pushing it down to the end of the list.
                            break;
                        }
                    }
                }
            }
            else
            {
                CatalogInfo parent = obj.Parent;
                CatalogInfo temCatalog = null;
                if (parent == null) return;
                for (int i = 0; i < parent.childTeachMaterialCatalogList.Count; i++)
                {
                    if (parent.childTeachMaterialCatalogList[i] == obj)
                    {
                        if (i + 1 < parent.childTeachMaterialCatalogList.Count)
                        {
                            temCatalog = parent.childTeachMaterialCatalogList[i + 1];
                            parent.childTeachMaterialCatalogList[i + 1] = obj;
                            parent.childTeachMaterialCatalogList[i] = temCatalog;
                            break;
                        }
                    }
                }
            }
            // This is saved through obj.ParentBook, which both top-level and lower-level chapters
            // carry.
            editUserDefinedBook(obj.ParentBook);
            var array = CustomizeBookList;
            CustomizeBookList = null;
            CustomizeBookList = array;
        }

        /// <summary>
        /// Swaps obj with its previous sibling at the same level and saves. Example: moving C up in
        /// [A, B, C] gives [A, C, B]. A first entry stays where it is, but the book is still saved.
        /// </summary>
        private void ExecuteUpCatalogSubmit(CatalogInfo obj)
        {
            if (obj == null) return;
            if (obj.IsSon)
            {
                BookInfo book = obj.ParentBook;
                CatalogInfo temCatalog = null;
                if (book == null) return;
                for (int i = 0; i < book.teachMaterialCatalogList.Count; i++)
                {
                    if (book.teachMaterialCatalogList[i] == obj)
                    {
                        // After the swap, obj sits at i - 1, so the remaining iterations never
                        // match it again and it moves up one step only.
                        if (i > 0)
                        {
                            temCatalog = book.teachMaterialCatalogList[i - 1];
                            book.teachMaterialCatalogList[i - 1] = obj;
                            book.teachMaterialCatalogList[i] = temCatalog;
                        }
                    }
                }
            }
            else
            {
                CatalogInfo parent = obj.Parent;
                CatalogInfo temCatalog = null;
                if (parent == null) return;
                for (int i = 0; i < parent.childTeachMaterialCatalogList.Count; i++)
                {
                    if (parent.childTeachMaterialCatalogList[i] == obj)
                    {
                        if (i > 0)
                        {
                            temCatalog = parent.childTeachMaterialCatalogList[i - 1];
                            parent.childTeachMaterialCatalogList[i - 1] = obj;
                            parent.childTeachMaterialCatalogList[i] = temCatalog;
                        }
                    }
                }
            }
            editUserDefinedBook(obj.ParentBook);
            var array = CustomizeBookList;
            CustomizeBookList = null;
            CustomizeBookList = array;
        }
        #endregion


        #region 提示


        /// <summary>
        /// Broadcasts the hide-loading message to any listener instead of hiding a control
        /// directly.
        /// </summary>
        internal void HideLoading()
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_HIDELOADING);
        }
        internal void ShowMessageBox(string message, Window mainWindow, string alertTitle = null)
        {

            // An empty or null message shows nothing, and a non-empty one gets a full-width
            // exclamation mark appended.
            if (!string.IsNullOrEmpty(message))
                MsgBoxService.ShowMsg(message + "！", mainWindow, alertTitle, showMode: ShowModes.OK);
        }
        /// <summary>
        /// Only the exception message is logged, not the stack trace, and a null exception is
        /// ignored.
        /// </summary>
        internal void WriteErrorLog(Exception exception, string describe = "", string interfaceName = "")
        {
            if (exception != null)
                Log.Write(Log.LogType.Error, exception.Message, describe, interfaceName);
        }

        #endregion
        /// <summary>
        /// 加载初始化
        /// </summary>
        public void Loaded()
        {
            // This runs on load rather than in the constructor, so LanguageType reflects the
            // language that is current when the view appears.
            LanguageType = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();
        }
        #region 初始化
        /// <summary>
        /// 构造函数
        /// </summary>
        public AddCustomizeBookViewModel(ObservableCollection<BookInfo> RecentBooks, bool isIntelligenceTestSelecteBook = false, StudyFactorChangedArgs currentSearchCondition = null)
        {
            defaultStudyArgs = new StudyFactorChangedArgs();
            IsIntelligenceTestSelecteBook = isIntelligenceTestSelecteBook;
            // This replaces the instance created just above, so defaultStudyArgs ends up null when
            // no search condition is passed.
            defaultStudyArgs = currentSearchCondition;
            // With isAll true, the first query adds no IsRecent condition unless isMy is also set.
            isAll = true;
            CourseProperties = new ObservableCollection<PropertyInfoModel>();
            CurSelectBookList = new ObservableCollection<string>();
            SelectBookList = new ObservableCollection<string>();
            // Recent books that are user-defined always go into SelectBookList, which protects
            // them from deletion. They go into CurSelectBookList only outside intelligence mode,
            // so intelligence mode starts with nothing preselected.
            if (RecentBooks != null)
            {

                foreach (BookInfo book in RecentBooks)
                {
                    if ("1" == book.isUserDefinedBook)
                    {
                        if (! IsIntelligenceTestSelecteBook)
                        {
                            CurSelectBookList.Add(book.bookId);
                        }
                        SelectBookList.Add(book.bookId);
                    }
                }
            }
            OnUpCataCommand = new RelayCommand<RalmeNix.JsonModel.Book.GetAllBookList.CatalogInfo>((obj) => ExecuteUpCatalogSubmit(obj));
            OnDownCataCommand = new RelayCommand<RalmeNix.JsonModel.Book.GetAllBookList.CatalogInfo>((obj) => ExecuteDnCatalogSubmit(obj));
            OnDelCataCommand = new RelayCommand<RalmeNix.JsonModel.Book.GetAllBookList.CatalogInfo>((obj) => ExecuteDeleteCatalog(obj));
            OnDelBookCommand = new RelayCommand<RalmeNix.JsonModel.Book.GetAllBookList.BookInfo>((obj) => ExecuteDeleteBook(obj));
            OnAddCataCommand = new RelayCommand<RalmeNix.JsonModel.Book.GetAllBookList.CatalogInfo>((obj) => ExecuteAddCatalog(obj));
            OnAddSubCataCommand = new RelayCommand<RalmeNix.JsonModel.Book.GetAllBookList.CatalogInfo>((obj) => ExecuteAddSubCatalog(obj));

            // This assignment raises a change notification before any data is loaded.
            // UpdateBookData later fills the new collection.
            CustomizeBookList = new ObservableCollection<BookInfo>();

            // These are the paging defaults: 12 books per page, starting at page 1. TotalCount
            // starts at -1, before any load sets it.
            PageSize = 12;
            CurPageIndex = 1;
            TotalCount = -1;
            PageNumber = 1;
            // The backing field is passed by ref so that the user's teaching information can fill
            // CourseProperties before the defaults are added.
            ResourcePropertyControl.GenerateItemSourceByUser(ContextService.AddInDataCtx.UserTeachingInfo, ref _courseProperties);
            // Section and subject defaults are appended if they are missing, and the list is
            // reordered.
            SetPrepareDefault();
            // This sorts the properties a second time, which also covers the case where
            // SetPrepareDefault returned early because no section matched and never reached its
            // own SwapProperties call.
            SwapProperties();
        }

        #endregion


    }

}
