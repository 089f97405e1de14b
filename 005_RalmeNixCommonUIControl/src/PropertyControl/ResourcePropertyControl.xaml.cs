/*
 * Lets a user classify a resource by share range, school section, grade, term and subject, plus
 * any number of knowledge points and chapters. ItemSource holds the chosen values, at most one
 * model per factor for section, grade, term and subject, while RangeList, SectionList, GradeList,
 * TermList and SubjectList are option lists whose IsChecked flags mirror those choices.
 * RefreshCheckState copies ItemSource into the option lists and moves knowledge and chapter models
 * out of ItemSource into SelectKnowledgeList and SelectChapterList. A click on an option goes
 * through RefreshCurrentProperties, which writes the option back into ItemSource, and then
 * RaisePropertyChanged bubbles ResourcePropertyChanged carrying the ids read by GetProperties.
 * Static helpers build an ItemSource from a courseware, from user info or from raw factor strings,
 * and read values back out of one.
 */
#region
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.EventArgs.Resource;
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using static RalmeNix.CommonUIControl.Language.LanguageFactory;
using RalmeNix.CommonUIControl.QuestionControl.Controls;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using AddinService.Model;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.Enum;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using System.Collections.ObjectModel;
#endregion



namespace RalmeNix.CommonUIControl.PropertyControl
{
    /// <summary>
    /// ResourcePropertyControl.xaml 的交互逻辑
    /// </summary>
    public partial class ResourcePropertyControl : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Both shortcuts are expression-bodied, so each access reads LanguageFactory.LanguageKeys
        /// again rather than caching the key object once.
        /// </summary>
        private static global::RalmeNix.CommonUIControl.Language.StringKey CommonUIControlLanguageKeys => global::RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys;
        private static GlobalLanguage.StringKey GlobalLanguageKeys => GlobalLanguage.LanguageFactory.LanguageKeys;
        #region  依赖属性

        /// <summary>
        /// PropertyChangedCallback runs only when a different collection object is assigned to
        /// ItemSource. Adding to or removing from the current collection does not run it, which is
        /// why the public Refresh exists.
        /// </summary>
        private static readonly DependencyProperty _itemSourceProprty =
          DependencyProperty.Register("ItemSource", typeof(ObservableCollection<PropertyInfoModel>), typeof(ResourcePropertyControl), new PropertyMetadata(new ObservableCollection<PropertyInfoModel>(), PropertyChangedCallback));
        
        /// <summary>
        /// 是否显示知识点模块. true:显示 false：不显示
        /// </summary>
        public static readonly DependencyProperty HasKnowledgeProperty =
            DependencyProperty.Register("HasKnowledge", typeof(bool), typeof(ResourcePropertyControl), new PropertyMetadata(false));

        /// <summary>
        /// 是否显示章节模块. true:显示 false：不显示
        /// </summary>
        public static readonly DependencyProperty HasChapterProperty =
            DependencyProperty.Register("HasChapter", typeof(bool), typeof(ResourcePropertyControl), new PropertyMetadata(false));

        /// <summary>
        /// 范围显示内容
        /// </summary>
        private static readonly DependencyProperty RangeTextProperty =
            DependencyProperty.Register("RangeText", typeof(string), typeof(ResourcePropertyControl), new PropertyMetadata(""));

        /// <summary>
        /// Defaults to true. No method in this class reads IsEditable, so any effect it has comes
        /// through bindings.
        /// </summary>
        private static readonly DependencyProperty IsEditableProperty =
           DependencyProperty.Register("IsEditable", typeof(bool), typeof(ResourcePropertyControl), new PropertyMetadata(true));

        /// <summary>
        /// Defaults to a zero Thickness on every side.
        /// </summary>
        public static readonly DependencyProperty ContentPaddingProperty =
            DependencyProperty.Register("ContentPadding", typeof(Thickness), typeof(ResourcePropertyControl), new PropertyMetadata(new Thickness()));

        /// <summary>
        /// 'Range(范围)'的显示/隐藏 
        /// </summary>
        public static readonly DependencyProperty RangeVisibleProperty =
            DependencyProperty.Register("RangeVisible", typeof(Visibility), typeof(ResourcePropertyControl), new PropertyMetadata(Visibility.Visible));

        #endregion

        #region 路由事件
        /// <summary>
        /// Bubbles up the element tree. Each raise comes from RaisePropertyChanged, whose argument
        /// has a null OldValue and a NewValue built by GetProperties.
        /// </summary>
        public new static readonly RoutedEvent ResourcePropertyChangedEvent = EventManager.RegisterRoutedEvent("ResourcePropertyChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<ResourcePropertyChangedEventArgs>), typeof(ResourcePropertyControl));

        /// <summary>
        ///     选项发生改变
        /// </summary>
        [System.ComponentModel.Description("选项发生改变")]
        public new event RoutedPropertyChangedEventHandler<ResourcePropertyChangedEventArgs> ResourcePropertyChanged
        {
            // The accessors store handlers through the routed event system, so a handler can also
            // be attached on an ancestor element with AddHandler and ResourcePropertyChangedEvent.
            add { AddHandler(ResourcePropertyChangedEvent, value); }
            remove { RemoveHandler(ResourcePropertyChangedEvent, value); }
        }
        #endregion

        #region 实现接口
        /// <summary>
        /// These backing fields start null. Each list getter creates an empty collection on first
        /// read, so reads never return null unless a setter has stored null.
        /// </summary>
        private ObservableCollection<PropertyInfoModel> _rangeList;
        private ObservableCollection<PropertyInfoModel> _sectionList;
        private ObservableCollection<PropertyInfoModel> _gradeList;
        private ObservableCollection<PropertyInfoModel> _termList;
        private ObservableCollection<PropertyInfoModel> _subjectList;
        private ObservableCollection<PropertyInfoModel> _selectKnowledgeList;
        private ObservableCollection<PropertyInfoModel> _displayKnowledgeList;
        /// <summary>
        /// The tooltip strings stay null until RefreshKnowledge or RefreshChapter first assigns
        /// them.
        /// </summary>
        private string _knowledgeToolTip;
        private ObservableCollection<PropertyInfoModel> _selectChapterList;
        private ObservableCollection<PropertyInfoModel> _displayChapterList;
        private string _chapterToolTip;
        #endregion
        #region 公有属性
        /// <summary>
        /// 知识点字段显示 
        /// </summary>
        public bool HasKnowledge
        {
            get { return (bool)GetValue(HasKnowledgeProperty); }
            set { SetValue(HasKnowledgeProperty, value); }
        }

        /// <summary>
        /// 章节字段显示 
        /// </summary>
        public bool HasChapter
        {
            get { return (bool)GetValue(HasChapterProperty); }
            set { SetValue(HasChapterProperty, value); }
        }

        /// <summary>
        /// The getter casts with as, so it returns null only when the value itself is null. The
        /// registered type already limits assignments to this collection type.
        /// </summary>
        public ObservableCollection<PropertyInfoModel> ItemSource
        {
            get { return GetValue(_itemSourceProprty) as ObservableCollection<PropertyInfoModel>; }
            set { SetValue(_itemSourceProprty, value); }
        }

        /// <summary>
        /// Runs after ItemSource is given a new collection. A null value is ignored, and so is a
        /// collection in which section, grade, term or subject occurs more than once. Either way
        /// the option lists keep the state drawn from the previous source.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // propertyControl is null when the object is not a ResourcePropertyControl, so every
            // call on it below goes through the null-conditional operator.
            var propertyControl = dependencyObject as ResourcePropertyControl;
            if (dependencyObject != null)
            {
                if (dependencyPropertyChangedEventArgs.NewValue != null)
                {
                    var newObs =
                        dependencyPropertyChangedEventArgs.NewValue as ObservableCollection<PropertyInfoModel>;
                    // Returns true when the collection is acceptable. For example, a source
                    // holding two GradeFactor models returns false, and the refresh below is
                    // skipped.
                    if (CheckItemSourceInvalid(newObs))
                    {
                        // Only a new source drops the knowledge points taken from the old one.
                        // Loaded and Refresh rerun on the same source, whose knowledge points
                        // already live only in SelectKnowledgeList.
                        propertyControl?.SelectKnowledgeList.Clear();
                        propertyControl?.DisplayKnowledgeList.Clear();
                        propertyControl?.RefreshCheckState();
                    }
                }
            }

        }
        /// <summary>
        /// 范围(珍藏 和 校区共享)显示内容
        /// </summary>
        public string RangeText
        {
            // Written by RefreshCheckState when a stored range matches an option, and by
            // RefreshCurrentProperties when a range option is clicked.
            get { return (string)GetValue(RangeTextProperty); }
            set { SetValue(RangeTextProperty, value); }
        }

        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        /// <summary>
        /// 共享范围
        /// <para>枚举：AddResourceShareingEnum</para>
        /// </summary>
        public ObservableCollection<PropertyInfoModel> RangeList
        {
            // Assigning a new list replaces the instance and raises PropertyChanged so bindings
            // switch to it. Calling Clear or Add on the existing instance notifies bindings
            // through the collection's own change events.
            get { return _rangeList ?? (_rangeList = new ObservableCollection<PropertyInfoModel>()); }
            set
            {
                _rangeList = value;
                OnPropertyChanged("RangeList");
            }
        }

        /// <summary>
        /// 学段
        /// </summary>
        public ObservableCollection<PropertyInfoModel> SectionList
        {
            get { return _sectionList ?? (_sectionList = new ObservableCollection<PropertyInfoModel>()); }
            set
            {
                _sectionList = value;
                OnPropertyChanged("SectionList");
            }
        }
        /// <summary>
        /// 年级
        /// </summary>
        public ObservableCollection<PropertyInfoModel> GradeList
        {
            get { return _gradeList ?? (_gradeList = new ObservableCollection<PropertyInfoModel>()); }
            set
            {
                _gradeList = value;
                OnPropertyChanged("GradeList");
            }
        }


        /// <summary>
        /// 学期
        /// </summary>
        public ObservableCollection<PropertyInfoModel> TermList
        {
            get { return _termList ?? (_termList = new ObservableCollection<PropertyInfoModel>()); }
            set
            {
                _termList = value;
                OnPropertyChanged("TermList");
            }
        }

        /// <summary>
        /// 学科
        /// </summary>
        public ObservableCollection<PropertyInfoModel> SubjectList
        {
            get { return _subjectList ?? (_subjectList = new ObservableCollection<PropertyInfoModel>()); }
            set
            {
                _subjectList = value;
                OnPropertyChanged("SubjectList");
            }
        }
        /// <summary>
        /// 知识点
        /// </summary>
        public ObservableCollection<PropertyInfoModel> SelectKnowledgeList
        {
            // The full set of knowledge points. It gathers the knowledge models that
            // RefreshKnowledge moves out of ItemSource and the ones chosen in the knowledge
            // dialog. DisplayKnowledgeList shows only part of it.
            get { return _selectKnowledgeList ?? (_selectKnowledgeList = new ObservableCollection<PropertyInfoModel>()); }
            set
            {
                _selectKnowledgeList = value;
                OnPropertyChanged("SelectKnowledgeList");
            }
        }
        /// <summary>
        /// 显示知识点，最多五个知识点显示
        /// </summary>
        public ObservableCollection<PropertyInfoModel> DisplayKnowledgeList
        {
            // Rebuilt as a new instance on every RefreshKnowledge. It holds the first five
            // selected knowledge points and, when there are more than five, a trailing model named
            // ".....".
            get { return _displayKnowledgeList ?? (_displayKnowledgeList = new ObservableCollection<PropertyInfoModel>()); }
            set
            {
                _displayKnowledgeList = value;
                OnPropertyChanged("DisplayKnowledgeList");
            }
        }
        /// <summary>
        /// 知识点tooltip信息
        /// </summary>
        public string KnowledgeToolTip
        {
            // Holds the names of every selected knowledge point, one per line. It is built before
            // the display list is cut to five entries, so the tooltip shows all of them.
            get { return _knowledgeToolTip; }
            set
            {
                _knowledgeToolTip = value;
                OnPropertyChanged("KnowledgeToolTip");
            }
        }

        /// <summary>
        /// 章节
        /// </summary>
        public ObservableCollection<PropertyInfoModel> SelectChapterList
        {
            // The full set of chapters, filled by RefreshChapter from ItemSource and by the
            // chapter dialog. Models from the dialog carry a DictName of the form book name, a
            // slash, then the chapter name.
            get { return _selectChapterList ?? (_selectChapterList = new ObservableCollection<PropertyInfoModel>()); }
            set
            {
                _selectChapterList = value;
                OnPropertyChanged("SelectChapterList");
            }
        }
        /// <summary>
        /// 显示章节，最多五个章节显示
        /// </summary>
        public ObservableCollection<PropertyInfoModel> DisplayChapterList
        {
            // Rebuilt by RefreshChapter with the same five-entry limit and "....." placeholder
            // used for knowledge points.
            get { return _displayChapterList ?? (_displayChapterList = new ObservableCollection<PropertyInfoModel>()); }
            set
            {
                _displayChapterList = value;
                OnPropertyChanged("DisplayChapterList");
            }
        }
        /// <summary>
        /// 章节tooltip信息
        /// </summary>
        public string ChapterToolTip
        {
            get { return _chapterToolTip; }
            set
            {
                _chapterToolTip = value;
                OnPropertyChanged("ChapterToolTip");
            }
        }

        /// <summary>
        /// 内容边距
        /// </summary>
        public Thickness ContentPadding
        {
            get { return (Thickness)GetValue(ContentPaddingProperty); }
            set { SetValue(ContentPaddingProperty, value); }
        }

        /// <summary>
        /// 'Range(范围)'的显示/隐藏
        /// </summary>
        public Visibility RangeVisible
        {
            get { return (Visibility)GetValue(RangeVisibleProperty); }
            set { SetValue(RangeVisibleProperty, value); }
        }
        #endregion

        #region 构造
        public ResourcePropertyControl()
        {
            // The HasKnowledge check below runs once, right after InitializeComponent. Setting
            // HasKnowledge later does not move chapterBd to another column.
            InitializeComponent();
            if (!HasKnowledge)
            {
                chapterBd.SetValue(Grid.ColumnProperty, 0);
            }
            // Fills the range, section and term options from the login user, app config and
            // dictionary service. Grade and subject options stay empty until a section is chosen.
            InitData();
        }
        #region 加载控件时调用

        private void ResourcePropertyControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree, and each time the
            // option state is rebuilt from the current ItemSource. An empty or null ItemSource
            // skips the rebuild, so options keep what they showed before.
            if (ItemSource != null && ItemSource.Count > 0)//第一次加载RefreshCheckState无法执行，在这里加一次
            {
                RefreshCheckState();
            }
        }
        #endregion
        #endregion

        #region 响应事件

        #region 私有资源共享范围选项切换
        /// <summary>
        /// 私有资源共享范围选项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShareRangeRadioButton_Click(object sender, RoutedEventArgs e)
        {
            // The radio button's Tag carries the option model itself. RefreshCurrentProperties
            // decides from that model's IsChecked whether to put it into ItemSource or take it
            // out, so IsChecked must already reflect the click when this handler runs.
            var radioButton = sender as RadioButton;
            if (radioButton != null)
            {
                var propertyInfo = radioButton.Tag as PropertyInfoModel;
                if (propertyInfo != null)
                {
                    RefreshCurrentProperties(propertyInfo);
                    RaisePropertyChanged();
                }
            }
        }
        #endregion

        #region 按钮选择改变
        /// <summary>
        /// 按钮选择改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonProperty_OnClick(object sender, RoutedEventArgs e)
        {
            // The handler is shared by the AiCheckBox options. Unchecking one leaves its model
            // with IsChecked false, so RefreshCurrentProperties removes that factor from
            // ItemSource before the change event is raised.
            var radioButton = sender as AiCheckBox;
            if (radioButton != null)
            {
                var propertyInfo = radioButton.Tag as PropertyInfoModel;
                if (propertyInfo != null)
                {
                    RefreshCurrentProperties(propertyInfo);
                    RaisePropertyChanged();
                }
            }
        }
        #endregion

        #region 选择知识点

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Knowledge points are looked up per subject, so a SubjectFactor model with a
                // non-empty DictId must already be in ItemSource. Without one, a prompt is shown
                // and no dialog opens.
                var subjectProperty = ItemSource.FirstOrDefault(o => o.PropertyFactor == PropertyFactorEnum.SubjectFactor);
                if (subjectProperty == null || (subjectProperty.DictId == ""))
                {
                    MsgBoxService.ShowPopupMsg(CommonUIControlLanguageKeys.CommonUIControl_FirstSubject, GlobalLanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
            
                // The dialog is opened for the chosen subject's DictId and is seeded below with
                // the current selection, so previously chosen points appear preselected.
                var selectKew = new SelectKnownledge(subjectProperty.DictId);

                var list =
                    new List<MyKnownledge>();
                if (SelectKnowledgeList != null)
                {
                    foreach (var knowledge in SelectKnowledgeList)
                    {
                        var tempKnow = new MyKnownledge(knowledge.DictName, knowledge.DictId);
                        list.Add(tempKnow);

                    }
                }

                
                selectKew.Knownledgelist = list;
                selectKew.Width = 750;
                selectKew.Height = 550;
                // The result is read right after Show returns. When BSave is false, the current
                // selection is kept unchanged.
                AiPopupWin.Show(Window.GetWindow(this), selectKew, GlobalLanguageKeys.GlobalLanguage_SelectKnowledge, ModelStatus.Normal, true, false, false, false, false, true, false);
                if (selectKew.BSave)
                {
                    // The new selection is rebuilt from the dialog's Knownledgelist, not from
                    // StrIDs. StrNames and StrIDs only decide whether anything was chosen, and an
                    // empty choice clears the selection in the else branch.
                    if (!string.IsNullOrEmpty(selectKew.StrNames) && selectKew.StrIDs != null &&
                        selectKew.StrIDs.Count > 0)
                    {
                        if (SelectKnowledgeList == null)
                        {
                            SelectKnowledgeList = new ObservableCollection<PropertyInfoModel>();
                        }
                        SelectKnowledgeList.Clear();
                        foreach (var newKnowledge in selectKew.Knownledgelist)
                        {
                            var newModel = new PropertyInfoModel();
                            newModel.DictName = newKnowledge.Name;
                            newModel.DictId = newKnowledge.ID;
                            newModel.PropertyFactor=PropertyFactorEnum.KnowledgeFactor;
                            SelectKnowledgeList.Add(newModel);
                        }

                        // Rebuilds the display list and tooltip. When ItemSource is null,
                        // RefreshKnowledge does nothing, so the selection changes but the display
                        // does not.
                        RefreshKnowledge();
                    }
                    else
                    {
                        if (SelectKnowledgeList != null)
                        {
                            SelectKnowledgeList.Clear();
                            
                        }
                        RefreshKnowledge();
                        
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception in this flow is logged together with its stack trace. The user is
                // then asked to restart to get the knowledge data, and the selection is left as it
                // was.
                Log.Write(Log.LogType.Error,"知识点文件丢失","堆栈信息："+exception,"");
                MsgBoxService.ShowMsg(CommonUIControlLanguageKeys.CommonUIControl_RestartToGetKnowledge, MsgButton.OK, GlobalLanguageKeys.GlobalLanguage_Error, ShowModes.FollowGlobalType);
               
            }

        }
        #endregion

        #region 删除知识点
        /// <summary>
        /// 删除知识点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The delete icon's DataContext is the displayed item. If that item is not in
            // SelectKnowledgeList, such as the "....." placeholder, Remove does nothing and the
            // display is simply rebuilt.
            if (SelectKnowledgeList != null)
            {
                var deleteIcon = sender as System.Windows.Shapes.Path;
                if (deleteIcon != null)
                {
                    var model = deleteIcon.DataContext as PropertyInfoModel;
                    SelectKnowledgeList.Remove(model);
                    RefreshKnowledge();
                }
            }
        }

        #endregion

        #region 选择章节
        /// <summary>
        /// 选择章节
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnChapter_OnClick(object sender, RoutedEventArgs e)
        {
            // The dialog is seeded twice from the current chapters. SelectCatalog gets catalog
            // nodes whose catalogName joins book and chapter with a slash, and SelectChapterList
            // gets fresh copies whose DictName is only the chapter name.
            var selectChapter = new SelectBookCatalogViewModel();
            var selectBookCatalog = new SelectBookCatalog(selectChapter);
            selectBookCatalog.SelectCatalog = new ObservableCollection<BookCatalogNode>();

            selectBookCatalog.SelectChapterList = new ObservableCollection<PropertyInfoModel>();
            if (SelectChapterList != null && SelectChapterList.Count > 0)
            {
                foreach (var chapter in SelectChapterList)
                {
                    var newModel = new BookCatalogNode();
                    newModel.BookId = chapter.BookId;
                    newModel.BookName = chapter.BookName;
                    newModel.CatalogNode=new JsonModel.Book.GetAllBookList.CatalogInfo();
                    newModel.CatalogNode.catalogId = chapter.DictId;
                    newModel.CatalogNode.catalogName = chapter.BookName+"/"+chapter.ChapterName;
                    selectBookCatalog.SelectCatalog.Add(newModel);

                    var newChapterModel=new PropertyInfoModel();
                    newChapterModel.BookId = chapter.BookId;
                    newChapterModel.BookName = chapter.BookName;
                    newChapterModel.ChapterName = chapter.ChapterName;
                    newChapterModel.DictId = chapter.DictId;
                    newChapterModel.DictName =chapter.ChapterName;
                    
                    newChapterModel.PropertyFactor = PropertyFactorEnum.ChapterFactor;
                    selectBookCatalog.SelectChapterList.Add(newChapterModel);
                }
            }
            
            selectBookCatalog.Width = 950;
            selectBookCatalog.Height = 650;
            AiPopupWin.Show(Window.GetWindow(this), selectBookCatalog, CommonUIControlLanguageKeys.CommonUIControl_SelectChapter, ModelStatus.Normal, true, false, false, false, false, true, false);
            // After a save, an empty SelectCatalog replaces both chapter lists with new empty
            // instances. Otherwise the dialog's chapter models are adopted.
            if (selectBookCatalog.BSave)
            {
                //先进行了清除，如果选择完教材目录后没有点击完成，那么保存也要清空的
                if (selectBookCatalog.SelectCatalog == null || !(selectBookCatalog.SelectCatalog.Count > 0))
                {
                    SelectChapterList = new ObservableCollection<PropertyInfoModel>();
                    DisplayChapterList = new ObservableCollection<PropertyInfoModel>();
                }
                else
                {
                    if (SelectChapterList == null)
                    {
                        SelectChapterList = new ObservableCollection<PropertyInfoModel>();
                    }
                    //先变成空
                    SelectChapterList.Clear();
                    if (selectBookCatalog.SelectChapterList != null && selectBookCatalog.SelectChapterList.Count>0)
                    {
                        foreach (var chapter in selectBookCatalog.SelectChapterList)
                        {
                            chapter.PropertyFactor = PropertyFactorEnum.ChapterFactor;
                            // The dialog's model object itself is added, not a copy. Its DictName
                            // is rewritten in place, so a chapter "Unit 2" in book "Math 1"
                            // becomes "Math 1/Unit 2".
                            var newModel = chapter;
                            newModel.DictName = chapter.BookName+"/"+chapter.DictName;
                            SelectChapterList.Add(newModel);
                        }
                    }
                    // RefreshChapter also moves any ChapterFactor models still in ItemSource into
                    // SelectChapterList, after the dialog's chapters.
                    RefreshChapter(); 
                }
            }
        }
        #endregion

        #region 删除章节
        private void ChapterDel_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Removes the clicked chapter. A model not in the list, such as the "....."
            // placeholder, leaves the list unchanged before the display is rebuilt.
            if (SelectChapterList != null&& SelectChapterList.Count>0)
            {
                var deleteIcon = sender as System.Windows.Shapes.Path;
                if (deleteIcon != null)
                {
                    var model = deleteIcon.DataContext as PropertyInfoModel;
                    SelectChapterList.Remove(model);
                    RefreshChapter();
                }
            }
        }
        #endregion
        #endregion

        #region 初始化
        /// <summary>
        /// 数据初始化
        /// </summary>
        private void InitData()
        {
            // Range options come first. Sections are the SCHOOL_SECTION dictionary entries whose
            // parentDictId is "0", and terms are every TERM entry. Each new option starts
            // unchecked, and these three lists are not rebuilt later, only unchecked by ResetData.
            InitShareRange();
            //学段
            var sectionList = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where( o=>o.dictTypeId== "SCHOOL_SECTION" && o.parentDictId!=null &&o.parentDictId=="0");
            foreach (var tempSection in sectionList) //学段列表
            {
                SectionList.Add(new PropertyInfoModel()
                {
                    PropertyFactor = PropertyFactorEnum.SectionFactor,
                    DictId = tempSection.dictId,
                    DictValue = tempSection.dictValue,
                    DictName = tempSection.dictName,
                    IsChecked=false
                });
            }
            var termList = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "TERM");
            foreach (var tempTerm in termList) //学期
            {
                TermList.Add(new PropertyInfoModel()
                {
                    PropertyFactor = PropertyFactorEnum.TermFactor,
                    DictId = tempTerm.dictId,
                    DictName = tempTerm.dictName,
                    DictValue = tempTerm.dictValue,
                    IsChecked=false
                });
            }
        }
        /// <summary>
        /// 私有的共享范围初始化
        /// </summary>
        private void InitShareRange()
        {
            // The list is cleared first, so calling this again does not duplicate options. The
            // personal option is always present, so a null user or an empty orgType leaves only
            // that option.
            RangeList.Clear();
            //添加珍藏选项
            RangeList.Add(new PropertyInfoModel()
            {
                DictName = GlobalLanguageKeys.GlobalLanguage_Personal,
                DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.Private),
                DictId = EnumUtils.EnumToString(AddResourceShareingEnum.Private),
                PropertyFactor = PropertyFactorEnum.RangeFactor,
                IsChecked=false
            });
            var currentUser = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();
            if (currentUser != null && !string.IsNullOrEmpty(currentUser.orgType))
            {
            
                var strOrgExistence = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigNecessaryValue(ConfigKeyEnum.AppConfig_RootOrgExistence, false);
                // The school option is added only for users whose org type is ORG_SCHOOL; it is
                // also the one preselected.
                if (currentUser.orgType.Equals(EnumUtils.EnumToString(OrganizationTypeEnum.School)))
                {
                    RangeList.Add(new PropertyInfoModel()
                    {
                        DictName = GlobalLanguageKeys.GlobalLanguage_School,
                        DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.PRIVATE_SCHOOL),
                        DictId = EnumUtils.EnumToString(AddResourceShareingEnum.PRIVATE_SCHOOL),
                        PropertyFactor = PropertyFactorEnum.RangeFactor,
                        IsChecked=true
                    });
                }
                // The district option is added when the user's parent org is a district, or when
                // the RootOrgExistence config value is exactly "1". For example, a school user
                // with isParentOrgTypeDistrict set sees personal, school (checked) and district,
                // in that order.
                if (currentUser.isParentOrgTypeDistrict || (!string.IsNullOrEmpty(strOrgExistence) && strOrgExistence.Equals("1")))
                {
                    RangeList.Add(new PropertyInfoModel()
                    {
                        DictName = GlobalLanguageKeys.GlobalLanguage_District,
                        DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.PRIVATE_DISTRICT),
                        DictId = EnumUtils.EnumToString(AddResourceShareingEnum.PRIVATE_DISTRICT),
                        PropertyFactor = PropertyFactorEnum.RangeFactor,
                        IsChecked=false
                    });
                }
            }
        }
        #endregion

        #region 功能函数
        #region 通用函数

       
        /// <summary>
        /// 获取当前所配置的所有属性
        /// </summary>
        /// <returns></returns>
        private ResourcePropertyChangedEventArgs GetProperties()
        {
            // Each id starts empty and stays empty when its factor is missing from ItemSource. For
            // example, an ItemSource holding only range and term yields empty section, grade and
            // subject ids.
            string strSection = string.Empty;
            string strGrade = string.Empty;
            string strTerm = string.Empty;
            string strSubject = string.Empty;
            string strRange = string.Empty;
            // Values come through the static GetProperty. Range, section, grade and term report
            // DictValue while subject reports DictId, matching how GetPropertyInfoModel fills
            // those models.
            var obProperties = ItemSource;
            #region
            GetProperty(obProperties, PropertyFactorEnum.SectionFactor, ref strSection);
            GetProperty(obProperties, PropertyFactorEnum.GradeFactor, ref strGrade);
            GetProperty(obProperties, PropertyFactorEnum.TermFactor, ref strTerm);
            GetProperty(obProperties, PropertyFactorEnum.SubjectFactor, ref strSubject);
            GetProperty(obProperties, PropertyFactorEnum.RangeFactor, ref strRange);
            #endregion

            var factors = new ResourcePropertyChangedEventArgs()
            {
                sectionId = strSection,
                gradeId = strGrade,
                termId = strTerm,
                subjectId = strSubject,
                rangeId = strRange
            };
            return factors;
        }



        /// <summary>
        /// 刷新当前控件选择状态
        /// </summary>
        private void RefreshCheckState()
        {
            ResetData();
            // ResetData runs before the null and empty check. A missing or empty source still
            // clears the grade and subject lists and unchecks every section and term.
            if (ItemSource == null || ItemSource.Count==0) return;
            var obProperties = ItemSource;
            //选择共享范围
            var rangeProperty = obProperties.FirstOrDefault(o => o.PropertyFactor == PropertyFactorEnum.RangeFactor);
            if (rangeProperty != null)
            {
                var rangeTemp = RangeList.FirstOrDefault(o => o.DictValue == rangeProperty.DictValue);
                var defaultShareRange = rangeProperty.DictValue ==EnumUtils.EnumToString(AddResourceShareingEnum.PUBLIC) || rangeProperty.DictValue == EnumUtils.EnumToString(AddResourceShareingEnum.District);
                if (rangeTemp == null && (defaultShareRange))
                {
                    rangeTemp =RangeList.FirstOrDefault(o => o.DictValue == EnumUtils.EnumToString(AddResourceShareingEnum.PRIVATE_DISTRICT));
                }
                if (rangeTemp != null)
                {
                    // Only one range option may show as checked. After unchecking all of them, the
                    // matched option's DictId and DictName are copied into the ItemSource model so
                    // both sides agree.
                    foreach (var t in RangeList)
                    {
                        t.IsChecked = false;
                    }
                    rangeTemp.IsChecked = true;
                    RangeText = rangeProperty.DictName;
                    rangeProperty.IsChecked = true;
                    rangeProperty.DictId = rangeTemp.DictId;
                    rangeProperty.DictName = rangeTemp.DictName;
                }
            }
            //选择学段
            var sectionProperty = obProperties.FirstOrDefault(o => o.PropertyFactor == PropertyFactorEnum.SectionFactor);
            if (sectionProperty != null)
            {
                // The section option is matched by DictValue. The grade list is then loaded by the
                // section's DictId and the subject list by its DictValue. Passing false keeps the
                // grade and subject already stored in ItemSource so the loop below can match them.
                var sectionTemp = SectionList.FirstOrDefault(o => o.DictValue == sectionProperty.DictValue);
                // If the stored section value is not in SectionList, the method ends here.
                // Grade, term and subject are then left as ResetData cleared them, and knowledge
                // and chapters are not refreshed.
                if (sectionTemp == null) return;
                sectionTemp.IsChecked = true;
                sectionProperty.IsChecked = true;
                sectionProperty.DictId = sectionTemp.DictId;
                sectionProperty.DictName = sectionTemp.DictName;
                //刷新年级
                RefreshGradeBySection(sectionProperty.DictId, false);
                //刷新学科
                RefreshSubejectBySection(sectionProperty.DictValue, false);
            }
            //刷新知识点/章节显示
            RefreshKnowledge();
            RefreshChapter();
            //选择值
            foreach (var propertyInfoModel in obProperties)
            {
                // Grade and term models are matched against the freshly loaded options by
                // DictValue, and subject by DictId. Section was handled above. Range, knowledge
                // and chapter fall outside the switch. An unmatched value stays in ItemSource, but
                // no option shows it as checked.
                switch (propertyInfoModel.PropertyFactor)
                {
                    case PropertyFactorEnum.SectionFactor:
                        break;
                    case PropertyFactorEnum.GradeFactor:
                        var gradeTemp = GradeList.FirstOrDefault(o => o.DictValue == propertyInfoModel.DictValue);
                        if (gradeTemp != null)
                        {
                            gradeTemp.IsChecked = true;
                            propertyInfoModel.IsChecked = true;
                            propertyInfoModel.DictId = gradeTemp.DictId;
                            propertyInfoModel.DictName = gradeTemp.DictName;
                        }
                        break;
                    case PropertyFactorEnum.TermFactor:
                        var termTemp = TermList.FirstOrDefault(o => o.DictValue == propertyInfoModel.DictValue);
                        if (termTemp != null)
                        {
                            termTemp.IsChecked = true;
                            propertyInfoModel.IsChecked = true;
                            propertyInfoModel.DictId = termTemp.DictId;
                            propertyInfoModel.DictName = termTemp.DictName;
                        }
                        break;
                    case PropertyFactorEnum.SubjectFactor:
                        // Subject models built by GetPropertyInfoModel carry the subject id in
                        // DictId and no DictValue, so DictId is the only key available.
                        // SubjectList entries are also built without a DictValue, which is what is
                        // copied back here.
                        var subjectTemp = SubjectList.FirstOrDefault(o => o.DictId == propertyInfoModel.DictId);
                        if (subjectTemp != null)
                        {
                            subjectTemp.IsChecked = true;
                            propertyInfoModel.IsChecked = true;
                            propertyInfoModel.DictName = subjectTemp.DictName;
                            propertyInfoModel.DictValue = subjectTemp.DictValue;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 刷新年级数据
        /// </summary>
        /// <param name="sectionId">学段ID</param>
        /// <param name="bRemove">是否移除当前属性中的年级属性</param>
        private void RefreshGradeBySection(string sectionId, bool bRemove = true)
        {
            // A section change made by the user passes true, which drops the old grade from
            // ItemSource because it belonged to the previous section. RefreshCheckState passes
            // false to keep it.
            if (bRemove) RemoveGradeProperty();

            if (string.IsNullOrEmpty(sectionId))
            {
                // An empty section id replaces the list with a new empty instance. The setter's
                // PropertyChanged tells bindings about the swap.
                GradeList = new ObservableCollection<PropertyInfoModel>();
            }
            else
            {
                // Grades are the SCHOOL_SECTION entries whose parentDictId equals the section's
                // DictId. The loop skips any entry whose dictId is already in GradeList, so
                // repeated dictionary rows produce one option.
                var gradeList = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where( o=>o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null && o.parentDictId == sectionId);
                GradeList.Clear();//这里不能用赋空的操作，这样界面无法更新
                foreach (var tempGrade in gradeList) //年级列表
                {
                    var gradeCurModel = GradeList.FirstOrDefault(o => o.DictId == tempGrade.dictId);
                    if (gradeCurModel != null) continue;
                    GradeList.Add(new PropertyInfoModel()
                    {
                        PropertyFactor = PropertyFactorEnum.GradeFactor,
                        DictId = tempGrade.dictId,
                        DictName = tempGrade.dictName,
                        DictValue = tempGrade.dictValue,
                        IsChecked=false
                    });

                }

            }

        }
        /// <summary>
        /// 刷新获取知识点
        /// </summary>
        private void RefreshKnowledge()
        {
            var selCollection = ItemSource;
            if (selCollection != null)
            {
                //找到知识点,将其移除到知识点集合中
                var knowlist = ItemSource.Where(o => o.PropertyFactor == PropertyFactorEnum.KnowledgeFactor).ToList();
                if (knowlist.Count > 0)
                {
                    foreach (var knowNow in knowlist)
                    {
                        // Moved models are appended to what is already selected. A new ItemSource
                        // clears the selection first in PropertyChangedCallback, but a plain
                        // Refresh only appends.
                        SelectKnowledgeList.Add(knowNow);
                        ItemSource.Remove(knowNow);

                    }
                }
                //显示最多五个知识点
                DisplayKnowledgeList=new ObservableCollection<PropertyInfoModel>();
                foreach (var knowledge in SelectKnowledgeList)
                {
                    DisplayKnowledgeList.Add(knowledge);
                }
                KnowledgeToolTip = GetPropertyNames(DisplayKnowledgeList);
                // The display list is trimmed from the end down to index 5, and then the
                // placeholder is added. For example, 8 selected points lose indexes 7, 6 and 5,
                // leaving 5 names plus ".....", while the tooltip still lists all 8.
                if (DisplayKnowledgeList.Count > 5)
                {
                    for (var i = DisplayKnowledgeList.Count - 1; i > 4; i--)
                    {
                        DisplayKnowledgeList.Remove(DisplayKnowledgeList[i]);
                    }
                    DisplayKnowledgeList.Add(new PropertyInfoModel(){DictName = ".....",});
                }
            
            }

        }

        /// <summary>
        /// 刷新获取章节
        /// </summary>
        private void RefreshChapter()
        {
            var selCollection = ItemSource;
            if (ItemSource!=null)
            {
                // Works the same way as RefreshKnowledge for ChapterFactor models: snapshot, move
                // into SelectChapterList, then rebuild the display with at most five chapters plus
                // a "....." placeholder. When ItemSource is null, nothing at all is refreshed.
                var chapterlist = selCollection.Where(o => o.PropertyFactor == PropertyFactorEnum.ChapterFactor).ToList();
                if (chapterlist.Any())
                {
                    foreach (var chapter in chapterlist)
                    {
                        SelectChapterList.Add(chapter);
                        ItemSource.Remove(chapter);
                    }
                }
                //显示最多五个章节
                DisplayChapterList= new ObservableCollection<PropertyInfoModel>();
                
                foreach (var chapter in SelectChapterList)
                {
                    DisplayChapterList.Add(chapter);
                }
                ChapterToolTip = GetPropertyNames(DisplayChapterList);
                if (DisplayChapterList.Count > 5)
                {
                    for (var i = DisplayChapterList.Count - 1; i > 4; i--)
                    {
                        DisplayChapterList.Remove(DisplayChapterList[i]);
                    }
                    DisplayChapterList.Add(new PropertyInfoModel(){DictName = ".....",});
                }

            }

        }
        /// <summary>
        /// 移除年级属性
        /// </summary>
        private void RemoveGradeProperty()
        {
            var obProperties = ItemSource;
            if (obProperties == null) return;
            // Only the first grade model is removed. CheckItemSourceInvalid keeps a newly assigned
            // source to one grade per collection.
            var gradePropertyCur = obProperties.FirstOrDefault(o => o.PropertyFactor == PropertyFactorEnum.GradeFactor);
            if (gradePropertyCur != null)
                obProperties.Remove(gradePropertyCur);
        }

        /// <summary>
        /// 移除学科属性
        /// </summary>
        private void RemoveSubjectProperty()
        {
            var obProperties = ItemSource;
            if (obProperties == null) return;
            // Removes the first SubjectFactor model. It runs only when the user changes the
            // section, since a subject belongs to one section.
            var subjectCurProperty = obProperties.FirstOrDefault(o => o.PropertyFactor == PropertyFactorEnum.SubjectFactor);
            if (subjectCurProperty != null)
                obProperties.Remove(subjectCurProperty);
        }
        /// <summary>
        /// 刷新学科数据
        /// </summary>
        /// <param name="sectionValue">学段ID</param>
        /// <param name="bRemove">是否移除当前属性中的学科属性</param>
        private void RefreshSubejectBySection(string sectionValue, bool bRemove = true)
        {
            // sectionValue is the section's DictValue, which is the key GetAllSectionSubject uses
            // in sectionId. Grades, by contrast, are keyed by the section's DictId.
            if (bRemove) RemoveSubjectProperty();
            if (string.IsNullOrEmpty(sectionValue))
            {
                SubjectList = new ObservableCollection<PropertyInfoModel>();
            }
            else
            {
                SubjectList.Clear();//这里不能用赋空的操作，这样界面无法更新

                // When no section-subject entry matches, the method returns after Clear, leaving
                // SubjectList empty. Each subject option carries subjectId as DictId and
                // subjectName as DictName.
                if (BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllSectionSubject().All(o => o.sectionId != sectionValue)) return;

                var subList = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllSectionSubject().FirstOrDefault(o => o.sectionId == sectionValue);
                if (subList == null) return;
                foreach (var tempSubject in subList.subjectList) //学科
                {
                    SubjectList.Add(new PropertyInfoModel()
                    {
                        PropertyFactor = PropertyFactorEnum.SubjectFactor,
                        DictId = tempSubject.subjectId,
                        DictName = tempSubject.subjectName,
                        IsChecked=false
                    });
                }
            }
        }
        /// <summary>
        /// 刷新改变属性的值
        /// </summary>
        /// <param name="propertyInfo"></param>
        private void RefreshCurrentProperties(PropertyInfoModel propertyInfo)
        {
            // Changing the section reloads grade and subject options and drops their old values
            // from ItemSource. Unchecking a section passes an empty id, so both option lists end
            // up empty.
            var factor = propertyInfo.PropertyFactor;
            //刷新学段 关联 年级 和 学科
            if (factor == PropertyFactorEnum.SectionFactor)
            {
                RefreshGradeBySection(propertyInfo.IsChecked ? propertyInfo.DictId : string.Empty);
                RefreshSubejectBySection(propertyInfo.IsChecked ? propertyInfo.DictValue : string.Empty);
            }
            //刷新共享范围 更新 RangeText
            if (factor == PropertyFactorEnum.RangeFactor)
            {
                RangeText = propertyInfo.DictName;
            }
            // The old model of this factor is removed in both branches. A checked option is then
            // inserted itself, so ItemSource and the option list share that model object.
            if (ItemSource != null)
            {
                var propertyCurrent = ItemSource.FirstOrDefault(o => o.PropertyFactor == factor);
                if (propertyInfo.IsChecked)
                {
                    #region 更改为 ObservableCollection 时候 ModelTo*** 需要处理
                    if (propertyCurrent != null) ItemSource.Remove(propertyCurrent);

                    var curSource = ItemSource;
                    var index = 0;
                    // The insert position keeps ItemSource ordered by factor. The new model goes
                    // before the first model whose factor compares greater. For example, with
                    // factors A < B < C, inserting B into [A, C] gives [A, B, C], and a largest
                    // factor goes to the end.
                    for (; index < curSource.Count; index++)
                    {
                        if (curSource[index].PropertyFactor>propertyInfo.PropertyFactor)
                        {
                            break;
                        }
                    }
                    ItemSource.Insert(index, propertyInfo);
                    #endregion
                    //将该因子下除当前选择外的其他属性的选择状态重置
                    ResetFactorCheckState(propertyInfo.PropertyFactor, propertyInfo.DictId);
                }
                else
                {
                    #region 更改为 ObservableCollection 时候 ModelTo*** 需要处理
                    if (propertyCurrent != null) ItemSource.Remove(propertyCurrent);
                    #endregion
                }
            }
        }


        /// <summary>
        /// 重置因子中的选项(与SelData中的数据无关，仅仅修改UI效果)
        /// </summary>
        /// <param name="propertyFactor"></param>
        /// <param name="strExceptionId"></param>
        private void ResetFactorCheckState(PropertyFactorEnum propertyFactor, string strExceptionId)
        {
            // Clears IsChecked on every option of the factor except those whose DictId equals
            // strExceptionId. Knowledge, chapter and other factors fall outside the switch and
            // change nothing.
            switch (propertyFactor)
            {
                case PropertyFactorEnum.RangeFactor:
                    foreach (var rsType in RangeList)
                    {
                        if (rsType.DictId == strExceptionId) continue;
                        rsType.IsChecked = false;
                    }
                    break;
                case PropertyFactorEnum.SectionFactor:
                    foreach (var section in SectionList)
                    {
                        if (section.DictId == strExceptionId) continue;
                        section.IsChecked = false;
                    }
                    break;
                case PropertyFactorEnum.GradeFactor:
                    foreach (var grade in GradeList)
                    {
                        if (grade.DictId == strExceptionId) continue;
                        grade.IsChecked = false;
                    }
                    break;
                case PropertyFactorEnum.TermFactor:
                    foreach (var term in TermList)
                    {
                        if (term.DictId == strExceptionId) continue;
                        term.IsChecked = false;
                    }
                    break;
                case PropertyFactorEnum.SubjectFactor:
                    foreach (var subject in SubjectList)
                    {
                        if (subject.DictId == strExceptionId) continue;
                        subject.IsChecked = false;
                    }
                    break;
            }
        }
        #endregion

        #region 抛出异常选择发生改变
        /// <summary>
        /// 选项改变事件
        /// </summary>
        private void RaisePropertyChanged()
        {
            // The event's NewValue is a fresh ResourcePropertyChangedEventArgs built from
            // ItemSource after the click has been applied, and OldValue is always null.
            var factors = GetProperties();
            var arg = new RoutedPropertyChangedEventArgs<ResourcePropertyChangedEventArgs>(null, factors, ResourcePropertyChangedEvent);
            RaiseEvent(arg);
        }
        #endregion

        #region 通用数据操作
        /// <summary>
        /// 重置选项的选择状态显示，仅仅状态的重置，不改变任何的实际逻辑
        /// </summary>
        private void ResetData()
        {
            //重置 学段
            foreach (var tempSection in SectionList)
            {
                // Section and term options are only unchecked, because their lists are fixed after
                // InitData. Grade and subject options depend on the chosen section, so they are
                // emptied in place below, and RefreshCheckState reloads them when a section
                // matches.
                tempSection.IsChecked = false;
            }
            //重置 学期
            foreach (var tempTerm in TermList)
            {
                tempTerm.IsChecked = false;
            }
            //重置 年级
            GradeList.Clear();
            //重置 学科
            SubjectList.Clear();
            // Knowledge and chapter lists are not cleared here: RefreshCheckState has moved them
            // out of ItemSource, so they hold the only copy.
        }
        /// <summary>
        /// 生成属性名称的文本说明信息
        /// </summary>
        /// <param name="properties">属性集合</param>
        /// <returns>属性文本信息</returns>
        private string GetPropertyNames(ObservableCollection<PropertyInfoModel> properties)
        {
            // A null or empty collection gives an empty string. Otherwise the names are joined
            // with newline characters and trailing newlines are trimmed, so ["A", "B"] becomes
            // "A\nB".
            if (properties == null || !properties.Any()) return string.Empty;
            else
            {
                var sb = new StringBuilder();
                foreach (var propertyInfoModel in properties)
                {
                    sb.Append(propertyInfoModel.DictName);
                    sb.Append("\n");
                }
                return sb.ToString().TrimEnd('\n');
            }
        }

        /// <summary>
        /// 刷新并选中当前控件
        /// </summary>
        public void Refresh()
        {
            // Call this after editing ItemSource in place, since only assigning a new collection
            // runs PropertyChangedCallback. Knowledge points already moved out stay in
            // SelectKnowledgeList, and any new ones in ItemSource are appended.
            RefreshCheckState();
        }
        #endregion

        #region 静态函数
        /// <summary>
        /// 检查 ResourcePropertyControl 的 ItemSource 属性集中的Model 是否满足不能存在相同因子的条件
        /// </summary>
        /// <param name="listSource">属性集合</param>
        /// <returns>该集合是否可接受</returns>
        private static bool CheckItemSourceInvalid(ObservableCollection<PropertyInfoModel> listSource)
        {
            // Returns true when the collection is usable and false when it is null. Range,
            // knowledge and chapter models are not counted, so several knowledge or chapter models
            // are allowed.
            if (listSource == null) return false;
            var sectionCount = listSource.Count(o => o.PropertyFactor == PropertyFactorEnum.SectionFactor);
            var gradeCount = listSource.Count(o => o.PropertyFactor == PropertyFactorEnum.GradeFactor);
            var termCount = listSource.Count(o => o.PropertyFactor == PropertyFactorEnum.TermFactor);
            var subjectCount = listSource.Count(o => o.PropertyFactor == PropertyFactorEnum.SubjectFactor);
            //学段、年级、学期、学科 任一因子存在两个或以上的Model则出现因子冲突
            if (sectionCount > 1 || gradeCount > 1 || termCount > 1 || subjectCount > 1)
                return false;
            return true;
        }

        /// <summary>
        /// 生成属性集
        /// </summary>
        /// <param name="content">上下文</param>
        /// <param name="obProperties">属性集</param>
        public static void GenerateTeacherActionsItemSource(IContext content, ref ObservableCollection<PropertyInfoModel> obProperties)
        {
            // When the context has a current courseware, its values win. Otherwise the user's
            // default teaching info is used.
            if (content.CurrentCourseware != null)
            {
                GenerateItemSourceByCourseware(content.CurrentCourseware, ref obProperties);
            }
            else
            {
                GenerateItemSourceByUser(content.UserTeachingInfo, ref obProperties);
            }
        }
        /// <summary>
        /// 通过课件生成属性集
        /// </summary>
        /// <param name="currentCourseware">当前课件对象</param>
        /// <param name="obProperties">属性集</param>
        public static void GenerateItemSourceByCourseware(RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList.PrepareLogInfo currentCourseware, ref ObservableCollection<PropertyInfoModel> obProperties)
        {
            // A null courseware returns before anything else, so obProperties keeps its old
            // contents and may stay null.
            if (currentCourseware == null) return;
            if (obProperties == null)
                obProperties = new ObservableCollection<PropertyInfoModel>();
            obProperties.Clear();
            GenerateItemSourceByFactors(currentCourseware.shareRange, currentCourseware.schoolSection,
                currentCourseware.gradeId, currentCourseware.termId, currentCourseware.subjectId, ref obProperties);

        }
        /// <summary>
        /// 通过用户初始化信息生成属性集
        /// </summary>
        /// <param name="userInfo">用户初始化信息</param>
        /// <param name="obProperties">属性集</param>
        public static void GenerateItemSourceByUser(RalmeNix.JsonModel.Question.Public.GetUserInitInfo.GetUserInfoResp userInfo, ref ObservableCollection<PropertyInfoModel> obProperties)
        {
            if (obProperties == null)
                obProperties = new ObservableCollection<PropertyInfoModel>();
            obProperties.Clear();
            //用户默认配置
            var strShareRange = EnumUtils.EnumToString(AddResourceShareingEnum.PRIVATE_SCHOOL);
            if (userInfo == null)
            {
                GenerateItemSourceByFactors(strShareRange, "", "", "", "", ref obProperties);
            }
            else
            {
                GenerateItemSourceByFactors(strShareRange, userInfo.paragraphid, userInfo.grade, userInfo.term,
                    userInfo.subjectid, ref obProperties);
            }
        }

        /// <summary>
        /// 通过属性生成属性集
        /// </summary>
        /// <param name="shareRange">共享范围</param>
        /// <param name="strSection">学段</param>
        /// <param name="strGrade">年级</param>
        /// <param name="strTerm">学段学期</param>
        /// <param name="strSubject">学科</param>
        /// <param name="obProperties">属性集</param>
        public static void GenerateItemSourceByFactors(string shareRange, string strSection, string strGrade, string strTerm, string strSubject, ref ObservableCollection<PropertyInfoModel> obProperties)
        {
            if (obProperties == null)
                obProperties = new ObservableCollection<PropertyInfoModel>();
            obProperties.Clear();
            // A range model is always added first, and GetPropertyInfoModel turns an empty range
            // into PRIVATE_SCHOOL. Grade and subject are added only when a section is given, since
            // resolving a subject needs the section value.
            obProperties.Add(GetPropertyInfoModel(shareRange, PropertyFactorEnum.RangeFactor));
            if (!string.IsNullOrEmpty(strSection))
            {
                obProperties.Add(GetPropertyInfoModel(strSection, PropertyFactorEnum.SectionFactor));
                if (!string.IsNullOrEmpty(strGrade))
                {
                    obProperties.Add(GetPropertyInfoModel(strGrade, PropertyFactorEnum.GradeFactor, strSection));
                }
                if (!string.IsNullOrEmpty(strTerm))
                {
                    obProperties.Add(GetPropertyInfoModel(strTerm, PropertyFactorEnum.TermFactor));
                }
                if (!string.IsNullOrEmpty(strSubject))
                {
                    obProperties.Add(GetPropertyInfoModel(strSubject, PropertyFactorEnum.SubjectFactor, strSection));
                }
            }
            else
            {
                // Without a section, only the term is kept. For example, ("", "", "g", "t", "s")
                // yields [range as PRIVATE_SCHOOL, term t], and grade and subject are dropped.
                if (!string.IsNullOrEmpty( strTerm))
                {
                    obProperties.Add(GetPropertyInfoModel(strTerm, PropertyFactorEnum.TermFactor));
                }
            }
        }


        /// <summary>
        /// 通部属性获取 
        /// </summary>
        /// <param name="obProperties">属性集</param>
        /// <param name="propertyFactor">因子</param>
        /// <param name="property">传址的属性值，可能为 DictValue 或者 DictId</param>
        /// <returns>该属性对象是否存在</returns>
        public static bool GetProperty(ObservableCollection<PropertyInfoModel> obProperties, PropertyFactorEnum propertyFactor, ref string property)
        {
            // Returns false and leaves property unchanged when the collection is null or empty or
            // the factor is missing. Knowledge and chapter factors always return false because
            // they fall outside the switch.
            if (obProperties == null || obProperties.Count == 0) return false;
            #region ObservableCollection 测试通过
            switch (propertyFactor)
            {
                case PropertyFactorEnum.RangeFactor:
                    var obPropertyRange = obProperties.FirstOrDefault(o => o.PropertyFactor == propertyFactor);
                    if (obPropertyRange == null) return false;
                    property = obPropertyRange.DictValue;
                    return true;
                case PropertyFactorEnum.SectionFactor:
                    var obPropertySection = obProperties.FirstOrDefault(o => o.PropertyFactor == propertyFactor);
                    if (obPropertySection == null) return false;
                    property = obPropertySection.DictValue;
                    return true;
                case PropertyFactorEnum.GradeFactor:
                    var obPropertyGrade = obProperties.FirstOrDefault(o => o.PropertyFactor == propertyFactor);
                    if (obPropertyGrade == null) return false;
                    property = obPropertyGrade.DictValue;
                    return true;
                case PropertyFactorEnum.TermFactor:
                    var obPropertyTerm = obProperties.FirstOrDefault(o => o.PropertyFactor == propertyFactor);
                    if (obPropertyTerm == null) return false;
                    property = obPropertyTerm.DictValue;
                    return true;
                case PropertyFactorEnum.SubjectFactor:
                    var obPropertySubject = obProperties.FirstOrDefault(o => o.PropertyFactor == propertyFactor);
                    if (obPropertySubject == null) return false;
                    // Subject models keep their id in DictId and have no DictValue, so subject is
                    // the one factor that reports DictId.
                    property = obPropertySubject.DictId;
                    return true;

            }
            return false;
            #endregion
        }
        /// <summary>
        /// 通过代理获取属性集中的属性
        /// </summary>
        /// <param name="obProperties">属性集</param>
        /// <param name="PropertyGetBackAction">属性获取后回调的代理</param>
        public static void GetProperty(ObservableCollection<PropertyInfoModel> obProperties, PropertGetAction PropertyGetBackAction)
        {
            // Nothing is read when the delegate is null. Otherwise it receives range, section,
            // grade, term and subject in that order, with an empty string for each factor that is
            // missing.
            if (PropertyGetBackAction != null)
            {
                string strRange = string.Empty;
                string strSection = string.Empty;
                string strGrade = string.Empty;
                string strTerm = string.Empty;
                string strSubject = string.Empty;
                GetProperty(obProperties, PropertyFactorEnum.RangeFactor, ref strRange);
                GetProperty(obProperties, PropertyFactorEnum.SectionFactor, ref strSection);
                GetProperty(obProperties, PropertyFactorEnum.GradeFactor, ref strGrade);
                GetProperty(obProperties, PropertyFactorEnum.TermFactor, ref strTerm);
                GetProperty(obProperties, PropertyFactorEnum.SubjectFactor, ref strSubject);
                PropertyGetBackAction(strRange, strSection, strGrade, strTerm, strSubject);
            }
        }

        /// <summary>
        /// 获取知识点信息
        /// </summary>
        /// <param name="obProperties">属性集</param>
        /// <param name="propertyFactor">因子</param>
        /// <param name="property">传址的知识点集合</param>
        /// <returns>知识点是否存在</returns>
        public static bool GetKnowledge(ObservableCollection<PropertyInfoModel> obProperties, PropertyFactorEnum propertyFactor, ref List<PropertyInfoModel> property)
        {
            // Returns true with a new list of the KnowledgeFactor models in obProperties. On the
            // control's own ItemSource this finds nothing after RefreshKnowledge has run, because
            // those models now live in SelectKnowledgeList.
            if (propertyFactor == PropertyFactorEnum.KnowledgeFactor)
            {
                var knowList = obProperties.Where(o => o.PropertyFactor == propertyFactor).ToList();
                if (knowList.Count <= 0) return false;
                property = knowList;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取章节信息
        /// </summary>
        /// <param name="obProperties"></param>
        /// <param name="propertyFactor"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public static bool GetChapter(ObservableCollection<PropertyInfoModel> obProperties, PropertyFactorEnum propertyFactor, ref List<PropertyInfoModel> property)
        {
            // Works the same way as GetKnowledge for ChapterFactor models. After RefreshChapter
            // has run, the control's chapters are in SelectChapterList, not in ItemSource.
            if (propertyFactor == PropertyFactorEnum.ChapterFactor)
            {
                var chapterList = obProperties.Where(o=>o.PropertyFactor==propertyFactor).ToList();
                if (chapterList.Count <= 0) return false;
                property = chapterList;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 通过值生成属性Model
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="factor">因子</param>
        /// <param name="sectionValue"></param>
        /// <returns>生成的属性Model</returns>
        public static PropertyInfoModel GetPropertyInfoModel(string value, PropertyFactorEnum factor, string sectionValue = null)
        {
            var propertyInfoModel = new PropertyInfoModel { PropertyFactor = factor };
            switch (factor)
            {
                case PropertyFactorEnum.RangeFactor:
                    // Range values map to display names. Private gives personal, PRIVATE_SCHOOL
                    // gives school, and PRIVATE_DISTRICT, PUBLIC and District all give the
                    // district name while keeping their own value as DictId.
                    if (string.IsNullOrEmpty(value))
                    {
                        value = EnumUtils.EnumToString(AddResourceShareingEnum.PRIVATE_SCHOOL);
                    }
                    propertyInfoModel.DictValue = value;
                    if (value == EnumUtils.EnumToString(AddResourceShareingEnum.Private))
                    {
                        propertyInfoModel.DictName = GlobalLanguageKeys.GlobalLanguage_Personal;
                        propertyInfoModel.DictId = value;
                    }
                    else if (value == EnumUtils.EnumToString(AddResourceShareingEnum.PRIVATE_SCHOOL))
                    {
                        propertyInfoModel.DictName = GlobalLanguageKeys.GlobalLanguage_School;
                        propertyInfoModel.DictId = value;
                    }
                    else if (value == EnumUtils.EnumToString(AddResourceShareingEnum.PRIVATE_DISTRICT))
                    {
                        propertyInfoModel.DictName = GlobalLanguageKeys.GlobalLanguage_District;
                        propertyInfoModel.DictId = value;
                    }
                    else if (value == EnumUtils.EnumToString(AddResourceShareingEnum.PUBLIC))
                    {
                        propertyInfoModel.DictName = GlobalLanguageKeys.GlobalLanguage_District;
                        propertyInfoModel.DictId = value;
                    }
                    else if (value == EnumUtils.EnumToString(AddResourceShareingEnum.District))
                    {
                        propertyInfoModel.DictName = GlobalLanguageKeys.GlobalLanguage_District;
                        propertyInfoModel.DictId = value;
                    }
                    else// 默认处理
                    {
                        // An unrecognised range value is logged and replaced entirely by
                        // PRIVATE_SCHOOL in both DictId and DictValue. Any later lookup therefore
                        // sees the school range, not the original value.
                        propertyInfoModel.DictName = GlobalLanguageKeys.GlobalLanguage_School;
                        propertyInfoModel.DictId = EnumUtils.EnumToString(AddResourceShareingEnum.PRIVATE_SCHOOL);
                        propertyInfoModel.DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.PRIVATE_SCHOOL);
                        Log.Write(Log.LogType.Error, value, "共享范围值异常,请检查值来源.", "");
                    }
                    break;
                case PropertyFactorEnum.SectionFactor:
                    // DictValue is always set. DictId and DictName are filled only when a
                    // top-level SCHOOL_SECTION entry has that dictValue, and are otherwise left as
                    // the model's defaults.
                    propertyInfoModel.DictValue = value;
                    var section = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o=>o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null && o.parentDictId == "0");
                    var sectionCur = section.FirstOrDefault(o => o.dictValue == value);
                    if (sectionCur != null)
                    {
                        propertyInfoModel.DictId = sectionCur.dictId;
                        propertyInfoModel.DictName = sectionCur.dictName;
                    }
                    break;
                case PropertyFactorEnum.GradeFactor:
                    propertyInfoModel.DictValue = value;
                    // The grade lookup takes the first SCHOOL_SECTION entry with any non-null
                    // parent whose dictValue matches, across all sections. The sectionValue
                    // argument is not used for grades.
                    var grade = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null );
                    var gradeCur = grade.FirstOrDefault(o => o.dictValue == value);
                    if (gradeCur != null)
                    {
                        propertyInfoModel.DictId = gradeCur.dictId;
                        propertyInfoModel.DictName = gradeCur.dictName;
                    }
                    break;
                case PropertyFactorEnum.TermFactor:
                    propertyInfoModel.DictValue = value;
                    var term = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "TERM"); ;
                    var termCur = term.FirstOrDefault(o => o.dictValue == value);
                    if (termCur != null)
                    {
                        propertyInfoModel.DictId = termCur.dictId;
                        propertyInfoModel.DictName = termCur.dictName;
                    }
                    break;
                case PropertyFactorEnum.SubjectFactor:
                    // The subject id goes into DictId. The name comes from the subject list of the
                    // section whose sectionId equals sectionValue, so a null or unknown section
                    // leaves DictName unset.
                    propertyInfoModel.DictId = value;
                    var subject = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllSectionSubject().FirstOrDefault(o => o.sectionId == sectionValue);
                    if (subject != null)
                    {
                        var subjectCur = subject.subjectList.FirstOrDefault(o => o.subjectId == value);
                        if (subjectCur != null)
                        {
                            propertyInfoModel.DictName = subjectCur.subjectName;
                        }
                    }
                    break;
            }
            return propertyInfoModel;
        }

        public double SelectedPanelHeight
        {
            get
            {
                // Defaults to NaN, which WPF treats as automatic size when the value is bound to a
                // Height.
                return (double) GetValue(SelectedPanelHeightProperty);
            }
            set
            {
                SetValue(SelectedPanelHeightProperty, value);
            }
        }

        public static readonly DependencyProperty SelectedPanelHeightProperty =
            DependencyProperty.Register("SelectedPanelHeight", typeof(double), typeof(ResourcePropertyControl), new PropertyMetadata(double.NaN));

        /// <summary>
        /// Defaults to a Thickness of 2 on the left and right and 0 on the top and bottom.
        /// </summary>
        public Thickness CheckBoxToBoderRightWidth
        {
            get { return (Thickness)GetValue(CheckBoxToBoderRightWidthProperty); }
            set { SetValue(CheckBoxToBoderRightWidthProperty, value); }
        }

        public static readonly DependencyProperty CheckBoxToBoderRightWidthProperty =

            DependencyProperty.Register("CheckBoxToBoderRightWidth", typeof(Thickness), typeof(ResourcePropertyControl), new PropertyMetadata(new Thickness(2, 0, 2, 0)));
        

        #endregion

        #endregion

        /// <summary>
        /// Serves the plain CLR properties, such as the option lists and tooltips. The dependency
        /// properties notify bindings through their own mechanism.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Does nothing when there are no subscribers. Callers pass the property name as a
            // string literal, which must match the property's name for bindings to update.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }



        

        private void LsViewRange_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Shows the same fixed message every time the range list's selection changes. It does
            // not touch ItemSource or raise ResourcePropertyChanged.
            MsgBoxService.ShowMsg("范围属性被修改了","", ShowModes.FollowGlobalType);
        }

    }
}
